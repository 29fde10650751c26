/*
 * Json.NET model of one realty record, holding its accounts and feature flags. Accounts and
 * Features have no initializer, so they are null when the JSON omits them. The object-typed fields
 * take the JSON value as it is, without conversion. NotificationCount is an int, so a missing key
 * gives 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class RealtyRaw
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("realtyType")]
        public string RealtyType { get; set; }
        [JsonProperty("realtyNumber")]
        public string RealtyNumber { get; set; }
        [JsonProperty("currentDate")]
        public object CurrentDate { get; set; }
        [JsonProperty("notificationCount")]
        public int NotificationCount { get; set; }
        [JsonProperty("addressString")]
        public string AddressString { get; set; }
        [JsonProperty("accounts")]
        public List<AccountRaw> Accounts { get; set; }
        [JsonProperty("addressToBillMap")]
        public object AddressToBillMap { get; set; }
        [JsonProperty("dayPeriodEnd")]
        public object DayPeriodEnd { get; set; }
        [JsonProperty("billingPeriodStarted")]
        public object BillingPeriodStarted { get; set; }
        [JsonProperty("saldoArrearsAlert")]
        public object SaldoArrearsAlert { get; set; }
        [JsonProperty("realtyTypeIcon")]
        public string RealtyTypeIcon { get; set; }
        /// <summary>
        /// Feature names mapped to on or off. A name absent from the dictionary needs a TryGetValue
        /// or ContainsKey check before use.
        /// </summary>
        [JsonProperty("features")]
        public Dictionary<string, bool> Features { get; set; }
    }
}
