/*
 * Four operation kinds: Bills, Payments, OnlinePayments and All.
 */
namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public enum OperationType
    {
        Bills,
        Payments,
        OnlinePayments,
        All
    }
}
