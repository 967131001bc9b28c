/*
 * Holds a credential file path, a bucket and a folder for Google Cloud Storage; Clone returns a
 * memberwise copy of these strings.
 */
namespace DataIntegratorCommon.Setting
{
    public class GcpCloudStorageSetting
    {   
        public string ConfigFileFullPath { get; set; } //credential file path

        public string BucketName { get; set; } //バケット名
        public string FolderName { get; set; } //フォルダ名

        public GcpCloudStorageSetting Clone()
        {
            return (GcpCloudStorageSetting)this.MemberwiseClone();
        }
    }
}
