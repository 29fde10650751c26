/*
 * A mock Realty store whose constructor seeds no items, unlike the other mock stores.
 */
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace
{
    public class MockPropertyDataStore : BaseMockDataStore<Realty>
    {
        public MockPropertyDataStore()
        {

        }

    }
}
