/*
 * Makes Json.NET read and write dates with seven fractional-second digits and a UTC offset.
 */
using Newtonsoft.Json.Converters;

namespace Welnolin.SmartCitySpace.WebWork.Converters
{
    public class Iso8601JavaDateTimeConverter : IsoDateTimeConverter
    {
        public Iso8601JavaDateTimeConverter() : base()
        {
            DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";
        }
    }
}
