/*
 * Keeps items of any IId type in a plain list and serves them through the async IDataStore calls,
 * each of which completes at once with an already finished task. Items are matched on Id with
 * string equality.
 */
using Welnolin.SmartCitySpace.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.Services
{
	public class SimpleInMemoryDataStore<T> : IDataStore<T> where T : IId {

		public async Task<bool> AddItemAsync(T item) {
			items.Add(item);
			return await Task.FromResult(true);
		}

		/// <summary>
		/// Replaces by removing and re-adding, so the updated item moves to the end of the list.
		/// </summary>
		public async Task<bool> UpdateItemAsync(T item) {
			// Only the first item with this Id is removed. With no match, Remove gets the default
			// value and removes nothing, so the item is simply appended.
			var oldItem = items.Where((T arg) => arg.Id == item.Id).FirstOrDefault();
			items.Remove(oldItem);
			items.Add(item);

			return await Task.FromResult(true);
		}

		public async Task<bool> DeleteItemAsync(string id) {
			var oldItem = items.Where((T arg) => arg.Id == id).FirstOrDefault();
			items.Remove(oldItem);

			return await Task.FromResult(true);
		}

		public async Task<T> GetItemAsync(string id) {
			return await Task.FromResult(items.FirstOrDefault(s => s.Id == id));
		}

		/// <summary>
		/// Returns the backing list itself, so callers see later adds and removals.
		/// </summary>
		public async Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false) {
			return await Task.FromResult(items);
		}

		protected List<T> items = new List<T>();
	}
}
