/*
 * Contract for one HTTP call that returns bytes and passes the status code and response headers
 * back as out parameters.
 */
using DataIntegratorCommon.Setting;
using System.Net;
using System.Net.Http;

namespace DataIntegratorCommon.Utils.Net
{
    public interface IHttpExecutor
    {
        byte[] Execute(string url, HttpMethod method, string contentType, byte[] body,string accept,WebServiceApiSetting webSettingValue,string systemEncryptionKey,out HttpStatusCode statusCode,out WebHeaderCollection responseHeaders);
    }
}
