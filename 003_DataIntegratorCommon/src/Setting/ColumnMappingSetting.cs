using DataIntegratorCommon.Common;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// カラム マッピング 設定クラス
    /// </summary>
    public class ColumnMappingSetting
    {
        /// <summary>マッピング先</summary>
        public int MappingTarget { get; set; } = 1;

        /// <summary>取り込み元 カラム名</summary>
        public string ColumnNameFrom { get; set; }

        /// <summary>取り込み元 XMLエレメント名</summary>
        public string XmlElementNameFrom { get; set; }

        /// <summary>取り込み元 XML属性名</summary>
        public string XmlElementAttributeNameFrom { get; set; }

        /// <summary>XMLエレメントの深さ</summary>
        public int XmlElementDepthFrom { get; set; }

        /// <summary>XMLエレメントの名称パス</summary>
        public string XmlElementPathFrom { get; set; }

        /// <summary>出力先 カラム名</summary>
        public string ColumnNameTo { get; set; }

        /// <summary>出力先PK有無フラグ 0:キーではない 1:キーである</summary>
        public int ColumnPKTo { get; set; }

        /// <summary>取り込み元の種類（ソースカラム / BIND変数）</summary>
        public SourceColumnKind SourceKind { get; set; } = SourceColumnKind.Column;

        /// <summary>BIND変数名（SourceKind が ApiBind の場合）</summary>
        public string BindParameterName { get; set; }

        /// <summary>列の値・変換設定（null は取り込み元の値をそのまま使う）</summary>
        public ColumnValueSettings ValueSettings
        {
            get { return valueSettings; }
            // Setting or clearing the settings replaces the marker read from the file.
            set { valueSettings = value; requiresValueSettings = false; }
        }
        private ColumnValueSettings valueSettings;

        /// <summary>
        /// 変換設定付きで保存された列の印。ファイルから true が読まれたのに ValueSettings が
        /// 読めなかった場合は、未対応の設定として扱う。
        /// </summary>
        public bool RequiresValueSettings
        {
            get { return requiresValueSettings || valueSettings != null; }
            set { requiresValueSettings = value; }
        }
        private bool requiresValueSettings;

        public bool ShouldSerializeRequiresValueSettings()
        {
            return RequiresValueSettings;
        }

        /// <summary>取得時に元の値（JSON/XMLの型付きの値）を残す（実行時のみ）</summary>
        [XmlIgnore]
        public bool PreserveRawSourceValue { get; set; }

        /// <summary>元の取り込み元カラム名（実行時に生成名へ置き換えた場合）</summary>
        [XmlIgnore]
        public string RawSourceColumnName { get; set; }

        /// <summary>列の値・変換の結果を読む出力列（実行時のみ）</summary>
        [XmlIgnore]
        public bool IsColumnValueOutput { get; set; }

        /// <summary>
        /// Clone関数
        /// </summary>
        /// <returns></returns>
        public ColumnMappingSetting Clone()
        {
            // All members are ints or strings, so the member-wise copy is independent. ColumnPKTo
            // is 0 for a non-key column and 1 for a key column.
            var clone = (ColumnMappingSetting)MemberwiseClone();
            // The value settings are copied too, so the clone can be changed on its own.
            clone.valueSettings = valueSettings?.Clone();
            return clone;
        }
    }

    /// <summary>
    /// MappingTarget の値（int で保存される）。
    /// </summary>
    public static class MappingTargetKind
    {
        /// <summary>対象（データ更新と列の値・変換の出力に使う列）</summary>
        public const int ColumnValueExpression = 1;
    }
}
