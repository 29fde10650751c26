/*
 * Fetches the payment options for an account id and device type, and posts user payment data,
 * receiving PaymentData in return.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models;
namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IAdvancedPaymentWebWork
    {
        Task<List<PaymentOption>> GetPaymentOptions(string accountVerCommonId, string deviceType);
        Task<PaymentData> PostUserPayment(PaymentUserData paymentUserData);
    }
}
