/*
 * Marketplace calls scoped by an account string: list service categories, list the services in a
 * category id, search services by text, list the user's orders, and post a new order, which
 * returns WebWorkResult.
 */
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welnolin.SmartCitySpace.WebWork
{
    public interface IMarketPlaceWebWork
    {
        Task<List<MarketplaceServiceCategory>> GetMarketplaceServiceCategories(string account);
        Task<List<MarketplaceService>> GetMarketplaceServices(string categoryID, string account);

        Task<List<MarketplaceUserOrder>> GetMarketplaceUserOrders(string account);

        Task<WebWorkResult> PostUserOrder(MarketplaceUserOrder order);

        Task<List<MarketplaceService>> SearchMarketplaceServices(string searchString, string account);

    }
}
