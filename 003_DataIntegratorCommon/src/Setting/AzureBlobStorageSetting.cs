/*
 * Holds a Blob Storage container and folder, plus a connection string kept only as the bytes
 * EncryptionUtil.SerializerBytes returns; GetConnectionString passes those bytes back through
 * DeserializerBytes with the key the caller supplies, and Clone copies the array reference, not
 * the bytes.
 */
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Setting
{
    public class AzureBlobStorageSetting
    {   
        public byte[] ConnectionString { get; set; } //ConnectionString

        public void SetConnectionString(string value, string EncryptionKey)
        {
            ConnectionString = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }
    
        public string GetConnectionString(string EncryptionKey)
        {
            return EncryptionUtil.DeserializerBytes(ConnectionString, EncryptionKey);
        }

        public string ContainerName {get; set; } //コンテナーの名前
        public string FolderName {get; set; } //フォルダ名

        public AzureBlobStorageSetting Clone()
        {
            return (AzureBlobStorageSetting)this.MemberwiseClone();
        }
    }
}
