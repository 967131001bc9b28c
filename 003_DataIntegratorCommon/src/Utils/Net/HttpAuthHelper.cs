/*
 * Adds credentials to an outgoing HttpRequestMessage from a WebServiceApiSetting. Basic sends a
 * base64 user:password header, ApiKey sets a named header, and JWT gets an OAuth access token
 * through HttpClientExecutor.GetOAuthToken and sends it as a Bearer header. Tokens live in a
 * process-wide cache keyed by the token-related setting fields. A per-key lock makes concurrent
 * callers with the same key wait for one fetch instead of each requesting a token. A cached
 * token's expiry is the earlier of the server's expires_in and the JWT exp claim, pulled forward
 * by a skew.
 */
using DataIntegratorCommon.Setting;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;

namespace DataIntegratorCommon.Utils.Net
{
    public static class HttpAuthHelper
    {
        /// <summary>
        /// Cache entry whose ExpiresAtUtc is already skewed; TryGetValidToken treats the token as
        /// stale from that moment on.
        /// </summary>
        private sealed class TokenEntry
        {
            public string AccessToken { get; set; }
            public DateTimeOffset ExpiresAtUtc { get; set; }
        }

        // Cache key includes all inputs that could change the token.
        private static readonly ConcurrentDictionary<string, TokenEntry> _tokenCache =
            new ConcurrentDictionary<string, TokenEntry>(StringComparer.Ordinal);

        // Per-key locks to prevent parallel token fetch when cache is empty/expired
        private static readonly ConcurrentDictionary<string, object> _tokenLocks =
            new ConcurrentDictionary<string, object>(StringComparer.Ordinal);

        // Refresh slightly before expiry to avoid edge failures
        private static readonly TimeSpan _expirySkew = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Called for every request hop. A null setting or one that is not a WebServiceApiSetting
        /// leaves the request untouched. An AuthenticationWay with no matching case also falls
        /// through with nothing applied, and Digest throws NotSupportedException.
        /// </summary>
        public static void ApplyAuth(System.Net.Http.HttpRequestMessage req, object webSettingValue, string systemEncryptionKey)
        {
            if (req == null) throw new ArgumentNullException(nameof(req));
            if (webSettingValue == null) return;

            if (!(webSettingValue is WebServiceApiSetting s))
                return;

            switch (s.AuthenticationWay)
            {
                case Common.CommonEnums.GardetraWebServiceApiAuthentication.Anonymous:
                    return;

                case Common.CommonEnums.GardetraWebServiceApiAuthentication.Basic:
                    ApplyBasic(req, s, systemEncryptionKey);
                    break;

                case Common.CommonEnums.GardetraWebServiceApiAuthentication.ApiKey:
                    ApplyApiKey(req, s, systemEncryptionKey);
                    break;

                case Common.CommonEnums.GardetraWebServiceApiAuthentication.JWT:
                    ApplyBearer(req, s, systemEncryptionKey);
                    break;

                case Common.CommonEnums.GardetraWebServiceApiAuthentication.Digest:
                    throw new NotSupportedException("Digest auth with HttpClient is not implemented in HttpAuthHelper.");

            }
        }

        /// <summary>
        /// Sends the UTF-8 bytes of Username + ':' + password as base64; a null Username or
        /// password concatenates as empty, so user 'a' with a null password encodes 'a:'.
        /// </summary>
        private static void ApplyBasic(System.Net.Http.HttpRequestMessage req, WebServiceApiSetting s, string systemEncryptionKey)
        {
            string password = s.GetPassword(systemEncryptionKey);

            byte[] raw = Encoding.UTF8.GetBytes(s.Username + ":" + password);
            string base64 = Convert.ToBase64String(raw);

            req.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", base64);
        }

