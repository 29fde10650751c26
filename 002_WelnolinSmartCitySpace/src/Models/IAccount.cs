/*
 * Account contract: Id, currency amount, number, title and QR-code URL.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public interface IAccount : IId, ICurrency
    {
        string AccountNumber { get; }
        string Title { get; }
        string QRCodeUrl { get; }
    }
}
