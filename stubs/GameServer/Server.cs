// Stand-in of the game's server, for running the game here: a small HTTP server on
// 127.0.0.1 whose state (channel table, pixel canvas) lives in memory only.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace GameServer;

public class Server : IDisposable
{
    readonly string hubLnurl, nodeUri;
    readonly object gate = new();
    readonly Dictionary<string, long> channels = new();                       // node_id -> capacity
    readonly OrderedDictionary<(double, double), double[]> canvas = new();    // (x,y) -> [x,y,r,g,b,a]
    HttpListener listener;

    public Server()
    {
        using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
        hubLnurl = doc.RootElement.GetProperty("hubLnurl").GetString();
        nodeUri = doc.RootElement.GetProperty("nodeUri").GetString();
    }

    public string Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var l = listener;
        Task.Run(async () =>
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        });
        return $"http://127.0.0.1:{port}";
    }

    public void Dispose()
    {
        try { listener?.Close(); } catch { }
        listener = null;
    }

    void Serve(HttpListenerContext ctx)
    {
        int code = 200;
        object answer;
        try { answer = Handle(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath.TrimEnd('/'), ctx.Request); }
        catch (Exception e) when (e is JsonException or InvalidOperationException or FormatException or ArgumentException)
        {
            code = 400;
            answer = new { status = "error", message = e.Message };
        }
        if (answer == null)
        {
            code = 404;
            answer = new { status = "error", message = "not found" };
        }
        try
        {
            var bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes);
            ctx.Response.Close();
        }
        catch (Exception) { } // client went away or server stopped
    }

    object Handle(string method, string path, HttpListenerRequest req)
    {
        switch (method, path)
        {
            case ("GET", "/hub"):
                return new { lnurl = hubLnurl, node_uri = nodeUri };

            case ("POST", "/channels"):
            {
                using var doc = ReadBody(req);
                var root = doc.RootElement;
                if (!root.TryGetProperty("node_id", out var id) || id.ValueKind != JsonValueKind.String || id.GetString() == "")
                    throw new ArgumentException("node_id is required");
                long capacity = root.TryGetProperty("capacity", out var c) ? c.GetInt64() : 0;
                lock (gate) channels[id.GetString()] = capacity;
                return new { node_id = id.GetString(), capacity };
            }

            case ("GET", "/routable"):
            {
                string id = req.QueryString["node_id"];
                if (string.IsNullOrEmpty(id)) throw new ArgumentException("node_id is required");
                long amount = long.Parse(req.QueryString["amount"] ?? throw new ArgumentException("amount is required"));
                lock (gate)
                {
                    if (!channels.TryGetValue(id, out long capacity)) return new { status = "empty" };
                    return new { status = capacity > 0 && capacity >= amount ? "success" : "pending" };
                }
            }

            case ("POST", "/pixels"):
            {
                using var doc = ReadBody(req);
                if (!doc.RootElement.TryGetProperty("data", out var data) || !data.TryGetProperty("pixels", out var list))
                    throw new ArgumentException("data.pixels is required");
                var pixels = list.EnumerateArray()
                    .Select(p => p.EnumerateArray().Select(n => n.GetDouble()).ToArray()).ToList();
                if (pixels.Any(p => p.Length != 6)) throw new ArgumentException("each pixel is [x,y,r,g,b,a]");
                lock (gate)
                {
                    foreach (var p in pixels)
                        if (p[5] == 0) canvas.Remove((p[0], p[1]));
                        else canvas[(p[0], p[1])] = p;
                    return new { status = "success", saved = pixels.Count, total = canvas.Count };
                }
            }

            case ("GET", "/pixels"):
                lock (gate) return new { pixels = canvas.Values.ToList() };

            default:
                return null;
        }
    }

    static JsonDocument ReadBody(HttpListenerRequest req)
    {
        using var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8);
        return JsonDocument.Parse(reader.ReadToEnd());
    }
}
