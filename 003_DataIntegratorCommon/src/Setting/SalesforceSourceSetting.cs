/*
 * Holds a single flag for whether Salesforce reading uses the Bulk API; Clone returns a memberwise
 * copy.
 */
using System.Xml.Serialization;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class SalesforceSourceSetting
    {
        public bool IsUseBulkAPI { get; set; }

        public SalesforceSourceSetting Clone()
        {
            return (SalesforceSourceSetting)this.MemberwiseClone();
        }
    }
}
