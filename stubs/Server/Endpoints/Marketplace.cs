// Part of the portal backend stand-in: marketplace categories and services, search, new orders and the account's orders.
using System.Globalization;
using System.Net;

namespace PortalStandIn;

public static class MarketplaceEndpoints
{
    static readonly Dictionary<string, string> StatusNames = new()
    {
        ["NEW"] = "Новый", ["ACCEPTED"] = "Принят", ["WORKER_ASSIGNED"] = "Назначен исполнитель", ["DELAYED_EXECUTION"] = "Выполнение отложено",
        ["REOPENED"] = "Возобновлён", ["CLOSED"] = "Выполнен", ["CANCELLED"] = "Отменён"
    };

    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/marketplace/getServiceCategories", (c, u) =>
            Api.Json(new
            {
                data = s.AccountOf(u, c.Q("account")) == null ? new List<object>() : s.Categories.Select(cat => (object)new
                {
                    id = cat.Id, title = cat.Title, imageUrl = $"{c.Base()}/files/img/category-{cat.Id}.png",
                    serviceCount = s.Services.Count(x => x.CategoryId == cat.Id), color = cat.Color, icon = cat.Icon
                }).ToList()
            }));

        app.Get(s, "/rest/marketplace/getServices", (c, u) =>
        {
            var category = s.Categories.FirstOrDefault(x => x.Id == c.Q("categoryId"));
            return Services(c, s.AccountOf(u, c.Q("account")) == null ? null : s.Services.Where(x => x.CategoryId == category?.Id));
        });

        app.Get(s, "/rest/marketplace/searchServices", (c, u) =>
        {
            var text = c.Q("searchString")?.Trim() ?? "";
            return Services(c, s.AccountOf(u, c.Q("account")) == null || text.Length == 0 ? null
                : s.Services.Where(x => x.Title.Contains(text, StringComparison.OrdinalIgnoreCase) || x.HtmlDescription.Contains(text, StringComparison.OrdinalIgnoreCase)));
        });

        app.Post(s, "/rest/marketplace/createUserOrder", (c, u, body) =>
        {
            var dto = AuthEndpoints.Parse(body);
            var service = s.Services.FirstOrDefault(x => x.Id == ((int?)dto?["serviceId"] ?? -1));
            if (service == null) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            var account = s.AccountOf(u, (string)dto["userIdentity"]);
            if (account == null) return Api.Result(false, "NO_ACCESS");
            var phone = ((string)dto["phone"])?.Trim();
            if (string.IsNullOrEmpty(phone)) return Api.Result(false, "NULL_OR_EMPTY_PHONE");
            // The provider takes the wished date and time as the appointed one.
            var wished = string.Join(" ", new[] { (string)dto["preferredDate"], (string)dto["preferredTime"] }.Where(x => !string.IsNullOrWhiteSpace(x)));
            var order = new Order
            {
                Id = (int)s.NextNumber(), ServiceId = service.Id, Account = account.Number, Phone = phone, Email = (string)dto["email"],
                PreferredDate = (string)dto["preferredDate"], PreferredTime = (string)dto["preferredTime"], Comment = (string)dto["comment"],
                AppointedDateTime = wished.Length > 0 ? wished : null, Created = DateTime.Now
            };
            s.Orders.Add(order);
            return Api.Json(new { status = 200, success = true, data = new Dictionary<string, string> { ["orderId"] = order.Id.ToString() } });
        });

        app.Get(s, "/rest/marketplace/getMarketplaceUserOrders", (c, u) =>
            Api.Json(new
            {
                data = s.AccountOf(u, c.Q("account")) == null ? new List<object>() : s.Orders.Where(o => o.Account == c.Q("account")).OrderByDescending(o => o.Created).Select(o =>
                {
                    var service = s.Services.First(x => x.Id == o.ServiceId);
                    return (object)new
                    {
                        id = o.Id, serviceId = o.ServiceId, serviceTitle = service.Title, userIdentity = o.Account, phone = o.Phone, email = o.Email,
                        price = service.Price, orderCreatedDateTime = o.Created.ToString("dd.MM.yyyy HH:mm"), preferredDate = o.PreferredDate,
                        preferredTime = o.PreferredTime, appointedDateTime = o.AppointedDateTime, comment = o.Comment,
                        status = StatusNames.GetValueOrDefault(o.StatusToken, o.StatusToken), statusToken = o.StatusToken
                    };
                }).ToList()
            }));

        app.MapGet("/marketplace/provider/{id}", (string id) =>
        {
            lock (s.Sync)
            {
                var category = s.Categories.FirstOrDefault(x => x.Id == id);
                return category == null ? Results.NotFound() : Api.Html("Исполнитель: " + WebUtility.HtmlEncode(category.Title),
                    string.Concat(s.Services.Where(x => x.CategoryId == id).Select(x => $"<p>{WebUtility.HtmlEncode(x.Title)}</p>")));
            }
        });
    }

    static IResult Services(HttpContext c, IEnumerable<Service> services) =>
        Api.Json(new
        {
            data = (services ?? Enumerable.Empty<Service>()).Select(x => new
            {
                id = x.Id, imageUrl = $"{c.Base()}/files/img/service-{x.Id}.png", title = x.Title, price = x.Price,
                priceAsString = x.Price > 0 ? x.Price.ToString("N0", CultureInfo.GetCultureInfo("ru-RU")) + " ₽" : "по договорённости",
                htmlDescription = x.HtmlDescription, providerSiteUrl = c.Abs(x.ProviderSiteUrl)
            }).ToList()
        });
}
