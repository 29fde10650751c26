// Part of the portal backend stand-in: problem requests of a realty, their types, porches, floors, dates, new requests and ratings.
namespace PortalStandIn;

public static class ProblemRequestEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/getProblemTypes", (c, u) => Api.Json(s.ProblemTypes.Where(t => t.Active).Select(Type)));

        app.Get(s, "/rest/getClosestDates", (c, u) =>
            Api.Json(Enumerable.Range(1, 7).Select(i => DateTime.Today.AddDays(i).ToString("yyyy-MM-dd"))));

        app.Get(s, "/rest/getDesiredHours", (c, u) =>
            Api.Json(DateTime.TryParse(c.Q("date"), out var day)
                ? Enumerable.Range(0, 5).Select(i => Api.Iso(day.Date.AddHours(9 + 2 * i))) : Enumerable.Empty<string>()));

        app.Get(s, "/rest/getPorches", (c, u) =>
            Api.Json((s.RealtyOf(u, c.Q("realtyId"))?.House.Porches ?? new())
                .Select(p => new { verCommonId = p.Id, porchNumber = p.Number, floorCount = p.FloorCount })));

        app.Get(s, "/rest/getFloors", (c, u) =>
        {
            var porch = s.RealtyOf(u, c.Q("realtyId"))?.House.Porches.FirstOrDefault(p => p.Id == c.Q("porchId"));
            return Api.Json(Enumerable.Range(1, porch?.FloorCount ?? 0).Select(n => new { externalId = $"{porch.Id}-{n}", name = n.ToString() }));
        });

        app.Get(s, "/rest/getProblemRequests", (c, u) =>
        {
            int.TryParse(c.Q("offset"), out var offset);
            if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = 10;
            var realty = s.RealtyOf(u, c.Q("realtyId"));
            var page = s.ProblemRequests.Where(p => realty != null && p.RealtyId == realty.Id).OrderByDescending(p => p.Created)
                .Skip(offset).Take(limit).Select(p => Dto(s, c, p)).ToList();
            return Api.Json(new { offset, limit, pageNumber = offset / limit, pageSize = page.Count, list = page });
        });

        app.Get(s, "/rest/getProblemRequest", (c, u) =>
        {
            var pr = Find(s, u, c.Q("id"));
            return pr == null ? Api.Json(new { message = "Заявка не найдена" }, 404) : Api.Json(Dto(s, c, pr));
        });

        app.PostForm(s, "/file-rest/postProblemRequest", "problemRequest", (c, u, json, files) =>
        {
            var dto = AuthEndpoints.Parse(json);
            if (dto == null) return Api.Result(false, "NULL_OR_EMPTY_DATA");
            var realty = s.RealtyOf(u, (string)dto["realtyId"]);
            if (realty == null) return Api.Result(false, "NO_ACCESS");
            var type = s.ProblemTypes.FirstOrDefault(t => t.ExternalId == (string)dto["problemTypeId"] && t.Active);
            if (type == null) return Api.Result(false, "NULL_OR_EMPTY_PROBLEM_TYPE");
            if (type.ProblemPlaceType == "COMMON" && string.IsNullOrEmpty((string)dto["porch"])) return Api.Result(false, "NULL_OR_EMPTY_PORCH");
            if (type.ProblemPlaceType == "COMMON" && string.IsNullOrEmpty((string)dto["floor"])) return Api.Result(false, "NULL_OR_EMPTY_FLOOR");
            var phone = ((string)dto["phone"])?.Trim();
            if (string.IsNullOrEmpty(phone)) return Api.Result(false, "NULL_OR_EMPTY_PHONE");
            DateTime? desired = null;
            try { desired = (DateTime?)dto["desiredDatetime"]; } catch (FormatException) { }
            if (desired == null || desired < DateTime.Today) return Api.Result(false, "NULL_OR_EMPTY_DESIRED_DATETIME"); // no hour chosen: the app sends 0001-01-01
            var pr = new ProblemRequest
            {
                Id = s.NextNumber().ToString(), RealtyId = realty.Id, Account = (realty.Accounts.FirstOrDefault(a => a.Number == (string)dto["accountId"]) ?? realty.Primary)?.Number,
                TypeId = type.ExternalId, Comment = (string)dto["comment"], Porch = (string)dto["porch"], Floor = (string)dto["floor"], Phone = phone,
                Created = DateTime.Now, Desired = desired.Value, Files = files
            };
            s.ProblemRequests.Add(pr);
            return Api.Json(new { status = 200, success = true, data = new Dictionary<string, string> { ["problemRequestId"] = pr.Id } });
        });

        app.Post(s, "/rest/rateProblemRequest", (c, u, body) =>
        {
            var pr = Find(s, u, c.Q("verCommonId"));
            if (pr == null) return Api.Result(false, "NO_ACCESS");
            if (pr.StatusToken != "DONE" || !int.TryParse(c.Q("rating"), out var rating) || rating < 0 || rating > 5) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            pr.Rating = rating;
            pr.RatingComment = c.Q("comment");
            pr.Confirmed = c.Q("confirmationToken") ?? "NO_DATA";
            return Api.Result(true);
        });
    }

    static ProblemRequest Find(PortalState s, User u, string id) => s.ProblemRequests.FirstOrDefault(p => p.Id == id && s.RealtyOf(u, p.RealtyId) != null);

    static object Type(ProblemType t) => new { externalId = t.ExternalId, name = t.Name, problemPlaceType = t.ProblemPlaceType, active = t.Active };

    static object Dto(PortalState s, HttpContext c, ProblemRequest p) => new
    {
        id = p.Id,
        externalId = p.Id,
        problemRequestNumber = p.Id,
        displayNumber = "№ " + p.Id,
        comment = p.Comment,
        accountNumber = p.Account,
        problemType = Type(s.ProblemTypes.First(t => t.ExternalId == p.TypeId)),
        desiredDatetime = Api.Iso(p.Desired),
        createDatetime = Api.Iso(p.Created),
        executionDatetime = p.Executed == null ? null : Api.Iso(p.Executed.Value),
        porchNumber = p.Porch,
        floorNumber = p.Floor,
        accountExternalId = p.Account,
        realtyExternalId = p.RealtyId,
        phone = p.Phone,
        statusToken = p.StatusToken,
        documentUrls = p.Files.Where(s.Files.ContainsKey).Select(id => c.FileUrl(s.Files[id])),
        active = p.StatusToken is not ("CLOSED" or "CANCELLED"),
        rating = p.Rating,
        ratingComment = p.RatingComment,
        dispatcherComment = p.DispatcherComment,
        plannedVisitDatetimeString = p.StatusToken == "EMPLOYEE_ASSIGNED" ? p.Desired.ToString("dd.MM.yyyy HH:mm") : null,
        isConfirmedByUser = p.Confirmed,
        employeeName = p.EmployeeName
    };
}
