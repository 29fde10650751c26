/*
 * Marketplace category for display, with a parsed icon glyph, a count label in Russian and a
 * shortened title.
 */
namespace Welnolin.SmartCitySpace.Models.Marketplace
{
    public class MarketplaceServiceCategory
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public int ServiceCount { get; set; }
        public string Color { get; set; }
        public string Icon { get; set; }

        public string ParsedUnicodeIcon => Icon.ParseAsUnicodeIcon();

        /// <summary>
        /// Chooses the Russian noun form by count. Exactly 1 gives "1 услуга", 2 to 4 gives forms
        /// like "3 услуги", and every other value, such as 0 or 5, gives forms like "5 услуг".
        /// </summary>
        public string ServiceCountString
        {
            get
            {
                string s = "услуг";
                if (ServiceCount == 1) { s = "услуга"; }
                if (ServiceCount >= 2 && ServiceCount < 5) { s = "услуги"; }
                return $"{ServiceCount} {s}";
            }
        }
        public string TitleEllipsized => StringExtentions.Ellipsis(Title, 70);
    }
}
