// Part of the portal backend stand-in: appeals of an account, their chat with files, and the uploaded files themselves.
namespace PortalStandIn;

public static class AppealEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/getUserAppeals", (c, u) =>
        {
            int.TryParse(c.Q("offset"), out var offset);
            if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = 10;
            var list = s.AccountOf(u, c.Q("accountId")) == null ? new List<Appeal>()
                : s.Appeals.Where(a => a.Account == c.Q("accountId")).OrderByDescending(a => a.Created).ToList();
            var page = list.Skip(offset).Take(limit).Select(a => Dto(s, a)).ToList();
            return Api.Json(new { offset, limit, pageNumber = offset / limit, pageSize = page.Count, list = page });
        });

        app.Get(s, "/rest/getAppeal", (c, u) =>
        {
            var a = Find(s, u, c.Q("appealId"));
            return a == null ? Api.Json(new { message = "Обращение не найдено" }, 404) : Api.Json(Dto(s, a));
        });

        app.Get(s, "/rest/getAppealMessages", (c, u) =>
        {
            var a = Find(s, u, c.Q("appealId"));
            if (a == null) return Api.Json(new { appealId = c.Q("appealId"), appealMessages = new object[0] }, 404);
            var reply = Api.Json(new
            {
                appealId = a.Id,
                appealMessages = a.Messages.OrderBy(m => m.Created).Select(m => new
                {
                    message = m.Text,
                    createDate = Api.Iso(m.Created),
                    fioUser = m.Author,
                    readDate = m.ReadDate == null ? null : Api.Iso(m.ReadDate.Value),
                    readed = m.ReadDate != null,
                    readerMessage = m.FromUser,
                    messageId = m.Id,
                    files = m.Files.Where(s.Files.ContainsKey).Select(id => s.Files[id])
                        .Select(f => new { name = f.Name, type = f.ContentType, size = (long)f.Data.Length, fileInfoId = f.Id, path = c.FileUrl(f) })
                })
            });
            foreach (var m in a.Messages.Where(m => !m.FromUser && m.ReadDate == null)) m.ReadDate = DateTime.Now;
            return reply;
        });

        app.PostForm(s, "/file-rest/postAppeal", "appeal", (c, u, json, files) =>
        {
            var dto = AuthEndpoints.Parse(json);
            if (dto == null) return Api.Result(false, "NULL_OR_EMPTY_DATA");
            var account = s.AccountOf(u, (string)dto["accountId"]);
            if (account == null) return Api.Result(false, "NO_ACCESS");
            var subject = ((string)dto["subject"])?.Trim();
            var text = ((string)dto["messageBody"])?.Trim();
            if (string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(text)) return Api.Result(false, "NULL_OR_EMPTY_DATA");
            if (files.Count > 5) return Api.Result(false, "ATTACHMENT_COUNT_LIMIT_EXCEEDED");
            var appeal = new Appeal
            {
                Id = s.NextNumber().ToString(), Account = account.Number, RealtyId = account.Realty.Id, UserName = string.IsNullOrEmpty(u.Fio) ? u.Phone : u.Fio,
                Subject = subject, Created = DateTime.Now
            };
            appeal.Messages.Add(new AppealMessage { Id = s.NextNumber(), Text = text, FromUser = true, Author = appeal.UserName, Created = DateTime.Now, Files = files });
            s.Appeals.Add(appeal);
            return Api.Json(new { status = 200, success = true, data = new Dictionary<string, string> { ["appealId"] = appeal.Id } });
        });

        app.PostForm(s, "/file-rest/postAppealMessageWithFile", "appealMessage", (c, u, json, files) =>
        {
            var dto = AuthEndpoints.Parse(json);
            var appeal = Find(s, u, (string)dto?["appealId"]);
            if (appeal == null) return Api.Result(false, dto == null ? "NULL_OR_EMPTY_DATA" : "NO_ACCESS");
            var text = ((string)dto["message"])?.Trim() ?? "";
            if (text.Length == 0 && files.Count == 0) return Api.Result(false, "NULL_OR_EMPTY_DATA");
            appeal.Messages.Add(new AppealMessage { Id = s.NextNumber(), Text = text, FromUser = true, Author = string.IsNullOrEmpty(u.Fio) ? u.Phone : u.Fio, Created = DateTime.Now, Files = files });
            return Api.Result(true);
        });

        app.MapGet("/files/upload/{id:long}/{name}", (long id) =>
        {
            lock (s.Sync)
                return s.Files.TryGetValue(id, out var f) ? Results.File(f.Data, f.ContentType, f.Name) : Results.NotFound();
        });
    }

    static Appeal Find(PortalState s, User u, string id) => s.Appeals.FirstOrDefault(a => a.Id == id && s.AccountOf(u, a.Account) != null);

    static object Dto(PortalState s, Appeal a)
    {
        var realty = s.FindRealty(a.RealtyId);
        var answers = a.Messages.Where(m => !m.FromUser).ToList();
        var first = a.Messages.OrderBy(m => m.Created).FirstOrDefault()?.Text ?? "";
        return new
        {
            appealNumber = a.Id,
            displayNumber = "№ " + a.Id,
            subject = a.Subject,
            date = Api.Iso(a.Created),
            dateString = a.Created.ToString("dd.MM.yyyy"),
            userName = a.UserName,
            userAddress = realty?.House.AddressString,
            userRealtyNumber = realty?.Number,
            accountNumber = a.Account,
            status = a.Status,
            statusToken = a.StatusToken,
            uncheckedMessageCount = answers.Count(m => m.ReadDate == null),
            message = first.Length > 140 ? first[..140] : first,
            lastAnswerTime = answers.Count == 0 ? "" : answers.Max(m => m.Created).ToString("dd.MM.yyyy HH:mm")
        };
    }
}