        /// <summary>
        /// Writes the decrypted key under ApiKeyHeaderName, or X-API-Key when that name is blank,
        /// and adds nothing for a blank key. An existing header of that name, such as one copied
        /// earlier from configured headers, is removed first so it is replaced rather than doubled.
        /// </summary>
        private static void ApplyApiKey(System.Net.Http.HttpRequestMessage req, WebServiceApiSetting s, string systemEncryptionKey)
        {
            string apiKey = s.GetApiKey(systemEncryptionKey);
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                return;
            }

            string headerName = string.IsNullOrWhiteSpace(s.ApiKeyHeaderName) ? "X-API-Key" : s.ApiKeyHeaderName;
            if (req.Headers.Contains(headerName))
            {
                req.Headers.Remove(headerName);
            }

            req.Headers.Add(headerName, apiKey);
        }

        /// <summary>
        /// Gets a cached or freshly fetched token and sets Authorization: Bearer; a blank token is
        /// an error rather than an unauthenticated request.
        /// </summary>
        private static void ApplyBearer(System.Net.Http.HttpRequestMessage req, WebServiceApiSetting s, string systemEncryptionKey)
        {
            string accessToken = GetOrRefreshAccessToken(s, systemEncryptionKey);

            if (string.IsNullOrWhiteSpace(accessToken))
            {
                throw new System.Exception("JWT/OAuth access_token is empty.");
            }

            req.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
        }

