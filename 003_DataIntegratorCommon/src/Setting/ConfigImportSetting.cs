/*
 * Compares a file group found in an import file with the group already stored under the same ID.
 * Each side keeps its own ID, name and last update time, and IsImportTarget marks whether the row
 * is to be imported. The GardetraSettings overrides supply the texts used to show and identify the
 * row.
 */
using DataIntegratorCommon.Common;
using System;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class ConfigImportSetting: GardetraSettings
    {
        /// <summary>
        /// インポート対象か
        /// </summary>
        public bool IsImportTarget{ get; set; }
        /// <summary>
        /// インポート対象のファイルのゲループＩＤ
        /// </summary>
        public string ImportID { get; set; }
        /// <summary>
        /// インポート対象のファイルのゲループ名
        /// </summary>
        public string ImportName{ get; set; }
        /// <summary>
        /// インポート対象のファイルの最終更新日
        /// </summary>
        public DateTime ImportLastUpdateTime { get; set; }
        /// <summary>
        /// 該当のIDのファイルのゲループＩＤ
        /// </summary>
        public string CurrentID { get; set; }
        /// <summary>
        ///該当のIDのファイルのゲループ名
        /// </summary>
        public string CurrentName { get; set; }
        /// <summary>
        ///該当のIDのファイルの最終更新日
        /// </summary>
        public DateTime CurrentLastUpdateTime { get; set; }

        /// <summary>
        /// The display text is the ID and the value text is the name, the reverse of GroupSetting.
        /// </summary>
        public override string GetDisplayText()
        {
            return ImportID;
        }

        public override string GetValueText()
        {
            return ImportName;
        }


    }

}
