/*
 * Service status with a working flag, a string-to-string message dictionary and an address string.
 */
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class StatusData
    {
        public bool IsWorking { get; set; }
        public Dictionary<string, string> Message { get; set; }
        public string checkInternetIp { get; set; }
    }
}
