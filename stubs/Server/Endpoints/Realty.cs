// Part of the portal backend stand-in: the user's realties with their accounts and features, address search, adding and removing.
using System.Globalization;

namespace PortalStandIn;

public static class RealtyEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/site/getRealtiesInfoAndStatus", (c, u) => Api.Json(s.RealtiesOf(u).Select(r => Realty(s, u, r))));
        app.Get(s, "/rest/site/getUserRealties", (c, u) => Api.Json(s.RealtiesOf(u).Select(r => Realty(s, u, r))));

        app.Get(s, "/rest/site/getRealtyInfoAndStatus", (c, u) =>
        {
            var r = s.RealtyOf(u, c.Q("realtyId"));
            return r == null ? Api.Json(new { message = "Объект не найден" }, 404) : Api.Json(Realty(s, u, r));
        });

        app.Get(s, "/rest/site/getAccounts", (c, u) =>
            Api.Json((s.RealtyOf(u, c.Q("realtyId"))?.Accounts ?? new()).Select(a => Account(s, a))));

        app.Get(s, "/rest/getSuitableAddress", (c, u) =>
        {
            var words = (c.Q("searchString") ?? "").ToLowerInvariant().Split(new[] { ' ', ',', '.' }, StringSplitOptions.RemoveEmptyEntries);
            return Api.Json(s.Houses
                .Where(h => words.Length > 0 && words.All(w => $"{h.FullStreetName} {h.AddressString}".ToLowerInvariant().Contains(w)))
                .Select(h => new { street = h.Street, houseNumber = h.HouseNumber, buildingNumber = h.BuildingNumber, fullStreetName = h.FullStreetName, letter = h.Letter, addressId = h.Id, typeString = h.TypeString }));
        });

        app.Post(s, "/rest/site/postRealty", (c, u, body) =>
        {
            var dto = AuthEndpoints.Parse(body);
            var house = s.Houses.FirstOrDefault(h => h.Id == (string)dto?["addressVerCommonId"]);
            if (house == null) return Api.Json(new { message = "Адрес не найден" }, 400);
            var number = ((string)dto["apartmentNumber"])?.Trim();
            var realty = house.Realties.FirstOrDefault(r => string.Equals(r.Number, number, StringComparison.OrdinalIgnoreCase));
            if (realty == null) return Api.Json(new { message = $"Помещение {number} по адресу {house.FullStreetName} не найдено" }, 400);
            var account = ((string)dto["accountNumber"])?.Trim();
            if (realty.Accounts.All(a => a.Number != account)) return Api.Json(new { message = $"Лицевой счёт {account} не относится к помещению {number}" }, 400);
            if (u.Realties.Contains(realty.Id)) return Api.Json(new { message = "Этот объект уже добавлен" }, 400);
            u.Realties.Add(realty.Id);
            return Api.Json(new { message = $"Объект «{house.AddressString}, {realty.Number}» добавлен" });
        });

        app.Post(s, "/rest/site/deleteRealty", (c, u, body) =>
        {
            var id = c.Q("realtyVerCommId");
            if (s.LockedRealties.Contains(id) && u.Realties.Contains(id)) return Api.Json(new { message = "Объект нельзя удалить: обратитесь в управляющую компанию" }, 400);
            if (!u.Realties.Remove(id)) return Api.Json(new { message = "Объект не найден" }, 400);
            return Api.Json(new { message = "Объект удалён" });
        });
    }

    public static object Realty(PortalState s, User u, Realty r) => new
    {
        id = r.Id,
        realtyType = r.Type,
        realtyNumber = r.Number,
        addressString = r.House.AddressString,
        realtyTypeIcon = r.Icon,
        notificationCount = s.NoticesOf(u).Count(n => !u.ReadNotifications.Contains(n.Id) && r.Accounts.Any(a => a.Number == n.Account)),
        currentDate = DateTime.Now.ToString("dd.MM.yy"),
        dayPeriodEnd = Api.Epoch(MeterEndpoints.PeriodEnd(s)),
        billingPeriodStarted = false,
        saldoArrearsAlert = r.Primary?.Balance < 0,
        accounts = r.Accounts.Select(a => Account(s, a)),
        features = r.House.Features
    };

    public static object Account(PortalState s, Account a)
    {
        var lastPayment = a.Payments.OrderByDescending(p => p.Date).FirstOrDefault();
        var lastBill = a.Bills.OrderByDescending(b => b.Date).FirstOrDefault();
        return new
        {
            id = a.Number,
            accountNumber = a.Number,
            serviceName = a.ServiceName,
            serviceType = a.ServiceType,
            requireMeters = a.Realty.Meters.Count > 0,
            serviceIds = new[] { "1" },
            balance = a.Balance,
            debtAmount = Math.Max(0, -a.Balance),
            isSentMeterReadings = a.Realty.Meters.Any(m => MeterEndpoints.Current(s, m)?.ByUser == true),
            saldoBalanceUpdateDate = DateTime.Now.ToString("dd.MM.yy"),
            billBillingPeriod = lastBill?.Date.ToString("dd.MM.yy"),
            lastPaymentDate = lastPayment?.Date.ToString("dd.MM.yy"),
            lastPaymentAmount = lastPayment?.Amount,
            cameraVendor = a.Realty.House.Cameras.Count > 0 ? "FORPOST" : null
        };
    }

    public static string Money(decimal amount) => amount.ToString("N2", CultureInfo.GetCultureInfo("ru-RU"));
}
