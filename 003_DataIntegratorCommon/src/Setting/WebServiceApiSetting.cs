using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// Web サービス API 接続 設定クラス
    /// </summary>
    public class WebServiceApiSetting
    {
        /// <summary>ベース URL</summary>
        public string BaseUrl { get; set; }

        /// <summary>ユーザー名</summary>
        public string Username { get; set; }

        /// <summary>パスワード</summary>
        public byte[] Password { get; set; }

        /// <summary>JWT トークン取得 URL</summary>
        public string JWTTokenUrl { get; set; }

        /// <summary>クライアントID</summary>
        public string ClientId { get; set; }

        /// <summary>クライアントシークレット</summary>
        public byte[] ClientSecret { get; set; }

        /// <summary>スコープ</summary>
        public string Scope { get; set; }

        /// <summary>API キーのヘッダー名</summary>
        public string ApiKeyHeaderName { get; set; }

        /// <summary>API キー</summary>
        public byte[] ApiKey { get; set; }

        /// <summary>認証方式</summary>
        public CommonEnums.GardetraWebServiceApiAuthentication AuthenticationWay { get; set; } = CommonEnums.GardetraWebServiceApiAuthentication.Unknown;

        /// <summary>JWT グラント種別</summary>
        public CommonEnums.GardetraWebServiceApiJwtGrantType JWTGrantType { get; set; } = CommonEnums.GardetraWebServiceApiJwtGrantType.Unknown;

        /// <summary>
        /// 暗号化済み API キーをセット
        /// </summary>
        /// <param name="value">API キー値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetApiKey(string value, string EncryptionKey)
        {
            // The API key is stored encrypted. ApiKey holds ciphertext produced with the caller's
            // key.
            this.ApiKey = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済み API キーを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>API キー</returns>
        public string GetApiKey(string EncryptionKey)
        {
            // The key passed here must match the one given to SetApiKey.
            return EncryptionUtil.DeserializerBytes(this.ApiKey, EncryptionKey);
        }

        /// <summary>
        /// 暗号化済みパスワードをセット
        /// </summary>
        /// <param name="value">パスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetPassword(string value, string EncryptionKey)
        {
            // The password is stored encrypted with the caller's key.
            this.Password = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>パスワード</returns>
        public string GetPassword(string EncryptionKey)
        {
            // Needs the same key that SetPassword used.
            return EncryptionUtil.DeserializerBytes(this.Password, EncryptionKey);
        }

        /// <summary>
        /// 暗号化済みクライアントシークレットをセット
        /// </summary>
        /// <param name="value">クライアントシークレット値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetClientSecret(string value, string EncryptionKey)
        {
            // The client secret is stored encrypted with the caller's key.
            this.ClientSecret = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みクライアントシークレットを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>クライアントシークレット</returns>
        public string GetClientSecret(string EncryptionKey)
        {
            // Needs the same key that SetClientSecret used.
            return EncryptionUtil.DeserializerBytes(this.ClientSecret, EncryptionKey);
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public WebServiceApiSetting Clone()
        {
            // The member-wise copy shares the three secret arrays, so they are copied below.
            var result = (WebServiceApiSetting)this.MemberwiseClone();

            // Each secret is copied so the clone owns its bytes. A null secret stays null.
            result.Password = this.Password != null ? (byte[])this.Password.Clone() : null;
            result.ClientSecret = this.ClientSecret != null ? (byte[])this.ClientSecret.Clone() : null;
            result.ApiKey = this.ApiKey != null ? (byte[])this.ApiKey.Clone() : null;

            return result;
        }
    }
}
