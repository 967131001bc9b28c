using System.Net;
using System.Net.Http;

using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils.Net
{
    /// <summary>
    /// Abstraction over the HTTP send so it can be replaced with a stub in tests.
    /// </summary>
    public interface IHttpExecutor
    {
        /// <summary>
        /// Issue one HTTP request with the supplied method and return the response
        /// body bytes plus status code.
        /// </summary>
        /// <param name="responseHeaders">
        /// Outparam populated with the response headers.
        /// </param>
        byte[] Execute(string url,
                       HttpMethod method,
                       string contentType,
                       byte[] body,
                       string accept,
                       WebServiceApiSetting webSettingValue,
                       string systemEncryptionKey,
                       out HttpStatusCode statusCode,
                       out WebHeaderCollection responseHeaders);
    }
}
