/*
 * Reads marketplace data for an account: service categories, the services in a category, services
 * matching a search string and the user's own orders. It also submits new orders. Each read builds
 * a GET with its arguments in a parameter dictionary and deserializes the reply with the base
 * class's Default settings. The order post goes through ExecutePostRequestAsync and hands the
 * server's WebWorkResult back as is.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.Models.Marketplace;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork
{
    /// <summary>
    /// Marketplace client. Every list call unwraps the Data field of a WebWorkResult envelope.
    /// </summary>
    public class MarketPlaceWebWorkImpl : WebWorkBase, IMarketPlaceWebWork
    {
        public async Task<List<MarketplaceServiceCategory>> GetMarketplaceServiceCategories(string account)
        {
            return await ExecuteRequestAsync(
                    requestCreator: () =>
                    {
                        return
                            CreateGetRequest("/rest/marketplace/getServiceCategories", new Dictionary<string, string>
                            {
                                {"account", account}
                            });
                    },
                    resultCreator: content =>
                    {
                        // If the reply deserializes to null, for instance a body of null, reading
                        // Data throws. An envelope without Data gives a null list rather than an
                        // empty one.
                        var res = JsonConvert.DeserializeObject<WebWorkResult<List<MarketplaceServiceCategory>>>(content, Default);
                        return res.Data;
                    });
        }

        public async Task<List<MarketplaceService>> GetMarketplaceServices(string categoryID, string account)
        {
            return await ExecuteRequestAsync(
                    requestCreator: () =>
                    {
                        // Has the same shape as the category call, with the category id added to
                        // the parameters next to the account.
                        return CreateGetRequest("/rest/marketplace/getServices", new Dictionary<string, string>
                            {
                                {"categoryId", categoryID},
                                {"account", account}
                            });
                    },
                    resultCreator: content =>
                    {
                        var res = JsonConvert.DeserializeObject<WebWorkResult<List<MarketplaceService>>>(content, Default);
                        return res.Data;
                    });
        }

        public async Task<List<MarketplaceUserOrder>> GetMarketplaceUserOrders(string account)
        {
            return await ExecuteRequestAsync(
                    requestCreator: () =>
                    {
                        return CreateGetRequest("/rest/marketplace/getMarketplaceUserOrders", new Dictionary<string, string>
                            {
                                {"account", account}
                            });
                    },
                    resultCreator: content =>
                    {
                        // Orders come back typed as MarketplaceUserOrder, the same type
                        // PostUserOrder sends, so fetched and posted orders share one shape.
                        var res = JsonConvert.DeserializeObject<WebWorkResult<List<MarketplaceUserOrder>>>(content, Default);
                        return res.Data;
                    });
        }


        public async Task<WebWorkResult> PostUserOrder(MarketplaceUserOrder order)
        {
            return await ExecutePostRequestAsync(requestCreator: () =>
            {
                // The whole order is serialized with the base Serialize helper and sent as a JSON
                // body. No account is passed separately, unlike the read calls.
                var content = new StringContent(Serialize(order), Encoding.UTF8, JsonContentType);

                return CreatePostRequest("/rest/marketplace/createUserOrder", content, null);
            });
        }


        public async Task<List<MarketplaceService>> SearchMarketplaceServices(string searchString, string account)
        {
            return await ExecuteRequestAsync(
                    requestCreator: () =>
                    {
                        // The search text is put into the parameter dictionary unchanged, with no
                        // trimming or empty check here.
                        return CreateGetRequest("/rest/marketplace/searchServices",
                            new Dictionary<string, string>
                            {
                                {"account", account},
                                {"searchString", searchString}
                            });
                    },
                    resultCreator: content =>
                    {
                        var res = JsonConvert.DeserializeObject<WebWorkResult<List<MarketplaceService>>>(content, Default);
                        return res.Data;
                    });
        }
    }
}
