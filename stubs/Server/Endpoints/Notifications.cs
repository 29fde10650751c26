// Part of the portal backend stand-in: the user's notifications (urgent ones and actions), read marks, closing and the unread count.
using Newtonsoft.Json;

namespace PortalStandIn;

public static class NotificationEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/getNotifications", (c, u) =>
        {
            int.TryParse(c.Q("offset"), out var offset);
            if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = 10;
            var page = s.NoticesOf(u).Skip(offset).Take(limit).Select(n => Dto(c, u, n)).ToList();
            return Api.Json(new { offset, limit, pageNumber = offset / limit, pageSize = page.Count, list = page });
        });

        app.Get(s, "/rest/getUnreadNotificationsNumber", (c, u) => Api.Json(s.NoticesOf(u).Count(n => !u.ReadNotifications.Contains(n.Id))));

        app.Post(s, "/rest/postNotificationRead", (c, u, body) =>
        {
            var n = s.NoticesOf(u).FirstOrDefault(x => x.Id == c.Q("notificationId"));
            if (n == null) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            u.ReadNotifications.Add(n.Id);
            return Api.Result(true);
        });

        app.Post(s, "/rest/postNotificationClose", (c, u, body) =>
        {
            var n = s.NoticesOf(u).FirstOrDefault(x => x.Id == c.Q("notificationId"));
            if (n == null) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            if (n.Important) return Api.Result(false, "NO_ACCESS");
            u.ClosedNotifications.Add(n.Id);
            return Api.Result(true);
        });

        app.Post(s, "/rest/markAllAsRead", (c, u, body) =>
        {
            foreach (var n in s.NoticesOf(u)) u.ReadNotifications.Add(n.Id);
            return Api.Result(true);
        });
    }

    static object Dto(HttpContext c, User u, Notice n)
    {
        var data = n.Data.ToDictionary(d => d.Key, d => c.Abs(d.Value));
        return new
        {
            id = n.Id,
            title = n.Title,
            text = n.Text,
            shortText = n.Text.Length > 100 ? n.Text[..100] : n.Text,
            htmlText = (n.HtmlText ?? n.Text).Replace("href=\"/", $"href=\"{c.Base()}/"),
            icon = n.Icon,
            iconColor = n.IconColor,
            outerLink = data.GetValueOrDefault("EXTERNAL_LINK"),
            metaData = JsonConvert.SerializeObject(new { action = n.Action, data }),
            isImportant = n.Important,
            isViewed = u.ReadNotifications.Contains(n.Id),
            startDate = Api.Iso(n.StartDate),
            endDate = Api.Iso(n.StartDate.AddDays(30)),
            accountVerCommonId = n.Account
        };
    }
}
