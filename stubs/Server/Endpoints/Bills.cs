// Part of the portal backend stand-in: bills and payments history, receipts, payment options and the billing service (payments stay unpaid until a test marks them paid).
using System.Globalization;

namespace PortalStandIn;

public static class BillEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/getFinanceHistory", (c, u) =>
        {
            var account = s.AccountOf(u, c.Q("accountNumber"));
            int.TryParse(c.Q("offset"), out var offset);
            if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = int.MaxValue;
            IEnumerable<object> rows = c.Q("operationType") == "1"
                ? (account?.Payments ?? new()).OrderByDescending(p => p.Date)
                    .Select(p => new { creationDate = Api.Iso(p.Date), amount = p.Amount, source = p.Source, operationType = "PAYMENT" })
                : (account?.Bills ?? new()).OrderByDescending(b => b.Date)
                    .Select(b => new { creationDate = Api.Iso(b.Date), amount = b.Amount, source = "Начисление за " + b.Date.ToString("MMMM yyyy", CultureInfo.GetCultureInfo("ru-RU")), operationType = "BILL", billFileUrl = $"{c.Base()}/files/bills/{b.Id}.pdf" });
            var page = rows.Skip(offset).Take(limit).ToList();
            return Api.Json(new { offset, limit = limit == int.MaxValue ? page.Count : limit, pageNumber = limit == int.MaxValue ? 0 : offset / limit, pageSize = page.Count, list = page }, account == null ? 404 : 200);
        });

        app.MapGet("/files/bills/{id}.pdf", (string id) =>
        {
            lock (s.Sync)
            {
                var account = s.AllAccounts.FirstOrDefault(a => a.Bills.Any(b => b.Id == id));
                var bill = account?.Bills.First(b => b.Id == id);
                return bill == null ? Results.NotFound() : Results.File(Documents.Pdf($"Receipt No. {bill.Id}", $"Account: {account.Number}",
                    $"Address: {Documents.Latin(account.Realty.House.AddressString)}, {account.Realty.Number}", $"Period: {bill.Date:MM.yyyy}",
                    $"Amount due: {bill.Amount.ToString("0.00", CultureInfo.InvariantCulture)} RUB"), "application/pdf");
            }
        });

        app.Get(s, "/rest/getPaymentOptions", (c, u) =>
        {
            if (s.AccountOf(u, c.Q("accountVerCommonId")) == null) return Api.Json(new object[0]);
            var device = c.Q("deviceType");
            return Api.Json(s.PaymentOptions.Where(o => o.DeviceTypes.Count == 0 || o.DeviceTypes.Contains(device)).Select(o => new
            {
                serviceId = o.ServiceId, languageCode = "ru", paymentDeviceTypes = o.DeviceTypes, imageType = o.ImageType, image = o.Image,
                buttonText = o.ButtonText, token = o.Token, htmlText = o.HtmlText, isEmailRequired = o.IsEmailRequired, openWithType = o.OpenWithType,
                @params = new Dictionary<string, string>()
            }));
        });

        app.Post(s, "/rest/postUserPayment", (c, u, body) =>
        {
            var dto = AuthEndpoints.Parse(body);
            var account = s.AccountOf(u, (string)dto?["accountIdentity"]);
            if (account == null) return Api.Result(false, "NO_ACCESS");
            var option = s.PaymentOptions.FirstOrDefault(o => o.Token == (string)dto["token"]);
            var amount = (decimal?)dto["amount"] ?? 0;
            var email = ((string)dto["email"])?.Trim();
            if (option == null || amount < 1 || (option.IsEmailRequired && string.IsNullOrEmpty(email))) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            var url = $"{c.Base()}/pay/{NewPayment(s, account, amount, email, option.Token)}";
            return Api.Json(new
            {
                status = 200, success = true,
                data = new
                {
                    languageCode = (string)dto["languageCode"] ?? "ru", paymentDeviceType = (string)dto["paymentDeviceType"], amount, externalURL = url,
                    authorizedSuccessRedirect = url, authorizedFailRedirect = url, anonymousSuccessRedirect = url, anonymousFailRedirect = url
                }
            });
        });

        app.Post(s, "/rest/postData", (c, u, body) =>
        {
            var dto = AuthEndpoints.Parse(body);
            var account = s.AccountOf(u, (string)dto?["accountId"]);
            decimal.TryParse((string)dto?["toPay"], NumberStyles.Number, CultureInfo.InvariantCulture, out var amount);
            if (account == null || amount < 1) return Api.Json(new { error = "Неверные данные платежа" }, 400);
            return Api.Json(new { redirect_url = $"{c.Base()}/pay/{NewPayment(s, account, amount, (string)dto["ownerEmail"], "site")}" });
        });

        // The gateway page the app opens: the billing stand-in never takes the money itself.
        app.MapGet("/pay/{id}", (string id) =>
        {
            lock (s.Sync)
            {
                if (!s.Payments.TryGetValue(id, out var p)) return Results.NotFound();
                return Api.Html("Оплата услуг ЖКУ", $"<p>Лицевой счёт: {p.Account}</p><p>Сумма: {RealtyEndpoints.Money(p.Amount)} ₽</p>" +
                    $"<p id=\"status\">Статус: {(p.Paid ? "оплачено" : "не оплачено")}</p>" +
                    (p.Paid ? "" : "<p>Платёжный шлюз недоступен в тестовой среде: платёж не проведён.</p>"));
            }
        });
    }

    static string NewPayment(PortalState s, Account account, decimal amount, string email, string token)
    {
        var p = new PaymentRequest { Id = s.NewId(), Account = account.Number, Amount = amount, Email = email, Token = token, Created = DateTime.Now };
        s.Payments[p.Id] = p;
        Console.WriteLine($"Payment {p.Id}: {p.Amount.ToString(CultureInfo.InvariantCulture)} to account {p.Account}, unpaid");
        return p.Id;
    }
}
