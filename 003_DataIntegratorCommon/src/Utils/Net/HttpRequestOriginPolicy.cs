/*
 * Keeps HTTP requests on one origin. Parse checks the first URL, Resolve makes each next-page or
 * redirect value absolute against the current request, and EnsureAllowed compares a destination's
 * scheme, host and port with the first request's. Every entry point runs Validate, and every
 * failure throws InvalidOperationException.
 */
using System;

namespace DataIntegratorCommon.Utils.Net
{
    /// <summary>
    /// Enforces that an initial HTTP(S) request and every caller-supplied next URL
    /// remain on the trusted origin.
    /// </summary>
    internal static class HttpRequestOriginPolicy
    {
        internal static Uri Parse(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                throw new InvalidOperationException("Invalid HTTP request URL.");
            }
            Validate(uri);
            return uri;
        }

        internal static Uri Resolve(Uri currentRequest, string next)
        {
            // Relative values resolve against the current URI; for example, "?page=2" keeps the
            // scheme, host and path and replaces the query. An absolute value is used as given,
            // and origins are not compared here.
            if (string.IsNullOrWhiteSpace(next) || !Uri.TryCreate(currentRequest, next.Trim(), out Uri resolved))
            {
                throw new InvalidOperationException("Invalid next-page or redirect URL.");
            }
            Validate(resolved);
            return resolved;
        }

        internal static void EnsureAllowed(Uri trustedOrigin, Uri destination)
        {
            Validate(trustedOrigin);
            Validate(destination);

            // Uri.Port fills in the scheme's default, so an https URL with no port matches one
            // with :443; IdnHost compares hosts in their ASCII-encoded form.
            bool sameScheme = string.Equals(trustedOrigin.Scheme, destination.Scheme, StringComparison.OrdinalIgnoreCase);
            bool sameHost = string.Equals(trustedOrigin.IdnHost, destination.IdnHost, StringComparison.OrdinalIgnoreCase);
            bool samePort = trustedOrigin.Port == destination.Port;

            if (!sameScheme || !sameHost || !samePort)
            {
                throw new InvalidOperationException(
                    $"HTTP destination blocked: {Origin(trustedOrigin)} -> {Origin(destination)}. " +
                    "Scheme, host and port must match the initial request.");
            }
        }

        private static void Validate(Uri uri)
        {
            // Any user info before the host, such as name:password@, is rejected outright.
            if (uri == null || !uri.IsAbsoluteUri ||
                (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) ||
                string.IsNullOrEmpty(uri.Host) || !string.IsNullOrEmpty(uri.UserInfo))
            {
                throw new InvalidOperationException("Only absolute HTTP/HTTPS URLs without embedded credentials are allowed.");
            }
        }

        private static string Origin(Uri uri) => new UriBuilder(uri.Scheme, uri.IdnHost, uri.Port).Uri.GetLeftPart(UriPartial.Authority);
    }
}
