/*
 * Marketplace service as shown in lists. TitleEllipsized passes Title to StringExtentions.Ellipsis
 * with a limit of 70.
 */
namespace Welnolin.SmartCitySpace.Models.Marketplace
{
    public class MarketplaceService
    {
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public string Title { get; set; }
        public double Price { get; set; }
        public string PriceAsString { get; set; }
        public string HtmlDescription { get; set; }
        public string ProviderSiteUrl { get; set; }
        public string TitleEllipsized => StringExtentions.Ellipsis(Title, 70);
    }
}
