/*
 * Holds FTP host, port, folder and user ID, plus a password kept only as bytes from
 * EncryptionUtil.SerializerBytes; GetFTPUserPassword turns them back through DeserializerBytes
 * with a key the caller supplies.
 */
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class FtpSetting
    {   
        public string FTP_UserId { get; set; }
        public byte[] FTP_UserPassword { get; set;}

        public void SetFTPUserPassword(string value, string EncryptionKey)
        {
            FTP_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        public string GetFTPUserPassword(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(FTP_UserPassword, EncryptionKey);
        }
        public string FTP_HOST { get; set; }
        public int FTP_PORT { get; set; }
        public string FTP_FOLDER{ get; set; } //ファイル保管場所

        public FtpSetting Clone()
        {
            FtpSetting clone = (FtpSetting)MemberwiseClone();
            // Copies the password array, so changing one object's bytes in place leaves the other
            // untouched; null stays null.
            clone.FTP_UserPassword = (FTP_UserPassword != null) ? (byte[])FTP_UserPassword.Clone() : null;
            return (FtpSetting)clone;
        }

    }
}
