/*
 * Defines the types and display text shared by the Studio startup authentication code: the single
 * exception it raises, localized strings, the XML-serialized verifier configuration, the status
 * handed to the user interface and the decrypted state envelope. The configuration's defaults
 * describe a disabled gate that passes validation as is, which Initialize relies on when it saves
 * a new configuration. The envelope clears its key bytes when disposed.
 */
using System;
using System.Globalization;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Xml.Serialization;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils {
    /// <summary>Startup authentication could not be completed.</summary>
    public sealed class StudioAuthenticationException : Exception {
        /// <summary>Creates an exception that hides crypto and file details.</summary>
        public StudioAuthenticationException() : base(StudioAuthenticationText.Get("Invalid")) {
        }
    }

    /// <summary>Japanese and English text for Studio startup authentication.</summary>
    public static class StudioAuthenticationText {
        /// <summary>Returns the localized display text for the given key.</summary>
        public static string Get(string key) {
            // The language is read on every call: Japanese when the current UI culture's language
            // is Japanese, English otherwise. An unknown key is returned unchanged, so Get("Foo")
            // gives "Foo".
            bool ja = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja";
            switch (key) {
                case "Invalid": return ja ? "不正な操作を検知しました。サポートへお問い合わせください。" : "An invalid operation was detected. Please contact support.";
                case "Title": return ja ? "Studio認証" : "Studio authentication";
                case "Settings": return ja ? "Studio起動時のパスワード認証" : "Studio startup password authentication";
                case "Password": return ja ? "Studio認証用パスワード" : "Studio authentication password";
                case "Current": return ja ? "現在のパスワード" : "Current password";
                case "New": return ja ? "新しいパスワード" : "New password";
                case "Confirm": return ja ? "新しいパスワード（確認）" : "Confirm new password";
                case "Enable": return ja ? "パスワード認証を有効にする" : "Enable password authentication";
                case "Length": return ja ? "パスワードは6文字以上で入力してください。" : "Enter a password containing at least 6 characters.";
                case "LengthHint": return ja ? "パスワードは6文字以上。使用する文字の種類に制限はありません。" : "Use at least 6 characters. There are no character-type restrictions.";
                case "Mismatch": return ja ? "新しいパスワードと確認用パスワードが一致しません。" : "The new passwords do not match.";
                case "Wrong": return ja ? "パスワードが正しくありません。" : "The password is incorrect.";
                case "Locked": return ja ? "認証はロックされています。再試行までの秒数：" : "Authentication is locked. Seconds until retry: ";
                case "Reveal": return ja ? "パスワードを表示するには、Studio認証用パスワードを入力してください。" : "Enter the Studio authentication password to reveal passwords.";
                case "Startup": return ja ? "Studio認証用パスワードを入力してください。" : "Enter the Studio authentication password.";
                case "Saved": return ja ? "Studioの認証設定を保存しました。" : "Studio authentication settings have been saved.";
                case "Saving": return ja ? "保存中です。しばらくお待ちください。" : "Saving settings. Please wait.";
                case "SavingButton": return ja ? "保存中…" : "Saving...";
                case "Io": return ja ? "認証設定を読み書きできません。アクセス権と空き容量を確認してください。" : "Cannot read or write authentication settings. Check access permissions and free disk space.";
                case "Busy": return ja ? "別の処理が認証設定を更新しています。しばらくしてから再試行してください。" : "Another operation is updating authentication settings. Please retry shortly.";
                case "Support": return ja ? "パスワードを忘れた場合は、サポートへお問い合わせください。" : "If you forget the password, please contact support.";
                case "Cancel": return ja ? "キャンセル" : "Cancel";
                case "Save": return ja ? "保存" : "Save";
                default: return key;
            }
        }
    }

    /// <summary>Public verifier stored in StudioAuthentication.xml.</summary>
    public sealed class StudioAuthenticationConfiguration {
        /// <summary>Stores the current format version.</summary>
        [XmlAttribute("version")]
        public int Version { get; set; } = 1;
        /// <summary>Password verifier algorithm.</summary>
        public string Algorithm { get; set; } = "PBKDF2-HMAC-SHA256";
        /// <summary>Number of PBKDF2 iterations.</summary>
        public int Iterations { get; set; } = 600000;
        /// <summary>Random PBKDF2 salt.</summary>
        public byte[] Salt { get; set; } = new byte[0];
        /// <summary>Password verifier.</summary>
        public byte[] Verifier { get; set; } = new byte[0];
        /// <summary>Whether the password gate is active.</summary>
        public bool Enabled { get; set; }
    }

    /// <summary>Public status used by the Studio user interface.</summary>
    public sealed class StudioAuthenticationStatus {
        /// <summary>Whether the password gate is active.</summary>
        public bool Enabled { get; internal set; }
        /// <summary>Rolling failed-password count.</summary>
        public int Failures { get; internal set; }
        /// <summary>UTC lock expiration time.</summary>
        public DateTime LockedUntilUtc { get; internal set; }
        /// <summary>Whether the administrator has already verified the password.</summary>
        public bool Success { get; internal set; }

        /// <summary>Returns whether the lock is still in effect.</summary>
        public bool IsLocked {
            // Compared with the clock on every read, so the same status object reports unlocked
            // once the time has passed; DateTime.MinValue, the value for zero ticks, never locks.
            get { return LockedUntilUtc > DateTime.UtcNow; }
        }
    }

    /// <summary>
    /// Decoded form of the protected state blob; DecodePlain and Load hand it to callers, who must
    /// dispose it.
    /// </summary>
    internal sealed class StudioAuthenticationEnvelope : IDisposable {
        internal byte[] Key;
        internal byte[] ConfigurationHash;
        internal bool Enabled;
        internal int Failures;
        internal long LockedUntilTicks;

        /// <summary>
        /// Only Key is cleared; ConfigurationHash, Failures and LockedUntilTicks keep their values.
        /// </summary>
        public void Dispose() {
            if (Key != null) {
                Array.Clear(Key, 0, Key.Length);
            }
        }
    }
}
