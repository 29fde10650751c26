/*
 * Gives the in-memory data store a second name in the root namespace and adds no members of its
 * own.
 */
using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Services;
using System.Diagnostics.CodeAnalysis;

namespace Welnolin.SmartCitySpace
{
	public class BaseMockDataStore<T> : SimpleInMemoryDataStore<T> where T : IId {

	}
}
