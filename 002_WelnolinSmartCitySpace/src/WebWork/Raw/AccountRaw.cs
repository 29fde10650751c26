/*
 * Json.NET shape of one account entry inside a realty record, with each property tied to a
 * camelCase JSON key. Most fields are typed. The properties declared as object keep whatever value
 * the serializer produces for that key, with no conversion to a specific type, so code that reads
 * them must check the runtime type itself. RequireMeters, IsSentMeterReadings and Balance are
 * value types, so a key missing from the JSON leaves them at false or 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class AccountRaw
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("accountNumber")]
        public string AccountNumber { get; set; }
        [JsonProperty("serviceName")]
        public string ServiceName { get; set; }
        [JsonProperty("serviceType")]
        public string ServiceType { get; set; }
        [JsonProperty("requireMeters")]
        public bool RequireMeters { get; set; }
        [JsonProperty("serviceIds")]
        public List<string> ServiceIds { get; set; }
        [JsonProperty("balance")]
        public double Balance { get; set; }
        /// <summary>
        /// Typed as object, so a string, number, null or nested object is accepted here without a
        /// conversion error.
        /// </summary>
        [JsonProperty("saldoBillingPeriod")]
        public object SaldoBillingPeriod { get; set; }
        [JsonProperty("saldoBalanceUpdateDate")]
        public object SaldoBalanceUpdateDate { get; set; }
        [JsonProperty("billBillingPeriod")]
        public object BillBillingPeriod { get; set; }
        [JsonProperty("debtAmount")]
        public object DebtAmount { get; set; }
        [JsonProperty("isSentMeterReadings")]
        public bool IsSentMeterReadings { get; set; }
        [JsonProperty("lastPaymentDate")]
        public object LastPaymentDate { get; set; }
        [JsonProperty("lastPaymentAmount")]
        public object LastPaymentAmount { get; set; }
        [JsonProperty("cameraVendor")]
        public object CameraVendor { get; set; }
    }
}
