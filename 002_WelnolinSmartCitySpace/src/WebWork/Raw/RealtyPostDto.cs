/*
 * Request body that links a realty by address, apartment and account number.
 */
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class RealtyPostDto
    {
        [JsonProperty("addressVerCommonId")]
        public string AddressVerCommonId { get; set; }
        [JsonProperty("apartmentNumber")]
        public string ApartmentNumber { get; set; }
        [JsonProperty("accountNumber")]
        public string AccountNumber { get; set; }
    }
}
