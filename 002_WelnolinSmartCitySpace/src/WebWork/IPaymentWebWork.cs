/*
 * Requests a PaymentResponse for an account, a double sum and an email address.
 */
using Welnolin.SmartCitySpace.Applied;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IPaymentWebWork
    {
        Task<PaymentResponse> GetPaymentURL(string account, double sum, string email);
    }
}
