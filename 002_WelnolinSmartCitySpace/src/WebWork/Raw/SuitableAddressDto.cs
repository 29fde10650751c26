/*
 * Json.NET model of one address suggestion. ToString gives the text to display for it.
 */
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class SuitableAddressDto
    {
        [JsonProperty("street")]
        public string Street { get; set; }
        [JsonProperty("houseNumber")]
        public string HouseNumber { get; set; }
        [JsonProperty("buildingNumber")]
        public string BuildingNumber { get; set; }
        [JsonProperty("fullStreetName")]
        public string FullStreetName { get; set; }
        [JsonProperty("letter")]
        public string Letter { get; set; }
        [JsonProperty("addressId")]
        public string AddressId { get; set; }
        [JsonProperty("typeString")]
        public string TypeString { get; set; }

        /// <summary>
        /// Adds TypeString in brackets only when it has visible characters, for example "Main St 5
        /// (house)". A blank TypeString gives just "Main St 5", and a null FullStreetName prints as
        /// empty text.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(TypeString))
            {
                return $"{FullStreetName} ({TypeString})";
            }
            else
            {
                return $"{FullStreetName}";
            }
        }
    }
}
