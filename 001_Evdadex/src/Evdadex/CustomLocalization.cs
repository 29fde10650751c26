/*
 * Supplies app-specific texts through ILocalization: a static table maps each token to per-locale
 * strings, and GetText looks up both keys, falling back to an empty string.
 */
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Localization;

namespace Evdadex
{
    public class CustomLocalization : Welnolin.SmartCitySpace.Localization.ILocalization
    {
        private const string RU = "RU";
        private const string EN = "EN";

        /// <summary>
        /// Keyed first by token, then by locale code; it holds one token with RU and EN entries.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, string>> localizationDictionary
        = new Dictionary<string, IDictionary<string, string>>
        {
            {
                "CCTV_INFO_MESSAGE",
                new Dictionary<string, string>
                {
                    { RU, "Просматривайте в режиме онлайн вашу придомовую территорию. Если вы видите только камеру с перекрестка, значит в вашем доме еще не оказывается услуга видеонаблюдения" },
                    { EN, "View your home area on-line surveillance cameras." }
                }
            },
        };

        public string GetText(string token, string locale)
        {
            // Checking both keys means an unknown token, or a known token with locale "DE",
            // returns empty instead of throwing; matching is case-sensitive, so "ru" finds
            // nothing.
            if (localizationDictionary.ContainsKey(token) && localizationDictionary[token].ContainsKey(locale))
            {
                return localizationDictionary[token][locale];
            }

            return string.Empty;
        }
    }
}
