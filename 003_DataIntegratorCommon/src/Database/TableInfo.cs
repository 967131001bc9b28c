/*
 * Describes database tables and column pairings. TableInfo holds a schema and a table name; it
 * returns the schema-qualified name as display text and the bare table name as value text and from
 * ToString. ColumnMapping pairs a source column with a target column. Its read-only properties
 * expose the names, types and key and not-null flags of both columns, and fall back to an empty
 * string or 0 when either column is missing.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// For schema "HR" and table "EMP", GetDisplayText gives "HR.EMP", while GetValueText and
    /// ToString give "EMP".
    /// </summary>
    public class TableInfo : GardetraSettings
    {
        public string SchemaName { get; set; }
        public string TableName { get; set; }
        public bool IsView { get; set; } = false;

        public TableInfo(string schemaName, string tableName)
        {
            this.SchemaName = schemaName;
            this.TableName = tableName;
        }
        public TableInfo() { }

        public override string ToString()
        {
            return this.TableName;
        }

        /// <summary>
        /// A null or empty schema returns TableName alone, with no leading dot. A whitespace schema
        /// is kept as it is, so " " and "EMP" give " .EMP".
        /// </summary>
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(this.SchemaName))
                {
                    return this.TableName;
                }
                else
                {
                    return this.SchemaName + "." + this.TableName;
                }
            }
        }
        public override string GetDisplayText()
        {
            return this.FullName;
        }

        public override string GetValueText()
        {
            return this.TableName;
        }
    }

    /// <summary>
    /// The derived properties read TableColumnFrom and TableColumnTo on every access, so later
    /// changes to those column objects show up here.
    /// </summary>
    public class ColumnMapping
    {
        public TableColumnInfo TableColumnFrom { get; set; }
        public TableColumnInfo TableColumnTo { get; set; }
        /// <summary>
        /// Returns string.Empty rather than null when the source column is missing; the other three
        /// text properties follow the same rule.
        /// </summary>
        public string ColumnNameFrom
        {
            get
            {
                if (this.TableColumnFrom != null)
                {
                    return this.TableColumnFrom.ColumnName;

                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string ColumnTypeFrom
        {
            get
            {
                if (this.TableColumnFrom != null)
                {
                    return this.TableColumnFrom.ColumnType;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string ColumnNameTo
        {
            get
            {
                if (this.TableColumnTo != null)
                {
                    return this.TableColumnTo.ColumnName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string ColumnTypeTo
        {
            get
            {
                if (this.TableColumnTo != null)
                {
                    return this.TableColumnTo.ColumnType;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Flags are returned as the ints 1 or 0 rather than bool. A missing column counts as 0, so
        /// a mapping with no source column reads as not a key.
        /// </summary>
        public int ColumnPKFrom
        {
            get
            {
                if (this.TableColumnFrom != null && this.TableColumnFrom.Pk)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        public int ColumnPKTo
        {
            get
            {
                if (this.TableColumnTo != null && this.TableColumnTo.Pk)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// A column counts as not-null only when it is present and its NotNull flag is set; in
        /// every other case the result is 0.
        /// </summary>
        public int ColumnNotNullFrom
        {
            get
            {
                if (this.TableColumnFrom != null && this.TableColumnFrom.NotNull)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        public int ColumnNotNullTo
        {
            get
            {
                if (this.TableColumnTo != null && this.TableColumnTo.NotNull)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int MappingTarget { get; set; } = 1;

        /// <summary>
        /// 列の値・変換設定（null は取り込み元の値をそのまま使う）
        /// </summary>
        public ColumnValueSettings ValueSettings { get; set; }

        public ColumnMapping()
        { }
    }
}
