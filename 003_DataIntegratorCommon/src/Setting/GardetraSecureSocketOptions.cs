using MailKit.Security;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// SSL ソケットオプション 設定クラス
    /// </summary>
    public class GardetraSecureSocketOptions : GardetraSettings
    {
        /// <summary>SSLソケット通信のオプション値</summary>
        public SecureSocketOptions SecureSocketOption { get; set; }

        /// <summary>
        /// ユーザー自析可能な名称を取得
        /// </summary>
        /// <returns>ユーザー が解析可能な名称</returns>
        public override string GetDisplayText()
        {
            // The enum member name serves as both display text and value text, so any stored value
            // text depends on MailKit's SecureSocketOptions member names.
            return this.SecureSocketOption.ToString();
        }

        /// <summary>
        /// 実際の値に対する名称を取得
        /// </summary>
        /// <returns>名称</returns>
        public override string GetValueText()
        {
            return this.SecureSocketOption.ToString();
        }
    }
}
