/*
 * Describes writing Salesforce response IDs back to a table: the target table and schema, the key
 * columns that pick rows, the column that receives the ID, and an optional commit batch size.
 * Clone is shallow, so the copy shares the KeyColumns list.
 */
using DataIntegratorStudio.Common;
using System.Collections.Generic;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// Salesforce のレスポンス Id を任意連携先 DB のカラムに戻す設定
    /// </summary>
    public class SalesforceIdSyncSetting
    {
        public bool Enable { get; set; }
        public string TargetTableName { get; set; } = string.Empty;
        public string TargetSchemaName { get; set; } = string.Empty;
        public List<TableColumnInfo> KeyColumns { get; set; } = new List<TableColumnInfo>();
        public string SalesforceIdColumnName { get; set; } = "";
        public int? CommitBatchSize { get; set; }
        /// <summary>
        /// True only when KeyColumns is non-null and non-empty; a null list counts as zero columns.
        /// </summary>
        public bool HaveDetail
        {
            get
            {
                return (KeyColumns?.Count ?? 0) > 0;
            }
        }

        public SalesforceIdSyncSetting Clone()
        {
            return (SalesforceIdSyncSetting)this.MemberwiseClone();
        }

        public override string ToString()
        {
            return DataIntegratorCommon.Utils.DataIntegratorUtils.ObjectToString(this);
        }
    }
}
