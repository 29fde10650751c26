// Part of the portal backend stand-in: e-mail confirmation, notification rules per user and the organisation's phone numbers.
namespace PortalStandIn;

public static class SettingsEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Post(s, "/rest/sendEmailConfirmation", (c, u, body) =>
        {
            var email = ((string)AuthEndpoints.Parse(body)?["email"])?.Trim() ?? "";
            if (!System.Text.RegularExpressions.Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Api.Json(new { message = "Неверный адрес электронной почты", milliseconds = 0 }, 400);
            u.Email = email;
            u.EmailChecked = false;
            var token = s.NewToken();
            s.EmailLinks[token] = email;
            // The mail gateway stand-in: the letter is printed on the console.
            Console.WriteLine($"E-mail to {email}: confirm at {c.Base()}/confirmEmail?token={token}");
            return Api.Json(new { message = $"Письмо для подтверждения отправлено на {email}", milliseconds = 60000 });
        });

        app.MapGet("/confirmEmail", (HttpContext c) =>
        {
            lock (s.Sync)
                return Api.Html("Подтверждение e-mail", s.ConfirmEmail(c.Q("token") ?? "") ? "<p>Адрес подтверждён.</p>" : "<p>Ссылка недействительна.</p>");
        });

        app.Get(s, "/rest/getNotificationRuleEventsUserSettings", (c, u) =>
            Api.Json(u.Rules.Select(r => new { ruleId = r.RuleId, description = r.Description, eventType = r.EventType, subscribed = r.Subscribed })));

        app.Post(s, "/rest/postNotificationRuleEventsSettings", (c, u, body) =>
            Apply(u, new[] { AuthEndpoints.Parse(body) }) ? Api.Result(true, "Настройки уведомлений сохранены") : Api.Result(false, "INVALID_OR_EMPTY_DATA"));

        app.Post(s, "/rest/postNotificationRuleEventSettings", (c, u, body) =>
            AuthEndpoints.Parse(body) is Newtonsoft.Json.Linq.JArray rules && Apply(u, rules) ? Api.Result(true, "Настройки уведомлений сохранены") : Api.Result(false, "INVALID_OR_EMPTY_DATA"));

        app.Get(s, "/rest/getPhoneNumbers", (c, u) =>
            Api.Json(new { status = 200, success = true, data = s.Organization.Phones.Select(p => new { name = p.Name, number = p.Number, displayNumber = p.DisplayNumber }) }));
    }

    static bool Apply(User u, IEnumerable<Newtonsoft.Json.Linq.JToken> sent)
    {
        var changes = sent.Select(x => (rule: u.Rules.FirstOrDefault(r => r.RuleId == (string)x?["ruleId"]), on: (bool?)x?["subscribed"])).ToList();
        if (changes.Count == 0 || changes.Any(ch => ch.rule == null || ch.on == null)) return false;
        foreach (var (rule, on) in changes) rule.Subscribed = on.Value;
        return true;
    }
}
