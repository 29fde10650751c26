// Part of the portal backend stand-in: hosts the endpoints in process and holds the shared reply helpers.
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json;

namespace PortalStandIn;

public sealed class PortalServer : IAsyncDisposable
{
    readonly WebApplication app;

    public string Url { get; }
    public PortalState State { get; }

    PortalServer(WebApplication app, PortalState state, string url) { this.app = app; State = state; Url = url; }

    public static async Task<PortalServer> StartAsync(string url = "http://127.0.0.1:0", string dataFile = null)
    {
        var state = PortalState.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        // Leaves Ctrl+C and SIGTERM to the host process (a test runner, or Program), not to this server.
        builder.Services.AddSingleton<IHostLifetime, NoLifetime>();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        app.Use(async (c, next) =>
        {
            bool drop;
            lock (state.Sync) drop = state.Unreachable.Any(p => c.Request.Path.Value.Contains(p));
            if (drop) c.Abort(); else await next();
        });
        AuthEndpoints.Map(app, state);
        RealtyEndpoints.Map(app, state);
        MeterEndpoints.Map(app, state);
        BillEndpoints.Map(app, state);
        AppealEndpoints.Map(app, state);
        ProblemRequestEndpoints.Map(app, state);
        PollEndpoints.Map(app, state);
        NotificationEndpoints.Map(app, state);
        MediaEndpoints.Map(app, state);
        CctvEndpoints.Map(app, state);
        MarketplaceEndpoints.Map(app, state);
        SettingsEndpoints.Map(app, state);
        await app.StartAsync();
        var bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        return new PortalServer(app, state, bound.TrimEnd('/'));
    }

    public async ValueTask DisposeAsync()
    {
        await app.StopAsync();
        await app.DisposeAsync();
    }
}

/// <summary>
/// Both members return at once and register nothing. The generic host's default console lifetime
/// hooks Ctrl+C and SIGTERM to stop the application and logs its start-up notes. With this lifetime
/// the server keeps running until DisposeAsync stops it or something calls StopApplication.
/// </summary>
sealed class NoLifetime : IHostLifetime
{
    public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

/// <summary>Reply and request helpers shared by the endpoint files.</summary>
public static class Api
{
    static readonly JsonSerializerSettings Settings = new() { NullValueHandling = NullValueHandling.Ignore };

    public static IResult Json(object value, int status = 200) =>
        Results.Content(JsonConvert.SerializeObject(value, Settings), "application/json; charset=utf-8", Encoding.UTF8, status);
    public static IResult Text(string text, int status = 200) => Results.Content(text, "text/plain; charset=utf-8", Encoding.UTF8, status);
    public static IResult Html(string title, string body) =>
        Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>", "text/html; charset=utf-8", Encoding.UTF8);
    /// <summary>A generic POST reply the app reads as WebWorkResult.</summary>
    public static IResult Result(bool success, string messageToken = null, int? status = null) =>
        Json(new { status = status ?? (success ? 200 : 400), success, messageToken }, status ?? (success ? 200 : 400));
    public static IResult Forbidden() => Json(new { status = 403, error = "Forbidden", message = "Токен недействителен" }, 403);

    public static string Q(this HttpContext c, string name) { var v = c.Request.Query[name]; return v.Count == 0 ? null : v.ToString(); }
    public static string Base(this HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}";
    /// <summary>Seed addresses that start with "/" live on this server.</summary>
    public static string Abs(this HttpContext c, string url) => url != null && url.StartsWith('/') ? c.Base() + url : url;
    public static string Iso(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");
    /// <summary>Milliseconds since 1970; a date without a kind (a billing period) is taken as UTC midnight, as the portal sends them.</summary>
    public static long Epoch(DateTime d) =>
        new DateTimeOffset(d.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(d, DateTimeKind.Utc) : d.ToUniversalTime()).ToUnixTimeMilliseconds();

    /// <summary>The token of "Authorization: Bearer &lt;token&gt;".</summary>
    public static string Token(this HttpContext c)
    {
        var auth = c.Request.Headers.Authorization.ToString();
        var space = auth.IndexOf(' ');
        return space < 0 ? "" : auth[(space + 1)..].Trim();
    }

    public static User UserOf(this PortalState s, HttpContext c) =>
        s.Tokens.TryGetValue(c.Token(), out var id) ? s.Users.FirstOrDefault(u => u.Id == id) : null;

    /// <summary>Runs the handler under the state lock for a signed-in user; 403 otherwise.</summary>
    static IResult Authorized(PortalState s, HttpContext c, Func<User, IResult> h)
    {
        lock (s.Sync) { var u = s.UserOf(c); return u == null ? Forbidden() : h(u); }
    }

    public static void Get(this WebApplication app, PortalState s, string path, Func<HttpContext, User, IResult> h) =>
        app.MapGet(path, (HttpContext c) => Authorized(s, c, u => h(c, u)));

    public static void Post(this WebApplication app, PortalState s, string path, Func<HttpContext, User, string, IResult> h) =>
        app.MapPost(path, async (HttpContext c) =>
        {
            var body = await new StreamReader(c.Request.Body, Encoding.UTF8).ReadToEndAsync();
            return Authorized(s, c, u => h(c, u, body));
        });

    /// <summary>A multipart POST: the JSON part named <paramref name="part"/> and the uploaded "files" parts, stored.</summary>
    public static void PostForm(this WebApplication app, PortalState s, string path, string part, Func<HttpContext, User, string, List<long>, IResult> h) =>
        app.MapPost(path, async (HttpContext c) =>
        {
            bool signedIn;
            lock (s.Sync) signedIn = s.UserOf(c) != null;
            if (!signedIn) return Forbidden();
            if (!c.Request.HasFormContentType) return Result(false, "NULL_OR_EMPTY_DATA");
            var form = await c.Request.ReadFormAsync();
            var files = new List<StoredFile>();
            foreach (var f in form.Files.Where(f => f.Name == "files"))
            {
                using var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                files.Add(new StoredFile { Id = s.NextNumber(), Name = Path.GetFileName(f.FileName), ContentType = ContentType(f.FileName), Data = ms.ToArray() });
            }
            var json = form[part].ToString();
            if (string.IsNullOrWhiteSpace(json))
            {
                var filePart = form.Files.FirstOrDefault(f => f.Name == part);
                if (filePart != null) json = await new StreamReader(filePart.OpenReadStream()).ReadToEndAsync();
            }
            return Authorized(s, c, u =>
            {
                foreach (var f in files) s.Files[f.Id] = f;
                return h(c, u, json, files.Select(f => f.Id).ToList());
            });
        });

    public static string ContentType(string name) => Path.GetExtension(name ?? "").ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => "image/jpeg",
        ".png" => "image/png",
        ".gif" => "image/gif",
        ".pdf" => "application/pdf",
        ".mp4" => "video/mp4",
        ".txt" => "text/plain",
        _ => "application/octet-stream"
    };

    /// <summary>The address of an uploaded file, keeping its extension (the app decides image or file by it).</summary>
    public static string FileUrl(this HttpContext c, StoredFile f) => $"{c.Base()}/files/upload/{f.Id}/{Uri.EscapeDataString(f.Name)}";
}
