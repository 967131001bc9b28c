/*
 * Bundles one file location: a storage type value, a local file path, and one optional sub-setting
 * for each remote kind (FTP, SSH, S3, OCI, GCP, Azure, web API). Clone copies the whole bundle.
 */
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class FileStorageSetting
    {
        public GardetraFileStorageType FileStorageType { get; set; }
        public string File_FilePath { get; set; }
        public FtpSetting File_FtpSetting { get; set; }
        public SshSetting File_SshSetting { get; set; }
        public AwsS3Setting File_AwsS3Setting { get; set; }
        public OciOsSetting File_OciOsSetting { get; set; }
        public GcpCloudStorageSetting File_GcpCloudStorageSetting {get; set; }
        public AzureBlobStorageSetting File_AzureBlobStorageSetting {get; set; }

        public WebServiceApiSetting File_WebServiceApiSetting {get; set; }
        public FileStorageSetting Clone()
        {
            // MemberwiseClone copies the type and the path, then each sub-setting reference is
            // replaced by that object's own Clone; null ones stay null, so the FTP, SSH, S3, OCI,
            // GCP and Azure parts become new objects.
            var obj = (FileStorageSetting)this.MemberwiseClone();
            obj.File_FtpSetting = File_FtpSetting?.Clone();
            obj.File_SshSetting = File_SshSetting?.Clone();
            obj.File_AwsS3Setting = File_AwsS3Setting?.Clone();
            obj.File_OciOsSetting = File_OciOsSetting?.Clone();
            obj.File_GcpCloudStorageSetting = File_GcpCloudStorageSetting?.Clone();
            obj.File_AzureBlobStorageSetting = File_AzureBlobStorageSetting?.Clone();
            obj.File_WebServiceApiSetting = File_WebServiceApiSetting?.Clone();

            return obj;
        }

    }
}
