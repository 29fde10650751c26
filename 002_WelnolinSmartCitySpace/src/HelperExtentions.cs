/*
 * Small extension helpers: bulk-adding items to an `ObservableCollection`, case-tolerant string
 * lookups in `WebWorkResult.Data` that yield an empty string when nothing matches, and `Max` with
 * a fallback value for empty sequences.
 */
using Welnolin.SmartCitySpace.Services;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Welnolin.SmartCitySpace
{
    public static class HelperExtentions
    {
        public static void AddAll<T>(this ObservableCollection<T> collection, List<T> elements, bool clearBeforeAdd = false)
        {
            // A null collection or list makes the call do nothing, and with `clearBeforeAdd` the
            // collection is not even cleared.
            if (collection != null && elements != null)
            {
                if (clearBeforeAdd)
                {
                    collection.Clear();
                }
                elements.ForEach(x =>
                {
                    // Items are added one at a time, so each raises its own `CollectionChanged`
                    // notification.
                    collection.Add(x);
                });
            }
        }

        public static string GetPropertySafe(this WebWorkResult webWorkResult, string key)
        {
            if (key == null) return string.Empty;
            if (webWorkResult == null || webWorkResult.Data == null) return string.Empty;
            // Tries the exact key, then all-lowercase, then all-uppercase. "UserId" tries
            // "UserId", "userid" and "USERID", so a stored "userID" is not found.
            if (webWorkResult.Data.ContainsKey(key)) return webWorkResult.Data[key];
            if (webWorkResult.Data.ContainsKey(key.ToLower())) return webWorkResult.Data[key.ToLower()];
            if (webWorkResult.Data.ContainsKey(key.ToUpper())) return webWorkResult.Data[key.ToUpper()];

            return string.Empty;
        }

        public static TSource MaxOrDefault<TSource>(this IEnumerable<TSource> source, TSource defaultValue)
        {
            // The source is enumerated twice, once by `Any` and once by `Max`.
            return source.Any()
                 ? source.Max()
                 : defaultValue;
        }
    }
}
