using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace
{
    /// <summary>
    /// In-memory store of generic items; starts empty.
    /// </summary>
    public class MockDataStore : BaseMockDataStore<Item>
    {
    }
}
