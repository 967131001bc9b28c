/*
 * Holds Salesforce connection settings: an auth type, plus an auth domain, API version and token
 * path, each with a default. It also holds three credential groups: JWT with a PEM key and
 * passphrase, JWT with certificate and key file paths, and client credentials. Secrets are kept as
 * bytes from EncryptionUtil.SerializerBytes, and two helpers build the token and REST addresses.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using System;
using System.Xml.Serialization;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    [Serializable]
    public class SalesforceSetting
    {
        public SalesforceAuthType AuthType { get; set; }
        // IDaaS / 独自ドメイン用：token / userinfo / refresh の前までを指定
        public string AuthDomain { get; set; } = "login.salesforce.com";

        // REST base 用
        public string ApiVersion { get; set; } = "61.0";

        // token エンドポイントの path
        public string TokenPath { get; set; } = "/services/oauth2/token";

        /// <summary>
        /// All three credential groups exist by default, so callers can fill any of them in without
        /// creating it first.
        /// </summary>
        public JwtPrivatePemSettings JwtPrivatePem { get; set; } = new JwtPrivatePemSettings();
        public JwtCertificateSettings JwtCertificate { get; set; } = new JwtCertificateSettings();
        public ClientCredentialsSettings ClientCredentials { get; set; } = new ClientCredentialsSettings();

        public string GetTokenEndpointUrl()
        {
            // AuthDomain を trim
            string domain = AuthDomain?.Trim().TrimEnd('/');

            if (string.IsNullOrEmpty(domain))
            {
                domain = "login.salesforce.com"; // デフォルト
            }

            // TokenPath の先頭に '/' がなければ追加
            string path = string.IsNullOrWhiteSpace(TokenPath)
                          ? "/services/oauth2/token"
                          : (TokenPath.StartsWith("/") ? TokenPath : "/" + TokenPath);

            // https:// AuthDomain + path で返す
            return $"https://{domain}{path}";
        }

        /// <summary>
        /// A blank instanceUrl throws ArgumentNullException. Trailing slashes are dropped, a blank
        /// ApiVersion becomes 61.0, and one leading v or V is removed before v is added back, so
        /// "base/" with " V62.0 " gives base/services/data/v62.0.
        /// </summary>
        public string GetRestBaseUrl(string instanceUrl)
        {
            if (string.IsNullOrWhiteSpace(instanceUrl)) throw new ArgumentNullException(nameof(instanceUrl));

            string baseUrl = instanceUrl.TrimEnd('/');
            string version = string.IsNullOrWhiteSpace(ApiVersion) ? "61.0" : ApiVersion.Trim();

            if (version.StartsWith("v", StringComparison.OrdinalIgnoreCase))
            {
                version = version.Substring(1);
            }

            return $"{baseUrl}/services/data/v{version}";
        }
    }

    [Serializable]
    public class JwtPrivatePemSettings
    {
        public string UserName { get; set; }
        public string ConsumerKey { get; set; }
        /// <summary>
        /// PrivateKeyPem and Passphrase hold only the bytes SerializerBytes returns; the Get
        /// methods return text only through DeserializerBytes with a key the caller supplies.
        /// </summary>
        public byte[] PrivateKeyPem { get; set; }
        public void SetPrivateKeyPem(string value, string EncryptionKey)
        {
            PrivateKeyPem = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetPrivateKeyPem(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(PrivateKeyPem, EncryptionKey);
        }

        public byte[] Passphrase { get; set; }
        public void SetPassphrase(string value, string EncryptionKey)
        {
            Passphrase = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetPassphrase(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(Passphrase, EncryptionKey);
        }

        public int JwtExpireMinutes { get; set; } = 3;
    }


    [Serializable]
    public class JwtCertificateSettings
    {
        public string UserName { get; set; }
        public string ConsumerKey { get; set; }
        public string CertificateFilePath { get; set; }  // .cer / .crt
        public string PrivateKeyFilePath { get; set; }   // .key
        /// <summary>
        /// Stored as bytes in the same way; GetCertificatePassword needs the key argument.
        /// </summary>
        public byte[] CertificatePassword { get; set; } // .pfx の場合のみ

        public void SetCertificatePassword(string value, string EncryptionKey)
        {
            CertificatePassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetCertificatePassword(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(CertificatePassword, EncryptionKey);
        }
        public int JwtExpireMinutes { get; set; } = 3;
    }


    [Serializable]
    public class ClientCredentialsSettings
    {
        public string ConsumerKey { get; set; }
        /// <summary>
        /// Stored as bytes from SerializerBytes, in the same way as the JWT secrets.
        /// </summary>
        public byte[] ConsumerSecret { get; set; }
        public void SetConsumerSecret(string value, string EncryptionKey)
        {
            ConsumerSecret = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetConsumerSecret(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(ConsumerSecret, EncryptionKey);
        }
        public string Scope { get; set; }
    }

}
