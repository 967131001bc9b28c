/*
 * Holds options for writing a result file: an on/off switch (off by default), when to save,
 * whether to use the system directory or OutputFolder, a date-subfolder flag, a file name pattern
 * and an encoding name. Clone copies memberwise, and ToString goes through ObjectToString.
 */
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    // ***********************************************
    // 結果Csv出力設定
    // 工程では工程単位にまとめて
    // マッピングはマッピング単位で
    // ***********************************************
    public class ResultFileSetting
    {
        public bool Enable { get; set; } = false;
        /// <summary>
        /// SaveOnlyWhenFailed is defined as SaveAll + 1, which is 1.
        /// </summary>
        public enum ResultFilegSaveMode
        {
            SaveAll = 0,       // 常に記録し続ける
            SaveOnlyWhenFailed = SaveAll + 1,  // 正常の場合は履歴を残さない
        }
        public ResultFilegSaveMode Mode { get; set; } = ResultFilegSaveMode.SaveOnlyWhenFailed;
        public bool OutputFolderIsUseSystemDir { get; set; } = true;  //出力先の保存先はシステムDirを利用するか
        public bool CreateSubfolderByDate = true;  // yyyyMMdd
        public string OutputFolder { get; set; } = string.Empty;  //任意のディレクトリに保存（工程単位にうまく分類してくれる
        /// <summary>
        /// The braces hold a date pattern; this class stores the text without expanding it.
        /// </summary>
        public string ResultsFileNamePattern { get; set; } = "Results_{yyyyMMdd_HHmmss}.csv";
        public string EncodingName{ get; set; } = "UTF-8";

        public ResultFileSetting Clone()
        {
            return (ResultFileSetting)this.MemberwiseClone();
        }

        public override string ToString()
        {
            return DataIntegratorCommon.Utils.DataIntegratorUtils.ObjectToString(this);
        }

    }
}
