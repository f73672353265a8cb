// Small working replacement of an IPTV panel server (player_api.php / xmltv.php), written for this project's tests and demo.
// Every answer is built from the catalog file (read at start) and the request; a plain TcpListener on 127.0.0.1 is used
// because HttpListener refuses proxy-form requests whose Host is another name.
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Stubs;

public class PanelServer : IDisposable
{
    readonly JsonElement cat;
    readonly string imageDir;
    readonly TcpListener listener;

    public int Port { get; }

    /// <summary>The requests answered so far (path and query), oldest first; each is also printed.</summary>
    public readonly System.Collections.Concurrent.ConcurrentQueue<string> Requests = new();

    public PanelServer(string catalogPath, int port)
    {
        cat = JsonDocument.Parse(File.ReadAllText(catalogPath)).RootElement;
        imageDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(catalogPath)), "images");
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    public void Dispose() => listener.Stop();

    void AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); } catch { return; }
            Task.Run(() => Handle(client));
        }
    }

    // Minimal HTTP/1.1: read the request line and headers, answer once, close.
    void Handle(TcpClient client)
    {
        using (client)
        {
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.Latin1);
                // Only the target from the request line is used. The method is never checked, so a
                // POST or HEAD request gets the full answer a GET would, body included, and the
                // log line always says GET.
                var parts = (reader.ReadLine() ?? "").Split(' ');
                if (parts.Length < 2) return;
                string host = null, line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line[5..].Trim();
                var target = parts[1];
                var uri = target.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    ? new Uri(target) : new Uri("http://" + (host ?? "127.0.0.1:" + Port) + target);
                Requests.Enqueue(uri.PathAndQuery);
                Console.WriteLine("Panel: GET " + uri.Host + ":" + uri.Port + uri.PathAndQuery);
                var (status, type, body) = Answer(uri);
                var reason = status switch { 200 => "OK", 401 => "Unauthorized", _ => "Not Found" };
                stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {reason}\r\nContent-Type: {type}\r\n" +
                    $"Content-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
                stream.Write(body);
            }
            catch (Exception e) { Console.Error.WriteLine("Panel: " + e.Message); }
        }
    }

    static readonly (int, string, byte[]) NotFound = (404, "text/plain", Encoding.ASCII.GetBytes("Not Found"));
    static readonly (int, string, byte[]) Unauthorized = (401, "text/plain", Encoding.ASCII.GetBytes("Unauthorized"));

    (int, string, byte[]) Answer(Uri uri)
    {
        var path = uri.AbsolutePath;
        if (path.StartsWith("/images/"))
        {
            var name = Uri.UnescapeDataString(path[8..]);
            var file = Path.Combine(imageDir, name);
            return name.EndsWith(".png") && name == Path.GetFileName(name) && File.Exists(file)
                ? (200, "image/png", File.ReadAllBytes(file)) : NotFound;
        }
        // Stream paths such as /live/, /movie/ and /series/, from which a panel plays its streams,
        // get 404 here, as does every path except these two and /images/.
        if (path != "/player_api.php" && path != "/xmltv.php") return NotFound;

        var q = ParseQuery(uri.Query);
        var user = FindUser(Q(q, "username"), Q(q, "password"));
        var pics = $"http://{uri.Host}:{uri.Port}/images/";

        if (path == "/xmltv.php")
            return user == null ? Unauthorized : (200, "application/xml", Encoding.UTF8.GetBytes(Xmltv()));

        var action = Q(q, "action");
        if (action == null)
            return Json(w => UserInfo(w, user, uri));
        if (user == null || Status(user.Value) != "Active") return Unauthorized;
        // Other actions a panel answers, such as get_short_epg, fall to the empty array at the
        // end. The category_id parameter, by which a panel narrows the stream and series lists, is
        // ignored, so each list always holds every entry of its kind.
        return action switch
        {
            "get_live_categories" => Json(w => Categories(w, "live_categories")),
            "get_vod_categories" => Json(w => Categories(w, "vod_categories")),
            "get_series_categories" => Json(w => Categories(w, "series_categories")),
            "get_live_streams" => Json(w => Streams(w, "live_streams", "live", pics)),
            "get_vod_streams" => Json(w => Streams(w, "vod_streams", "movie", pics)),
            "get_series" => Json(w => SeriesList(w, pics)),
            "get_vod_info" => Json(w => VodInfo(w, Q(q, "vod_id"), pics)),
            "get_series_info" => Json(w => SeriesInfo(w, Q(q, "series_id"), pics)),
            _ => Json(w => { w.WriteStartArray(); w.WriteEndArray(); }),
        };
    }

    // ---- catalog helpers ----

    IEnumerable<JsonElement> Arr(string key) =>
        cat.TryGetProperty(key, out var a) && a.ValueKind == JsonValueKind.Array ? a.EnumerateArray() : [];

    // A catalog value as a string: strings as they are, numbers as their text, missing or null as null.
    static string S(JsonElement e, string key) =>
        !e.TryGetProperty(key, out var v) || v.ValueKind == JsonValueKind.Null ? null
        : v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();

    static int I(JsonElement e, string key) => e.GetProperty(key).GetInt32();

    static string Pic(string pics, string name) => string.IsNullOrEmpty(name) ? "" : pics + name;

    static string Q(Dictionary<string, string> q, string key) => q.TryGetValue(key, out var v) ? v : null;

    static Dictionary<string, string> ParseQuery(string query)
    {
        var d = new Dictionary<string, string>();
        foreach (var part in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var i = part.IndexOf('=');
            d[Dec(i < 0 ? part : part[..i])] = i < 0 ? "" : Dec(part[(i + 1)..]);
        }
        return d;
    }

    static string Dec(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    JsonElement? FindUser(string username, string password)
    {
        foreach (var u in Arr("users"))
            if (username != null && S(u, "username") == username && S(u, "password") == password) return u;
        return null;
    }

    static string Status(JsonElement user)
    {
        var exp = S(user, "exp_date");
        return exp != null && long.Parse(exp) < DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? "Expired" : S(user, "status");
    }

    // ---- answers ----

    static (int, string, byte[]) Json(Action<Utf8JsonWriter> write)
    {
        var ms = new MemoryStream();
        using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            write(w);
        return (200, "application/json", ms.ToArray());
    }

    static void StrOrNull(Utf8JsonWriter w, string key, string value)
    {
        if (value == null) w.WriteNull(key); else w.WriteString(key, value);
    }

    static void UserInfo(Utf8JsonWriter w, JsonElement? found, Uri uri)
    {
        w.WriteStartObject();
        w.WriteStartObject("user_info");
        if (found == null) { w.WriteNumber("auth", 0); w.WriteEndObject(); w.WriteEndObject(); return; }
        var u = found.Value;
        w.WriteString("username", S(u, "username"));
        w.WriteString("password", S(u, "password"));
        w.WriteString("message", S(u, "message") ?? "");
        w.WriteNumber("auth", 1);
        w.WriteString("status", Status(u));
        StrOrNull(w, "exp_date", S(u, "exp_date"));
        w.WriteString("is_trial", S(u, "is_trial") ?? "0");
        w.WriteString("active_cons", S(u, "active_cons") ?? "0");
        w.WriteString("created_at", S(u, "created_at") ?? "0");
        w.WriteString("max_connections", S(u, "max_connections") ?? "1");
        w.WriteEndObject();
        w.WriteStartObject("server_info");
        w.WriteString("url", uri.Host);
        w.WriteString("port", uri.Port.ToString());
        w.WriteString("server_protocol", "http");
        w.WriteEndObject();
        w.WriteEndObject();
    }

    void Categories(Utf8JsonWriter w, string key)
    {
        w.WriteStartArray();
        foreach (var c in Arr(key))
        {
            w.WriteStartObject();
            w.WriteString("category_id", S(c, "category_id"));
            w.WriteString("category_name", S(c, "category_name"));
            w.WriteNumber("parent_id", 0);
            w.WriteEndObject();
        }
        w.WriteEndArray();
    }

    void Streams(Utf8JsonWriter w, string key, string type, string pics)
    {
        w.WriteStartArray();
        var n = 0;
        foreach (var s in Arr(key))
        {
            w.WriteStartObject();
            w.WriteNumber("num", ++n);
            w.WriteString("name", S(s, "name"));
            w.WriteString("stream_type", type);
            w.WriteNumber("stream_id", I(s, "stream_id"));
            w.WriteString("stream_icon", Pic(pics, S(s, "stream_icon")));
            if (type == "live") StrOrNull(w, "epg_channel_id", S(s, "epg_channel_id"));
            w.WriteString("added", S(s, "added"));
            StrOrNull(w, "category_id", S(s, "category_id"));
            if (type == "movie") w.WriteString("container_extension", S(s, "container_extension"));
            w.WriteEndObject();
        }
        w.WriteEndArray();
    }

    // Series entries are copied key by key; only pictures change and the episodes stay out.
    void SeriesList(Utf8JsonWriter w, string pics)
    {
        w.WriteStartArray();
        var n = 0;
        foreach (var s in Arr("series"))
        {
            w.WriteStartObject();
            w.WriteNumber("num", ++n);
            foreach (var p in s.EnumerateObject())
            {
                if (p.Name == "episodes") continue;
                if (p.Name == "cover") w.WriteString("cover", Pic(pics, S(s, "cover")));
                else if (p.Name == "backdrop_path") PicArray(w, p.Value, pics);
                else p.WriteTo(w);
            }
            w.WriteEndObject();
        }
        w.WriteEndArray();
    }

    static void PicArray(Utf8JsonWriter w, JsonElement names, string pics)
    {
        w.WriteStartArray("backdrop_path");
        if (names.ValueKind == JsonValueKind.Array)
            foreach (var b in names.EnumerateArray()) w.WriteStringValue(Pic(pics, b.GetString()));
        w.WriteEndArray();
    }

    void VodInfo(Utf8JsonWriter w, string id, string pics)
    {
        var m = Arr("vod_streams").FirstOrDefault(v => S(v, "stream_id") == id);
        w.WriteStartObject();
        w.WriteStartObject("info");
        if (m.ValueKind == JsonValueKind.Object)
        {
            var i = m.TryGetProperty("info", out var x) ? x : JsonDocument.Parse("{}").RootElement;
            w.WriteString("movie_image", Pic(pics, S(m, "stream_icon")));
            w.WriteString("cover_big", Pic(pics, S(i, "cover")));
            foreach (var k in new[] { "description", "director", "releasedate", "genre", "actors", "rating" })
                w.WriteString(k, S(i, k) ?? "");
            i.TryGetProperty("backdrop_path", out var b);
            PicArray(w, b, pics);
            w.WriteStartObject("video");
            w.WriteString("duration", S(i, "duration") ?? "0");
            w.WriteEndObject();
        }
        w.WriteEndObject();
        w.WriteStartObject("movie_data");
        if (m.ValueKind == JsonValueKind.Object)
        {
            w.WriteNumber("stream_id", I(m, "stream_id"));
            w.WriteString("name", S(m, "name"));
            w.WriteString("added", S(m, "added"));
            StrOrNull(w, "category_id", S(m, "category_id"));
            w.WriteString("container_extension", S(m, "container_extension"));
        }
        w.WriteEndObject();
        w.WriteEndObject();
    }

    void SeriesInfo(Utf8JsonWriter w, string id, string pics)
    {
        var s = Arr("series").FirstOrDefault(v => S(v, "series_id") == id);
        var found = s.ValueKind == JsonValueKind.Object;
        w.WriteStartObject();
        w.WriteStartArray("seasons");
        w.WriteEndArray();
        w.WriteStartObject("info");
        if (found)
        {
            w.WriteString("name", S(s, "name"));
            w.WriteString("cover", Pic(pics, S(s, "cover")));
            w.WriteString("plot", S(s, "plot") ?? "");
        }
        w.WriteEndObject();
        w.WriteStartObject("episodes");
        if (found && s.TryGetProperty("episodes", out var eps) && eps.ValueKind == JsonValueKind.Array)
        {
            foreach (var season in eps.EnumerateArray().GroupBy(e => I(e, "season")).OrderBy(g => g.Key))
            {
                w.WriteStartArray(season.Key.ToString());
                foreach (var e in season)
                {
                    w.WriteStartObject();
                    w.WriteString("id", S(e, "id"));
                    w.WriteNumber("episode_num", I(e, "episode_num"));
                    w.WriteString("title", S(e, "title"));
                    w.WriteString("container_extension", S(e, "container_extension"));
                    w.WriteString("custom_sid", "");
                    w.WriteString("added", S(e, "added"));
                    w.WriteNumber("season", season.Key);
                    w.WriteString("direct_source", "");
                    w.WriteEndObject();
                }
                w.WriteEndArray();
            }
        }
        w.WriteEndObject();
        w.WriteEndObject();
    }

    string Xmltv()
    {
        // Only programme elements are written, in catalog order. No channel elements are written,
        // unlike the XMLTV guide a panel gives, which lists its channels too.
        var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><tv>");
        foreach (var p in Arr("epg"))
            sb.Append($"<programme start=\"{X(S(p, "start"))}\" stop=\"{X(S(p, "stop"))}\" channel=\"{X(S(p, "channel"))}\">" +
                      $"<title>{X(S(p, "title"))}</title>" + (S(p, "desc") == null ? "" : $"<desc>{X(S(p, "desc"))}</desc>") + "</programme>");
        return sb.Append("</tv>").ToString();
    }

    static string X(string s) => SecurityElement.Escape(s ?? "");
}
