/*
 * Json.NET converter that reads any JSON value as a string, so a field can arrive either as text
 * or as a boolean. ReadJson loads the token, takes its string form and lowercases it only when it
 * spells true or false in any case. For example, a JSON true reads back as "True" and is returned
 * as "true", while "abc" is returned unchanged. Every result is a string, even when the target
 * type is bool.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Welnolin.SmartCitySpace.WebWork.Converters
{
    class BoolStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(string) || objectType == typeof(bool))
            {
                return true;
            }

            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JToken.Load(reader);
            var s = json.Value<string>();

            if (string.Equals("true", s, StringComparison.OrdinalIgnoreCase) ||
                string.Equals("false", s, StringComparison.OrdinalIgnoreCase))
            {
                s = s.ToLower();
            }

            return s;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
