/*
 * Holds an OCI config file path and profile, plus bucket, namespace and folder names; Clone
 * returns a memberwise copy of these strings.
 */
namespace DataIntegratorCommon.Setting
{
    public class OciOsSetting
    {   
        public string ConfigFileFullPath { get; set; } //OCI config file path
        public string Profile { get; set; } //プロファイル
        public string BucketName { get; set; }//バケット名
        public string NamespaceName { get; set; }//ネームスペース名
        public string FolderName { get; set; } //フォルダ名

        public OciOsSetting Clone()
        {
            return (OciOsSetting)this.MemberwiseClone();
        }
    }
}
