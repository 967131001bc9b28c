/*
 * Reads, writes and inspects Oracle data through the shared base connection `conn`, using the
 * managed Oracle client. The select methods build an `OracleCommand`, use `FillSchema` to shape
 * the result table, then stream rows through `FillTable`. The base-class transaction `tran` is
 * attached only while `IsInTransaction` is set. When a method opens a closed connection itself, it
 * records this in a local flag and closes the connection again in `finally`, so an already open
 * connection stays open. `UpdateTable` inserts rows through a command builder, and in parallel
 * mode it uses a private connection. `GetCurrentScnAndTime` reuses `SelectData` to read the
 * database SCN and UTC time.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using Oracle.ManagedDataAccess.Client;
using DataIntegratorStudio.Common;
using DataIntegratorCommon.Connection;
using DataIntegratorCommon.Utils;
using System.Linq;
using Renci.SshNet;
using DataIntegratorCommon.Log;
using DataIntegratorCommon.Global;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// Databaseアクセスクラスです.
    /// </summary>
    public class DatabaseAccessLocalOracle : DatabaseAccess
    {
        public DatabaseAccessLocalOracle(System.Data.Common.DbConnection dbConn)
                : base(dbConn)
        {
        }

        public DatabaseAccessLocalOracle(DbConnection dbConn,
                                    CommonEnums.DatabaseType dbType
                                    ) : base(dbConn, dbType)
        {
        }

        /// <summary>
        /// Runs `sSelect` and loads every row into the first table of `rsResult`, returning the
        /// number of rows read through `iRecordCount`.
        /// </summary>
        public override void SelectData(string sSelect, System.Data.DataSet rsResult, ref int iRecordCount)
        {
            // Set only when this call opened the connection, so `finally` closes only what it
            // opened.
            bool needOpen = false;
            try
            {
                OracleCommand selectCommand = new OracleCommand(sSelect, (OracleConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout,
                };

                // Inside a transaction the connection is assumed open and is never opened or
                // closed here; the command just joins `tran`.
                if (IsInTransaction)
                {
                    selectCommand.Transaction = (OracleTransaction)tran;
                }
                else if (conn.State != System.Data.ConnectionState.Open)
                {
                    this.OpenConnection();
                    needOpen = true;
                }

                OracleDataAdapter adapter = new OracleDataAdapter(selectCommand);
                // Creates or aligns the columns of `rsResult.Tables[0]` from the query's result
                // shape, so that `FillTable` can write values by column ordinal.
                adapter.FillSchema(rsResult, SchemaType.Mapped);

                using (DbDataReader reader = selectCommand.ExecuteReader())
                {
                    // The count is the number of rows this reader returned, not the table's total
                    // row count.
                    iRecordCount = FillTable(reader, rsResult.Tables[0]);
                }
            }
            finally
            {
                // Both operands are plain booleans, so the non-short-circuit `&` behaves like `&&`
                // here.
                if (!this.IsInTransaction & needOpen)
                {
                    this.CloseConnection();
                }
            }

        }

        /// <summary>
        /// Runs `sSelect` once per row of the first table in `rsInput`, binding that row's mapped
        /// column values, and appends every result set to the same result table.
        /// </summary>
        public override void SelectDataWithBind(string sSelect, System.Data.DataSet rsResult, ref int iRecordCount, System.Data.DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
            bool needOpen = false;

            try
            {
                OracleCommand selectCommand = new OracleCommand(sSelect, (OracleConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout,
                };

                if (IsInTransaction)
                {
                    selectCommand.Transaction = (OracleTransaction)tran;
                }
                else if (conn.State != System.Data.ConnectionState.Open)
                {
                    this.OpenConnection();
                    needOpen = true;
                }

                OracleDataAdapter adapter = new OracleDataAdapter(selectCommand);
                adapter.FillSchema(rsResult, SchemaType.Mapped);

                // If `rsInput` has no tables, nothing is executed and `iRecordCount` keeps its
                // incoming value.
                if (rsInput.Tables.Count > 0)
                {
                    foreach (DataRow inputData in rsInput.Tables[0].Rows)
                    {
                        // Parameters are rebuilt for each input row, so values from the previous
                        // row are never reused.
                        selectCommand.Parameters.Clear();

                        foreach (BindParameterSetting ParameterMapping in ParameterMappings)
                        {
                            // The Oracle type comes from the mapping's declared type, and the
                            // value is read by `SourceColumnName` from the current input row.
                            OracleParameter dbParam = new OracleParameter
                            {
                                ParameterName = ParameterMapping.ParameterName,
                                OracleDbType = (OracleDbType)Utils.DatabaseParameterUtils.GetDbType(
                                                            ParameterMapping.ParameterType, this.DbType),
                                IsNullable = true,
                                Value = inputData[ParameterMapping.SourceColumnName]
                            };

                            selectCommand.Parameters.Add(dbParam);

                        }

                        // Each execution adds rows to the same table without clearing it first.
                        using (DbDataReader reader = selectCommand.ExecuteReader())
                        {
                            FillTable(reader, rsResult.Tables[0]);
                        }
                    }
                    // The count is the table's total row count, so rows already in `rsResult` are
                    // included. For example, three input rows returning 2, 0 and 5 rows into an
                    // empty table give 7.
                    if (rsResult.Tables.Count > 0)
                    {
                        iRecordCount = rsResult.Tables[0].Rows.Count;
                    }
                }
            }
            finally
            {
                if (!this.IsInTransaction & needOpen)
                {
                    this.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Loads at most `iRecordCount` rows of `sSelect` into `dtResult`, for example for
        /// previews. Here `iRecordCount` is a limit, not an output.
        /// </summary>
        public override void SelectLimitedData(string sSelect, System.Data.DataTable dtResult, int iRecordCount)
        {
            bool needOpen = false;

            try
            {
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    this.OpenConnection();
                    needOpen = true;
                }

                OracleCommand selectCommand = new OracleCommand(sSelect, (OracleConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout,
                };

                OracleDataAdapter adapter = new OracleDataAdapter(selectCommand);

                adapter.FillSchema(dtResult, SchemaType.Mapped);

                using (DbDataReader reader = selectCommand.ExecuteReader())
                {
                    // The limit is passed as `maxRows`, which stops `FillTable` once that many
                    // rows have been added.
                    FillTable(reader, dtResult, iRecordCount);
                }
            }
            finally
            {
                if (needOpen)
                {
                    this.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Fills only the schema of `dtResult` for `sSelect`, without reading rows. This is used to
        /// discover result columns.
        /// </summary>
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            OracleCommand selectCommand = new OracleCommand(sSelect, (OracleConnection)conn)
            {
                CommandTimeout = DefaultCommandTimeout,
            };

            OracleDataAdapter adapter = new OracleDataAdapter(selectCommand);

            // Bind placeholders must have matching parameters before the statement can be
            // described. Any extracted parameter gets a typed NULL value.
            if (DatabaseParameterUtils.HasBindVariables(sSelect, this.DbType)
                && ParameterMappings?.Count > 0)
            {
                List<BindParameterSetting> dummyParams = DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, this.DbType);
                AddParametersWithDummyValue(selectCommand, dummyParams);
            }

            adapter.FillSchema(dtResult, SchemaType.Mapped);

        }

        /// <summary>
        /// Adds one NULL-valued, typed parameter per setting. The value is irrelevant because the
        /// command is only used for schema discovery.
        /// </summary>
        private void AddParametersWithDummyValue(OracleCommand cmd, List<BindParameterSetting> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (var param in parameters)
            {
                var p = new OracleParameter
                {
                    ParameterName = param.ParameterName,
                    OracleDbType = (OracleDbType)DatabaseParameterUtils.GetDbType(param.ParameterType, this.DbType),
                    IsNullable = true,
                    Value = DBNull.Value
                };
                cmd.Parameters.Add(p);
            }
        }


        /// <summary>
        /// Runs a non-query statement and returns the driver's affected-row count through
        /// `iRecordCount`.
        /// </summary>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            bool needOpen = false;

            try
            {
                // When `isNeedOpenConn` is set, the connection is opened unconditionally and
                // always closed afterwards, even if it was open before the call.
                if (isNeedOpenConn)
                {
                    this.OpenConnection();
                }
                else if (conn.State != System.Data.ConnectionState.Open)
                {
                    this.OpenConnection();
                    needOpen = true;
                }

                OracleCommand selectCommand = new OracleCommand(sSql, (OracleConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout,
                };

                if (this.IsInTransaction)
                {
                    selectCommand.Transaction = (OracleTransaction)tran;
                }

                iRecordCount = selectCommand.ExecuteNonQuery();
            }
            finally
            {
                // Closes in both cases: a forced open, or a lazy open made by this call.
                if (isNeedOpenConn | needOpen)
                {
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Inserts the rows of `dtUpdate` into the table selected by `sSelect`. The adapter sends
        /// them in batches of `UpdateBatchSize`.
        /// </summary>
        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize,
            TableMappingSetting MappingSetting)
        {
            bool needCreateNewConn = false;

            // In parallel mode, each call runs on its own connection so that concurrent updates do
            // not share `conn`. Such calls never join the shared transaction.
            if (this.IsParallelUpdateTable)
            {
                needCreateNewConn = true;
            }

            bool isUseExistingTran = this.IsInTransaction && !needCreateNewConn;

            OracleConnection cnn;

            if (needCreateNewConn)
            {
                cnn = new OracleConnection(ConnectionString);

                // Copying the TNS and wallet locations lets the new connection resolve the same
                // aliases and credentials as the shared one.
                cnn.TnsAdmin = ((OracleConnection)conn).TnsAdmin;
                cnn.WalletLocation = ((OracleConnection)conn).WalletLocation;

                cnn.Open();
            }
            else
            {
                cnn = (OracleConnection)conn;
            }

            try
            {
                OracleDataAdapter adapter = new OracleDataAdapter();
                adapter.UpdateBatchSize = UpdateBatchSize;

                DataSet rsResult = new DataSet();

                // Oracle Adapter configure
                adapter.SelectCommand = new OracleCommand(sSelect, cnn)
                {
                    CommandTimeout = DefaultCommandTimeout,
                };
                if (isUseExistingTran)
                {
                    adapter.SelectCommand.Transaction = (OracleTransaction)tran;
                }

                //DataSetにスキーマ情報を付加する
                adapter.FillSchema(rsResult, SchemaType.Source);

                //DataTableからDataSetへデータコピー
                CopyUpdateDataSetData(dtUpdate, rsResult, MappingSetting);

                // The builder derives the INSERT statement from the select command's schema.
                // `FillSchema` with `SchemaType.Source` gives it base-table column information.
                OracleCommandBuilder builder = new OracleCommandBuilder(adapter);

                adapter.InsertCommand = builder.GetInsertCommand();

                adapter.InsertCommand.CommandTimeout = DefaultCommandTimeout;

                if (isUseExistingTran)
                {
                    adapter.InsertCommand.Transaction = (OracleTransaction)tran;
                }

                if (IsDatasetContainsBlob(dtUpdate))
                {
                    // 関連するパラメータ引数が入力から読み取られるのではなく、写真パラメータが追加されるように、 
                    //Oracle.ManagedDataAccess.Client.OracleCommand の BindByName フラグを設定する必要があります。
                    adapter.InsertCommand.BindByName = true;

                    // Only parameters whose source column is a `byte[]` column in `dtUpdate` are
                    // switched to BLOB. Other parameters keep the builder's types.
                    foreach (OracleParameter param in adapter.InsertCommand.Parameters)
                    {
                        if (!string.IsNullOrEmpty(param.SourceColumn)
                            && dtUpdate.Columns.Contains(param.SourceColumn)
                            && dtUpdate.Columns[param.SourceColumn].DataType == typeof(System.Byte[]))
                        {
                            param.OracleDbType = OracleDbType.Blob;
                        }
                    }
                }

                // Execute Query
                adapter.Update(rsResult.Tables[0]);

                // Clean up
                rsResult.Tables[0].Clear();
                rsResult = null;
            }
            finally
            {
                // A private parallel connection is closed and disposed whatever the outcome.
                // Errors during that cleanup are ignored so they cannot hide an update exception.
                if (needCreateNewConn)
                {
                    try
                    {
                        cnn.Close();
                        cnn.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void DumpParams(OracleCommand cmd)
        {
            int i = 0;

            foreach (OracleParameter p in cmd.Parameters)
            {
                string valType = p.Value == null || p.Value == DBNull.Value
                    ? "NULL"
                    : p.Value.GetType().Name;

                System.Console.WriteLine(
                    $"[{i++}] Name={p.ParameterName}, Src={p.SourceColumn}, OType={p.OracleDbType}, Size={p.Size}, VType={valType}");
            }
        }

        /// <summary>
        /// Copies reader rows into `table` by column ordinal and returns how many rows were added.
        /// `table` must already have columns in the reader's order.
        /// </summary>
        protected override int FillTable(DbDataReader reader, DataTable table, int? maxRows = null)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            int totalRowsRead = 0;

            // Suspends notifications and constraint checks while rows are loaded. `finally` always
            // restores them, even when a read fails.
            table.BeginLoadData();

            try
            {
                while (reader.Read())
                {
                    // The limit is checked after `Read`. With `maxRows` 100, the 101st row is
                    // fetched but not stored; with 0, no rows are stored.
                    if (maxRows.HasValue && totalRowsRead >= maxRows.Value)
                    {
                        break;
                    }

                    DataRow row = table.NewRow();

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                        {
                            row[i] = DBNull.Value;
                        }
                        else
                        {
                            Type columnType = table.Columns[i].DataType;

                            // 精度を保つために明示的にDecimalを扱う
                            if (columnType == typeof(decimal))
                            {
                                // Reading through `OracleDecimal` avoids the overflow or precision
                                // loss of Oracle NUMBER values that a plain `decimal` read could
                                // cause. `GetDecimal` converts the result.
                                row[i] = GetDecimal(((OracleDataReader)reader).GetOracleDecimal(i));
                            }
                            else if (columnType == typeof(byte[]))
                            {
                                row[i] = ((byte[])reader.GetValue(i));
                            }
                            else
                            {
                                row[i] = reader.GetValue(i);
                            }
                        }
                    }

                    table.Rows.Add(row);
                    totalRowsRead++;
                }
            }
            finally
            {
                table.EndLoadData();
            }

            return totalRowsRead;
        }

        // 現在のSCNと現在の時刻を返す
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            // より単純で安定した方法
            string sql = "SELECT   TIMESTAMP_TO_SCN(SYSTIMESTAMP)  AS current_scn,   SYS_EXTRACT_UTC(SYSTIMESTAMP)  AS current_time_utc,   CAST(SYS_EXTRACT_UTC(SYSTIMESTAMP) AS DATE) AS current_time_utc1 FROM dual";

            DataSet ds = new DataSet();
            int record = 0;
            // `SelectData` handles opening, closing and the transaction. The query must return
            // exactly one row.
            this.SelectData(sql, ds, ref record);

            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count != 1)
            {
                throw new Exception("Failed to retrieve the current SCN/time from the database.");
            }

            DataRow row = ds.Tables[0].Rows[0];

            // SCN
            scn = Convert.ToInt64(row["current_scn"]);

            // Oracle CDC用DataAdapterのDateTimeで取得した時刻はDateTimeKind.Localと判定されてしまうため、強制的にDateTimeKind.Unspecifiedにして、
            // DateTimeOffset.Zero と再作成してDateTimeKind.Utcにする。
            DateTime currentDatetimeUtc = DateTime.SpecifyKind(Convert.ToDateTime(row["current_time_utc"]), DateTimeKind.Unspecified);

            //DataAdapterからDatetimeOffsetで取得できないため、UTCの値を Offset付き型に変換
            currentDatetimeOffsetUtc = new DateTimeOffset(currentDatetimeUtc, TimeSpan.Zero);
        }

        /// <summary>
        /// Adds a parameter explicitly typed as Oracle TIMESTAMP WITH TIME ZONE, so the offset of
        /// `value` is kept.
        /// </summary>
        protected override void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            OracleCommand oraCmd = (OracleCommand)cmd;
            oraCmd.Parameters.Add(new OracleParameter(name, OracleDbType.TimeStampTZ) { Value = value });
        }

        /// <summary>
        /// Adds a parameter typed as Oracle TIMESTAMP, which has no time zone.
        /// </summary>
        protected override void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            OracleCommand oraCmd = (OracleCommand)cmd;
            oraCmd.Parameters.Add(new OracleParameter(name, OracleDbType.TimeStamp) { Value = value });
        }

        private bool IsDatasetContainsBlob(DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.DataType == typeof(byte[]))
                {
                    return true;
                }
            }

            return false;
        }

        public override void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            GetOracleColumnsList(tableInfo, ref lstColumns);

            return;
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            GetOracleTableList(ref lstTables, includeViews, showAllSchemas);
        }

        public override void ConnectionTest()
        {
            ConnectionTestOracle();
        }

        /// <summary>
        /// Oracle bind variables are written as `:name`.
        /// </summary>
        public override string GetParameterPrefix()
        {
            return ":";
        }

    }
}
