using System.Security.Cryptography.X509Certificates;
using DataIntegratorCommon.Utils;
using MailKit.Security;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// SMTP  設定クラス
    /// </summary>
    public class GardetraSmtpServer
    {
        /// <summary>SMTP server host name</summary>
        public string SmtpHost { get; set; }

        /// <summary>SMTP port number</summary>
        public int SmtpPort { get; set; }

        /// <summary>SMTP login user name</summary>
        public string SmtpUser { get; set; }

        /// <summary>SMTP login password</summary>
        public byte[] SmtpPassword { get; set; }
        
        /// <summary>SMTP Secure Option Setting</summary>
        public SecureSocketOptions SecureSocketOptions { get; set; }

        /// <summary>From Address</summary>
        public string FromAddress { get; set; }

        /// <summary>From Address Display</summary>
        public string FromAddressDisplay { get; set; }

        /// <summary>
        /// 暗号化済みパスワードをセット
        /// </summary>
        /// <param name="value">パスワード値</param>
        /// <param name="EncryptKey">暗号化key</param>
        public void SetPassword(string value, string EncryptKey)
        {
            // Only the encrypted bytes are kept. GetPassword must be given the same EncryptKey to
            // get this value back.
            this.SmtpPassword = EncryptionUtil.SerializerBytes(value, EncryptKey);
        }

        /// <summary>
        /// 保存している暗号化済みパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptKey">暗号化key</param>
        /// <returns>パスワード</returns>
        public string GetPassword(string EncryptKey)
        {
            // Decrypts SmtpPassword on every call; the plain text is never stored in this object.
            return EncryptionUtil.DeserializerBytes(this.SmtpPassword, EncryptKey);
        }

        /// <summary>
        /// ToString関数
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        /// <summary>
        /// Clone関数
        /// </summary>
        /// <returns></returns>
        public GardetraSmtpServer Clone()
        {
            // The SmtpPassword array is shared by the copy and the original. SetPassword on either
            // one replaces the reference rather than the bytes, so the other object keeps its own
            // value.
            return (GardetraSmtpServer)this.MemberwiseClone();
        }
    }
}
