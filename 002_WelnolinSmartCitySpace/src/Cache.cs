/*
 * Time-limited string cache built on `ApplicationProperty`: each key keeps its content under one
 * prefixed property and its UTC expiry under another. Reads return the content only while the
 * expiry is in the future. Otherwise both properties are removed and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace
{
    public static class Cache
    {
        private const string CACHE_KEYSLUG = "__cache_";
        private const string CACHE_EXPDATE_KEYSLUG = "__cache_expdate_";

        public static string GetCachedString(string key)
        {
            var validTo = ApplicationProperty.GetValueOrDefault<DateTime>(CACHE_EXPDATE_KEYSLUG + key, default);
            // A missing expiry reads as `default(DateTime)` and counts as expired. So content
            // stored without an expiry is dropped on its first read.
            if (validTo != default && validTo > DateTime.UtcNow)
            {
                return ApplicationProperty.GetValueOrDefault<string>(CACHE_KEYSLUG + key, null);
            }
            else
            {
                DropCache(key);
                return null;
            }
        }

        public static async Task<bool> SaveCache(string key, string content, TimeSpan lifeTime)
        {
            try
            {
                await ApplicationProperty.SaveAsync(CACHE_KEYSLUG + key, content);
                // The expiry is written second and with `saveNow`, so this single flush persists
                // both entries. Any failure is reported as false rather than thrown.
                await ApplicationProperty.SaveAsync(CACHE_EXPDATE_KEYSLUG + key, DateTime.UtcNow + lifeTime, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void DropCache(string key)
        {
            ApplicationProperty.Remove(CACHE_KEYSLUG + key);
            ApplicationProperty.Remove(CACHE_EXPDATE_KEYSLUG + key);
        }
    }
}
