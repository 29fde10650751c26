/*
 * Wraps Xamarin.Forms `Application.Current.Properties`, the app's persisted key/value dictionary,
 * with typed reads that fall back to a default instead of throwing. Writes change only the
 * in-memory dictionary unless `saveNow` asks for an immediate flush. Enum reads first read a
 * stored string and then parse it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace
{
    public static class ApplicationProperty
    {
        public static async Task SaveAsync(string name, object value, bool saveNow = false)
        {
            Application.Current.Properties[name] = value;
            // Without `saveNow`, the value stays only in memory until a later
            // `SavePropertiesAsync` call persists it.
            if (saveNow) await Application.Current.SavePropertiesAsync();
        }

        public static void Remove(string name)
        {
            Application.Current.Properties.Remove(name);
        }

        public static T GetValueOrDefaultEnum<T>(string name, T defaultVal) where T : Enum
        {
            var strT = GetValueOrDefault<string>(name, null);

            if (strT == null) return defaultVal;

            try
            {
                // Parsing ignores case, so a stored "dark" matches a member named Dark. An unknown
                // name falls back to `defaultVal`.
                return (T)Enum.Parse(typeof(T), strT, true);
            }
            catch (Exception ex)
            {
                return defaultVal;
            }
        }

        public static T GetValueOrDefault<T>(string name, T defaultVal = default)
        {
            if (Application.Current.Properties.ContainsKey(name))
            {
                var result = defaultVal;
                if (Application.Current.Properties.TryGetValue(name, out var value))
                {
                    try
                    {
                        // This is an unboxing cast, not a conversion. A stored `long` read as
                        // `int` throws `InvalidCastException` and yields `defaultVal`.
                        result = (T)value;
                    }
                    catch (Exception ex)
                    {
                        result = defaultVal;
                    }
                }
                return result;
            }
            return defaultVal;
        }
    }
}
