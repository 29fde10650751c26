/*
 * One camera entry as received: preview URL, name, id and a favourite flag whose attribute names
 * BoolStringConverter.
 */
using Welnolin.SmartCitySpace.WebWork.Converters;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class CCTVData
    {
        public string urlPreView { get; set; }
        public string cameraName { get; set; }
        public string cameraId { get; set; }

        [JsonProperty(ItemConverterType = typeof(BoolStringConverter))]
        public bool isFavored { get; set; }
    }
}
