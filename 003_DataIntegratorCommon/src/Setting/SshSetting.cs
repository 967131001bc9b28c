/*
 * Holds SSH host, port, user ID, a folder (".") and a key file path, with a flag that defaults to
 * using the key file. The user password and key passphrase are kept only as bytes from
 * EncryptionUtil.SerializerBytes and read back through DeserializerBytes with the key the caller
 * passes.
 */
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class SshSetting
    {
        public string SSH_UserId { get; set; }
        public byte[] SSH_UserPassword { get; set; }

        public void SetSSHUserPassword(string value, string EncryptionKey)
        {
            SSH_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetSSHUserPassword(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(SSH_UserPassword, EncryptionKey);
        }

        public string SSH_HOST { get; set; }
        public int SSH_PORT { get; set; }
        public byte[]  SSH_KeyPassPhrase { get; set; }
        public void SetSSHKeyPassPhrase(string value, string EncryptionKey)
        {
            SSH_KeyPassPhrase = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetSSHKeyPassPhrase(string EncryptionKey)
        {

            return EncryptionUtil.DeserializerBytes(SSH_KeyPassPhrase, EncryptionKey);
        }

        public string SSH_keyFilePath { get; set; } //keyファイルのパス


        public string SSH_FOLDER { get; set; } = "."; //SourceとTargetのファイルフォルダ
        public bool UseKeyFile { get; set; } = true;
        public SshSetting Clone()
        {
            // Both byte arrays are copied, so in-place changes to one object's bytes do not reach
            // the other; null arrays stay null.
            SshSetting clone = (SshSetting)MemberwiseClone();
            clone.SSH_UserPassword = (SSH_UserPassword != null)? (byte[])SSH_UserPassword.Clone() : null;
            clone.SSH_KeyPassPhrase = (SSH_KeyPassPhrase != null)? (byte[])SSH_KeyPassPhrase.Clone() : null;
            return (SshSetting)clone;
        }

    }
}
