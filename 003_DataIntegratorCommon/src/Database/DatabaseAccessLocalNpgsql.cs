/*
 * Runs PostgreSQL queries and statements through Npgsql and fills DataSet and DataTable objects
 * with the results. Row reads go through FillTable, which matches reader columns to table columns
 * by name and converts each value with ConvertForDataColumn, so the schema set up before the read
 * decides the stored types. Methods that may open the shared connection close it again only if
 * they opened it. Commands join the inherited transaction tran when IsInTransaction is set, except
 * in SelectLimitedData and SelectMetaData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// PostgreSQLへの接続用クラス
    /// </summary>
    public class DatabaseAccessLocalNpgsql : DatabaseAccess
    {
        public DatabaseAccessLocalNpgsql(DbConnection dbConn)
            : base(dbConn)
        {
        }
        public DatabaseAccessLocalNpgsql(DbConnection dbConn, Common.CommonEnums.DatabaseType dbType)
            : base(dbConn, dbType)
        {
        }

        /// <summary>
        /// Loads the query's column schema first and then reads rows into it through FillTable, so
        /// values are converted to the column types instead of the reader's types. The connection
        /// is opened only if it was closed, and the finally block closes it only in that case.
        /// </summary>
        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {

            bool bIsNeedClose = false;

            if (conn.State != System.Data.ConnectionState.Open)
            {

                bIsNeedClose = true;
                OpenConnection();
            }

            try
            {
                Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sSelect, (Npgsql.NpgsqlConnection)conn);

                cmd.CommandTimeout = DefaultCommandTimeout;

                if (IsInTransaction == true)
                {
                    cmd.Transaction = (Npgsql.NpgsqlTransaction)tran;
                }

                Npgsql.NpgsqlDataAdapter ad = new Npgsql.NpgsqlDataAdapter(cmd);
                DataTable ctmp = new DataTable();

                // FillSchema gets the query's columns without any rows.
                ad.FillSchema(ctmp, SchemaType.Mapped);
                // Earlier tables are dropped so that Tables[0], which FillTable and the count use,
                // is this query's table.
                rsResult.Tables.Clear();
                rsResult.Tables.Add(ctmp);

                // The schema is changed only when a mapping lists target columns, and this happens
                // before any row is read, so FillTable converts values to the column types as they
                // stand after this step.
                if (this.ParentTableMapping != null && this.ParentTableMapping.ColumnsListTo != null && this.ParentTableMapping.ColumnsListTo.Count > 0)
                {
                    var dic = BuildToColumnTypeMap(this.ParentTableMapping.ColumnsListTo);
                    NormalizeTargetTableSchemaForTimeZone(ref rsResult, dic);

                }

                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    // iRecordCount receives the number of rows FillTable added; the reader is
                    // disposed before the connection may be closed.
                    iRecordCount = FillTable(rd, rsResult.Tables[0]);
                }

            }
            finally
            {
                if (bIsNeedClose)
                {
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Runs sSelect once for each row of the first input table, with every mapping bound from
        /// that row's SourceColumnName, and merges each result into rsResult through AppendDataSet.
        /// No connection is opened here; Fill opens and closes a closed connection itself. With no
        /// input table, no query runs, and iRecordCount changes only if rsResult already has a
        /// table.
        /// </summary>
        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<DataIntegratorCommon.Setting.BindParameterSetting> ParameterMappings)
        {
            Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sSelect, (Npgsql.NpgsqlConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;

            if (IsInTransaction == true)
            {
                cmd.Transaction = (Npgsql.NpgsqlTransaction)tran;
            }
            if (rsInput.Tables.Count > 0)
            {
                foreach (DataRow rw in rsInput.Tables[0].Rows)
                {
                    // Clearing for each row keeps values from the previous row off the next
                    // execution.
                    cmd.Parameters.Clear();

                    foreach (DataIntegratorCommon.Setting.BindParameterSetting p in ParameterMappings)
                    {
                        // If the input row has no column named by SourceColumnName, the indexer
                        // throws.
                        Npgsql.NpgsqlParameter param = new Npgsql.NpgsqlParameter()
                        {
                            ParameterName = p.ParameterName,
                            NpgsqlDbType = (NpgsqlTypes.NpgsqlDbType)Utils.DatabaseParameterUtils.GetDbType(p.ParameterType, DbType),
                            IsNullable = true,
                            Value = rw[p.SourceColumnName]
                        };
                        cmd.Parameters.Add(param);
                    }
                    DataSet rwds = new DataSet();
                    Npgsql.NpgsqlDataAdapter ad = new Npgsql.NpgsqlDataAdapter(cmd);
                    ad.Fill(rwds);

                    AppendDataSet(rwds, rsResult);
                }
            }

            if (rsResult.Tables.Count > 0)
            {
                // This is the total row count of the first table after all merges, not the count
                // from the last execution.
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }
        }
        /// <summary>
        /// Copies at most iRecordCount rows into the schema that FillSchema creates, by ordinal and
        /// without conversion. Read is tested before the count, so one extra row is consumed once
        /// the limit is reached. With a limit of 0, no row is stored.
        /// </summary>
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            bool bIsNeedClose = false;
            try
            {
                if (conn.State != System.Data.ConnectionState.Open)
                {

                    bIsNeedClose = true;
                    OpenConnection();
                }
                Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sSelect, (Npgsql.NpgsqlConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;
                Npgsql.NpgsqlDataAdapter ad = new Npgsql.NpgsqlDataAdapter(cmd);
                ad.FillSchema(dtResult, SchemaType.Mapped);

                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    int count = 0;
                    while (rd.Read() && count < iRecordCount)
                    {
                        DataRow row = dtResult.NewRow();
                        for (int i = 0; i < rd.FieldCount; i++)
                        {
                            row[i] = rd.GetValue(i);
                        }
                        dtResult.Rows.Add(row);
                        count++;
                    }
                }
            }
            finally
            {
                if (bIsNeedClose)
                {
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Returns the number of rows added. Reader columns that the table lacks are skipped, and
        /// table columns that the reader lacks keep their defaults. Nulls are stored as DBNull.
        /// </summary>
        protected override int FillTable(DbDataReader reader, DataTable table, int? maxRows = default)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            int count = 0;

            // EndLoadData runs in finally so that constraints and indexes are restored even if a
            // read or a conversion throws. It can itself throw if the loaded rows break a
            // constraint.
            table.BeginLoadData();
            try
            {
                while (reader.Read())
                {
                    // The limit is checked after Read succeeds. With maxRows 2, a third row is
                    // read, is not added, and 2 is returned.
                    if (maxRows.HasValue && count >= maxRows.Value)
                    {
                        break;
                    }

                    DataRow row = table.NewRow();
                    int fieldCount = reader.FieldCount;

                    for (int i = 0; i < fieldCount; i++)
                    {
                        string colName = reader.GetName(i);
                        if (!table.Columns.Contains(colName))
                        {
                            continue;
                        }

                        DataColumn column = table.Columns[colName];

                        if (reader.IsDBNull(i))
                        {
                            row[column] = DBNull.Value;
                        }
                        else
                        {
                            object value = reader.GetValue(i);
                            Type targetType = column.DataType;

                            // ★ここが肝：列の型に合わせて変換
                            row[column] = ConvertForDataColumn(value, targetType);
                        }
                    }

                    table.Rows.Add(row);
                    count++;
                }

                return count;
            }
            finally
            {
                table.EndLoadData();
            }
        }


        /// <summary>
        /// Converts one value to the column type. For DateTimeOffset columns, a DateTime keeps its
        /// offset, with Unspecified treated as UTC, so 09:00 Unspecified becomes 09:00 +00:00,
        /// while a Local value takes the machine's offset. If ChangeType throws, the raw value is
        /// returned and the DataColumn's own conversion applies.
        /// </summary>
        protected virtual object ConvertForDataColumn(object value, Type targetType)
        {
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }

            // ★PostgreSQL の timestamptz で来ているときだけ
            if (targetType == typeof(DateTimeOffset))
            {
                // Npgsql はたいてい DateTime(Kind=Utc) / 変換済み値で来る
                if (value is DateTime dtVal)
                {
                    // Kind=Unspecified ならUTC扱いに潰す（ズレを防ぐ）
                    var utcDt = dtVal.Kind == DateTimeKind.Unspecified
                        ? DateTime.SpecifyKind(dtVal, DateTimeKind.Utc)
                        : dtVal;

                    return new DateTimeOffset(utcDt);
                }

                if (value is string s && DateTimeOffset.TryParse(s, out var dto))
                {
                    return dto;
                }
            }

            // その他は普通に変換
            try
            {
                // 既に targetType と同じならそのまま
                if (value.GetType() == targetType) return value;

                // A value that is not IConvertible throws here and ends in the catch.
                return Convert.ChangeType(value, targetType);
            }
            catch
            {
                // 変換できないなら、最後はそのままでも詰めておく
                return value;
            }
        }

        /// <summary>
        /// Loads only the column schema of sSelect into dtResult. Bind variables that
        /// ExtractParameters finds are added with DBNull values, so no real input is needed to read
        /// the metadata.
        /// </summary>
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<DataIntegratorCommon.Setting.BindParameterSetting> ParameterMappings)
        {
            Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sSelect, (Npgsql.NpgsqlConnection)conn);
            cmd.CommandTimeout = DefaultCommandTimeout;
            if (Utils.DatabaseParameterUtils.HasBindVariables(sSelect, DbType) && ParameterMappings?.Count > 0)
            {
                var listTableParam = Utils.DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, DbType);
                AddParametersWithDummyValue(cmd, listTableParam);
            }

            Npgsql.NpgsqlDataAdapter ad = new Npgsql.NpgsqlDataAdapter(cmd);
            ad.FillSchema(dtResult, System.Data.SchemaType.Mapped);

        }
        /// <summary>
        /// A null list adds nothing. Each parameter gets its type from GetDbType and the value
        /// DBNull.
        /// </summary>
        private void AddParametersWithDummyValue(Npgsql.NpgsqlCommand cmd, List<DataIntegratorCommon.Setting.BindParameterSetting> parameters)
        {
            if (parameters == null) { return; }
            foreach (var p in parameters)
            {
                Npgsql.NpgsqlParameter param = new Npgsql.NpgsqlParameter()
                {
                    ParameterName = p.ParameterName,
                    NpgsqlDbType = (NpgsqlTypes.NpgsqlDbType)Utils.DatabaseParameterUtils.GetDbType(p.ParameterType, DbType),
                    IsNullable = true,
                    Value = DBNull.Value
                };
                cmd.Parameters.Add(param);
            }
        }

        /// <summary>
        /// Puts ExecuteNonQuery's result in iRecordCount. When isNeedOpenConn is true, the method
        /// always opens the connection and always closes it. Otherwise it opens only a closed
        /// connection and closes only what it opened, so a connection that a caller holds open
        /// stays open.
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
                Npgsql.NpgsqlCommand cmd = new Npgsql.NpgsqlCommand(sSql, (Npgsql.NpgsqlConnection)conn);
                cmd.CommandTimeout = DefaultCommandTimeout;

                if (IsInTransaction == true)
                {
                    cmd.Transaction = (Npgsql.NpgsqlTransaction)tran;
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
            // In parallel mode, a new connection is created from ConnectionString and disposed in
            // finally. The shared transaction cannot span that connection, so it is attached only
            // in the non-parallel case.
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
            Npgsql.NpgsqlConnection dbConn;
            if (bIsParallel == true)
            {
                dbConn = new Npgsql.NpgsqlConnection(ConnectionString);
                dbConn.Open();
            }
            else
            {
                dbConn = (Npgsql.NpgsqlConnection)conn;
            }
            try
            {
                Npgsql.NpgsqlDataAdapter ad = new Npgsql.NpgsqlDataAdapter();
                DataSet rs = new DataSet();
                ad.SelectCommand = new Npgsql.NpgsqlCommand(sSelect, dbConn);
                ad.SelectCommand.CommandTimeout = DefaultCommandTimeout;
                if (isInTransaction == true)
                {
                    ad.SelectCommand.Transaction = (Npgsql.NpgsqlTransaction)this.tran;
                }
                // Source keeps the select's base-table column names for the command builder. The
                // table has no rows until CopyUpdateDataSetData fills it from dtUpdate according
                // to the mapping.
                ad.FillSchema(rs, System.Data.SchemaType.Source);
                CopyUpdateDataSetData(dtUpdate, rs, MappingSetting);

                // Only InsertCommand is assigned, so ad.Update can write only rows in the Added
                // state.
                Npgsql.NpgsqlCommandBuilder cb = new Npgsql.NpgsqlCommandBuilder(ad);
                ad.InsertCommand = cb.GetInsertCommand();
                ad.InsertCommand.CommandTimeout = DefaultCommandTimeout;
                if (isInTransaction == true)
                {
                    ad.InsertCommand.Transaction = (Npgsql.NpgsqlTransaction)this.tran;
                }

                ad.Update(rs.Tables[0]);
                // Clearing the table frees the copied rows before the method returns.
                rs.Tables[0].Clear();
                rs = null;
            }
            finally
            {
                if (bIsParallel == true)
                {
                    dbConn.Close();
                    dbConn.Dispose();
                }
            }



        }
        /// <summary>
        /// Copies rows by column position and converts each non-null value to the target column
        /// type. dtUpdate must not have more columns than the target. A failure is rethrown with a
        /// 1-based row number and the target column name: the third row failing in column AMOUNT
        /// gives 行3 列 AMOUNT エラー followed by the original message.
        /// </summary>
        protected void CopyUpdateDataSetData1(DataTable dtUpdate, ref DataSet rs)
        {

            int iRecoredCount = 0;
            foreach (DataRow row in dtUpdate.Rows)
            {
                DataRow newRow = rs.Tables[0].NewRow();
                iRecoredCount++;
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    if (row[i] == DBNull.Value)
                    {
                        newRow[i] = DBNull.Value;
                    }
                    else
                    {
                        try
                        {
                            newRow[i] = System.Convert.ChangeType(row[i], rs.Tables[0].Columns[i].DataType);
                        }
                        catch (Exception ex)
                        {
                            throw new System.Exception(string.Format("行{0} 列 {1} エラー: {2}", iRecoredCount, rs.Tables[0].Columns[i].ColumnName, ex.Message));
                        }
                    }
                }
                rs.Tables[0].Rows.Add(newRow);
            }
        }

        /// <summary>
        /// scn is always 0. The query returns UTC wall time as a timestamp without time zone. Any
        /// result other than exactly one row throws. Forcing Kind to Unspecified lets the
        /// zero-offset DateTimeOffset constructor accept the value, which that constructor would
        /// reject for a Local DateTime.
        /// </summary>
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            scn = 0;
            string sSql = @"SELECT   (clock_timestamp() AT TIME ZONE 'UTC') AS current_time_utc ;";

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
        /// <summary>
        /// Setting TimestampTZ explicitly sends the value as timestamptz instead of letting Npgsql
        /// infer the type.
        /// </summary>
        protected override void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            ((Npgsql.NpgsqlCommand)cmd).Parameters.Add(
                new Npgsql.NpgsqlParameter(name, NpgsqlTypes.NpgsqlDbType.TimestampTZ) { Value = value });
        }

        /// <summary>
        /// Sends the value as a timestamp without time zone.
        /// </summary>
        protected override void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            ((Npgsql.NpgsqlCommand)cmd).Parameters.Add(
                new Npgsql.NpgsqlParameter(name, NpgsqlTypes.NpgsqlDbType.Timestamp) { Value = value });
        }

        /// <summary>
        /// Uses the base class's PostgreSQL catalog routine.
        /// </summary>
        public override void GetTableColumnList(TableInfo tableInfo, ref List<DataIntegratorStudio.Common.TableColumnInfo> lstColumns)
        {
            GetNpgsqlColumnsList(tableInfo, ref lstColumns);
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            GetNpgsqlTableList(ref lstTables, includeViews, showAllSchemas);
        }

        /// <summary>
        /// Uses the base class's common connection test.
        /// </summary>
        public override void ConnectionTest()
        {
            ConnectionTestCommon();
        }
    }
}
