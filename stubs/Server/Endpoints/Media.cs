// Part of the portal backend stand-in: news and their web pages, newspapers and videos, and the small files (images, PDFs) the app shows or opens.
using System.IO.Compression;
using System.Net;
using System.Text;

namespace PortalStandIn;

public static class MediaEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/getNews", (c, u) =>
        {
            var (offset, limit) = Page(c, 16);
            var page = s.News.OrderByDescending(n => n.Date).Skip(offset).Take(limit).Select(n => new
            {
                id = n.Id, title = n.Title, previewText = n.PreviewText, text = n.Text, date = Api.Iso(n.Date),
                imageUrl = $"{c.Base()}/files/img/news-{n.Id}.png", url = $"{c.Base()}/news/{n.Id}"
            }).ToList();
            return Api.Json(new { offset, limit, pageNumber = offset / limit, pageSize = page.Count, list = page });
        });

        app.Get(s, "/rest/getNewsHtmlPageUrl", (c, u) => Api.Text($"{c.Base()}/news"));

        app.MapGet("/news", (HttpContext c) =>
        {
            lock (s.Sync)
                return Api.Html("Новости", string.Concat(s.News.OrderByDescending(n => n.Date).Select(n =>
                    $"<p><a href=\"{c.Base()}/news/{n.Id}\">{WebUtility.HtmlEncode(n.Title)}</a> ({n.Date:dd.MM.yyyy})</p>")));
        });

        app.MapGet("/news/{id}", (string id) =>
        {
            lock (s.Sync)
            {
                var n = s.News.FirstOrDefault(x => x.Id == id);
                return n == null ? Results.NotFound() : Api.Html(WebUtility.HtmlEncode(n.Title), $"<p>{n.Date:dd.MM.yyyy}</p><p>{WebUtility.HtmlEncode(n.Text)}</p>");
            }
        });

        app.Get(s, "/rest/getNewspapers", (c, u) => Media(c, s.Newspapers, "NEWSPAPER", m => $"{c.Base()}/files/newspapers/{m.Id}.pdf"));
        app.Get(s, "/rest/getVideos", (c, u) => Media(c, s.Videos, "YOUTUBE", m => $"{c.Base()}/videos/{m.Id}"));

        app.MapGet("/files/newspapers/{id}.pdf", (string id) =>
        {
            lock (s.Sync)
            {
                var m = s.Newspapers.FirstOrDefault(x => x.Id == id);
                return m == null ? Results.NotFound() : Results.File(Documents.Pdf($"Newspaper No. {m.IncrementId}", $"Issued {m.Date:dd.MM.yyyy}", Documents.Latin(m.Teaser)), "application/pdf");
            }
        });

        app.MapGet("/videos/{id}", (string id) =>
        {
            lock (s.Sync)
            {
                var m = s.Videos.FirstOrDefault(x => x.Id == id);
                return m == null ? Results.NotFound() : Api.Html(WebUtility.HtmlEncode(m.Title), $"<p>{WebUtility.HtmlEncode(m.Teaser)}</p>");
            }
        });

        app.MapGet("/files/docs/{name}.pdf", (string name) => Results.File(Documents.Pdf("Document " + name), "application/pdf"));
        app.MapGet("/files/img/{name}.png", (string name) => Results.File(Documents.Png(name), "image/png"));
    }

    static (int offset, int limit) Page(HttpContext c, int defaultLimit)
    {
        int.TryParse(c.Q("offset"), out var offset);
        if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = defaultLimit;
        return (offset, limit);
    }

    static IResult Media(HttpContext c, List<MediaItem> items, string type, Func<MediaItem, string> url)
    {
        var (offset, limit) = Page(c, 10);
        var page = items.OrderByDescending(m => m.IncrementId).Skip(offset).Take(limit).Select(m => new
        {
            id = m.Id, title = m.Title, teaser = m.Teaser, isRead = false, dateTime = Api.Iso(m.Date), type, incrementId = m.IncrementId,
            previewImageUrl = $"{c.Base()}/files/img/media-{m.IncrementId}.png", url = url(m)
        }).ToList();
        return Api.Json(new { offset, limit, pageNumber = offset / limit, pageSize = page.Count, list = page });
    }
}

/// <summary>Small generated files: a one-page PDF, a plain-colour PNG, a tiny MP4 header.</summary>
public static class Documents
{
    public static byte[] Pdf(params string[] lines)
    {
        var text = new StringBuilder("BT /F1 14 Tf 50 780 Td");
        foreach (var line in lines) text.Append($" ({Latin(line).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj 0 -22 Td");
        text.Append(" ET");
        var objects = new[]
        {
            "<</Type/Catalog/Pages 2 0 R>>",
            "<</Type/Pages/Kids[3 0 R]/Count 1>>",
            "<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Resources<</Font<</F1 4 0 R>>>>/Contents 5 0 R>>",
            "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>",
            $"<</Length {text.Length}>>\nstream\n{text}\nendstream"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++) { offsets.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n"); }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<</Size {objects.Length + 1}/Root 1 0 R>>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>A 96×64 PNG in a colour taken from the name, so different pictures look different.</summary>
    public static byte[] Png(string name)
    {
        var hash = (uint)name.Aggregate(17, (h, ch) => h * 31 + ch);
        byte r = (byte)(hash >> 16), g = (byte)(hash >> 8), b = (byte)hash;
        const int w = 96, h = 64;
        var raw = new byte[h * (1 + w * 3)];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++) { var i = y * (1 + w * 3) + 1 + x * 3; raw[i] = r; raw[i + 1] = g; raw[i + 2] = b; }
        using var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(raw);
        using var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", new byte[] { 0, 0, 0, w, 0, 0, 0, h, 8, 2, 0, 0, 0 });
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        s.Write(BigEndian((uint)data.Length));
        s.Write(body);
        uint crc = 0xFFFFFFFF;
        foreach (var bt in body)
        {
            crc ^= bt;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        s.Write(BigEndian(~crc));
    }

    static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

    /// <summary>An MP4 file with its type box and an empty media box: what the camera "stream" address serves.</summary>
    public static byte[] Mp4() =>
        new byte[] { 0, 0, 0, 24 }.Concat(Encoding.ASCII.GetBytes("ftypisom")).Concat(new byte[] { 0, 0, 2, 0 })
            .Concat(Encoding.ASCII.GetBytes("isommp41")).Concat(new byte[] { 0, 0, 0, 8 }).Concat(Encoding.ASCII.GetBytes("mdat")).ToArray();

    /// <summary>Cyrillic in Latin letters, for the built-in PDF font.</summary>
    public static string Latin(string text)
    {
        const string ru = "абвгдеёжзийклмнопрстуфхцчшщъыьэюя";
        string[] lat = { "a", "b", "v", "g", "d", "e", "e", "zh", "z", "i", "y", "k", "l", "m", "n", "o", "p", "r", "s", "t", "u", "f", "kh", "ts", "ch", "sh", "shch", "", "y", "", "e", "yu", "ya" };
        var sb = new StringBuilder();
        foreach (var ch in text ?? "")
        {
            var i = ru.IndexOf(char.ToLowerInvariant(ch));
            if (i < 0) sb.Append(ch < 128 ? ch : '?');
            else sb.Append(char.IsUpper(ch) && lat[i].Length > 0 ? char.ToUpperInvariant(lat[i][0]) + lat[i][1..] : lat[i]);
        }
        return sb.ToString();
    }
}
