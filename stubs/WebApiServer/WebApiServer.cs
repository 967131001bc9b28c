// Local replacement server used by the tests (not a stand-in for a library): an HttpListener on 127.0.0.1 that serves
// the records a test gives it, as a JSON web API at /api/items ({"items":[...]}, paged by ?page=N or ?skip=&top=) and
// as an OData service at /odata/v4 (value, @odata.nextLink) and /odata/v2 (d.results, __next), each with $metadata.
// With User/Password set it asks for Basic authentication, with ApiKeyHeader/ApiKey for an API key header.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebApiServer
{
    public sealed class WebApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Dictionary<string, object>> _records;
        private readonly int _pageSize;

        public string User { get; set; }
        public string Password { get; set; }
        public string ApiKeyHeader { get; set; }
        public string ApiKey { get; set; }
        /// <summary>Path and query of every request, in order.</summary>
        public List<string> Requests { get; } = new List<string>();
        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public WebApiServer(IEnumerable<Dictionary<string, object>> records, int pageSize)
        {
            _records = records.ToList();
            _pageSize = pageSize;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                try { Answer(context); } catch (Exception ex) { Write(context.Response, 500, "text/plain", ex.Message); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            lock (Requests) Requests.Add(request.Url.PathAndQuery);
            if (!Authorized(request))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
                Write(context.Response, 401, "text/plain", "Unauthorized");
                return;
            }
            string path = request.Url.AbsolutePath.TrimEnd('/');
            var query = request.QueryString;
            if (path == "/api/items")
            {
                int skip = query["page"] != null ? (int.Parse(query["page"]) - 1) * _pageSize : int.Parse(query["skip"] ?? "0");
                int top = query["page"] != null ? _pageSize : int.Parse(query["top"] ?? _records.Count.ToString());
                Write(context.Response, 200, "application/json", new JObject { ["items"] = Rows(skip, top, null) }.ToString());
            }
            else if (path == "/odata/v4/$metadata" || path == "/odata/v2/$metadata")
            {
                bool v2 = path.StartsWith("/odata/v2");
                context.Response.AddHeader(v2 ? "DataServiceVersion" : "OData-Version", v2 ? "2.0" : "4.0");
                Write(context.Response, 200, "application/xml", Metadata(v2));
            }
            else if (path == "/odata/v4/Items" || path == "/odata/v2/Items")
            {
                // Only $skip and $select are read on the OData paths. An OData service also
                // applies $top, $filter and $orderby, but here they are ignored and every page
                // holds up to _pageSize rows.
                int skip = int.Parse(query["$skip"] ?? "0");
                string select = query["$select"];
                JArray rows = Rows(skip, _pageSize, select);
                string next = skip + _pageSize < _records.Count
                    ? BaseUrl.TrimEnd('/') + path + "?" + (select != null ? "$select=" + select + "&" : "") + "$skip=" + (skip + _pageSize) : null;
                JObject body;
                if (path.StartsWith("/odata/v2"))
                {
                    foreach (JObject row in rows) row.AddFirst(new JProperty("__metadata", new JObject { ["type"] = "Test.Item" }));
                    body = new JObject { ["d"] = new JObject { ["results"] = rows } };
                    if (next != null) body["d"]["__next"] = next;
                }
                else
                {
                    body = new JObject { ["@odata.context"] = BaseUrl + "odata/v4/$metadata#Items", ["value"] = rows };
                    if (next != null) body["@odata.nextLink"] = next;
                }
                Write(context.Response, 200, "application/json", body.ToString(Formatting.None));
            }
            else
            {
                Write(context.Response, 404, "text/plain", "Not found: " + path);
            }
        }

        private bool Authorized(HttpListenerRequest request)
        {
            if (User != null && request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password)))
                return false;
            return ApiKeyHeader == null || request.Headers[ApiKeyHeader] == ApiKey;
        }

        private JArray Rows(int skip, int top, string select)
        {
            var names = select?.Split(',');
            return new JArray(_records.Skip(skip).Take(top).Select(r =>
                new JObject(r.Where(p => names == null || names.Contains(p.Key)).Select(p => new JProperty(p.Key, p.Value)))));
        }

        private string Metadata(bool v2)
        {
            // Types come from the first record only. An int gives Edm.Int32, and every other
            // value, including long, date or null, gives Edm.String, whereas an OData service
            // declares each property's own type.
            string properties = string.Concat(_records.First().Select(p =>
                "<Property Name=\"" + p.Key + "\" Type=\"" + (p.Value is int ? "Edm.Int32" : "Edm.String") + "\"/>"));
            string key = "<Key><PropertyRef Name=\"" + _records.First().Keys.First() + "\"/></Key>";
            return v2
                ? "<edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\"><edmx:DataServices m:DataServiceVersion=\"2.0\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">"
                  + "<Schema Namespace=\"Test\" xmlns=\"http://schemas.microsoft.com/ado/2008/09/edm\"><EntityType Name=\"Item\">" + key + properties + "</EntityType>"
                  + "<EntityContainer Name=\"Container\" m:IsDefaultEntityContainer=\"true\"><EntitySet Name=\"Items\" EntityType=\"Test.Item\"/></EntityContainer></Schema></edmx:DataServices></edmx:Edmx>"
                : "<edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\"><edmx:DataServices>"
                  + "<Schema Namespace=\"Test\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\"><EntityType Name=\"Item\">" + key + properties + "</EntityType>"
                  + "<EntityContainer Name=\"Container\"><EntitySet Name=\"Items\" EntityType=\"Test.Item\"/></EntityContainer></Schema></edmx:DataServices></edmx:Edmx>";
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
