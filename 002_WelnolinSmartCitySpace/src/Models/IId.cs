/*
 * A single read-only string Id, inherited by the account, history and notification contracts.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public interface IId
    {
        string Id { get; }
    }
}
