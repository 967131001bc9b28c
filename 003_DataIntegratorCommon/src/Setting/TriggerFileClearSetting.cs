using DataIntegratorCommon.Common;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class TriggerFileClearSetting
    {
        /// <summary>
        /// This is a public field. When true, the moved files go into a subfolder named after the
        /// date in yyyyMMdd form.
        /// </summary>
        public bool CreateSubfolderByDate = true;  // yyyyMMdd

        public TriggerFileUsage FileUsage { get; set; } // トリガーファイルの使用方法
        public FileOperationType ClearAction { get;set; }
        public string DestinationFolder { get; set; } = string.Empty; //移動先

        /// <summary>
        /// Clearing applies only to startup trigger files, and only when the action is not
        /// FileOperationType.DoNothing.
        /// </summary>
        public bool IsEnabled => FileUsage == TriggerFileUsage.StartupTriggerFile && ClearAction is not FileOperationType.DoNothing;

        public TriggerFileClearSetting Clone()
        {
            return (TriggerFileClearSetting)this.MemberwiseClone();
        }
    }
}
