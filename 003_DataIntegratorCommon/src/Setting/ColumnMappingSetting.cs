using DataIntegratorCommon.Common;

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

        /// <summary>
        /// Clone関数
        /// </summary>
        /// <returns></returns>
        public ColumnMappingSetting Clone()
        {
            // All members are ints or strings, so the member-wise copy is independent. ColumnPKTo
            // is 0 for a non-key column and 1 for a key column.
            return (ColumnMappingSetting)MemberwiseClone();
        }
    }
}
