/*
 * Holds the external ID field name, result file options and ID write-back options for a Salesforce
 * target; both option objects exist by default, and Clone copies references, so a clone shares
 * them with the original.
 */
using System.Xml.Serialization;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class SalesforceTargetSetting
    {
        public string ExternalID { get; set; } = string.Empty;
              
        public ResultFileSetting ResultFileSaveSetting = new ResultFileSetting();

        // ===============================================
        // レスポンス Id を DB のカラムへ戻すバック同期設定
        // ===============================================
        public SalesforceIdSyncSetting SalesforceIdSync { get; set; } = new SalesforceIdSyncSetting();

        public SalesforceTargetSetting Clone()
        {
            return (SalesforceTargetSetting)this.MemberwiseClone();
        }
    }
}
