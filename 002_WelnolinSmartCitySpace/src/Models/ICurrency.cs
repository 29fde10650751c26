/*
 * Pairs a currency symbol string with a double Amount.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public interface ICurrency
    {
        string CurrencySymbol { get; }
        double Amount { get; }
    }
}
