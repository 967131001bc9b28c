/*
 * Sends HTTP requests through one shared HttpClient whose handler neither follows redirects nor
 * handles cookies, so SendWithRedirects does both itself. Every hop is checked by
 * HttpRequestOriginPolicy against a trusted origin, and Set-Cookie values are stored in a
 * CookieContainer and replayed. A callback re-applies configured headers and HttpAuthHelper
 * authentication to each new request message. Execute is the general entry and returns the body,
 * status and merged headers. GetOAuthToken posts a form to a token endpoint through the same
 * redirect loop and returns the access token with its expiry.
 */
using DataIntegratorCommon.Setting;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DataIntegratorCommon.Utils.Net
{
    public sealed class HttpClientExecutor : IHttpExecutor
    {
        // Redirects are followed manually: up to 10 hops, preserving the
        // method for 307/308.
        private const int MaximumRedirects = 10;
        /// <summary>
        /// Null when the parameterless constructor is used; Execute then treats each call's own URL
        /// as the trusted origin.
        /// </summary>
        private readonly Uri _trustedOrigin;
        // Session cookie jar: a GET → 302 → login → session → continuation flow must
        // work across the hops of one executor.
        private readonly CookieContainer _cookies = new CookieContainer();

        // One shared client for the whole process; the bundled HttpClientHandler
        // pools connections per scheme/host/port, which a new instance per call
        // would throw away. No default auth, proxy or TLS configuration: those
        // are supplied per request. Cookies travel through the CookieContainer
        // above so redirect-time capture works.
        private static readonly HttpClient _client = CreateClient();

        /// <summary>
        /// No fixed origin, but this instance's cookie jar still persists across its Execute calls.
        /// </summary>
        public HttpClientExecutor()
        {
        }

        // Origin supplied for the first request. Every later request, including
        // redirect targets, is checked against it.
        public HttpClientExecutor(Uri trustedOrigin)
        {
            // Runs the same policy call used for every request on the origin itself, before it is
            // stored.
            HttpRequestOriginPolicy.EnsureAllowed(trustedOrigin, trustedOrigin);
            _trustedOrigin = trustedOrigin;
        }

        private static HttpClient CreateClient()
        {
            // AllowAutoRedirect=false returns each 3xx to SendWithRedirects so every target is
            // checked before it is contacted. UseCookies=false leaves the caller's CookieContainer
            // as the only source of the Cookie header.
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = false,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            var client = new HttpClient(handler);
            // The 5-minute timeout applies to every request on the shared client, token requests
            // included; a slower response fails with an exception.
            client.Timeout = TimeSpan.FromMinutes(5);
            return client;
        }

        /// <summary>
        /// Maps the two known grant types to their OAuth grant_type strings; any other value is
        /// sent as its enum name.
        /// </summary>
        private static string ToOAuthGrantType(Common.CommonEnums.GardetraWebServiceApiJwtGrantType grantType)
        {
            switch (grantType)
            {
                case Common.CommonEnums.GardetraWebServiceApiJwtGrantType.client_credentials:
                    return "client_credentials";
                case Common.CommonEnums.GardetraWebServiceApiJwtGrantType.password:
                    return "password";
                default:
                    return grantType.ToString();
            }
        }

        /// <summary>
        /// Public shortcut that discards the expiry and returns only the access_token value.
        /// </summary>
        public static string GetJwtToken(Common.CommonEnums.GardetraWebServiceApiJwtGrantType grantType, string tokenUrl,
                    string clientId, string clientSecret, string username, string password, string scope = null)
        {
            return GetOAuthToken(grantType, tokenUrl, clientId, clientSecret, username, password, scope).AccessToken;
        }

        /// <summary>
        /// Builds a form body where grant_type is always present. client_id, client_secret and
        /// scope are added only when non-empty. username and password are added only for the
        /// password grant, with null sent as an empty value.
        /// </summary>
        internal static OAuthToken GetOAuthToken(Common.CommonEnums.GardetraWebServiceApiJwtGrantType grantType, string tokenUrl,
                    string clientId, string clientSecret, string username, string password, string scope)
        {
            Uri requestUri = HttpRequestOriginPolicy.Parse(tokenUrl);
            // Captured before sending so expires_in counts from the start of the request, and the
            // computed expiry errs early by the request's duration rather than late.
            DateTimeOffset requestStarted = DateTimeOffset.UtcNow;
            string oauthGrantType = ToOAuthGrantType(grantType);

            var form = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("grant_type", oauthGrantType)
            };
            if (!string.IsNullOrEmpty(clientId))
                form.Add(new KeyValuePair<string, string>("client_id", clientId));
            if (!string.IsNullOrEmpty(clientSecret))
                form.Add(new KeyValuePair<string, string>("client_secret", clientSecret));
            if (grantType == Common.CommonEnums.GardetraWebServiceApiJwtGrantType.password)
            {
                form.Add(new KeyValuePair<string, string>("username", username ?? ""));
                form.Add(new KeyValuePair<string, string>("password", password ?? ""));
            }
            if (!string.IsNullOrEmpty(scope))
                form.Add(new KeyValuePair<string, string>("scope", scope));

            // The token URL is its own trusted origin, there is no header or auth callback, and a
            // fresh cookie jar is used, so instance cookies and configured headers play no part.
            // The form is serialised to bytes because SendWithRedirects builds new content on
            // every hop.
            using (var content = new FormUrlEncodedContent(form))
            using (HttpResponseMessage response = SendWithRedirects(
                       requestUri,
                       requestUri,
                       HttpMethod.Post,
                       content.ReadAsByteArrayAsync().GetAwaiter().GetResult(),
                       content.Headers.ContentType.ToString(),
                       "application/json",
                       null,
                       new CookieContainer()))
            {
                // Any non-2xx status after redirects throws; the response body is not included in
                // the message.
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"Token request failed: {(int)response.StatusCode} {response.StatusCode}");

                string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse(text);
                // A missing access_token leaves AccessToken null; HttpAuthHelper rejects a blank
                // token.
                var result = new OAuthToken
                {
                    AccessToken = (string)obj["access_token"]
                };

                // Parse expires_in with the invariant culture so localized
                // decimal settings do not change the lifetime.
                double expiresInSeconds;
                // The string cast accepts a JSON number or a numeric string. A missing or
                // non-numeric value, NaN or infinity leaves ExpiresAtUtc null. For example,
                // expires_in 3600 gives requestStarted plus 3600 seconds, and -5 is clamped to
                // requestStarted.
                if (double.TryParse((string)obj["expires_in"],
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out expiresInSeconds) &&
                    !double.IsNaN(expiresInSeconds) &&
                    !double.IsInfinity(expiresInSeconds))
                {
                    try
                    {
                        result.ExpiresAtUtc = requestStarted.AddSeconds(Math.Max(0, expiresInSeconds));
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // A provider can return an enormous lifetime; on overflow
                        // the expiry falls back to the request time.
                        result.ExpiresAtUtc = requestStarted;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Overload that sends no extra configured headers.
        /// </summary>
        public byte[] Execute(string url, HttpMethod method, string contentType, byte[] body, string accept,
                    WebServiceApiSetting webSettingValue, string systemEncryptionKey,
                    out HttpStatusCode statusCode, out WebHeaderCollection responseHeaders)
        {
            return Execute(url, method, contentType, body, accept,
                           webSettingValue, systemEncryptionKey,
                           out statusCode, out responseHeaders, null);
        }

        /// <summary>
        /// Fixes the trusted origin (the instance's, or else this URL) and sends through
        /// SendWithRedirects. Non-2xx statuses come back in statusCode rather than being thrown.
        /// Origin checks, header validation and transport failures surface as exceptions.
        /// </summary>
        public byte[] Execute(string url, HttpMethod method, string contentType, byte[] body, string accept,
                    WebServiceApiSetting webSettingValue, string systemEncryptionKey,
                    out HttpStatusCode statusCode, out WebHeaderCollection responseHeaders,
                    System.Collections.Generic.IEnumerable<Setting.KeyVakueSetting> headers)
        {
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentException("url is empty.", nameof(url));
            if (method == null) throw new ArgumentNullException(nameof(method));

            statusCode = 0;
            responseHeaders = new WebHeaderCollection();

            Uri requestUri = HttpRequestOriginPolicy.Parse(url);
            Uri trustedOrigin = _trustedOrigin ?? requestUri;
            HttpRequestOriginPolicy.EnsureAllowed(trustedOrigin, requestUri);

            using (HttpResponseMessage response = SendWithRedirects(
                       requestUri,
                       trustedOrigin,
                       method,
                       body,
                       contentType,
                       accept,
                       (req, contentDropped) =>
                       {
                           // Runs for every hop with configured headers first and authentication
                           // second, so a header set by HttpAuthHelper replaces a configured
                           // header of the same name. A JWT token is looked up again each time.
                           ApplyHeaders(req, headers, contentDropped);
                           HttpAuthHelper.ApplyAuth(req, webSettingValue, systemEncryptionKey);
                       },
                       _cookies))
            {
                statusCode = response.StatusCode;

                // Response and content headers are copied into one collection.
                foreach (System.Collections.Generic.KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                {
                    // Multiple values for one name are joined with commas; content headers are
                    // copied after message headers, so a name present in both ends with the
                    // content value.
                    responseHeaders[header.Key] = string.Join(",", header.Value);
                }
                foreach (System.Collections.Generic.KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                {
                    responseHeaders[header.Key] = string.Join(",", header.Value);
                }

                // The whole body is buffered in memory before the response is disposed.
                return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Content-Type and Accept are skipped because SendWithRedirects has already set them from
        /// contentType and accept.
        /// </summary>
        private static void ApplyHeaders(HttpRequestMessage request,
                                         System.Collections.Generic.IEnumerable<Setting.KeyVakueSetting> headers,
                                         bool contentDropped)
        {
            if (headers == null) return;
            foreach (Setting.KeyVakueSetting h in headers)
            {
                if (h == null || string.IsNullOrWhiteSpace(h.Key)) continue;
                string key = h.Key.Trim();

                // Content-Type/Accept are applied earlier from the dedicated
                // settings.
                if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)
                    || key.Equals("Accept", StringComparison.OrdinalIgnoreCase))
                    continue;

                string value = h.Value ?? "";

                // Never let a configured value fold extra headers into the
                // request through embedded line breaks.
                if (value.IndexOfAny(new[] { '\r', '\n' }) >= 0)
                {
                    throw new System.FormatException(Properties.Resources.WebApiInvalidHeader);
                }

                // Content headers (e.g. Content-Length/Content-Type/Expires)
                // belong on HttpContent, not on the request message. When the
                // body was dropped by a redirect, such headers are skipped.
                try
                {
                    // Remove-then-Add replaces a same-named header instead of adding a second
                    // value. A content-only header name added to request headers throws
                    // InvalidOperationException, which routes it to the content headers below.
                    request.Headers.Remove(key);
                    request.Headers.Add(key, value);
                }
                catch (InvalidOperationException)
                {
                    if (contentDropped)
                    {
                        continue;
                    }
                    // On a request that never had a body, such as a GET, a content header has
                    // nowhere to go and is reported as a format error.
                    if (request.Content == null)
                    {
                        throw new System.FormatException(Properties.Resources.WebApiContentHeaderRequiresBody);
                    }
                    request.Content.Headers.Remove(key);
                    request.Content.Headers.Add(key, value);
                }
            }
        }

        /// <summary>
        /// sendUri, method, body and contentType describe the next hop, and redirectCount counts
        /// redirects already followed. Redirect responses are disposed here, and the caller owns
        /// and must dispose the returned non-redirect response.
        /// </summary>
        private static HttpResponseMessage SendWithRedirects(Uri requestUri, Uri trustedOrigin, HttpMethod method,
                                                    byte[] body, string contentType, string accept,
                                                    Action<HttpRequestMessage, bool> applyAuth,
                                                    CookieContainer cookies)
        {
            // Redirects are followed manually, and a hop is only followed when
            // HttpRequestOriginPolicy allows its target for the trusted origin.
            Uri sendUri = requestUri;
            bool dropRequestContent = false;
            int redirectCount = 0;

            while (true)
            {
                // Checked on every iteration, so the first URL is validated too before any bytes
                // are sent.
                HttpRequestOriginPolicy.EnsureAllowed(trustedOrigin, sendUri);

                HttpResponseMessage response;
                // A new message is built per hop because an HttpRequestMessage can be sent only
                // once; the body bytes are wrapped anew each time.
                using (var request = new HttpRequestMessage(method, sendUri))
                {
                    if (!string.IsNullOrWhiteSpace(accept))
                        request.Headers.Accept.ParseAdd(accept);

                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        if (!string.IsNullOrWhiteSpace(contentType))
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }

                    // dropRequestContent tells the header callback whether a body was dropped by
                    // an earlier redirect.
                    applyAuth?.Invoke(request, dropRequestContent);

                    // The handler's own cookie handling is off, so each request
                    // supplies its Cookie header from the container.
                    string cookieHeader = cookies.GetCookieHeader(sendUri);
                    // A Cookie header already added by the callback from configured headers takes
                    // precedence over the jar.
                    if (!string.IsNullOrEmpty(cookieHeader) && !request.Headers.Contains("Cookie"))
                        request.Headers.Add("Cookie", cookieHeader);

                    // Blocks the calling thread until the response, including its content, has
                    // been received.
                    response = _client.SendAsync(request).GetAwaiter().GetResult();
                }

                if (response.Headers.TryGetValues("Set-Cookie", out System.Collections.Generic.IEnumerable<string> setCookies))
                {
                    foreach (string setCookie in setCookies)
                    {
                        // Cookies are stored for the URI that set them; a bad
                        // header must never abort data extraction.
                        try
                        {
                            cookies.SetCookies(sendUri, setCookie);
                        }
                        catch (CookieException)
                        {
                        }
                    }
                }

                int status = (int)response.StatusCode;
                // Only these five codes are followed; 300, 304 and every other status, errors
                // included, go back to the caller.
                if (status != 301 && status != 302 && status != 303 && status != 307 && status != 308)
                {
                    return response;
                }

                using (response)
                {
                    // Checked before following, so with a limit of 10 the loop follows ten
                    // redirects and throws on the eleventh.
                    if (redirectCount >= MaximumRedirects)
                    {
                        throw new InvalidOperationException("HTTP redirect limit exceeded.");
                    }

                    if (response.Headers.Location == null)
                    {
                        throw new InvalidOperationException("HTTP redirect is missing a valid Location header.");
                    }

                    // A relative Location resolves against the URI that returned it, and the
                    // target must pass the policy before the next hop.
                    Uri redirected = HttpRequestOriginPolicy.Resolve(sendUri, response.Headers.Location.OriginalString);
                    HttpRequestOriginPolicy.EnsureAllowed(trustedOrigin, redirected);

                    // 303 turns anything but HEAD into a bodyless GET, and 301/302 do so only for
                    // POST; 307/308, or a PUT answered with 302, keep the method and body. Once
                    // set, dropRequestContent stays true for all later hops.
                    bool dropBody = (status == 303 && method != HttpMethod.Head)
                                    || ((status == 301 || status == 302) && method == HttpMethod.Post);
                    if (dropBody)
                    {
                        method = HttpMethod.Get;
                        body = null;
                        contentType = null;
                        dropRequestContent = true;
                    }

                    sendUri = redirected;
                }
                redirectCount++;
            }
        }

        /// <summary>
        /// ExpiresAtUtc is null when the token response had no usable expires_in.
        /// </summary>
        internal sealed class OAuthToken
        {
            internal string AccessToken;
            internal DateTimeOffset? ExpiresAtUtc;
        }
    }
}
