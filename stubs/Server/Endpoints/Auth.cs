// Part of the portal backend stand-in: sign-up with SMS codes, sign-in, tokens, the user's profile, status and app version.
using Newtonsoft.Json.Linq;

namespace PortalStandIn;

public static class AuthEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.MapGet("/rest/status", () =>
        {
            lock (s.Sync)
                return Api.Json(new { isWorking = s.Organization.IsWorking, message = new Dictionary<string, string> { ["RU"] = s.Organization.MessageRu, ["EN"] = s.Organization.MessageEn }, checkInternetIp = "127.0.0.1" });
        });

        app.Get(s, "/rest/appversion", (c, u) => Api.Json(new { iosVersion = s.Organization.IosVersion, androidVersion = s.Organization.AndroidVersion }));

        app.MapGet("/rest/{org}/isUserRegistered", (HttpContext c, string org) =>
        {
            lock (s.Sync)
            {
                if (org != s.Organization.Alias) return Api.Json(new { status = 404, success = false, messageToken = "ORGANIZATION_NOT_FOUND" }, 404);
                var phone = Phone.Normalize(c.Q("phoneNumber"));
                if (!Phone.IsValid(phone)) return Api.Json(new { status = 400, success = false, messageToken = "PHONE_INVALID" }, 400);
                return Api.Json(new { status = 200, success = true, messageToken = s.FindUser(phone) != null ? "REGISTERED" : "NOT_REGISTERED", data = new { name = s.Organization.Name } });
            }
        });

        app.MapPost("/rest/{org}/sendConfirmationCode", (HttpContext c, string org) =>
        {
            lock (s.Sync)
            {
                var phone = Phone.Normalize(c.Q("phoneNumber"));
                if (org != s.Organization.Alias || !Phone.IsValid(phone)) return Api.Text("Номер телефона введен в неверном формате", 400);
                var registered = s.FindUser(phone) != null;
                var forExisting = string.Equals(c.Q("isPhoneExist"), "true", StringComparison.OrdinalIgnoreCase);
                if (registered && !forExisting) return SmsReply("Пользователь с таким номером уже зарегистрирован", false, false);
                if (!registered && forExisting) return SmsReply("Пользователь с таким номером не найден", false, false);
                s.Codes.TryGetValue(phone, out var code);
                if (code != null && code.Verified == null && DateTime.Now - code.Sent < s.ResendInterval)
                    return SmsReply("Код уже отправлен на Ваш номер", true, false);
                if (code != null && code.Sends >= s.CodeSendLimit) return SmsReply("Вы исчерпали лимит отправлений кода. Попробуйте позже", false, false);
                Send(s, phone, code);
                return Api.Text($"Код отправлен на номер {phone}");
            }
        });

        app.MapPost("/rest/{org}/resendConfirmationCode", (HttpContext c, string org) =>
        {
            lock (s.Sync)
            {
                var phone = Phone.Normalize(c.Q("phoneNumber"));
                if (!s.Codes.TryGetValue(phone, out var code) || code.Verified != null || DateTime.Now - code.Sent > s.CodeLifetime)
                    return Api.Json(new { message = "Для Вашего номера нет активных кодов" }, 400);
                if (DateTime.Now - code.Sent < s.ResendInterval) return Api.Json(new { message = "На Ваш номер уже отправлен код" }, 400);
                if (code.Sends >= s.CodeSendLimit) return Api.Json(new { message = "Вы исчерпали лимит отправлений кода. Попробуйте позже" }, 400);
                Send(s, phone, code);
                return Api.Text("");
            }
        });

        app.MapPost("/rest/checkConfirmationCode", (HttpContext c) =>
        {
            lock (s.Sync)
            {
                var phone = Phone.Normalize(c.Q("phoneNumber"));
                if (!s.Codes.TryGetValue(phone, out var code) || DateTime.Now - code.Sent > s.CodeLifetime)
                    return Api.Text("Срок действия кода истек, запросите новый код", 400);
                if (code.Code != c.Q("code")?.Trim()) return Api.Text("Код подтверждения введен неверно", 400);
                code.Verified = DateTime.Now;
                return Api.Text("Код подтверждения введен верно");
            }
        });

        app.MapPost("/rest/{org}/registerNewUser", async (HttpContext c, string org) =>
        {
            var body = await Body(c);
            lock (s.Sync)
            {
                var phone = Phone.Normalize((string)body?["phone"]);
                var password = (string)body?["password"];
                if (!Verified(s, phone)) return Api.Text("Номер телефона не подтвержден", 400);
                if (s.FindUser(phone) != null) return Api.Text("Пользователь с таким номером уже зарегистрирован", 400);
                if (string.IsNullOrWhiteSpace(password)) return Api.Text("Пароль не задан", 400);
                s.Users.Add(s.WithDefaults(new User { Id = s.NewId(), Phone = phone, Password = password }));
                s.Codes.Remove(phone);
                return Api.Text("Пользователь успешно зарегистрирован");
            }
        });

        app.MapPost("/rest/{org}/changePassword", async (HttpContext c, string org) =>
        {
            var body = await Body(c);
            lock (s.Sync)
            {
                var phone = Phone.Normalize((string)body?["phone"]);
                var password = (string)body?["newPassword"];
                var user = s.FindUser(phone);
                if (!Verified(s, phone)) return Api.Text("Номер телефона не подтвержден", 400);
                if (user == null) return Api.Text("Пользователь с таким номером не найден", 400);
                if (string.IsNullOrWhiteSpace(password)) return Api.Text("Пароль не задан", 400);
                user.Password = password;
                s.Codes.Remove(phone);
                return Api.Text("Пароль успешно изменен");
            }
        });

        app.MapPost("/rest/{org}/login", async (HttpContext c, string org) =>
        {
            var body = await Body(c);
            lock (s.Sync)
            {
                if (org != s.Organization.Alias) return Api.Json(new { error = "Организация не найдена", status = 404 }, 404);
                var user = s.FindUser(Phone.Normalize((string)body?["username"]));
                if (user == null || user.Password != (string)body?["password"]) return Api.Json(new { errorMessage = "Логин или пароль введены неверно" }, 401);
                return Session(s, user);
            }
        });

        app.MapPost("/rest/demologin", () =>
        {
            lock (s.Sync)
            {
                var demo = s.FindUser("+70000000000");
                return demo == null ? Api.Json(new { error = "Демо-режим недоступен", status = 401 }, 401) : Session(s, demo);
            }
        });

        app.Post(s, "/rest/logout", (c, u, body) =>
        {
            s.Tokens.Remove(c.Token());
            return Api.Result(true);
        });

        app.Get(s, "/rest/getUserInfo", (c, u) => Api.Json(UserInfo(u)));
        app.Get(s, "/rest/getUserSettings", (c, u) => Api.Json(UserInfo(u)));

        app.Post(s, "/rest/postUserSettings", (c, u, body) =>
        {
            var info = Parse(body);
            if (info == null) return Api.Result(false, "Нет данных");
            u.Fio = (string)info["fioUser"] ?? u.Fio;
            var email = ((string)info["email"])?.Trim() ?? "";
            if (email != u.Email) { u.Email = email; u.EmailChecked = false; }
            foreach (var item in info["billFilesSettings"] as JArray ?? new JArray())
            {
                var setting = u.BillFiles.FirstOrDefault(b => b.SettingId == (string)item["settingId"]);
                if (setting != null && !(setting.NeedsEmail && !u.EmailChecked)) setting.Value = (bool?)item["value"] ?? setting.Value;
            }
            return Api.Result(true, "Настройки сохранены");
        });
    }

    static IResult SmsReply(string message, bool receivingSms, bool newCodeRequired) =>
        Api.Json(new { message, receivingSMS = receivingSms, newCodeRequired }, 400);

    /// <summary>The SMS gateway stand-in: a new 4-digit code, printed on the console.</summary>
    static void Send(PortalState s, string phone, SmsCode old)
    {
        var code = new SmsCode { Code = s.NewCode(), Sent = DateTime.Now, Sends = (old?.Sends ?? 0) + 1 };
        s.Codes[phone] = code;
        Console.WriteLine($"SMS to {phone}: code {code.Code}");
    }

    static bool Verified(PortalState s, string phone) =>
        s.Codes.TryGetValue(phone, out var code) && code.Verified != null && DateTime.Now - code.Verified < s.CodeLifetime;

    static IResult Session(PortalState s, User user)
    {
        var token = s.NewToken();
        s.Tokens[token] = user.Id;
        return Api.Json(new { token = "Bearer " + token, tokenId = token[..12], roles = new[] { "USER" }, oldUser = false });
    }

    public static object UserInfo(User u) => new
    {
        id = u.Id,
        fioUser = u.Fio,
        email = u.Email,
        number = u.Phone,
        emailChecked = u.EmailChecked,
        billFilesSettings = u.BillFiles.Select(b => new { settingToken = b.SettingToken, settingId = b.SettingId, value = b.Value, isDisabled = b.NeedsEmail && !u.EmailChecked, name = b.Name, priority = b.Priority })
    };

    public static async Task<JObject> Body(HttpContext c) => Parse(await new StreamReader(c.Request.Body).ReadToEndAsync()) as JObject;

    /// <summary>Parses a JSON body; names are looked up case-insensitively, as the app sends both camel and Pascal case.</summary>
    public static JToken Parse(string body)
    {
        try { return CamelNames(JToken.Parse(body)); } catch { return null; }
    }

    static JToken CamelNames(JToken t)
    {
        if (t is JObject o)
        {
            var lower = new JObject();
            foreach (var p in o.Properties()) lower[char.ToLowerInvariant(p.Name[0]) + p.Name[1..]] = CamelNames(p.Value);
            return lower;
        }
        if (t is JArray a) return new JArray(a.Select(CamelNames));
        return t;
    }
}
