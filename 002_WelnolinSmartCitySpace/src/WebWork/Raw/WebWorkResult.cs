/*
 * Result wrappers for web calls, with a status, a message token, a success flag and data. The data
 * is either a string dictionary or a typed value T.
 */
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class WebWorkResult
    {
        /// <summary>
        /// One static instance shared by every caller. Success keeps its default, false, so this
        /// counts as a failure.
        /// </summary>
        public static readonly WebWorkResult NotAuthorized = new WebWorkResult()
        {
            Status = 0,
            MessageToken = "NotAuthorized"
        };

        public int Status { get; set; }
        public string MessageToken { get; set; }
        public bool Success { get; set; }
        public Dictionary<string, string> Data { get; set; }
    }

    public class WebWorkResult<T>
    {
        public static readonly WebWorkResult NotAuthorized = new WebWorkResult()
        {
            Status = 0,
            MessageToken = "NotAuthorized"
        };

        public int Status { get; set; }
        public string MessageToken { get; set; }
        public bool Success { get; set; }
        public T Data { get; set; }
    }
}
