using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;

namespace DataIntegratorStudio.Common
{
    /// <summary>
    /// 内部テーブルに格納されているカラムの構造情報。
    /// </summary>
    public class TableColumnInfo
    {
        /// <summary>
        /// テーブル格納されているカラム名。
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// テーブルに格納されているカラム型。
        /// </summary>
        public string ColumnType { get; set; }

        /// <summary>
        /// 主キー設定がされている場合はTrue.
        /// </summary>
        public bool Pk { get; set; }

        /// <summary>
        /// 主キーの制約名（設定されていない場合は、Empty）
        /// </summary>
        public string PKName { get; set; }

        /// <summary>
        /// NOT NULLEの制約設定がされている場合はTrue.
        /// </summary>
        public bool NotNull { get; set; }

        /// <summary>
        /// XML要素の名前
        /// </summary>
        public string XmlElementName { get; set; }

        /// <summary>
        /// XML属性の名前
        /// </summary>
        public string XmlElementAttributeName { get; set; }

        /// <summary>
        /// XMLにおいてこの要素への深さ（ルートから何段で到達するか）
        /// </summary>
        public int XmlElementDepth { get; set; }

        /// <summary>
        /// XMLのルートからこの要素までの区切り文字（/）でつながった文字列
        /// </summary>
        public string XmlElementPath { get; set; }

        /// <summary>
        /// 取り込み元の種類（ソースカラム / BIND変数）
        /// </summary>
        public SourceColumnKind SourceKind { get; set; } = SourceColumnKind.Column;

        /// <summary>
        /// BIND変数名（SourceKind が ApiBind の場合）
        /// </summary>
        public string BindParameterName { get; set; }

        /// <summary>
        /// 参照先が一覧から消えた列（未解決の参照として残す）
        /// </summary>
        public bool SourceUnavailable { get; set; }

        /// <summary>
        /// 一覧に表示する名前。未解決の参照はその旨を付けて表示する。
        /// </summary>
        public string SourceDisplayName =>
            SourceUnavailable ? ColumnValueText.Get("Missing", ColumnName) : ColumnName;

        public override string ToString()
        {
            // A column with no name prints as an empty string rather than a full property dump.
            if (String.IsNullOrEmpty(this.ColumnName))
                return String.Empty;
            else
                return DataIntegratorUtils.ObjectToString(this);
        }

        public TableColumnInfo Clone()
        {
            // Shallow copy; every member is a string, bool or int, so the copy is independent.
            return (TableColumnInfo)this.MemberwiseClone();
        }
    }
}
