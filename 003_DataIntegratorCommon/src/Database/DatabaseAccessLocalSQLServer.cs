/*
 * Runs SQL Server queries and statements through System.Data.SqlClient. Most reads let
 * SqlDataAdapter.Fill build the tables, and Fill opens and closes a closed connection by itself;
 * SelectLimitedData and ExecuteQuery manage the connection explicitly. UpdateTable reads the
 * target schema and copies dtUpdate into it. For Synapse it then sends multi-row INSERT batches
 * from CreateBulkInsertCommand. Otherwise it sends a per-row INSERT from SqlCommandBuilder, or
 * from CreateInsertCommand when the builder fails. GetSqlDbType supplies the parameter types for
 * both hand-built inserts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

namespace DataIntegratorCommon.Database
{
    public class DatabaseAccessLocalSQLServer : DatabaseAccess
    {
        public DatabaseAccessLocalSQLServer(DbConnection dbConn)
            : base(dbConn)
        {
        }
        public DatabaseAccessLocalSQLServer(DbConnection dbConn, Common.CommonEnums.DatabaseType dbType)
            : base(dbConn, dbType)
        {

        }


        /// <summary>
        /// Fill adds to rsResult without clearing it, so existing tables and rows remain.
        /// iRecordCount is the row count of the first table and is left unchanged when there is no
        /// table.
        /// </summary>
        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSelect, (System.Data.SqlClient.SqlConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;

                if (IsInTransaction == true)
                {
                    cmd.Transaction = (System.Data.SqlClient.SqlTransaction)tran;
                }
                System.Data.SqlClient.SqlDataAdapter ad = new System.Data.SqlClient.SqlDataAdapter(cmd);
                ad.Fill(rsResult);
                if (rsResult.Tables.Count > 0)
                {
                    iRecordCount = rsResult.Tables[0].Rows.Count;
                }
            }
        }
        /// <summary>
        /// Runs sSelect once for each row of the first input table and merges each result into
        /// rsResult. Only mappings whose BindTarget is SQL and that name a source column become
        /// parameters, each taking its value from that column of the current row. Clearing for each
        /// row keeps the previous row's values out.
        /// </summary>
        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput
            , List<DataIntegratorCommon.Setting.BindParameterSetting> ParameterMappings)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSelect, (System.Data.SqlClient.SqlConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;

            if (IsInTransaction == true)
            {
                cmd.Transaction = (System.Data.SqlClient.SqlTransaction)tran;
            }

            if (rsInput.Tables.Count > 0)
            {
                foreach (DataRow rw in rsInput.Tables[0].Rows)
                {

                    cmd.Parameters.Clear();

                    foreach (DataIntegratorCommon.Setting.BindParameterSetting p in ParameterMappings)
                    {
                        if (p.BindTarget == (int)DataIntegratorCommon.Common.CommonEnums.BindTargetType.SQL)
                        {
                            if (string.IsNullOrEmpty(p.SourceColumnName) == false)
                            {
                                SqlParameter param = new SqlParameter()
                                {
                                    ParameterName = p.ParameterName,
                                    SqlDbType = (SqlDbType)Utils.DatabaseParameterUtils.GetDbType(p.ParameterType, DbType),
                                    IsNullable = true,
                                    Value = rw[p.SourceColumnName]
                                };
                                cmd.Parameters.Add(param);
                            }
                        }
                    }

                    DataSet rwds = new DataSet();
                    System.Data.SqlClient.SqlDataAdapter ad = new System.Data.SqlClient.SqlDataAdapter(cmd);
                    ad.Fill(rwds);

                    AppendDataSet(rwds, rsResult);

                }
            }
            // This is the total across all merged executions. With no input rows it is whatever
            // rsResult already held.
            if (rsResult.Tables.Count > 0)
            {
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }
        }

        /// <summary>
        /// Copies at most iRecordCount rows, storing values by ordinal. An existing schema is used
        /// as it is. An empty one is built from the reader's names and field types, with string
        /// used when a type cannot be read. Read runs before the limit test, so one extra row is
        /// consumed once the limit is reached.
        /// </summary>
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            bool needClose = false;

            try
            {
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    OpenConnection();
                    needClose = true;
                }
                using (var cmd = new System.Data.SqlClient.SqlCommand(sSelect, (System.Data.SqlClient.SqlConnection)conn))
                {
                    cmd.CommandTimeout = DefaultCommandTimeout;
                    if (IsInTransaction == true)
                    {
                        cmd.Transaction = (System.Data.SqlClient.SqlTransaction)tran;
                    }

                    using (var rd = cmd.ExecuteReader())
                    {
                        if (dtResult.Columns.Count == 0)
                        {
                            for (int i = 0; i < rd.FieldCount; i++)
                            {
                                Type t = typeof(string);
                                try
                                {
                                    t = rd.GetFieldType(i) ?? typeof(string);
                                }
                                catch
                                {
                                    t = typeof(string);
                                }
                                dtResult.Columns.Add(rd.GetName(i), t);
                            }
                        }

                        int count = 0;
                        while (rd.Read() && count < iRecordCount)
                        {
                            DataRow row = dtResult.NewRow();
                            for (int i = 0; i < rd.FieldCount; i++)
                            {
                                object val = rd.IsDBNull(i) ? DBNull.Value : rd.GetValue(i);
                                row[i] = val;
                            }
                            dtResult.Rows.Add(row);
                            count++;
                        }
                    }
                }
            }
            finally
            {
                if (needClose)
                {
                    CloseConnection();
                }
            }
        }


        /// <summary>
        /// Bind variables get DBNull values. When FillSchema throws, the fallback runs the query
        /// for real with Fill so that the columns come from the actual result, then drops the rows
        /// and leaves only the column set.
        /// </summary>
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<DataIntegratorCommon.Setting.BindParameterSetting> ParameterMappings)
        {
            SqlCommand cmd = new SqlCommand(sSelect, (SqlConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            SqlDataAdapter ad = new SqlDataAdapter(cmd);

            if (Utils.DatabaseParameterUtils.HasBindVariables(sSelect, DbType) && ParameterMappings?.Count > 0)
            {
                var listTableParam = Utils.DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, DbType);
                AddParametersWithDummyValue(cmd, listTableParam);
            }

            try
            {
                ad.FillSchema(dtResult, System.Data.SchemaType.Mapped);
            }
            catch
            {
                dtResult.Clear();
                dtResult.Columns.Clear();

                ad.Fill(dtResult);
                dtResult.Rows.Clear();
            }

        }
        /// <summary>
        /// Uses the same filter as SelectDataWithBind: only SQL-targeted mappings that have a
        /// source column are added, each valued DBNull.
        /// </summary>
        private void AddParametersWithDummyValue(SqlCommand cmd, List<DataIntegratorCommon.Setting.BindParameterSetting> parameters)
        {
            if (parameters == null) { return; }
            foreach (var p in parameters)
            {
                if (p.BindTarget == (int)DataIntegratorCommon.Common.CommonEnums.BindTargetType.SQL)
                {
                    if (string.IsNullOrEmpty(p.SourceColumnName) == false)
                    {
                        cmd.Parameters.Add(new SqlParameter
                        {
                            ParameterName = p.ParameterName,
                            SqlDbType = (SqlDbType)Utils.DatabaseParameterUtils.GetDbType(p.ParameterType, DbType),
                            IsNullable = true,
                            Value = DBNull.Value
                        });
                    }
                }
            }
        }

        /// <summary>
        /// When isNeedOpenConn is true, the method opens the connection and closes it afterwards.
        /// Otherwise it opens only a closed connection and closes only what it opened. iRecordCount
        /// receives ExecuteNonQuery's result.
        /// </summary>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {

            bool needClose = false;
            try
            {
                if (isNeedOpenConn)
                {
                    OpenConnection();
                }
                else
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        OpenConnection();
                        needClose = true;
                    }
                }
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSql, (System.Data.SqlClient.SqlConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;

                if (IsInTransaction == true)
                {
                    cmd.Transaction = (System.Data.SqlClient.SqlTransaction)tran;
                }
                iRecordCount = cmd.ExecuteNonQuery();

            }
            finally
            {
                if (isNeedOpenConn || needClose)
                {
                    CloseConnection();
                }
            }
            return;


        }
        /// <summary>
        /// テーブルにデータを更新する。
        /// </summary>
        /// <param name="sSelect">Select文（データ取得用）</param>
        /// <param name="dtUpdate">SrcからDestにコピーする情報が入ったDataTable</param>
        /// <param name="UpdateBatchSize">バッチサイズ（大量データの場合は、バッチサイズを大きくする）</param>
        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, DataIntegratorCommon.Setting.TableMappingSetting MappingSetting)
        {
            // Parallel mode uses its own connection from ConnectionString, without the shared
            // transaction. The finally block closes that connection and swallows errors from Close
            // or Dispose, so they do not replace an exception raised by the insert.
            bool bIsParallel = false;
            if (IsParallelUpdateTable == true)
            {

                bIsParallel = true;
            }
            bool isInTransaction = false;
            if (this.IsInTransaction == true && bIsParallel == false)
            {
                isInTransaction = true;
            }
            System.Data.SqlClient.SqlConnection dbConn;
            if (bIsParallel == true)
            {
                dbConn = new System.Data.SqlClient.SqlConnection(ConnectionString);
                dbConn.Open();
            }
            else
            {
                dbConn = (System.Data.SqlClient.SqlConnection)conn;
            }
            try
            {
                using (System.Data.SqlClient.SqlDataAdapter ad = new SqlDataAdapter())
                {

                    // The batch size affects only the ad.Update path; the Synapse path executes
                    // its own commands.
                    ad.UpdateBatchSize = UpdateBatchSize;
                    System.Data.DataSet rs = new DataSet();
                    ad.SelectCommand = new System.Data.SqlClient.SqlCommand(sSelect, dbConn);
                    ad.SelectCommand.CommandTimeout = DefaultCommandTimeout;
                    if (isInTransaction == true)
                    {
                        ad.SelectCommand.Transaction = (System.Data.SqlClient.SqlTransaction)this.tran;
                    }
                    // Source keeps the select's column names, which both the builder and the
                    // hand-built INSERT depend on.
                    ad.FillSchema(rs, System.Data.SchemaType.Source);

                    CopyUpdateDataSetData(dtUpdate, rs, MappingSetting);

                    if (DbProductName == Common.CommonEnums.DataSourceProductName.Synapse)
                    {
                        // Each batch is executed in order. All batches use the transaction when it
                        // applies.
                        System.Data.SqlClient.SqlCommand[] cmds = CreateBulkInsertCommand(rs.Tables[0], MappingSetting, dbConn);
                        foreach (System.Data.SqlClient.SqlCommand cmd in cmds)
                        {
                            if (isInTransaction == true)
                            {
                                cmd.Transaction = (System.Data.SqlClient.SqlTransaction)this.tran;
                            }
                            cmd.CommandTimeout = DefaultCommandTimeout;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        System.Data.SqlClient.SqlCommandBuilder cb = new System.Data.SqlClient.SqlCommandBuilder(ad);

                        System.Data.SqlClient.SqlCommand cmd = null;
                        // If the builder cannot derive an INSERT from the select, the exception is
                        // dropped and cmd stays null. CreateInsertCommand then builds an INSERT
                        // aimed at the mapping's staging table.
                        try
                        {
                            cmd = cb.GetInsertCommand();

                        }
                        catch (Exception)
                        {
                        }
                        if (cmd == null)
                        {
                            cmd = CreateInsertCommand(rs.Tables[0], MappingSetting, dbConn);
                        }

                        if (isInTransaction == true)
                        {
                            cmd.Transaction = (System.Data.SqlClient.SqlTransaction)this.tran;
                        }
                        ad.InsertCommand = cmd;
                        ad.InsertCommand.CommandTimeout = DefaultCommandTimeout;

                        // Update runs InsertCommand for each Added row, grouped by
                        // UpdateBatchSize.
                        ad.Update(rs.Tables[0]);
                    }




                    rs.Tables[0].Clear();
                    rs = null;


                }
            }
            finally
            {
                try
                {
                    if (bIsParallel == true)
                    {
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
                catch (Exception)
                {

                }
            }



        }
        public SqlCommand[] CreateBulkInsertCommand(DataTable table, DataIntegratorCommon.Setting.TableMappingSetting MappingSetting, System.Data.SqlClient.SqlConnection con)
        {
            List<System.Data.SqlClient.SqlCommand> lstCommands = new List<System.Data.SqlClient.SqlCommand>();

            int MaxParameterCount = Utils.DataIntegratorUtils.GetMaxParameterCount(DbType, DbProductName);
            int ParameterCount = 0;

            StringBuilder sb = new StringBuilder();


            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.CommandTimeout = DefaultCommandTimeout;

            for (int ri = 0; ri < table.Rows.Count; ri++)
            {
                DataRow row = table.Rows[ri];
                StringBuilder sbFields = new StringBuilder();
                StringBuilder sbStatement = new StringBuilder();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    DataColumn column = table.Columns[i];
                    if (i > 0)
                    {
                        sbFields.Append(", ");
                        sbStatement.Append(", ");
                    }
                    else
                    {
                        sbFields.Append(" ");
                        sbStatement.Append(" ");
                    }
                    string csPName = "@P" + i.ToString() + "_" + ri.ToString();
                    SqlDbType dbType = GetSqlDbType(column.DataType);
                    SqlParameter p1 = new SqlParameter(csPName, dbType);
                    // Values, DBNull included, are bound as they are, and the type comes from the
                    // column's CLR type.
                    p1.Value = row[i];
                    cmd.Parameters.Add(p1);
                    sbFields.Append(column.ColumnName);
                    sbStatement.AppendLine(csPName);

                    ParameterCount++;
                }

                sb.AppendLine("INSERT INTO " + MappingSetting.StagingTableNameFullName(DbType, DbProductName) + " ( " + sbFields.ToString() + ") VALUES ");

                sb.AppendLine("(" + sbStatement.ToString() + ");");

                // The last row always closes a command. A single row with more columns than the
                // maximum still becomes a command of its own.
                if (ParameterCount + table.Columns.Count > MaxParameterCount || ri == (table.Rows.Count - 1))
                {
                    cmd.Connection = con;
                    cmd.CommandText = sb.ToString();
                    cmd.UpdatedRowSource = System.Data.UpdateRowSource.None;

                    lstCommands.Add(cmd);
                    sb = new StringBuilder();
                    ParameterCount = 0;
                    // A fresh command is needed because the parameters already added belong to the
                    // emitted one.
                    cmd = new System.Data.SqlClient.SqlCommand();
                    cmd.CommandTimeout = DefaultCommandTimeout;
                }

            }
            Console.WriteLine("lstCommands.Count" + lstCommands.Count.ToString());
            return lstCommands.ToArray();
        }
        private SqlCommand CreateInsertCommand(DataTable table, DataIntegratorCommon.Setting.TableMappingSetting MappingSetting, System.Data.SqlClient.SqlConnection con)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.CommandTimeout = DefaultCommandTimeout;

            StringBuilder stringBuilder1 = new StringBuilder();
            StringBuilder stringBuilder2 = new StringBuilder();
            int index = 1;

            foreach (DataColumn col in table.Columns)
            {
                if (index > 1)
                {
                    stringBuilder1.Append(" , ");
                    stringBuilder2.Append(" , ");
                }
                else
                {
                    stringBuilder1.Append(" ");
                    stringBuilder2.Append(" ");
                }
                string param = "@P" + index.ToString();
                stringBuilder1.AppendLine(Utils.DataIntegratorUtils.QuoteSchemaTableColumnName(col.ColumnName, Common.CommonEnums.DatabaseType.SQLServer));
                stringBuilder2.AppendLine(param);

                SqlDbType dbType = GetSqlDbType(col.DataType);
                cmd.Parameters.Add(new SqlParameter(param, dbType) { SourceColumn = col.ColumnName });
                ++index;

            }

            cmd.Connection = con;
            cmd.CommandText = "INSERT INTO " + MappingSetting.StagingTableNameFullName(DbType, DbProductName) + " ( " + stringBuilder1.ToString() + ") " +
                "VALUES (" + stringBuilder2.ToString() + " )";
            // None stops the adapter from reading command results back into the row.
            cmd.UpdatedRowSource = System.Data.UpdateRowSource.None;

            return cmd;
        }
        /// <summary>
        /// Matches the exact CLR type. float and double both map to Float, char arrays map like
        /// strings, and object maps to Variant. Any other type, such as uint or sbyte, throws
        /// ArgumentException and stops the insert from being built.
        /// </summary>
        private System.Data.SqlDbType GetSqlDbType(Type dataType)
        {
            if (dataType == typeof(int))
                return System.Data.SqlDbType.Int;
            if (dataType == typeof(string))
                return System.Data.SqlDbType.NVarChar;
            if (dataType == typeof(DateTime))
                return System.Data.SqlDbType.DateTime2;
            if (dataType == typeof(decimal))
                return System.Data.SqlDbType.Decimal;
            if (dataType == typeof(bool))
                return System.Data.SqlDbType.Bit;
            if (dataType == typeof(float))
                return System.Data.SqlDbType.Float;
            if (dataType == typeof(double))
                return System.Data.SqlDbType.Float;
            if (dataType == typeof(byte))
                return System.Data.SqlDbType.TinyInt;
            if (dataType == typeof(short))
                return System.Data.SqlDbType.SmallInt;
            if (dataType == typeof(long))
                return System.Data.SqlDbType.BigInt;
            if (dataType == typeof(byte[]))
                return System.Data.SqlDbType.VarBinary;
            if (dataType == typeof(Guid))
                return System.Data.SqlDbType.UniqueIdentifier;
            if (dataType == typeof(TimeSpan))
                return System.Data.SqlDbType.Time;
            if (dataType == typeof(char))
                return System.Data.SqlDbType.NChar;
            if (dataType == typeof(char[]))
                return System.Data.SqlDbType.NVarChar;
            if (dataType == typeof(DateTimeOffset))
                return System.Data.SqlDbType.DateTimeOffset;
            if (dataType == typeof(object))
                return System.Data.SqlDbType.Variant;

            throw new ArgumentException("Unsupported data type");
        }

        /// <summary>
        /// scn is always 0. The UTC clock is read as datetime2(7) through SelectData, and any
        /// result other than exactly one row throws. Forcing Kind to Unspecified lets the
        /// zero-offset DateTimeOffset constructor accept the value, whatever Kind it arrived with.
        /// </summary>
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            scn = 0;
            // SQL Server では日時は DateTimeOffset を使用
            string sSql = @"SELECT   CAST(SYSUTCDATETIME() AS datetime2(7)) AS current_time_utc  ;";

            DataSet rs = new DataSet();
            int iRecordCount = 0;
            SelectData(sSql, rs, ref iRecordCount);

            if (rs.Tables.Count == 0 || rs.Tables[0].Rows.Count != 1)
            {
                throw new Exception("Failed to retrieve the current time from the database.");
            }
            DateTime dt = Convert.ToDateTime(rs.Tables[0].Rows[0]["current_time_utc"]);
            dt = DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);

            currentDatetimeOffsetUtc = new DateTimeOffset(dt, TimeSpan.Zero);
        }

        protected override void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            // The name passes through ParamToken, and the DateTimeOffset type keeps the value's
            // offset.
            var p = new SqlParameter(ParamToken(name), System.Data.SqlDbType.DateTimeOffset) { Value = value };
            ((SqlCommand)cmd).Parameters.Add(p);
        }

        protected override void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            // DateTime2 keeps the full fractional seconds, which the older datetime type would
            // round.
            var p = new SqlParameter(ParamToken(name), System.Data.SqlDbType.DateTime2) { Value = value };
            ((SqlCommand)cmd).Parameters.Add(p);
        }

        public override void GetTableColumnList(TableInfo tableInfo, ref List<DataIntegratorStudio.Common.TableColumnInfo> lstColumns)
        {
            // Uses the base class's SQL Server catalog routine.
            GetSqlServerColumnsList(tableInfo, ref lstColumns);
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            GetSqlServerTableList(ref lstTables, includeViews, showAllSchemas);
        }

        public override void ConnectionTest()
        {
            // Uses the base class's SQL Server connection test rather than the common one.
            ConnectionTestSqlServer();
        }
    }
}