        /// <summary>
        /// The fast path reads the cache without locking. On a miss the per-key gate serialises
        /// fetches, and the second check inside the lock lets a thread that waited reuse the token
        /// the first thread stored instead of fetching again.
        /// </summary>
        private static string GetOrRefreshAccessToken(WebServiceApiSetting s, string systemEncryptionKey)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));

            // IMPORTANT: cache key must include anything that should invalidate the token.
            string cacheKey = BuildTokenCacheKey(s);

            // 1) Fast path: cached + not expired
            if (TryGetValidToken(cacheKey, out string cachedToken))
                return cachedToken;

            // 2) Ensure only one caller fetches per key
            var gate = _tokenLocks.GetOrAdd(cacheKey, _ => new object());
            lock (gate)
            {
                // Double check inside lock
                if (TryGetValidToken(cacheKey, out cachedToken))
                    return cachedToken;

                // Client secret and password are decrypted with systemEncryptionKey on each fetch;
                // they are not part of the cache key.
                HttpClientExecutor.OAuthToken token = HttpClientExecutor.GetOAuthToken(
                    s.JWTGrantType,
                    s.JWTTokenUrl,
                    s.ClientId,
                    s.GetClientSecret(systemEncryptionKey),
                    s.Username,
                    s.GetPassword(systemEncryptionKey),
                    s.Scope);

                string newAccessToken = token.AccessToken;

                if (string.IsNullOrWhiteSpace(newAccessToken))
                    throw new Exception("Failed to obtain access token.");

                DateTimeOffset? expiresAtUtc = token.ExpiresAtUtc;

                // Try to read actual expiry from JWT "exp" as a hard ceiling
                if (TryGetJwtExpUtc(newAccessToken, out var jwtExpUtc))
                {
                    // Keeps the earlier of the two expiries; when the response had no usable
                    // expires_in, the JWT exp alone is used.
                    if (!expiresAtUtc.HasValue || jwtExpUtc < expiresAtUtc.Value)
                        expiresAtUtc = jwtExpUtc;
                }

                // Apply safety skew
                DateTimeOffset now = DateTimeOffset.UtcNow;
                // An unknown expiry gives a ttl of 0, and so does an expiry already in the past,
                // so finalExpiry equals now and the next caller finds a stale entry and fetches
                // again.
                double ttlSeconds = expiresAtUtc.HasValue ? Math.Max(0, (expiresAtUtc.Value - now).TotalSeconds) : 0;

                // Refresh slightly before expiry
                DateTimeOffset finalExpiry = now.AddSeconds(Math.Max(0, ttlSeconds - Math.Min(_expirySkew.TotalSeconds, ttlSeconds * 0.1)));

                var newEntry = new TokenEntry
                {
                    AccessToken = newAccessToken,
                    ExpiresAtUtc = finalExpiry
                };

                // Replaces any stale entry for the key; the update lambda ignores the old value.
                _tokenCache.AddOrUpdate(cacheKey, newEntry, (k, old) => newEntry);

                return newAccessToken;
            }
        }

        /// <summary>
        /// Blank tokens, and entries whose ExpiresAtUtc is not strictly after the current UTC time,
        /// count as misses.
        /// </summary>
        private static bool TryGetValidToken(string key, out string accessToken)
        {
            accessToken = null;
            if (_tokenCache.TryGetValue(key, out var entry))
            {
                if (!string.IsNullOrWhiteSpace(entry.AccessToken) && entry.ExpiresAtUtc > DateTimeOffset.UtcNow)
                {
                    accessToken = entry.AccessToken;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads exp with a text scan rather than a JSON parser. It finds the first "exp" anywhere
        /// in the payload, ignoring case, moves past the next colon and any whitespace, and reads a
        /// run of digits and minus signs. For "exp": 1234 it yields Unix second 1234. Any decode or
        /// parse failure, including an out-of-range value, returns false.
        /// </summary>
        private static bool TryGetJwtExpUtc(string jwt, out DateTimeOffset expUtc)
        {
            expUtc = default;

            try
            {
                // JWT format: header.payload.signature
                var parts = jwt.Split('.');
                // Fewer than two dot-separated parts means there is no payload segment.
                if (parts.Length < 2) return false;

                string payload = Base64UrlDecodeToString(parts[1]);
                if (string.IsNullOrWhiteSpace(payload)) return false;

                // Looks for: "exp":1234567890
                const string key = "\"exp\"";
                int idx = payload.IndexOf(key, StringComparison.OrdinalIgnoreCase);
                if (idx < 0) return false;

                // find ':' after exp
                int colon = payload.IndexOf(':', idx + key.Length);
                if (colon < 0) return false;

                int start = colon + 1;
                while (start < payload.Length && char.IsWhiteSpace(payload[start])) start++;

                int end = start;
                while (end < payload.Length && (char.IsDigit(payload[end]) || payload[end] == '-')) end++;

                if (end <= start) return false;

                string numStr = payload.Substring(start, end - start);
                // A run such as '-' or '1-2' fails here.
                if (!long.TryParse(numStr, out long unixSeconds)) return false;

                expUtc = DateTimeOffset.FromUnixTimeSeconds(unixSeconds);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts base64url to standard base64 and restores the padding: a length remainder of 2
        /// adds '==' and 3 adds '='. A remainder of 1 cannot be valid, so null is returned. Invalid
        /// characters make FromBase64String throw, and TryGetJwtExpUtc catches that.
        /// </summary>
        private static string Base64UrlDecodeToString(string base64Url)
        {
            if (string.IsNullOrWhiteSpace(base64Url)) return null;

            string s = base64Url.Replace('-', '+').Replace('_', '/');

            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
                case 0: break;
                default: return null;
            }

            byte[] bytes = Convert.FromBase64String(s);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Joins the trimmed JWTTokenUrl, ClientId, Username, grant type, Scope and BaseUrl with
        /// '|'. Settings that differ only in surrounding whitespace share an entry, while changing
        /// any listed field starts a new one.
        /// </summary>
        private static string BuildTokenCacheKey(WebServiceApiSetting s)
        {
            // Any field that can change should be included.
            return string.Join("|",
                (s.JWTTokenUrl ?? "").Trim(),
                (s.ClientId ?? "").Trim(),
                (s.Username ?? "").Trim(),
                s.JWTGrantType.ToString(),
                (s.Scope ?? "").Trim(),
                (s.BaseUrl ?? "").Trim()
            );
        }
    }
}
