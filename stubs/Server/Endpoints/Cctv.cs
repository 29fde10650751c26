// Part of the portal backend stand-in: cameras an account may watch, favourites, refreshing the rights, and the stream file.
namespace PortalStandIn;

public static class CctvEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Post(s, "/rest/video/forpost/getCameras", (c, u, body) =>
        {
            var account = s.AccountOf(u, Plain(body));
            if (account == null) return Api.Json(new object[0]);
            return Api.Json(account.Realty.House.Cameras.Where(cam => account.Cameras.Contains(cam.Id)).Select(cam => new
            {
                cameraId = cam.Id,
                cameraName = cam.Name,
                urlPreView = $"{c.Base()}/files/img/{cam.Id}.png",
                isFavored = account.Favorites.Contains(cam.Id)
            }));
        });

        app.Post(s, "/rest/video/forpost/starCamera2", (c, u, body) =>
        {
            var account = s.AccountOf(u, c.Q("accountId"));
            var cameraId = c.Q("cameraId");
            if (account == null || !account.Cameras.Contains(cameraId)) return Api.Result(false, "NO_ACCESS");
            if (!bool.TryParse(Plain(body), out var favourite)) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            if (favourite) account.Favorites.Add(cameraId); else account.Favorites.Remove(cameraId);
            return Api.Result(true);
        });

        app.Post(s, "/rest/video/forpost/updatePriveleges", (c, u, body) =>
        {
            var account = s.AccountOf(u, Plain(body));
            if (account == null) return Api.Result(false, "NO_ACCESS");
            account.Cameras = account.Realty.House.Cameras.Select(cam => cam.Id).ToList();
            return Api.Result(true, "Права доступа к камерам обновлены");
        });

        app.Post(s, "/rest/video/forpost/getStreamUrlByCameraId", (c, u, body) =>
        {
            var dto = AuthEndpoints.Parse(body);
            var account = s.AccountOf(u, (string)dto?["accountId"]);
            var cameraId = (string)dto?["cameraId"];
            if (account == null || !account.Cameras.Contains(cameraId)) return Api.Text("Нет доступа к камере", 400);
            return Api.Json($"{c.Base()}/cctv/{cameraId}.mp4");
        });

        app.MapGet("/cctv/{id}.mp4", (string id) =>
        {
            lock (s.Sync)
                return s.Houses.Any(h => h.Cameras.Any(cam => cam.Id == id)) ? Results.File(Documents.Mp4(), "video/mp4") : Results.NotFound();
        });
    }

    /// <summary>A body sent as raw text: the account number or True/False, possibly quoted.</summary>
    static string Plain(string body) => body?.Trim().Trim('"') ?? "";
}
