/*
 * Maps a server error body's timestamp, status, error, exception and message keys onto properties
 * so the failure details can be read.
 */
using System;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class SpringDefaultExceptionResult
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "timestamp")]
        public long Timestamp { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "status")]
        public int Status { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "exception")]
        public string Exception { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
