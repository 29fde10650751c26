/*
 * Converts an Account to and from its own serialized string form in JSON. A non-string token reads
 * as null, and a value that isn't an Account writes nothing.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Auth;

namespace Welnolin.SmartCitySpace.Auth
{
    public class LinAccountToEssential : JsonConverter
    {

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Anything other than a string token, such as null or an object, gives a null Account.
            if (!(reader.Value is string)) return null;
            return Account.Deserialize((string)reader.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (!(value is Account)) return ;
            Account src = (Account)value;
            
            writer.WriteValue(src.Serialize());
        }
    }
}
