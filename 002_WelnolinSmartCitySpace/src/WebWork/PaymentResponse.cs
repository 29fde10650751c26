/*
 * Result of a payment request, carrying the redirect URL.
 */
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
  public class PaymentResponse : WebWorkResult
  {
    public string URL { get; set; }
  }
}
