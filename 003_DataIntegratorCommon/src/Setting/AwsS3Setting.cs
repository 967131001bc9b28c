/*
 * Holds an AWS config file path and profile together with a bucket and folder name; Clone returns
 * a memberwise copy of these strings.
 */
namespace DataIntegratorCommon.Setting
{
    public class AwsS3Setting
    {   
        public string ConfigFileFullPath { get; set; } //aws config file path
        public string Profile { get; set; } //profile
        public string BucketName { get; set; } //バケット名
        public string FolderName { get; set; } //フォルダ名

        public AwsS3Setting Clone()
        {
            return (AwsS3Setting)this.MemberwiseClone();
        }
    }
}
