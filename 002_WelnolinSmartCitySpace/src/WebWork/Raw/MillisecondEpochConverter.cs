/*
 * Converts DateTime values to and from JSON numbers counting milliseconds since midnight 1 January
 * 1970 UTC, so 86400000 reads as 2 January 1970 and writes back as 86400000.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Globalization;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class MillisecondEpochConverter : DateTimeConverterBase
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        { 
            writer.WriteRawValue(((DateTime)value - _epoch).TotalMilliseconds.ToString(CultureInfo.InvariantCulture)); }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields null, which only fits a nullable DateTime target; otherwise the
            // value is cast to long and the result keeps the epoch's Utc kind.
            if (reader.Value == null) { return null; }
            return _epoch.AddMilliseconds((long)reader.Value); }
    }
}
