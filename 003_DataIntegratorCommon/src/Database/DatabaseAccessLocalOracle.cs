/*
 * Runs Oracle reads, writes and metadata lookups through ODP.NET on the connection and transaction
 * held by the DatabaseAccess base class. SelectData, SelectDataWithBind and ExecuteQuery open the
 * shared connection only when they find it closed and no transaction is active, and close it again
 * only if they opened it, so a caller that opened the connection or is inside a transaction keeps
 * it. Result rows are copied by the FillTable override, which reads Oracle numbers as
 * OracleDecimal before converting them. UpdateTable can use its own short-lived connection outside
 * the transaction when parallel updates are on. GetPrivateTemporaryTablePrefix must be called on
 * an open connection before any transaction starts.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using log4net;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using static MySqlX.XDevAPI.Relational.Column;

namespace DataIntegratorCommon.Database
{
    public class DatabaseAccessLocalOracle : DatabaseAccess
    {
        public DatabaseAccessLocalOracle(DbConnection dbConn) : base(dbConn)
        {

        }

        public DatabaseAccessLocalOracle(DbConnection dbConn, DataIntegratorCommon.Common.CommonEnums.DatabaseType dbType) : base(dbConn, dbType)
        {
        }

        public bool IsConnectionPoolingEnabled
        {
            get
            {
                // Parses the current connection string on every read, so the result follows the
                // string itself and falls back to the builder's default when the string has no
                // Pooling entry.
                return new OracleConnectionStringBuilder(conn.ConnectionString).Pooling;
            }
        }

        /// <summary>
        /// Returns the instance name, SID and session id joined by colons, such as
        /// "orcl:123:456789", which identifies the server session behind this connection; it throws
        /// if the connection is not open.
        /// </summary>
        public string GetSessionIdentity()
        {
            if (!this.IsConnectionOpen)
            {
                throw new InvalidOperationException(ColumnValueText.Japanese ? "Oracleの元の接続が閉じています。" : "The original Oracle connection is closed.");
            }

            using (var command = conn.CreateCommand())
            {
                command.CommandTimeout = DefaultCommandTimeout;
                command.CommandText = "SELECT SYS_CONTEXT('USERENV','INSTANCE_NAME') || ':' || " +
                    "SYS_CONTEXT('USERENV','SID') || ':' || " +
                    "SYS_CONTEXT('USERENV','SESSIONID') FROM DUAL";
                // Attaching the active transaction keeps this query on the same transaction as the
                // other commands of this instance.
                if (this.IsInTransaction)
                {
                    command.Transaction = tran;
                }
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Closes the connection without a commit, so work left in the current transaction is not
        /// committed; the finally block clears the transaction reference and flag even if Close
        /// throws, so later calls do not see a stale transaction.
        /// </summary>
        public void CloseWithoutCommit()
        {
            try
            {
                this.conn.Close();
            }
            finally
            {
                tran = null;
                this.IsInTransaction = false;
            }
        }

        /// <summary>
        /// Returns the name prefix Oracle requires for private temporary tables, after three
        /// checks: the connection must be open, the server major version must be at least 18, and
        /// no transaction may be active.
        /// </summary>
        public string GetPrivateTemporaryTablePrefix()
        {
            if (!IsConnectionOpen)
            {
                throw new InvalidOperationException(ColumnValueText.Japanese
                    ? "Oracle接続を開いてからPRIVATE一時テーブルの設定を取得してください。"
                    : "Open the Oracle connection before resolving private temporary table settings.");
            }

            int serverMajorVersion;
            // The major version is the text before the first dot of ServerVersion: "19.3.0.0.0"
            // gives 19 and passes, "12.2.0.1.0" gives 12 and throws, and a non-numeric first part
            // also throws.
            if (!int.TryParse(conn.ServerVersion.Split('.')[0], out serverMajorVersion) || serverMajorVersion < 18)
            {
                throw new InvalidOperationException(ColumnValueText.Japanese
                    ? "PRIVATE一時テーブルはOracle 18c以降で使用できます。"
                    : "Private temporary tables require Oracle 18c or later.");
            }

            if (IsInTransaction)
            {
                throw new InvalidOperationException(ColumnValueText.Japanese
                    ? "PRIVATE一時テーブルは更新トランザクションの開始前に作成してください。"
                    : "Create private temporary tables before starting the update transaction.");
            }

            string prefix;
            using (var command = conn.CreateCommand())
            {
                command.CommandTimeout = DefaultCommandTimeout;
                // When this query fails with one of the listed Oracle error numbers, the same
                // command is reused for the DBMS_UTILITY call in the catch block.
                command.CommandText = "SELECT VALUE FROM V$PARAMETER WHERE NAME = 'private_temp_table_prefix'";
                try
                {
                    prefix = Convert.ToString(command.ExecuteScalar());
                }
                catch (OracleException ex) when (ex.Number == 942 || ex.Number == 1031)
                {
                    // The PL/SQL block binds by name: kind receives the function's return value,
                    // length goes in as 0 and comes back, and prefix is a 256-character NVarchar2
                    // buffer that receives the parameter value.
                    command.CommandText = "BEGIN :kind := DBMS_UTILITY.GET_PARAMETER_VALUE('private_temp_table_prefix', :length, :prefix); END;";
                    var oracleCommand = (OracleCommand)command;
                    oracleCommand.BindByName = true;
                    oracleCommand.Parameters.Add("kind", OracleDbType.Int32, ParameterDirection.Output);
                    oracleCommand.Parameters.Add("length", OracleDbType.Int32, (object)0, ParameterDirection.InputOutput);
                    oracleCommand.Parameters.Add("prefix", OracleDbType.NVarchar2, 256, string.Empty, ParameterDirection.InputOutput);
                    try
                    {
                        command.ExecuteNonQuery();
                        prefix = Convert.ToString(oracleCommand.Parameters["prefix"].Value);
                    }
                    catch (OracleException nestedEx) when (nestedEx.Number == 1031 || nestedEx.Number == 942 || nestedEx.Number == 6550)
                    {
                        // 実装上の既定値。利用権限があればDBMS_UTILITYの値を優先する。
                        prefix = "ORA$PTT_";
                    }
                }
            }

            // Whichever source supplied it, the prefix must be ORA$ followed only by letters,
            // digits, _, $ or #; "ORA$PTT_" passes, while an empty result or "PTT_" throws.
            if (string.IsNullOrEmpty(prefix) || !Regex.IsMatch(prefix, @"^ORA\$[A-Za-z0-9_$#]*$"))
            {
                throw new InvalidOperationException(ColumnValueText.Japanese
                    ? "PRIVATE一時テーブルの名前プレフィックスを取得できませんでした。DB設定を確認してください。"
                    : "Unable to resolve the private temporary table prefix. Check the database configuration.");
            }
            return prefix;
        }

        /// <summary>
        /// Fills the first table of rsResult with every row of sSelect and sets iRecordCount to the
        /// number of rows FillTable added; FillSchema sets up the columns first so FillTable can
        /// copy by column position.
        /// </summary>
        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            var openedHere = false;
            try
            {
                var cmd = new OracleCommand(sSelect, (OracleConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                // Inside a transaction the command joins it and the connection is expected to be
                // open; otherwise the connection is opened only when closed, and openedHere
                // records that this call must close it.
                if (this.IsInTransaction)
                {
                    cmd.Transaction = (OracleTransaction)tran;
                }
                else if (conn.State != ConnectionState.Open)
                {
                    this.OpenConnection();
                    openedHere = true;
                }

                var adp = new OracleDataAdapter(cmd);
                adp.FillSchema(rsResult, SchemaType.Mapped);

                using (var rd = cmd.ExecuteReader())
                {
                    iRecordCount = FillTable(rd, rsResult.Tables[0]);
                }
            }
            finally
            {
                // Closes only a connection this call opened, also when the query throws, leaving a
                // caller-opened or transactional connection as it was.
                if (!this.IsInTransaction & openedHere)
                {
                    this.CloseConnection();
                }
            }

        }

        /// <summary>
        /// Runs sSelect once per row of the first rsInput table, binding each mapped parameter by
        /// name to that row's SourceColumnName value, and appends every run's rows to the same
        /// result table. With two input rows returning 3 and 2 rows, an empty result table ends
        /// with 5 rows and iRecordCount = 5. When rsInput has no tables nothing runs and
        /// iRecordCount keeps its incoming value.
        /// </summary>
        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
            var openedHere = false;
            try
            {
                var cmd = new OracleCommand(sSelect, (OracleConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                if (this.IsInTransaction)
                {
                    cmd.Transaction = (OracleTransaction)tran;
                }
                else if (conn.State != ConnectionState.Open)
                {
                    this.OpenConnection();
                    openedHere = true;
                }

                var adp = new OracleDataAdapter(cmd);
                adp.FillSchema(rsResult, SchemaType.Mapped);

                if (rsInput.Tables.Count > 0)
                {
                    foreach (DataRow dr in rsInput.Tables[0].Rows)
                    {
                        // Clearing before each row stops bindings from the previous row from
                        // piling up on the reused command.
                        cmd.Parameters.Clear();
                        cmd.BindByName = true;
                        foreach (var settingItem in ParameterMappings)
                        {
                            var dbType = DatabaseParameterUtils.GetDbType(settingItem.ParameterType, DbType);
                            var orclParam = new OracleParameter
                            {
                                ParameterName = settingItem.ParameterName,
                                OracleDbType = (OracleDbType)dbType,
                                IsNullable = true,
                                Value = dr[settingItem.SourceColumnName]
                            };
                            cmd.Parameters.Add(orclParam);
                        }
                        using (var rd = cmd.ExecuteReader())
                        {
                            FillTable(rd, rsResult.Tables[0]);
                        }
                    }
                    if (rsResult.Tables.Count > 0)
                    {
                        // The count is read from the table, so rows it already held before this
                        // call are included.
                        iRecordCount = rsResult.Tables[0].Rows.Count;
                    }
                }

            }
            finally
            {
                if (!this.IsInTransaction & openedHere)
                {
                    this.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Copies at most iRecordCount rows of sSelect into dtResult; unlike SelectData it does not
        /// attach the current transaction, and it opens the connection whenever it is closed and
        /// closes it afterwards only in that case.
        /// </summary>
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            var openedHere = false;
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    this.OpenConnection();
                    openedHere = true;
                }

                var cmd = new OracleCommand(sSelect, (OracleConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                var adp = new OracleDataAdapter(cmd);
                adp.FillSchema(dtResult, SchemaType.Mapped);
                var rd = cmd.ExecuteReader();
                FillTable(rd, dtResult, iRecordCount);
            }
            finally
            {
                if (openedHere)
                {
                    this.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Builds only dtResult's column schema from sSelect, copying no rows; it does not open the
        /// connection, so the caller must leave it usable.
        /// </summary>
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            var cmd = new OracleCommand(sSelect, (OracleConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            var adp = new OracleDataAdapter(cmd);
            if (DatabaseParameterUtils.HasBindVariables(sSelect, this.DbType) && ParameterMappings?.Count > 0)
            {
                // 処理対象の行はSource取得時にまだ読んでいないため、パラメータ型を知るためのダミー値だけを付与する
                AddParametersWithDummyValue(cmd, DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, this.DbType));
            }
            adp.FillSchema(dtResult, SchemaType.Mapped);
        }

        /// <summary>
        /// Adds one nullable parameter per setting, typed from its ParameterType and valued DBNull,
        /// so a statement with bind variables can be described before real values exist; a null
        /// list adds nothing.
        /// </summary>
        private void AddParametersWithDummyValue(OracleCommand cmd, List<BindParameterSetting> parameters)
        {
            if (parameters == null) return;
            foreach (var settingItem in parameters)
            {
                var dbType = DatabaseParameterUtils.GetDbType(settingItem.ParameterType, this.DbType);
                var orclParam = new OracleParameter
                {
                    ParameterName = settingItem.ParameterName,
                    OracleDbType = (OracleDbType)dbType,
                    IsNullable = true,
                    Value = System.DBNull.Value
                };
                cmd.Parameters.Add(orclParam);
            }
        }

        /// <summary>
        /// Runs a non-query statement and stores the affected row count in iRecordCount. With
        /// isNeedOpenConn true the connection is opened unconditionally and closed in the finally
        /// block; otherwise it is opened and closed only if it was closed on entry.
        /// </summary>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            var openedHere = false;
            try
            {
                if (isNeedOpenConn)
                {
                    this.OpenConnection();
                }
                else
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        this.OpenConnection();
                        openedHere = true;
                    }
                }

                var cmd = new OracleCommand(sSql, (OracleConnection)this.conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                // The transaction is attached whenever one is active, however the connection was
                // opened.
                if (this.IsInTransaction)
                {
                    cmd.Transaction = (OracleTransaction)tran;
                }

                iRecordCount = cmd.ExecuteNonQuery();
            }
            finally
            {
                if (isNeedOpenConn | openedHere)
                {
                    this.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Inserts dtUpdate's rows into the table sSelect reads from, in batches of
        /// UpdateBatchSize, using INSERT SQL generated by OracleCommandBuilder.
        /// </summary>
        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, DataIntegratorCommon.Setting.TableMappingSetting MappingSetting)
        {
            bool isTempConnection = false;
            if (IsParallelUpdateTable)
            {
                isTempConnection = true;
            }
            // A parallel update runs on a separate connection, which cannot join this instance's
            // transaction, so its inserts happen outside it.
            bool useTransaction = this.IsInTransaction && !isTempConnection;
            OracleConnection oracleConn;
            if (isTempConnection)
            {
                // The new connection copies TnsAdmin and WalletLocation from the main one so it
                // resolves the same network aliases and wallet.
                oracleConn = new OracleConnection(ConnectionString);
                oracleConn.TnsAdmin = ((OracleConnection)this.conn).TnsAdmin;
                oracleConn.WalletLocation = ((OracleConnection)this.conn).WalletLocation;
                oracleConn.Open();
            }
            else
            {
                oracleConn = (OracleConnection)this.conn;
            }

            try
            {
                var adapter = new OracleDataAdapter();
                adapter.UpdateBatchSize = UpdateBatchSize;
                var dsUpdate = new DataSet();

                adapter.SelectCommand = new OracleCommand(sSelect, oracleConn);
                adapter.SelectCommand.CommandTimeout = DefaultCommandTimeout;
                if (useTransaction)
                {
                    adapter.SelectCommand.Transaction = (OracleTransaction)tran;
                }
                // SchemaType.Source keeps the database column names that the command builder uses
                // to generate the INSERT; CopyUpdateDataSetData then moves dtUpdate's data into
                // that table according to MappingSetting.
                adapter.FillSchema(dsUpdate, SchemaType.Source);
                CopyUpdateDataSetData(dtUpdate, dsUpdate, MappingSetting);

                var myCommandBuilder = new OracleCommandBuilder(adapter);
                adapter.InsertCommand = myCommandBuilder.GetInsertCommand();
                adapter.InsertCommand.CommandTimeout = DefaultCommandTimeout;
                if (useTransaction)
                {
                    adapter.InsertCommand.Transaction = (OracleTransaction)tran;
                }
                // When dtUpdate has any byte[] column, each insert parameter whose SourceColumn
                // names such a column is typed as Blob, with binding by name on; parameters whose
                // source column is absent from dtUpdate keep the builder's type.
                if (IsDatasetContainsBlob(dtUpdate))
                {
                    adapter.InsertCommand.BindByName = true;
                    foreach (OracleParameter parameter in adapter.InsertCommand.Parameters)
                    {
                        if (!string.IsNullOrEmpty(parameter.SourceColumn))
                        {
                            if (dtUpdate.Columns.Contains(parameter.SourceColumn))
                            {
                                if (dtUpdate.Columns[parameter.SourceColumn].DataType == typeof(byte[]))
                                {
                                    parameter.OracleDbType = OracleDbType.Blob;
                                }
                            }
                        }
                    }
                }
                // Only an insert command is set, so Update writes rows through it; the copied
                // table is then cleared to release its data.
                adapter.Update(dsUpdate.Tables[0]);
                dsUpdate.Tables[0].Clear();
                dsUpdate = null;
            }
            finally
            {
                // Errors while closing the temporary connection are swallowed, so they cannot
                // replace an exception thrown by the update itself.
                if (isTempConnection)
                {
                    try
                    {
                        oracleConn.Close();
                        oracleConn.Dispose();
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
                string vType = (p.Value == null || p.Value == DBNull.Value) ? "NULL" : p.Value.GetType().Name;
                Console.WriteLine($"[{i++}] Name={p.ParameterName}, Src={p.SourceColumn}, OType={p.OracleDbType}, Size={p.Size}, VType={vType}");
            }
        }


        /// <summary>
        /// Copies rows from reader into table by column position, so the table's column order must
        /// match the reader's, as FillSchema on the same command gives. With maxRows 2 and five
        /// rows, the third Read succeeds, the check stops the loop, and 2 is returned. EndLoadData
        /// runs in finally even if a row fails.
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

            int rowCount = 0;

            table.BeginLoadData();

            try
            {
                while (reader.Read())
                {
                    if (maxRows.HasValue && rowCount >= maxRows.Value)
                    {
                        break;
                    }

                    var row = table.NewRow();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                        {
                            row[i] = DBNull.Value;
                        }
                        else
                        {
                            var dataColumnType = table.Columns[i].DataType;
                            // Decimal columns go through OracleDecimal and the inherited
                            // GetDecimal, since an Oracle NUMBER can carry more digits than
                            // System.Decimal holds.
                            if (dataColumnType == typeof(decimal))
                            {
                                row[i] = this.GetDecimal((((OracleDataReader)reader).GetOracleDecimal(i)));
                                continue;
                            }
                            else if (dataColumnType == typeof(byte[]))
                            {
                                row[i] = (byte[])reader.GetValue(i);
                            }
                            else
                            {
                                row[i] = reader.GetValue(i);
                            }
                        }
                    }

                    table.Rows.Add(row);
                    rowCount += 1;
                }
            }
            finally
            {
                table.EndLoadData();
            }
            return rowCount;

        }

        /// <summary>
        /// Reads the current SCN and UTC time in one SELECT through SelectData, so it joins an
        /// active transaction or opens and closes the connection as SelectData does; any result
        /// other than exactly one row throws.
        /// </summary>
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            string sql = "SELECT   TIMESTAMP_TO_SCN(SYSTIMESTAMP)  AS current_scn,   "
            + "SYS_EXTRACT_UTC(SYSTIMESTAMP)  AS current_time_utc,   CAST(SYS_EXTRACT_UTC(SYSTIMESTAMP) AS DATE) AS current_time_utc1 FROM dual";

            var rsResult = new DataSet();
            var iRecordCount = 0;
            this.SelectData(sql, rsResult, ref iRecordCount);
            if (rsResult.Tables.Count == 0 || rsResult.Tables[0].Rows.Count != 1)
            {
                throw new Exception("Failed to retrieve the current SCN/time from the database.");
        }

            var row = rsResult.Tables[0].Rows[0];
            scn = Convert.ToInt64(row["current_scn"]);
            // DB から受け取った UTC の日時をオフセット 0 として保持する
            var unspecifiedTime = DateTime.SpecifyKind(Convert.ToDateTime(row["current_time_utc"]), DateTimeKind.Unspecified);
            currentDatetimeOffsetUtc = new DateTimeOffset(unspecifiedTime, TimeSpan.Zero);
        }
        /// <summary>
        /// Binds a TimeStampTZ parameter; cmd must be an OracleCommand or the cast throws.
        /// </summary>
        protected override void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            var param = new OracleParameter(name, OracleDbType.TimeStampTZ)
            {
                Value = value // DateTimeOffsetをそのまま渡し、タイムゾーン情報を保持
            };
            ((OracleCommand)cmd).Parameters.Add(param);
        }

        /// <summary>
        /// Binds a plain TimeStamp parameter, which stores no offset, unlike AddParam_TimestampTZ.
        /// </summary>
        protected override void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            var param = new OracleParameter(name, OracleDbType.TimeStamp)
            {
                Value = value
            };
            ((OracleCommand)cmd).Parameters.Add(param);
        }

        /// <summary>
        /// データセットからBlobの列を検出
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private bool IsDatasetContainsBlob(DataTable dt)
        {
            // Returns at the first byte[] column; a table with no columns gives false.
            foreach (DataColumn column in dt.Columns)
            {
                if (column.DataType == typeof(byte[]))
                {
                    return true;
                }
            }
            return false;
        }
        public override void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            GetOracleColumnsList(tableInfo, ref lstColumns);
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
        /// Oracle bind variables carry a leading colon, as with :kind in
        /// GetPrivateTemporaryTablePrefix.
        /// </summary>
        public override string GetParameterPrefix()
        {
            return ":";
        }

    }
}
