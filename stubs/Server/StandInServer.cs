// Stand-in for the app's content servers and ADFS sign-in server, which can't be had here.
// One HTTP server on 127.0.0.1 serving, from its data folder, every address the app calls: the
// resources catalogue (public, and signed-in with a bearer token), tips, announcements, the blog,
// the files the catalogue links, and the sign-in token endpoint. "{base}" in the data files
// becomes BaseUrl when served.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace AlneDor.StandInServer
{
    public sealed class StandInServer : IDisposable
    {
        const int TokenLifetimeSeconds = 3600;
        static readonly string[] Kinds = { "videos", "podcasts", "documents" };
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".pdf"] = "application/pdf", [".mp4"] = "video/mp4", [".mp3"] = "audio/mpeg",
            [".srt"] = "application/x-subrip", [".txt"] = "text/plain; charset=utf-8", [".png"] = "image/png"
        };

        readonly HttpListener listener = new HttpListener();
        readonly string data;
        // Issued access tokens and when each expires (UTC).
        readonly ConcurrentDictionary<string, DateTime> tokens = new ConcurrentDictionary<string, DateTime>();

        public string BaseUrl { get; }
        public int Port { get; }
        /// <summary>Told each request and its answer ("GET /path 200"), when set.</summary>
        public Action<string> Log { get; set; }

        StandInServer(int port, string dataFolder)
        {
            Port = port;
            BaseUrl = $"http://127.0.0.1:{port}";
            data = Path.GetFullPath(dataFolder);
        }

        public static StandInServer Start(int port = 0, string dataFolder = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var folder = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location);
            var server = new StandInServer(port, dataFolder ?? Path.Combine(string.IsNullOrEmpty(folder) ? AppContext.BaseDirectory : folder, "data"));
            server.listener.Prefixes.Add(server.BaseUrl + "/");
            server.listener.Start();
            _ = server.Listen();
            return server;
        }

        public void Dispose()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var res = context.Response;
            try
            {
                Route(context.Request, res);
            }
            catch (Exception ex)
            {
                try { Send(res, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch (Exception) { }
            }
            Log?.Invoke($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} {res.StatusCode}");
        }

        void Route(HttpListenerRequest req, HttpListenerResponse res)
        {
            var path = req.Url.AbsolutePath.TrimEnd('/');
            string rest;

            if (req.HttpMethod == "POST" && Is(path, "/adfs/oauth2/token"))
                SignIn(req, res);
            else if (req.HttpMethod != "GET")
                Send(res, 405, "text/plain", Encoding.UTF8.GetBytes("Method not allowed"));
            else if (Is(path, "/Update/GetLatestEverythingPublic"))
                Json(res, Catalogue(false));
            else if (Is(path, "/Update/GetLatestEverything"))
                Json(res, Authorized(req) ? Catalogue(true) : new JsonObject { ["errorMessage"] = "Authorization has been denied for this request." });
            else if (Is(path, "/VALOROfficerSafety/Status"))
            {
                var tips = Load("tips.json");
                Json(res, new JsonObject
                {
                    ["CurrentTipDataID"] = tips["currentTipDataID"].DeepClone(),
                    ["LastUpdateUtc"] = tips["lastUpdateUtc"].DeepClone(),
                    ["CurrentMessages"] = tips["currentMessages"].DeepClone()
                });
            }
            else if (Under(path, "/VALOROfficerSafety/GetTip/", out rest))
                JsonOrNotFound(res, Load("tips.json")["tips"].AsArray().FirstOrDefault(t => t["DataID"].ToString() == rest));
            else if (Is(path, "/Conference/GetMessagePullList"))
            {
                var announcements = Load("announcements.json");
                var ids = new JsonArray();
                if (req.QueryString["conferenceID"] == announcements["conferenceID"].ToString())
                    foreach (var message in announcements["messages"].AsArray())
                        ids.Add(message["MessageId"].DeepClone());
                Json(res, ids);
            }
            else if (Under(path, "/Conference/GetMessage/", out rest))
                JsonOrNotFound(res, Load("announcements.json")["messages"].AsArray().FirstOrDefault(m => m["MessageId"].ToString() == rest));
            else if (Is(path, "/GetBlogList"))
            {
                var list = Load("blog.json").AsArray();
                foreach (var post in list.Cast<JsonObject>())
                {
                    post.Remove("fullText");
                    post.Remove("blogAuthorEntity");
                }
                Json(res, list);
            }
            else if (Is(path, "/GetBlogByID"))
            {
                var post = Load("blog.json").AsArray().FirstOrDefault(p => p["id"].ToString() == req.QueryString["blogID"]);
                if (post != null && (bool)post["fileRequiresLogin"] && !Authorized(req))
                    Unauthorized(res);
                else
                    JsonOrNotFound(res, post);
            }
            else if (Under(path, "/files/", out rest))
                ServeFile(req, res, path, rest);
            else if (Under(path, "/events/register/", out rest))
            {
                var evt = Load("catalogue.json")["events"]["event"].AsArray().FirstOrDefault(e => e["id"].ToString() == rest);
                if (evt == null)
                    NotFound(res);
                else
                    Send(res, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(
                        $"<html><body><h1>Register: {WebUtility.HtmlEncode(evt["name"].ToString())}</h1><p>{WebUtility.HtmlEncode(evt["city"] + ", " + evt["state"])}</p></body></html>"));
            }
            else
                NotFound(res);
        }

        /// <summary>
        /// ADFS's resource-owner password grant: a listed account gets a bearer token that this
        /// server accepts until it expires.
        /// </summary>
        void SignIn(HttpListenerRequest req, HttpListenerResponse res)
        {
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);

            if (form["grant_type"] != "password")
            {
                // Only the password grant is accepted here, while ADFS also serves other grants,
                // such as authorization_code and refresh_token.
                Json(res, new JsonObject { ["error"] = "unsupported_grant_type", ["error_description"] = "Only the password grant is supported." }, 400);
                return;
            }
            // Only the name and password are checked here, and client_id and resource pass
            // unexamined, whereas ADFS requires a registered client and a known relying party.
            var account = Load("accounts.json").AsArray().FirstOrDefault(a =>
                string.Equals(a["username"].ToString(), form["username"], StringComparison.OrdinalIgnoreCase) && a["password"].ToString() == form["password"]);
            if (account == null)
            {
                Json(res, new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "The user name or password is incorrect." }, 400);
                return;
            }

            // The token is a random opaque string that is valid only against this server's
            // in-memory table, so a restart drops it, whereas ADFS issues signed JWT access
            // tokens.
            var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            tokens[token] = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds);
            // The unique_id and displayable_id fields are not part of an ADFS token response,
            // where the user's identity travels in the token's claims.
            Json(res, new JsonObject
            {
                ["access_token"] = token,
                ["token_type"] = "bearer",
                ["expires_in"] = TokenLifetimeSeconds,
                ["resource"] = form["resource"],
                ["unique_id"] = account["uniqueId"].ToString(),
                ["displayable_id"] = account["username"].ToString()
            });
        }

        bool Authorized(HttpListenerRequest req)
        {
            var header = req.Headers["Authorization"];
            if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return false;
            return tokens.TryGetValue(header.Substring(7).Trim(), out var expiry) && expiry > DateTime.UtcNow;
        }

        /// <summary>
        /// The catalogue as stored; the public one leaves out items marked membersOnly. Login-only
        /// items (fileRequiresLogin) are listed in both, their files kept behind the token.
        /// </summary>
        JsonNode Catalogue(bool signedIn)
        {
            var catalogue = Load("catalogue.json");
            foreach (var kind in Kinds)
            {
                var list = catalogue[kind]["document"].AsArray();
                if (!signedIn)
                    foreach (var item in list.Where(i => (bool?)i["membersOnly"] == true).ToList())
                        list.Remove(item);
                catalogue[kind]["recordsFound"] = list.Count;
            }
            return catalogue;
        }

        /// <summary>
        /// A file is login-only when a login-only item lists it among its files (not its images).
        /// </summary>
        void ServeFile(HttpListenerRequest req, HttpListenerResponse res, string path, string rest)
        {
            var root = Path.Combine(data, "files") + Path.DirectorySeparatorChar;
            var file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(rest)));
            if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file))
            {
                NotFound(res);
                return;
            }
            var catalogue = Catalogue(true);
            var loginOnly = Kinds.SelectMany(k => catalogue[k]["document"].AsArray())
                .Where(d => (bool)d["fileRequiresLogin"])
                .SelectMany(d => d["file"].AsArray())
                .Any(f => string.Equals(f["url"].ToString().Replace("{base}", ""), path, StringComparison.OrdinalIgnoreCase));
            if (loginOnly && !Authorized(req))
            {
                Unauthorized(res);
                return;
            }
            Send(res, 200, ContentTypes.TryGetValue(Path.GetExtension(file), out var type) ? type : "application/octet-stream", File.ReadAllBytes(file));
        }

        JsonNode Load(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(data, name)));

        static bool Is(string path, string route) => string.Equals(path, route, StringComparison.OrdinalIgnoreCase);

        static bool Under(string path, string prefix, out string rest)
        {
            rest = path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? path.Substring(prefix.Length) : null;
            return !string.IsNullOrEmpty(rest);
        }

        void JsonOrNotFound(HttpListenerResponse res, JsonNode node)
        {
            if (node == null)
                NotFound(res);
            else
                Json(res, node);
        }

        void Json(HttpListenerResponse res, JsonNode node, int status = 200) =>
            Send(res, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(node.ToJsonString(JsonOptions).Replace("{base}", BaseUrl)));

        static void NotFound(HttpListenerResponse res) => Send(res, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));

        static void Unauthorized(HttpListenerResponse res)
        {
            res.AddHeader("WWW-Authenticate", "Bearer");
            Send(res, 401, "text/plain", Encoding.UTF8.GetBytes("Sign-in required"));
        }

        static void Send(HttpListenerResponse res, int status, string contentType, byte[] body)
        {
            res.StatusCode = status;
            res.ContentType = contentType;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }
    }
}
