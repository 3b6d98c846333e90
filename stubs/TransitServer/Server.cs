// Stand-in of HERE OAuth / HERE Public Transit v8 / Google Places for the myDepartures app,
// not the real service. This file: the HTTP listener, routing and the in-process API used by
// the stand-in phone and the tests.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TransitServer
{
    /// <summary>
    /// One listener serves the token, transit and place-search endpoints together under a single
    /// prefix, by default plain HTTP on localhost, whereas the real services are separate HTTPS
    /// hosts.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string DefaultPrefix = "http://localhost:5150/";

        private readonly HttpListener listener = new HttpListener();
        private readonly OAuth oauth;
        private readonly Transit transit;
        private readonly PlaceSearch places;
        private readonly Task loop;
        private volatile bool stopping;

        private Server(string prefix, TransitData data)
        {
            Prefix = prefix;
            Data = data;
            oauth = new OAuth(data, () => Clock());
            transit = new Transit(data);
            places = new PlaceSearch(data);
            listener.Prefixes.Add(prefix);
            listener.Start();
            loop = Task.Run(AcceptLoop);
        }

        /// <summary>Starts listening on prefix (e.g. http://localhost:5150/) with the data file (default: the one beside this assembly).</summary>
        public static Server Start(string prefix = DefaultPrefix, string dataFile = null)
        {
            prefix = string.IsNullOrEmpty(prefix) ? DefaultPrefix : prefix.EndsWith("/") ? prefix : prefix + "/";
            return new Server(prefix, TransitData.Load(dataFile));
        }

        /// <summary>True when something answers HTTP at prefix (any status) within the timeout.</summary>
        public static bool IsAnswering(string prefix = DefaultPrefix, int timeoutMilliseconds = 2000)
        {
            try
            {
                using var handler = new HttpClientHandler { UseProxy = false };
                using var client = new HttpClient(handler) { Timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds) };
                using var response = client.GetAsync(prefix).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string Prefix { get; }
        public TransitData Data { get; }

        /// <summary>The server's clock (token expiry, OAuth timestamps, "now" for departures and routes).</summary>
        public Func<DateTimeOffset> Clock { get; set; } = () => DateTimeOffset.UtcNow;

        /// <summary>Raised after each answer with "METHOD /path?query -> status".</summary>
        public event Action<string> RequestLogged;

        public void Stop()
        {
            if (stopping) return;
            stopping = true;
            try { listener.Stop(); } catch (ObjectDisposedException) { }
            listener.Close();
            try { loop.Wait(TimeSpan.FromSeconds(5)); } catch (AggregateException) { }
        }

        public void Dispose() => Stop();

        private async Task AcceptLoop()
        {
            while (!stopping)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (stopping || !listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            object body;
            try
            {
                (status, body) = Route(request);
            }
            catch (Exception e)
            {
                (status, body) = (500, new { title = "Internal server error", status = 500, cause = e.Message });
            }

            try
            {
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                var response = context.Response;
                response.StatusCode = status;
                response.ContentType = "application/json; charset=utf-8";
                if (status == 401 && request.Url.AbsolutePath.StartsWith("/v8/"))
                    response.AddHeader("WWW-Authenticate", "Bearer");
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
            RequestLogged?.Invoke($"{request.HttpMethod} {request.RawUrl} -> {status}");
        }

        private (int, object) Route(HttpListenerRequest request)
        {
            string rawUrl = request.RawUrl ?? "/";
            int qm = rawUrl.IndexOf('?');
            string rawPath = qm < 0 ? rawUrl : rawUrl.Substring(0, qm);
            string path = Uri.UnescapeDataString(rawPath).TrimEnd('/');
            var query = ParseForm(qm < 0 ? "" : rawUrl.Substring(qm + 1));
            var q = ToDictionary(query);
            // Time comes from the settable Clock rather than the wall clock, so tests can move
            // "now" for token expiry, OAuth timestamps, departures and routes.
            var now = Clock();

            switch (path)
            {
                case "/oauth2/token":
                    if (request.HttpMethod != "POST") return MethodNotAllowed();
                    string bodyText = "";
                    if ((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                    {
                        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                        bodyText = reader.ReadToEnd();
                    }
                    var parameters = query.Concat(ParseForm(bodyText)).ToList();
                    return oauth.IssueToken(request.HttpMethod, request.Url.Scheme, request.Headers["Host"], rawPath,
                        request.Headers["Authorization"], parameters);

                case "/v8/stations":
                case "/v8/departures":
                case "/v8/routes":
                    if (request.HttpMethod != "GET") return MethodNotAllowed();
                    var denied = oauth.CheckBearer(request.Headers["Authorization"]);
                    if (denied != null) return (401, denied);
                    return path == "/v8/stations" ? transit.Stations(q, now)
                         : path == "/v8/departures" ? transit.Departures(q, now)
                         : transit.Routes(q, now);

                case "/maps/api/place/findplacefromtext/json":
                    if (request.HttpMethod != "GET") return MethodNotAllowed();
                    return (200, places.Find(q));

                default:
                    return (404, new { title = "Not found", status = 404, cause = $"No such resource: {path}" });
            }
        }

        private static (int, object) MethodNotAllowed() => (405, new { title = "Method not allowed", status = 405 });

        /// <summary>
        /// a=1&amp;b=x+y, decoded leniently: "+" is a space, %XX escapes are decoded, a stray "%" or a
        /// raw space is kept as it came (the app puts place text into the URL unescaped).
        /// </summary>
        private static List<KeyValuePair<string, string>> ParseForm(string text)
        {
            var result = new List<KeyValuePair<string, string>>();
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                result.Add(new KeyValuePair<string, string>(Decode(key), Decode(value)));
            }
            return result;
        }

        private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));

        private static Dictionary<string, string> ToDictionary(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            var result = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var p in pairs) result.TryAdd(p.Key, p.Value);
            return result;
        }
    }
}
