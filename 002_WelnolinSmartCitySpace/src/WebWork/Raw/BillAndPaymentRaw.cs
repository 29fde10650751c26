/*
 * Raw shapes for a payment history response: a root object holding a list of entries, each with a
 * creation date read by IsoDateTimeConverter, an amount and string descriptors.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class BillAndPaymentRaw
    {
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime creationDate { get; set; }
        public double amount { get; set; }
        public string source { get; set; }
        public string operationType { get; set; }
        public string billFileUrl { get; set; }
    }

    public class BillAndPaymentRawRoot
    {
        public List<BillAndPaymentRaw> billAndPaymentDtos { get; set; }
    }
}
