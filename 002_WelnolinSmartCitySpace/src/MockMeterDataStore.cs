/*
 * Seeds a mock MeterInfo store by copying the results of MetersWebWork.MockExample1, then
 * MockExample2, into a fresh items list.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.WebWork;
using System.Collections.Generic;

namespace Welnolin.SmartCitySpace
{
    public class MockMeterDataStore : BaseMockDataStore<MeterInfo>
    {
        public MockMeterDataStore()
        {
            items = new List<MeterInfo>();

            foreach(var m in MetersWebWork.MockExample1())
            {
                items.Add(m);
            }

            // The second set is appended after the first, and List.Add keeps any duplicates
            // between them.
            foreach (var m in MetersWebWork.MockExample2())
            {
                items.Add(m);
            }
            
        }


        public void GetMetersByPropery()
        {

        }

    }

}
