/*
 * Runs queries, metadata probes, row-limited reads and multi-row INSERT batches over an ODBC
 * connection, with the BigQuery and Snowflake products handled specially. Commands are built on
 * the inherited conn, and several join the inherited tran when IsInTransaction is set. The limited
 * reads open and close the connection themselves, and ExecuteQuery does so on request. Writes go
 * UpdateTable, then CreateBulkInsertCommand, then GetOdbcType: a select yields a template table,
 * the caller's rows are copied into it, and it is split into positional-parameter INSERT
 * statements under a per-product parameter limit, then run in order. Date and time parameters are
 * bound as formatted strings.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Text;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// Casts the inherited conn and tran to their ODBC types for every command it builds, so it
    /// works only when the base holds an OdbcConnection; any other non-null DbConnection fails with
    /// InvalidCastException at the first command.
    /// </summary>
    public class DatabaseAccessOdbc : DatabaseAccess
    {
        #region Constructor
        public DatabaseAccessOdbc(DbConnection dbConn) : base(dbConn) { }
        public DatabaseAccessOdbc(DbConnection dbConn, CommonEnums.DatabaseType dbType) : base(dbConn, dbType) { }

        #endregion

        #region Select
        /// <summary>
        /// Select
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="rsResult"></param>
        /// <param name="iRecordCount"></param>
        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            // The connection is not opened here: DbDataAdapter.Fill opens a closed connection for
            // the duration of the fill and restores its state, and the command joins the
            // transaction only because it is attached below.
            OdbcCommand cmd = new OdbcCommand(sSelect, (OdbcConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            if (IsInTransaction)
            {
                cmd.Transaction = (OdbcTransaction)tran;
            }
            var da = new OdbcDataAdapter(cmd);

            da.Fill(rsResult);
            // All result sets land in rsResult, but only the first table's rows are counted; if
            // the query produced no table, iRecordCount keeps whatever the caller passed in.
            if (rsResult.Tables.Count > 0)
            {
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }
        }
        /// <summary>
        /// Runs sSelect once per row of rsInput's first table, binding that row's values, and
        /// merges every run into rsResult through AppendDataSet; iRecordCount is the row count of
        /// rsResult's first table after all merges.
        /// </summary>
        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
            OdbcCommand cmd = new OdbcCommand(sSelect, (OdbcConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            if (IsInTransaction)
            {
                cmd.Transaction = (OdbcTransaction)tran;
            }
            // With no input table the query never runs and rsResult is left as given; an input
            // table with zero rows has the same effect.
            if (rsInput.Tables.Count > 0)
            {
                foreach (DataRow dr in rsInput.Tables[0].Rows)
                {
                    // Parameters are rebuilt for each input row so values bound for the previous
                    // row never carry over.
                    cmd.Parameters.Clear();
                    // ODBC binds by position, so ParameterMappings must be in the same order as
                    // the '?' markers in sSelect; each SourceColumnName must exist in the input
                    // table or the row lookup throws.
                    foreach (BindParameterSetting bindParameter in ParameterMappings)
                    {
                        // The numeric result of GetDbType is reinterpreted directly as an OdbcType
                        // member.
                        var param = new OdbcParameter() { OdbcType = (System.Data.Odbc.OdbcType)(DatabaseParameterUtils.GetDbType(bindParameter.ParameterType, DbType)), IsNullable = true };
                        param.Value = dr[bindParameter.SourceColumnName];
                        cmd.Parameters.Add(param);
                    }
                    var adpter = new OdbcDataAdapter(cmd);
                    // A fresh DataSet per input row keeps each run's result separate until it is
                    // merged.
                    DataSet rsTemp = new DataSet();
                    adpter.Fill(rsTemp);
                    AppendDataSet(rsTemp, rsResult);
                }
            }
            if (rsResult.Tables.Count > 0)
            {
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }
        }

        /// <summary>
        /// SelectLimitedData
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="dtResult"></param>
        /// <param name="iRecordCount"></param>
        public void SelectLimitedData_old(string sSelect, DataTable dtResult, int iRecordCount)
        {
            // Applies the mapped schema of sSelect to dtResult with FillSchema, then streams at
            // most iRecordCount rows through a reader into it.
            try
            {
                // Opened here and closed in finally even when reading throws; no transaction is
                // attached to the command.
                OpenConnection();

                OdbcCommand cmd = new OdbcCommand(sSelect, (OdbcConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                var da = new OdbcDataAdapter(cmd);
                da.FillSchema(dtResult, SchemaType.Mapped);

                var rd = cmd.ExecuteReader();
                // rd.Read() is evaluated before the limit test, so reaching the limit fetches one
                // further row and discards it; an iRecordCount of zero or less still reads one row
                // and adds none.
                for (int rowCount = 0; rd.Read() && rowCount < iRecordCount; rowCount++)
                {
                    DataRow dr = dtResult.NewRow();
                    for (int fieldCount = 0; fieldCount < rd.FieldCount; fieldCount++)
                    {
                        try
                        {
                            // Set the value to DBNull if NULL is retrieved
                            object value = rd.IsDBNull(fieldCount) ? DBNull.Value : rd.GetValue(fieldCount);
                            // A value the column cannot accept is dropped and that cell keeps what
                            // NewRow gave it, so the row is still added.
                            dr[fieldCount] = value;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    dtResult.Rows.Add(dr);
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Builds dtResult's columns from the reader's schema table and copies at most iRecordCount
        /// rows; it opens and closes the connection itself and attaches no transaction.
        /// </summary>
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            try
            {
                OpenConnection();

                OdbcCommand cmd = new OdbcCommand(sSelect, (OdbcConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;

                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    // Create columns based on ODBC schema
                    foreach (DataRow schemaRow in rd.GetSchemaTable().Rows)
                    {
                        // Columns are added by name, so dtResult must not already hold a column
                        // with any of these names, and the result must not repeat a name, or Add
                        // throws DuplicateNameException; schema rows come in ordinal order, which
                        // keeps dr[fieldCount] aligned with the reader.
                        string columnName = schemaRow["ColumnName"].ToString();
                        Type columnType = (Type)schemaRow["DataType"];
                        dtResult.Columns.Add(columnName, columnType);
                    }

                    // Example: with iRecordCount 2 and five result rows, rows 0 and 1 are added;
                    // the third Read succeeds, 2 < 2 fails and the loop ends.
                    for (int rowCount = 0; rd.Read() && rowCount < iRecordCount; rowCount++)
                    {
                        DataRow dr = dtResult.NewRow();
                        for (int fieldCount = 0; fieldCount < rd.FieldCount; fieldCount++)
                        {
                            try
                            {
                                // Set the value to DBNull if NULL is retrieved
                                object value = rd.IsDBNull(fieldCount) ? DBNull.Value : rd.GetValue(fieldCount);
                                dr[fieldCount] = value;
                            }
                            catch
                            {
                            }
                        }
                        dtResult.Rows.Add(dr);
                    }
                }

            }
            finally
            {
                CloseConnection();
            }
        }
        /// <summary>
        /// SelectMetaData
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="dtResult"></param>
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            // Derives only the column names and .NET types of sSelect's result into dtResult; no
            // rows are kept.
            DataSet dsResult = new DataSet();
            OdbcCommand cmd = new OdbcCommand(sSelect, (OdbcConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            // When the SQL has bind markers and mappings exist, every extracted parameter is bound
            // to NULL so the statement can run without real input; with markers but no mappings
            // nothing is bound.
            if (DatabaseParameterUtils.HasBindVariables(sSelect, DbType) && ParameterMappings?.Count > 0)
            {
                var parameters = DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, DbType);
                AddParametersWithDummyValue(cmd, parameters);
            }
            OdbcDataAdapter da = new OdbcDataAdapter(cmd);

            try
            {
                // FillSchema asks for the schema only; an empty schema is turned into an exception
                // so it takes the same recovery path as a driver error.
                da.FillSchema(dsResult, SchemaType.Mapped);
                if (dsResult.Tables.Count == 0 || dsResult.Tables[0].Columns.Count == 0)
                    throw new Exception("FillSchema returned no columns.");
            }
            catch
            {
                // Fallback: a full Fill executes the query, with any NULL parameters, and takes
                // the columns from the actual result. Returned rows are never copied, and an error
                // from this Fill propagates to the caller.
                dsResult = new DataSet();
                da.Fill(dsResult);
            }
            if (dsResult.Tables.Count > 0)
            {
                // dtResult is reset only when a table was obtained; otherwise it keeps its
                // existing columns and rows.
                dtResult.Clear();
                dtResult.Columns.Clear();
                foreach (DataColumn col in dsResult.Tables[0].Columns)
                {
                    // Only name and DataType are copied, so keys, AllowDBNull and MaxLength
                    // gathered by FillSchema do not reach dtResult.
                    dtResult.Columns.Add(col.ColumnName, col.DataType);
                }
            }

        }
        /// <summary>
        /// Fills dtResult directly: FillSchema first, and on failure or zero columns the table is
        /// reset and filled with data, after which its rows are removed so only the columns remain.
        /// </summary>
        public void SelectMetaData_old2(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            OdbcCommand cmd = new OdbcCommand(sSelect, (OdbcConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            if (DatabaseParameterUtils.HasBindVariables(sSelect, DbType) && ParameterMappings?.Count > 0)
            {
                var parameters = DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, DbType);
                AddParametersWithDummyValue(cmd, parameters);
            }
            var da = new OdbcDataAdapter(cmd);

            try
            {
                da.FillSchema(dtResult, SchemaType.Mapped);
                if (dtResult.Columns.Count == 0)
                    throw new Exception("Failed to retrieve metadata.");
            }
            catch
            {
                dtResult.Clear();
                dtResult.Columns.Clear();
                da.Fill(dtResult);
                dtResult.Rows.Clear();
            }
        }


        /// <summary>
        /// Adds one input parameter per entry, in list order, each holding DBNull, so every '?'
        /// marker has a value while the result shape is probed; a null list adds nothing.
        /// </summary>
        private void AddParametersWithDummyValue(OdbcCommand cmd, List<BindParameterSetting> parameters)
        {
            if (parameters == null) return;

            foreach (var bindParameter in parameters)
            {
                var dbTypeWithSize = DatabaseParameterUtils.GetDbType(bindParameter.ParameterType, DbType);

                var param = new OdbcParameter
                {
                    OdbcType = (System.Data.Odbc.OdbcType)dbTypeWithSize,
                    Value = DBNull.Value,
                    IsNullable = true,
                    Direction = ParameterDirection.Input
                };

                cmd.Parameters.Add(param);
            }
        }

        #endregion Select

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="sSql"></param>
        /// <param name="iRecordCount"></param>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            // iRecordCount receives the affected-row count. With isNeedOpenConn true the
            // connection is opened first and closed in finally even if execution throws; with
            // false the caller must already have it open, since ExecuteNonQuery does not open a
            // closed connection.
            try
            {
                if (isNeedOpenConn)
                {
                    OpenConnection();
                }

                OdbcCommand cmd = new OdbcCommand(sSql, (OdbcConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                if (IsInTransaction)
                {
                    cmd.Transaction = (OdbcTransaction)tran;
                }
                iRecordCount = cmd.ExecuteNonQuery();
            }
            finally
            {
                if (isNeedOpenConn)
                {
                    CloseConnection();
                }
            }
        }

        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, TableMappingSetting MappingSetting)
        {
            // Only BigQuery and Snowflake are accepted; any other product throws before any
            // command is built.
            if (DbProductName != DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.BigQuery
                && DbProductName != DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.Snowflake)
            {
                throw new Exception("Not supported Database");
            }
            OdbcDataAdapter adapter = new OdbcDataAdapter();
            DataSet dsTemp = new DataSet();

            // The adapter only reads; rows are written through separately built INSERT commands,
            // not through adapter update commands.
            adapter.SelectCommand = new OdbcCommand(sSelect, (OdbcConnection)conn);
            adapter.SelectCommand.CommandTimeout = DefaultCommandTimeout;
            if (IsInTransaction)
            {
                adapter.SelectCommand.Transaction = (OdbcTransaction)tran;
            }
            // sSelect is run only to obtain a target-shaped table; dsTemp must end up with at
            // least one table or Tables[0] below throws.
            adapter.Fill(dsTemp);

            // CopyUpdateDataSetData receives the caller's rows, the template and the mapping, and
            // the first table of dsTemp afterwards is what gets inserted.
            CopyUpdateDataSetData(dtUpdate, dsTemp, MappingSetting);

            // All INSERT commands are built before any runs, so a column type GetOdbcType rejects
            // throws before anything is written. Once execution starts, a failing batch leaves
            // earlier batches applied unless the surrounding transaction is rolled back.
            OdbcCommand[] cmds = CreateBulkInsertCommand(dsTemp.Tables[0], MappingSetting, (OdbcConnection)conn);
            foreach (var cmd in cmds)
            {
                if (IsInTransaction)
                {
                    cmd.Transaction = (OdbcTransaction)tran;
                }
                cmd.CommandTimeout = DefaultCommandTimeout;
                cmd.ExecuteNonQuery();
            }
            dsTemp.Tables[0].Clear();
            dsTemp = null;
        }
        /// <summary>
        /// Turns every row of table into positional '?' values for a multi-row INSERT into the
        /// staging table, starting a new command whenever the next row would push the parameter
        /// count past the product's limit.
        /// </summary>
        public OdbcCommand[] CreateBulkInsertCommand(DataTable table, TableMappingSetting MappingSetting, OdbcConnection con)
        {
            List<OdbcCommand> lstCommands = new List<OdbcCommand>();

            int MAX_PARAMS = DataIntegratorUtils.GetMaxParameterCount(DbType, DbProductName);
            int currentParamCount = 0;
            bool isFirstRow = true;
            StringBuilder sbValues = new StringBuilder();
            List<TableColumnInfo> lstColumns = new List<TableColumnInfo>();
            // Destination column types are looked up only for BigQuery and Snowflake; for other
            // products the list stays empty, so DateTime columns fall back to OdbcType.DateTime.
            if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.BigQuery
                || DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.Snowflake)
            {
                lstColumns = MappingSetting.ColumnsListTo;
            }

            var cmd = new OdbcCommand();
            cmd.CommandTimeout = DefaultCommandTimeout;

            for (int i = 0; i < table.Rows.Count; i++)
            {
                var row = table.Rows[i];

                // The column list is rebuilt for every row but read only for the first row of each
                // command's INSERT header, which works because every row has the table's columns.
                StringBuilder columns = new StringBuilder();
                StringBuilder valuesRow = new StringBuilder();
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    var col = table.Columns[j];

                    if (j > 0) { columns.Append(", "); valuesRow.Append(", "); }
                    else { columns.Append(" "); valuesRow.Append(" "); }

                    // The name is a label only: ODBC matches parameters to '?' markers by their
                    // order in the collection, which here is row by row and column by column, the
                    // same order in which placeholders are written.
                    string paramName = $"P{j}_{i}";
                    System.Data.Odbc.OdbcType dbTypeOdbc = GetOdbcType(col.ColumnName, col.DataType, lstColumns);
                    var sqlParam = new OdbcParameter(paramName, dbTypeOdbc);


                    // Date values are turned into text before binding so the driver parses a
                    // literal. A DateTime keeps milliseconds by truncation and loses its Kind, so
                    // a time of 14:05:09.1234567 is sent with 14:05:09.123.
                    if (row[j] == DBNull.Value)
                    {
                        sqlParam.Value = DBNull.Value;
                    }
                    else if(row[j].GetType() == typeof(DateTime))
                    {
                        DateTime localTime = (DateTime)row[j];
                        sqlParam.Value = localTime.ToString("yyyy-MM-dd HH:mm:ss.fff"); ;                     

                    }
                    else if (row[j].GetType() == typeof(DateTimeOffset))
                    {
                        // Format as "yyyy-MM-dd HH:mm:ss.fff +HH:mm"
                        DateTimeOffset localTime = (DateTimeOffset)row[j];
                        // The text carries the value's own offset and is not converted to UTC,
                        // unlike the BigQuery branch of AddParam_TimestampTZ.
                        sqlParam.Value = localTime.ToString("yyyy-MM-dd HH:mm:ss.fff zzz"); ;                     
                    }
                    else
                    {
                        // Any other value is bound as it is, with the OdbcType chosen by
                        // GetOdbcType from the column's .NET type.
                        sqlParam.Value = row[j];
                    }

                    cmd.Parameters.Add(sqlParam);
                    columns.Append(col.ColumnName);

                    string holder = GetOdbcParameterHolder(col.ColumnName, col.DataType, lstColumns);
                    valuesRow.Append(holder);

                    currentParamCount++;
                }

                if (isFirstRow)
                {
                    sbValues.AppendLine($"INSERT INTO {MappingSetting.StagingTableNameFullName(DbType, DbProductName)} ( {columns.ToString()}) VALUES ");
                    isFirstRow = false;
                }

                sbValues.Append($"({valuesRow.ToString()})");

                // The flush test looks ahead one row: if another row of table.Columns.Count
                // parameters would exceed MAX_PARAMS, the statement ends here. Example with 3
                // columns and MAX_PARAMS 10: after row 0 the count is 3 (3+3=6, continue), after
                // row 1 it is 6 (9, continue), after row 2 it is 9 (12 > 10), so the command holds
                // 3 rows and 9 parameters.
                if ((currentParamCount + table.Columns.Count) > MAX_PARAMS || i == (table.Rows.Count - 1))
                {
                    sbValues.AppendLine(";");
                    cmd.Connection = con;
                    cmd.CommandText = sbValues.ToString();
                    cmd.UpdatedRowSource = UpdateRowSource.None;

                    lstCommands.Add(cmd);

                    // State is reset so the next row starts a fresh INSERT header and a new
                    // command with its own parameter collection.
                    sbValues = new StringBuilder();
                    currentParamCount = 0;
                    isFirstRow = true;
                    cmd = new OdbcCommand();
                    cmd.CommandTimeout = DefaultCommandTimeout;
                }
                else
                {
                    // Rows that do not end a command are joined with a comma and line break into
                    // the same VALUES list.
                    sbValues.AppendLine(",");
                }
            }
            Console.WriteLine("lstCommands.Count" + lstCommands.Count.ToString());

            // An empty table yields an empty array, so UpdateTable executes nothing. A table with
            // more columns than MAX_PARAMS gets one row per command, each above the limit.
            return lstCommands.ToArray();
        }

        /// <summary>
        /// Returns the placeholder for a parameter in the Odbc command.
        /// Since Odbc does not support named parameters, use '?' directly.
        /// </summary>
        private string GetOdbcParameterHolder(string ColumnName, Type dataType, List<TableColumnInfo> lstColumns)
        {
            return "?";
        }

        /// <summary>
        /// Maps .NET data types to OdbcType for parameterized queries.
        /// Supports extended types for BigQuery/Snowflake/others.
        /// </summary>
        private OdbcType GetOdbcType(string ColumnName, Type dataType, List<TableColumnInfo> lstColumns)
        {
            // Types are matched by exact equality in this order, so an unlisted type, including
            // any enum, falls through to the ArgumentException at the end.
            if (dataType == typeof(int)) return OdbcType.Int;
            if (dataType == typeof(string)) return OdbcType.NVarChar;

            // If source DataTable is typed as DateTime, we choose the SQL type by the destination column type.
            if (dataType == typeof(System.DateTime))
            {
                // The destination column is found by case-sensitive exact name, and its type is
                // then trimmed and compared ignoring case. With no match, or an unhandled type,
                // the result is OdbcType.DateTime; for example, a Snowflake column typed
                // TIMESTAMP_LTZ gets DateTime while TIMESTAMP_NTZ gets NVarChar.
                var col = lstColumns.Find(x => x.ColumnName == ColumnName);
                if (col != null)
                {
                    string coltype = (col.ColumnType ?? string.Empty).Trim();

                    // BigQuery
                    if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.BigQuery)
                    {
                        if (string.Equals(coltype, "DATE", StringComparison.OrdinalIgnoreCase))
                            return OdbcType.Date;
                        if (string.Equals(coltype, "DATETIME", StringComparison.OrdinalIgnoreCase))
                            return OdbcType.DateTime;
                        // BigQuery "TIMESTAMP" is TZ-aware. Avoid implicit conversions by sending text and letting BQ parse.
                        if (string.Equals(coltype, "TIMESTAMP", StringComparison.OrdinalIgnoreCase))
                            return OdbcType.VarChar;
                    }

                    // Snowflake
                    if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.Snowflake)
                    {
                        // Snowflake TIMESTAMP_NTZ cannot be bound as ADO.NET DateTime by some ODBC stacks.
                        // Passing a textual timestamp avoids implicit raw-value conversion errors.
                        if (string.Equals(coltype, "TIMESTAMP_NTZ", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(coltype, "DATETIME", StringComparison.OrdinalIgnoreCase))
                            return OdbcType.NVarChar;
                    }
                }
                // Default for DateTime fallback
                return OdbcType.DateTime;
            }

            if (dataType == typeof(System.DateTimeOffset)) return OdbcType.NVarChar; // for BigQuery/Snowflake, send string

            if (dataType == typeof(decimal)) return OdbcType.Decimal;
            if (dataType == typeof(bool)) return OdbcType.Bit;
            // float is bound as Double, the same OdbcType that double receives below.
            if (dataType == typeof(float)) return OdbcType.Double;
            if (dataType == typeof(byte)) return OdbcType.TinyInt;
            if (dataType == typeof(short)) return OdbcType.SmallInt;
            if (dataType == typeof(long)) return OdbcType.BigInt;
            if (dataType == typeof(byte[])) return OdbcType.VarBinary;
            if (dataType == typeof(System.Guid)) return OdbcType.UniqueIdentifier;
            if (dataType == typeof(System.TimeSpan)) return OdbcType.Time;

            // Extended types
            if (dataType == typeof(double)) return OdbcType.Double;
            if (dataType == typeof(char)) return OdbcType.Char;
            if (dataType == typeof(char[])) return OdbcType.NVarChar;
            if (dataType == typeof(sbyte)) return OdbcType.TinyInt;
            if (dataType == typeof(ushort)) return OdbcType.SmallInt;
            if (dataType == typeof(uint)) return OdbcType.Int;
            if (dataType == typeof(ulong)) return OdbcType.BigInt;

            // Thrown inside CreateBulkInsertCommand, this ends it without returning any commands,
            // so none reach execution.
            throw new ArgumentException($"Unsupported data type: {dataType.FullName}");
        }



        #region GetTableInfo
        /// <summary>
        /// GetTableColumnList
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <param name="lstColumns"></param>
        public override void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            GetOdbcTableInfo(tableInfo, ref lstColumns);
        }
        /// <summary>
        /// GetTableList
        /// </summary>
        /// <param name="lstTables"></param>
        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            GetOdbcTableList(ref lstTables, includeViews, showAllSchemas);
        }
        #endregion

        #region ConnectionTest
        /// <summary>
        /// ConnectionTest
        /// </summary>
        public override void ConnectionTest()
        {
            ConnectionTestCommon();
        }

        #endregion

        public override string GetParameterPrefix()
        {
            // ODBC uses unnamed '?' markers, so this returns the whole marker rather than a prefix
            // to be followed by a name.
            return "?";
        }
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            // Only a time is produced here; scn is always 0, and for products other than BigQuery
            // and Snowflake currentDatetimeOffsetUtc keeps the caller's value.
            scn = 0;

            if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.BigQuery)
            {
                string sSql = "SELECT  CURRENT_TIMESTAMP() AS current_time_utc";
                DataSet ds = new DataSet();
                int iRetCount = 0;
                // The query goes through SelectData, so it joins the current transaction if one is
                // open, and exactly one row is required below.
                this.SelectData(sSql, ds, ref iRetCount);

                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count != 1)
                {
                    throw new Exception("Failed to retrieve the current time from the database.");
                }
                // SpecifyKind(Unspecified) is needed because the DateTimeOffset constructor throws
                // for a Local DateTime whose local offset is not zero; the wall-clock value read
                // is taken as UTC without conversion.
                DateTime currentDt = DateTime.SpecifyKind(Convert.ToDateTime(ds.Tables[0].Rows[0]["current_time_utc"]), DateTimeKind.Unspecified);
                currentDatetimeOffsetUtc = new DateTimeOffset(currentDt, TimeSpan.Zero);
            }
            else if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.Snowflake)
            {
                // As in the BigQuery branch, the wall-clock value returned is labelled UTC as it
                // stands, with no conversion.
                string sSql = "SELECT SYSDATE() AS current_time_utc";
                DataSet ds = new DataSet();
                int iRetCount = 0;
                this.SelectData(sSql, ds, ref iRetCount);

                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count != 1)
                {
                    throw new Exception("Failed to retrieve the current time from the database.");
                }
                DateTime currentDt = DateTime.SpecifyKind(Convert.ToDateTime(ds.Tables[0].Rows[0]["current_time_utc"]), DateTimeKind.Unspecified);
                currentDatetimeOffsetUtc = new DateTimeOffset(currentDt, TimeSpan.Zero);
            }
        }
        protected override void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            // The cast requires an OdbcCommand. Each branch adds one VarChar parameter, and a
            // product other than BigQuery or Snowflake adds none.
            var odbc = (System.Data.Odbc.OdbcCommand)cmd;

            if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.BigQuery)
            {
                // BigQuery TIMESTAMP passed as a UTC string (e.g. '2024-06-13 01:23:45.678123 UTC')
                // When accessed via Simba ODBC driver, TIMESTAMP values should be passed as STRING in that format.
                var utcStr = value.UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss.ffffff 'UTC'");
                // Converted to UTC first, so 10:00:00 at offset +09:00 is sent as 01:00:00.000000
                // UTC.
                odbc.Parameters.Add(new System.Data.Odbc.OdbcParameter(ParamToken(name), System.Data.Odbc.OdbcType.VarChar) { Value = utcStr });
            }
            else if (DbProductName == DataIntegratorCommon.Common.CommonEnums.DataSourceProductName.Snowflake)
            {
                // Snowflake TIMESTAMP_TZ exchanged as string with offset (ex: '2025-08-13 08:15:12.123456 +09:00')
                var val = value.ToString("yyyy-MM-dd HH:mm:ss.ffffff zzz");
                // Unlike the BigQuery branch, no UTC conversion happens, so 10:00:00 at offset
                // +09:00 stays 10:00:00.000000 +09:00.
                odbc.Parameters.Add(new System.Data.Odbc.OdbcParameter(ParamToken(name), System.Data.Odbc.OdbcType.VarChar) { Value = val });
            }
        }

        protected override void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            var odbcCmd = (System.Data.Odbc.OdbcCommand)cmd;
            // Precision is whole seconds: fractions are dropped and the DateTime Kind is ignored,
            // so 12:34:56.789 is sent with 12:34:56. This applies to every product, unlike
            // AddParam_TimestampTZ.
            odbcCmd.Parameters.Add(new System.Data.Odbc.OdbcParameter(ParamToken(name), System.Data.Odbc.OdbcType.VarChar) { Value = value.ToString("yyyy-MM-dd HH:mm:ss") });
        }
    }
}
