/*
 * Runs one configured web API call and returns the body as a stream or writes it to a file.
 * SendRequest expands watermark placeholders in the URL and picks Accept from the database type,
 * with Content-Type/Accept overrides from configured headers. It then sends GET or POST through an
 * HttpClientExecutor. The first URL an instance sends becomes its trusted origin, and the executor
 * created then is reused, so later calls share its origin check and cookie jar. Failures come back
 * as false with errMsg rather than as exceptions.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils.Net;
using System;
using System.Net;
using System.Text;

namespace DataIntegratorCommon.Utils
{
    internal class WebServiceApiUtils
    {
        string _systemEncryptionKey;
        WebServiceApiSetting _webSettingValue;
        WebRequestSetting _webRequestSetting;
        private readonly WebApiWatermarkContext _watermarkContext;
        // Set once from the first requested URL; every later request must be
        // allowed by HttpRequestOriginPolicy against this origin.
        private Uri _trustedOrigin = null;
        private HttpClientExecutor _http = null;
        public WebServiceApiUtils(WebServiceApiSetting webSettingValue, string SystemEncryptionKey,
                                    WebRequestSetting webRequestSetting, WebApiWatermarkContext watermarkContext = null)
        {
            _webSettingValue = webSettingValue;
            _systemEncryptionKey = SystemEncryptionKey;
            _webRequestSetting = webRequestSetting;
            _watermarkContext = watermarkContext;
        }

        /// <summary>
        /// Returns false with errMsg when the request fails or the stream is missing;
        /// FileMode.Create replaces any existing file at fileFullName. responseHeaders still
        /// carries the headers of a non-2xx response.
        /// </summary>
        public bool SaveRequestToFile(string url, CommonEnums.DatabaseType dbType, Encoding saveFileEncoding
                                , string fileFullName, out WebHeaderCollection responseHeaders, ref string errMsg)
        {
            responseHeaders = null;
            System.IO.Stream responseData = null;

            try
            {
                if (!SendRequest(url, dbType, ref responseData, out responseHeaders, ref errMsg))
                {
                    return false;
                }

                if (responseData == null)
                {
                    errMsg = "Response stream is null.";
                    return false;
                }

                if (responseData.CanSeek)
                {
                    responseData.Position = 0;
                }

                using (responseData)
                using (System.IO.FileStream fileStream = new System.IO.FileStream(fileFullName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    responseData.CopyTo(fileStream);
                }

                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // Disposes the stream when the failure came before or during the copy; exceptions
                // from this cleanup are ignored so errMsg keeps the original message.
                try { if (responseData != null) responseData.Dispose(); } catch { }
                return false;
            }
        }

        /// <summary>
        /// Returns true with a read-only stream only for a 2xx status. Other statuses return false
        /// with errMsg holding the status and body, and any exception becomes false with its
        /// message.
        /// </summary>
        public bool SendRequest(string url, CommonEnums.DatabaseType dbType, ref System.IO.Stream responseData, out WebHeaderCollection responseHeaders, ref string errMsg)
        {
            errMsg = "";
            responseData = null;
            responseHeaders = null;

            try
            {
                // Default Content-Type, used only for POST; GET passes null.
                string requestContentType = "text/plain";
                string acceptType = null;

                // Accept is chosen by source type; other types leave it null, so no Accept header
                // is sent unless one is configured.
                if (dbType == CommonEnums.DatabaseType.CSV)
                {
                    acceptType = "text/csv";
                }
                else if (dbType == CommonEnums.DatabaseType.Excel)
                {
                    acceptType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet, application/vnd.ms-excel;q=0.9";
                }
                else if (dbType == CommonEnums.DatabaseType.JSON)
                {
                    acceptType = "application/json";
                }
                else if (dbType == CommonEnums.DatabaseType.XML)
                {
                    acceptType = "application/xml, text/xml;q=0.9";
                }

                if (_webRequestSetting != null && _webRequestSetting.Headers != null)
                {
                    foreach (KeyVakueSetting item in _webRequestSetting.Headers)
                    {
                        if (item == null || string.IsNullOrWhiteSpace(item.Key))
                            continue;

                        string key = item.Key.Trim();

                        // Configured Content-Type and Accept override the defaults above, and with
                        // duplicates the last one wins. ApplyHeaders skips these two names, so
                        // they reach the request only through these variables.
                        if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                            requestContentType = item.Value;
                        else if (key.Equals("Accept", StringComparison.OrdinalIgnoreCase))
                            acceptType = item.Value;
                        else if (key.Equals("Authorization", StringComparison.OrdinalIgnoreCase))
                            continue;
                    }
                }

                // Watermark expansion happens once here and the concrete URL is
                // sent onward; the executor must not expand it a second time.
                string evaluatedUrl = DataIntegratorUtils.EvaluateAndReplaceString(url, _watermarkContext);
                Uri requestedUrl = HttpRequestOriginPolicy.Parse(evaluatedUrl);

                // The first evaluated URL fixes the origin for this instance, and later URLs must
                // pass the policy against it.
                if (_trustedOrigin == null)
                {
                    _trustedOrigin = requestedUrl;
                }

                HttpRequestOriginPolicy.EnsureAllowed(_trustedOrigin, requestedUrl);

                if (_http == null)
                {
                    _http = new HttpClientExecutor(_trustedOrigin);
                }

                HttpClientExecutor http = _http;
                HttpStatusCode status;
                WebHeaderCollection headers;
                byte[] bodyBytes;

                // The comparison is case-sensitive: only the exact value "POST" sends a body, and
                // any other Method, including "post", sends GET.
                if (_webRequestSetting != null && _webRequestSetting.Method == "POST")
                {
                    // Text bodies have their watermark placeholders expanded; other body types
                    // send BodyTextForSent as it is, or an empty body when it is null. The text is
                    // encoded as UTF-8 whatever the Content-Type.
                    string bodyText = _webRequestSetting.RequestBodyType
                        != CommonEnums.WebRequestBodyType.Text
                        ? _webRequestSetting.BodyTextForSent ?? ""
                        : DataIntegratorUtils.EvaluateAndReplace(_webRequestSetting.BodyText, _watermarkContext);

                    byte[] body = Encoding.UTF8.GetBytes(bodyText);
                    // Marked just before sending, once per SendRequest call rather than per
                    // redirect hop.
                    _watermarkContext?.MarkRequestStarted();
                    bodyBytes = http.Execute(evaluatedUrl, System.Net.Http.HttpMethod.Post,
                                             requestContentType, body, acceptType,
                                             _webSettingValue, _systemEncryptionKey,
                                             out status, out headers,
                                             _webRequestSetting?.Headers);
                }
                else
                {
                    _watermarkContext?.MarkRequestStarted();
                    bodyBytes = http.Execute(evaluatedUrl, System.Net.Http.HttpMethod.Get,
                                             null, null, acceptType,
                                             _webSettingValue, _systemEncryptionKey,
                                             out status, out headers,
                                             _webRequestSetting?.Headers);
                }

                responseHeaders = headers;

                if ((int)status >= 200 && (int)status < 300)
                {
                    // A null body becomes an empty stream, so a successful call never yields a
                    // null stream.
                    responseData = new System.IO.MemoryStream(bodyBytes ?? Array.Empty<byte>(), writable: false);
                    return true;
                }

                string errorBody = "";
                // Decoding errors are ignored. For example, a 404 with body 'missing' yields
                // 'Error: 404 - NotFound', a newline, then 'missing'.
                try { errorBody = bodyBytes == null ? "" : Encoding.UTF8.GetString(bodyBytes); } catch { }

                errMsg = $"Error: {(int)status} - {status}";
                if (!string.IsNullOrWhiteSpace(errorBody))
                    errMsg += "\n" + errorBody;

                return false;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
    }
}
