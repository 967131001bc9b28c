/*
 * Defines a typed DataSet with one CopyLog table for operation log records, with columns for
 * operation and mapping identifiers, a flag, the operation name, its time and a message. The table
 * overrides row creation so its rows are CopyLogRow objects, whose properties read and write those
 * columns by name.
 */
using System;
using System.Data;

namespace DataIntegratorCommon.Datasets
{
    /// <summary>
    /// 操作ログ用の型付き DataSet。CopyLog テーブル 1 つを持つ。
    /// </summary>
    public class DataSetLog : DataSet
    {
        public DataSetLog()
        {
            DataSetName = "DataSetLog";
            CopyLog = new CopyLogDataTable();
            Tables.Add(CopyLog);
        }

        public CopyLogDataTable CopyLog { get; }

        public class CopyLogDataTable : DataTable
        {
            public CopyLogDataTable() : base("CopyLog")
            {
                Columns.Add("OperationId", typeof(string));
                Columns.Add("Flag", typeof(string));
                Columns.Add("MappingId", typeof(string));
                Columns.Add("MappingName", typeof(string));
                Columns.Add("Operation", typeof(string));
                Columns.Add("OperationTime", typeof(DateTime));
                Columns.Add("Message", typeof(string));
            }

            /// <summary>
            /// The cast holds because GetRowType and NewRowFromBuilder below make the table build
            /// CopyLogRow instances; the new row still has to be added to Rows before it belongs to
            /// the table.
            /// </summary>
            public new CopyLogRow NewRow() => (CopyLogRow)base.NewRow();

            protected override Type GetRowType() => typeof(CopyLogRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new CopyLogRow(builder);
        }

        public class CopyLogRow : DataRow
        {
            internal CopyLogRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Setting null stores DBNull, and reading DBNull gives null through the as cast, so
            /// callers see null for an empty cell; the other string properties work the same way.
            /// </summary>
            public string OperationId { get => this["OperationId"] as string; set => this["OperationId"] = (object)value ?? DBNull.Value; }
            public string Flag { get => this["Flag"] as string; set => this["Flag"] = (object)value ?? DBNull.Value; }
            public string MappingId { get => this["MappingId"] as string; set => this["MappingId"] = (object)value ?? DBNull.Value; }
            public string MappingName { get => this["MappingName"] as string; set => this["MappingName"] = (object)value ?? DBNull.Value; }
            public string Operation { get => this["Operation"] as string; set => this["Operation"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// Unlike the string properties this one casts directly, so reading it while the cell
            /// is still DBNull throws InvalidCastException; assign it before reading.
            /// </summary>
            public DateTime OperationTime { get => (DateTime)this["OperationTime"]; set => this["OperationTime"] = value; }
            public string Message { get => this["Message"] as string; set => this["Message"] = (object)value ?? DBNull.Value; }
        }
    }
}
