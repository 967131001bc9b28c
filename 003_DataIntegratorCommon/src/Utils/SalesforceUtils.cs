/*
 * Gets a Salesforce OAuth access token and instance URL for one of three configured authentication
 * types and returns both through ref parameters. Login chooses the flow from AuthType. The
 * client-credentials flow posts the consumer key and the decrypted secret through ExecuteRequest.
 * The two JWT bearer flows build a signed assertion, one from a PEM private key read with
 * BouncyCastle and one from a certificate file, and post it with HttpClient. Every flow posts to
 * the URL from GetAuthUrl and reads the two values out of the JSON reply with a plain string
 * search rather than a JSON parser.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DataIntegratorCommon.Setting;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using DataIntegratorCommon.Common;
using System.IO;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Holds only static members, so callers use Login and never need an instance.
    /// </summary>
    public class SalesforceUtils
    {
        /// <summary>
        /// Chooses one of the three login flows from AuthType. If AuthType matches none of them,
        /// nothing is sent and accessToken and instanceUrl keep whatever the caller passed in.
        /// </summary>
        public static void Login(SalesforceSetting SalesforceConfig
            , string SystemEncryptionKey
            , ref string accessToken, ref string instanceUrl)
        {
            if (SalesforceConfig.AuthType == CommonEnums.SalesforceAuthType.ClientCredentials)
            {
                LoginClientCredentials(SalesforceConfig
                    , SystemEncryptionKey
                    , ref accessToken, ref instanceUrl);
            }
            else if (SalesforceConfig.AuthType == CommonEnums.SalesforceAuthType.JwtPrivatePem)
            {
                LoginJwtPrivatePem(SalesforceConfig
                    , SystemEncryptionKey
                    , ref accessToken, ref instanceUrl);
            }
            else if (SalesforceConfig.AuthType == CommonEnums.SalesforceAuthType.JwtCertificate)
            {
                LoginJwtCertificate(SalesforceConfig
                    , SystemEncryptionKey
                    , ref accessToken, ref instanceUrl);
            }
        }

        private static void LoginClientCredentials(SalesforceSetting SalesforceConfig
            , string SystemEncryptionKey
            , ref string accessToken, ref string instanceUrl)
        {
            // This static setting applies to the whole process, so it affects every later
            // HttpWebRequest, including the one in ExecuteRequest.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            string authUrl = GetAuthUrl(SalesforceConfig);

            string method = "POST";
            string contentType = "application/x-www-form-urlencoded; charset=utf-8";

            // Each value is percent-encoded with Enc so that characters such as '&', '=' or '+' in
            // a secret cannot break the form. A null key or secret is sent as an empty value.
            string body =
                "grant_type=" + Enc("client_credentials") +
                "&client_id=" + Enc(SalesforceConfig.ClientCredentials.ConsumerKey) +
                "&client_secret=" + Enc(SalesforceConfig.ClientCredentials.GetConsumerSecret(SystemEncryptionKey));

            byte[] postBytes = Encoding.UTF8.GetBytes(body);
            HttpStatusCode statusCode;
            // accessToken is passed as null because the token endpoint is called without a bearer
            // header.
            byte[] responseBytes = ExecuteRequest(
                authUrl,
                method,
                contentType,
                null,
                postBytes,
                out statusCode);

            // An empty reply is only reported on the console, and the method returns without
            // throwing, so the ref values stay unchanged.
            if ((responseBytes == null) || (responseBytes.Length == 0))
            {
                Console.WriteLine("認証に失敗しました。認証情報（Client ID/Secret）を確認してください。");
                return;
            }

            string responseStr = Encoding.UTF8.GetString(responseBytes);

            // Only statuses 200 through 299 are accepted, because Ambiguous is 300. ExecuteRequest
            // returns a 401 reply instead of throwing, so it reaches this check and is thrown here
            // together with its body.
            if (statusCode < HttpStatusCode.OK || statusCode >= HttpStatusCode.Ambiguous)
            {
                Console.WriteLine("Salesforce API エラー: " + ((int)statusCode));
                Console.WriteLine(responseStr);
                throw new Exception("Salesforce API error: " + ((int)statusCode) + " Response: " + responseStr);
            }

            accessToken = ExtractValue(responseStr, "access_token");
            instanceUrl = ExtractValue(responseStr, "instance_url");

            // A missing value is treated as a failure, and the whole reply text becomes the
            // exception message.
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(instanceUrl))
            {
                throw new Exception(responseStr);
            }
        }

        private static void LoginJwtPrivatePem(SalesforceSetting SalesforceConfig
            , string SystemEncryptionKey
            , ref string accessToken, ref string instanceUrl)
        {
            var signing = CreateSigningCredentials(SalesforceConfig, SystemEncryptionKey);

            var now = DateTimeOffset.UtcNow;
            // The assertion carries sub as the user name and iat as Unix seconds. The issuer is
            // the consumer key and the audience is AuthDomain.
            var claims = new[]
            {
                new Claim("sub", SalesforceConfig.JwtPrivatePem.UserName),
                new Claim("iat", now.ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64)
            };

            // nbf is now and exp is now plus JwtExpireMinutes, so the assertion is valid from this
            // moment for that many minutes.
            var jwt = new JwtSecurityToken(
                issuer: SalesforceConfig.JwtPrivatePem.ConsumerKey,
                audience: SalesforceConfig.AuthDomain,
                claims: claims,
                notBefore: now.UtcDateTime,
                expires: now.AddMinutes(SalesforceConfig.JwtPrivatePem.JwtExpireMinutes).UtcDateTime,
                signingCredentials: signing
            );

            string tokenRaw = new JwtSecurityTokenHandler().WriteToken(jwt);
            string tokenUrl = GetAuthUrl(SalesforceConfig);

            // Salesforce Token
            using (var client = new System.Net.Http.HttpClient())
            {
                // The grant_type value is already percent-encoded in the literal, and only the
                // signed token is escaped at run time.
                var content = new System.Net.Http.StringContent(
                    $"grant_type=urn%3Aietf%3Aparams%3Aoauth%3Agrant-type%3Ajwt-bearer&assertion={Uri.EscapeDataString(tokenRaw)}",
                    System.Text.Encoding.UTF8,
                    "application/x-www-form-urlencoded"
                );

                // 🔹 .Result を使用する
                var response = client.PostAsync(tokenUrl, content).Result;
                // Both awaits block on .Result, which keeps this flow synchronous like the other
                // two.
                var body = response.Content.ReadAsStringAsync().Result;

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"Token request failed. Status: {(int)response.StatusCode}, Body: {body}");
                }

                // Unlike the client-credentials flow, a successful reply that lacks either key
                // leaves that ref value null without an exception.
                accessToken = ExtractJsonValue(body, "access_token");
                instanceUrl = ExtractJsonValue(body, "instance_url");
            }
        }

        private static void LoginJwtCertificate(SalesforceSetting SalesforceConfig
            , string SystemEncryptionKey
            , ref string accessToken, ref string instanceUrl)
        {
            string ConsumerKey = SalesforceConfig.JwtCertificate.ConsumerKey;
            string UserName = SalesforceConfig.JwtCertificate.UserName;
            string CertificateFilePath = SalesforceConfig.JwtCertificate.CertificateFilePath;
            // The password is decrypted from the settings with SystemEncryptionKey before the file
            // is opened.
            string CertificatePassword = SalesforceConfig.JwtCertificate.GetCertificatePassword(SystemEncryptionKey);
            string tokenUrl = GetAuthUrl(SalesforceConfig);

            // The file must contain a private key, because that key signs the assertion.
            // EphemeralKeySet keeps the loaded private key in memory instead of writing it to a
            // key store.
            var certificate = new X509Certificate2(
                CertificateFilePath,
                CertificatePassword,
                X509KeyStorageFlags.MachineKeySet
                | X509KeyStorageFlags.Exportable
                | X509KeyStorageFlags.EphemeralKeySet
            );

            // =========================
            // JWT生成
            // =========================
            var now = DateTimeOffset.UtcNow;
            var signing = new SigningCredentials(
                new X509SecurityKey(certificate),
                SecurityAlgorithms.RsaSha256
            );

            var claims = new[]
            {
                new Claim("sub", UserName),
                new Claim("iat", now.ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
            };

            // Uses the same claims, issuer and audience as the PEM flow, but the expiry is fixed
            // at three minutes rather than read from the settings.
            var jwt = new JwtSecurityToken(
                issuer: ConsumerKey,
                audience: SalesforceConfig.AuthDomain,
                claims: claims,
                notBefore: now.UtcDateTime,
                expires: now.AddMinutes(3).UtcDateTime,
                signingCredentials: signing
            );

            var tokenRaw = new JwtSecurityTokenHandler().WriteToken(jwt);

            // =========================
            // トークン取得リクエスト
            // =========================
            using (var client = new System.Net.Http.HttpClient())
            {
                // Uses an explicit HttpRequestMessage with SendAsync, but sends the same form post
                // as LoginJwtPrivatePem.
                var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, tokenUrl);
                
                var content = new System.Net.Http.StringContent(
                    $"grant_type=urn%3Aietf%3Aparams%3Aoauth%3Agrant-type%3Ajwt-bearer&assertion={Uri.EscapeDataString(tokenRaw)}",
                    Encoding.UTF8,
                    "application/x-www-form-urlencoded"
                );
                request.Content = content;

                var response = client.SendAsync(request).Result;
                var body = response.Content.ReadAsStringAsync().Result;

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception($"Token request failed. Status: {(int)response.StatusCode}, Body: {body}");
                }

                // As in the PEM flow, a missing key leaves the ref value null without an
                // exception.
                accessToken = ExtractJsonValue(body, "access_token");
                instanceUrl = ExtractJsonValue(body, "instance_url");
            }
        }

        // JSON から value 取得（シンプルな抽出メソッド）
        private static string ExtractJsonValue(string json, string key)
        {
            // A value is found only when the key is followed directly by a colon and an opening
            // quote, with no spaces, and it runs up to the next double quote. A missing key, a
            // numeric value or a value after a space returns null.
            var keyPattern = $"\"{key}\":\"";
            var startIdx = json.IndexOf(keyPattern, StringComparison.Ordinal);
            if (startIdx < 0)
            {
                return null;
            }

            startIdx += keyPattern.Length;
            var endIdx = json.IndexOf("\"", startIdx, StringComparison.Ordinal);
            if (endIdx < 0)
            {
                return null;
            }

            return json.Substring(startIdx, endIdx - startIdx);
        }

        /// <summary>
        /// Decrypts the PEM text and the optional passphrase from the JwtPrivatePem settings, reads
        /// the key with BouncyCastle and converts it into a .NET RSA key for RS256 signing. Blank
        /// PEM text throws before any parsing.
        /// </summary>
        private static SigningCredentials CreateSigningCredentials(SalesforceSetting SalesforceConfig
            , string SystemEncryptionKey)
        {
            string PemText = SalesforceConfig.JwtPrivatePem.GetPrivateKeyPem(SystemEncryptionKey);
            if (string.IsNullOrWhiteSpace(PemText))
            {
                throw new ArgumentException("PrivateKeyPem が設定されていません。");
            }

            AsymmetricKeyParameter keyParam;
            using (var sr = new StringReader(PemText))
            {
                string passphrase = SalesforceConfig.JwtPrivatePem.GetPassphrase(SystemEncryptionKey);
                PemReader reader;
                // An empty passphrase selects a reader without a password finder, which suits an
                // unencrypted PEM.
                if (!string.IsNullOrEmpty(passphrase))
                {
                    reader = new PemReader(sr, new Bc2PasswordFinder(passphrase));
                }
                else
                {
                    reader = new PemReader(sr);
                }
                
                var obj = reader.ReadObject();
                keyParam = GetPrivateKeyFromPemObject(obj);
            }

            // The cast accepts only an RSA private key with CRT parameters; any other key type
            // throws InvalidCastException here.
            var rsaParams = DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)keyParam);
            var rsa = RSA.Create();
            rsa.ImportParameters(rsaParams);

            var key = new RsaSecurityKey(rsa);
            return new SigningCredentials(key, SecurityAlgorithms.RsaSha256);
        }

        /// <summary>
        /// Some PEM forms are read as a whole key pair and others as a single key parameter, and
        /// both are reduced to the private key. Anything else, including null, throws.
        /// </summary>
        private static AsymmetricKeyParameter GetPrivateKeyFromPemObject(object obj)
        {
            if (obj is AsymmetricCipherKeyPair kp)
            {
                return kp.Private;
            }

            if (obj is AsymmetricKeyParameter param)
            {
                return param;
            }

            throw new InvalidOperationException("PEM から秘密鍵を読み取れませんでした。形式を確認してください。");
        }

        /// <summary>
        /// Follows the same extraction rule as ExtractJsonValue, except that IndexOf(string)
        /// without a comparison argument uses the current culture instead of an ordinal search.
        /// </summary>
        private static string ExtractValue(string json, string key)
        {
            string token = "\"" + key + "\":\"";
            int start = json.IndexOf(token);
            if (start < 0)
            {
                return null;
            }

            start += token.Length;
            int end = json.IndexOf("\"", start);
            if (end < 0)
            {
                return null;
            }

            return json.Substring(start, end - start);
        }

        private static string GetAuthUrl(SalesforceSetting salesforceConfig)
        {
            return "https://" + salesforceConfig.AuthDomain + salesforceConfig.TokenPath;
        }
        
        /// <summary>
        /// Null becomes an empty string before escaping, because Uri.EscapeDataString throws on
        /// null.
        /// </summary>
        private static string Enc(string v)
        {
            return Uri.EscapeDataString(v ?? "");
        }

        /// <summary>
        /// Sends one HttpWebRequest and returns the whole response body as bytes, with the HTTP
        /// status in statusCode. Error statuses do not throw, so the caller decides what to do from
        /// statusCode.
        /// </summary>
        private static byte[] ExecuteRequest(string url
            , string method
            , string contentType
            , string accessToken
            , byte[] body
            , out HttpStatusCode statusCode)
        {
            HttpWebResponse response = null;
            statusCode = 0;

            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                
                if (!string.IsNullOrEmpty(accessToken))
                {
                    request.Headers["Authorization"] = "Bearer " + accessToken;
                }
                request.Method = method;
                if (!string.IsNullOrEmpty(contentType))
                {
                    request.ContentType = contentType;
                }
                
                if (body != null)
                {
                    // ContentLength must be set before the request stream is opened.
                    request.ContentLength = body.Length;

                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }

                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException wex)
                {
                    // For 4xx and 5xx replies HttpWebRequest throws a WebException that still
                    // carries the response, and that response is used as a normal one so its body
                    // can be read. When there is no response, for example on a connection failure,
                    // the exception is rethrown.
                    response = wex.Response as HttpWebResponse;
                    if (response == null)
                    {
                        throw;
                    }
                }
                statusCode = response.StatusCode;

                // Disposing the response here closes it even when the caller later throws on the
                // status.
                using (response)
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        using (var ms = new MemoryStream())
                        {
                            if (responseStream != null)
                            {
                                byte[] buffer = new byte[4096];
                                int read;
                                // Copies in 4096-byte blocks until Read returns 0. A null stream
                                // gives an empty array, which LoginClientCredentials treats as
                                // failed authentication.
                                while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    ms.Write(buffer, 0, read);
                                }
                            }

                            return ms.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is written to the console with its stack trace and then rethrown
                // unchanged.
                Console.WriteLine(ex.ToString());
                throw;
            }
        }        

        /// <summary>
        /// Supplies the decrypted passphrase to BouncyCastle's PemReader for an encrypted PEM,
        /// returning the same char array on each call.
        /// </summary>
        private class Bc2PasswordFinder : IPasswordFinder
        {
            private readonly char[] _password;

            public Bc2PasswordFinder(string password)
            {
                _password = (password ?? string.Empty).ToCharArray();
            }

            public char[] GetPassword()
            {
                return _password;
            }
        }        
    }
}
