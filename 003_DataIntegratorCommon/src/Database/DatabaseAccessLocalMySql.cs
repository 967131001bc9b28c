/*
 * Runs MySQL queries through MySqlCommand on the shared connection with the default timeout,
 * joining the current transaction while one is active. Bound selects execute once per input row
 * and append every result into the caller's DataSet. Limited selects open the connection only if
 * it was closed and copy at most a given number of rows by reader. Metadata reads use FillSchema,
 * with DBNull placeholder parameters when the statement has bind variables. Table updates fill the
 * target schema, copy mapped rows into it and write them through a builder-generated insert
 * command, on a private connection when parallel updates are enabled. Timestamp parameters are
 * bound as DATETIME.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using log4net;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


namespace DataIntegratorCommon.Database
{
    public class DatabaseAccessLocalMySql : DatabaseAccess
    {
        public DatabaseAccessLocalMySql(DbConnection dbConn) : base(dbConn) { }
        public DatabaseAccessLocalMySql(DbConnection dbConn, CommonEnums.DatabaseType dbType) : base(dbConn, dbType) { }

        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            MySqlCommand cmd = new MySqlCommand(sSelect, (MySqlConnection)conn)
            {
                CommandTimeout = DefaultCommandTimeout
            };
            // The command is tied to tran only while a transaction is active; otherwise it runs on
            // the connection alone.
            if (IsInTransaction)
                cmd.Transaction = (MySqlTransaction)tran;
            MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
            // DbDataAdapter.Fill opens a closed connection for the call and closes it again
            // afterwards.
            adapter.Fill(rsResult);

            // Only the first result table is counted, so rows from any further result sets are not
            // included in iRecordCount.
            if (rsResult.Tables.Count > 0)
                iRecordCount = rsResult.Tables[0].Rows.Count;
        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
            MySqlCommand cmd = new MySqlCommand(sSelect, (MySqlConnection)conn)
            {
                CommandTimeout = DefaultCommandTimeout
            };
            if (IsInTransaction)
                cmd.Transaction = (MySqlTransaction)tran;
            // One execution per input row. For example, three rows in rsInput.Tables[0] give three
            // round trips whose results are merged into rsResult. An input DataSet with no tables
            // runs nothing.
            if (rsInput.Tables.Count > 0)
            {
                foreach (DataRow row in rsInput.Tables[0].Rows)
                {
                    // The same command is reused for every row, so the previous row's parameters
                    // must be removed before the next set is added.
                    cmd.Parameters.Clear();
                    foreach (BindParameterSetting mapping in ParameterMappings)
                    {
                        MySqlParameter param = new MySqlParameter
                        {
                            ParameterName = mapping.ParameterName,
                            MySqlDbType = (MySqlDbType)DatabaseParameterUtils.GetDbType(mapping.ParameterType, DbType),
                            IsNullable = true,
                            Value = row[mapping.SourceColumnName]
                        };
                        cmd.Parameters.Add(param);
                    }

                    DataSet rsBindResult = new DataSet();
                    MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                    adapter.Fill(rsBindResult);

                    // #A. Important : Merge result
                    DatabaseAccess.AppendDataSet(rsBindResult, rsResult);
                }
            }
            if (rsResult.Tables.Count > 0)
                iRecordCount = rsResult.Tables[0].Rows.Count;
        }

        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            // Records whether this method opened the connection, so the finally block closes only
            // a connection it opened itself.
            bool wasClosed = false;
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    OpenConnection();
                    wasClosed = true;
                }
                MySqlCommand cmd = new MySqlCommand(sSelect, (MySqlConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout
                };

                MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
                // FillSchema builds dtResult's columns first. Reader values are then copied by
                // ordinal, so the table's column order must match the query's.
                adapter.FillSchema(dtResult, SchemaType.Mapped);

                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    // Read() is evaluated before the limit check. With iRecordCount = 2, rows 1
                    // and 2 are added, a third Read() consumes row 3 and the count check then
                    // stops the loop; a limit of 0 or less adds nothing.
                    for (int resultCnt = 0; rdr.Read() && resultCnt < iRecordCount; resultCnt++)
                    {
                        DataRow nRow = dtResult.NewRow();
                        for (int i = 0; i < rdr.FieldCount; i++)
                        {
                            nRow[i] = rdr.GetValue(i);
                        }
                        dtResult.Rows.Add(nRow);
                    }
                }
            }
            finally
            {
                if (wasClosed)
                {
                    CloseConnection();
                }
            }
        }

        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            MySqlCommand cmd = new MySqlCommand(sSelect, (MySqlConnection)conn)
            {
                CommandTimeout = DefaultCommandTimeout
            };

            // Parameters are added only when the SQL contains bind variables and mappings exist.
            // Their DBNull values let the schema be read without real input.
            if (DatabaseParameterUtils.HasBindVariables(sSelect, DbType) && ParameterMappings?.Count > 0)
            {
                var parameters = DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, DbType);
                AddParametersWithDummyValue(cmd, parameters);
            }

            MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);

            // SchemaType.Source keeps the column names the query returns, ignoring any table
            // mappings.
            adapter.FillSchema(dtResult, SchemaType.Source);
        }




        private void AddParametersWithDummyValue(MySqlCommand cmd, List<BindParameterSetting> parameters)
        {
            // A null list adds no parameters.
            if (parameters == null) return;

            foreach (var mapping in parameters)
            {
                MySqlParameter param = new MySqlParameter
                {
                    ParameterName = mapping.ParameterName,
                    MySqlDbType = (MySqlDbType)DatabaseParameterUtils.GetDbType(mapping.ParameterType, DbType),
                    IsNullable = true,
                    Value = DBNull.Value // ✅ 실행 방지용 더미 파라미터
                };
                cmd.Parameters.Add(param);
            }
        }


        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            try
            {
                // With isNeedOpenConn the connection is opened and closed around this call;
                // otherwise the caller must already have it open.
                if (isNeedOpenConn) OpenConnection();
                MySqlCommand cmd = new MySqlCommand(sSql, (MySqlConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout
                };
                if (IsInTransaction)
                    cmd.Transaction = (MySqlTransaction)tran;
                // ExecuteNonQuery returns the number of rows affected, which is passed back
                // through iRecordCount.
                iRecordCount = cmd.ExecuteNonQuery();
            }
            finally
            {
                if (isNeedOpenConn) CloseConnection();
            }
        }

        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, TableMappingSetting MappingSetting)
        {
            bool needSeperateConnForDataAdapter = false;
            if (IsParallelUpdateTable)
                needSeperateConnForDataAdapter = true;

            // A private connection opened from ConnectionString cannot share tran, so the
            // transaction is attached only when the shared connection is used. When
            // IsParallelUpdateTable is true, nothing here joins the transaction even if one is
            // active.
            bool isInternalTransaction = IsInTransaction && !needSeperateConnForDataAdapter;

            MySqlConnection targetConn;
            if (needSeperateConnForDataAdapter)
            {
                targetConn = new MySqlConnection(ConnectionString);
                targetConn.Open();
            }
            else
                targetConn = (MySqlConnection)conn;

            try
            {
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter();
                // Standard ADO.NET batching applies: 1 sends rows one at a time, and 0 lets the
                // provider use its largest batch.
                dataAdapter.UpdateBatchSize = UpdateBatchSize;

                DataSet rsResult = new DataSet();
                dataAdapter.SelectCommand = new MySqlCommand(sSelect, targetConn)
                {
                    CommandTimeout = DefaultCommandTimeout
                };
                if (isInternalTransaction)
                    dataAdapter.SelectCommand.Transaction = (MySqlTransaction)tran;
                // Loads the target table's column schema, with no rows, so CopyUpdateDataSetData
                // can fill it with rows mapped from dtUpdate.
                dataAdapter.FillSchema(rsResult, SchemaType.Source);

                // Copy Data Column
                CopyUpdateDataSetData(dtUpdate, rsResult, MappingSetting);

                // The builder derives SQL from SelectCommand's schema. Only InsertCommand is
                // assigned and given the transaction here.
                MySqlCommandBuilder cb = new MySqlCommandBuilder(dataAdapter);
                dataAdapter.InsertCommand = cb.GetInsertCommand();
                if (isInternalTransaction)
                    dataAdapter.InsertCommand.Transaction = (MySqlTransaction)tran;

                dataAdapter.Update(rsResult.Tables[0]);

                // Clears the copied rows once they have been sent.
                rsResult.Tables[0].Clear();
                rsResult = null;
            }
            finally
            {
                // The private connection is closed and disposed even when the update throws; the
                // shared connection is left open.
                if (needSeperateConnForDataAdapter)
                {
                    targetConn.Close();
                    targetConn.Dispose();
                }
            }
        }

        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            // scn carries no value for this backend and is always returned as 0.
            scn = 0;

            // MariaDB는 'timestamp'가 TIMESTAMP(6) 타입이므로
            // UTC_TIMESTAMP(6)을 사용해 원하는 정밀도까지 가져옵니다.
            string SQL_SELECT =
            @"SELECT   UTC_TIMESTAMP(6) AS current_time_utc ;";

            DataSet dsResult = new DataSet();
            int count = 0;
            SelectData(SQL_SELECT, dsResult, ref count);

            // Exactly one row is required; zero rows or several rows throw.
            if (dsResult.Tables.Count == 0 || dsResult.Tables[0].Rows.Count != 1)
                throw new Exception("Failed to retrieve the current time from the database.");

            // 문자열 → DateTime 파싱 (.NET Core 3.1 방식이든, netstandard2.0준수)
            DateTime parsedUtc = DateTime.SpecifyKind(
                                      Convert.ToDateTime(dsResult.Tables[0].Rows[0]["current_time_utc"]),
                                      DateTimeKind.Unspecified
                                  );

            // Kind is set to Unspecified because DateTimeOffset rejects a Local DateTime paired
            // with an offset other than the machine's own. With Unspecified, the zero offset marks
            // the value as UTC.
            currentDatetimeOffsetUtc = new DateTimeOffset(parsedUtc, TimeSpan.Zero);
        }

        protected override void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            var mycmd = cmd as MySqlCommand ?? throw new ArgumentException("cmd must be MySqlCommand.", nameof(cmd));

            // The offset is applied before binding, so 10:00 at +09:00 is sent as 01:00.
            DateTime dt = value.UtcDateTime;

            // 1) MySQL 8.0.19+ => HeatWave App는 호환 되지 않아서 Datetime으로 바인드 처리(24.10.10)

            // 2) 그 이전 버전(또는 라이브러리 .NET 버전에 따라 명시 필요) => DATETIME으로 바인드
            var p = new MySqlParameter(name, MySqlDbType.DateTime) { Value = dt };
            mycmd.Parameters.Add(p);
        }


        protected override void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            var mycmd = cmd as MySqlCommand
                        ?? throw new ArgumentException("cmd must be MySqlCommand.", nameof(cmd));

            // Kind가 Unspecified임을 보장 → 그대로 Kind 유지 OK
            DateTime dt = value.Kind == DateTimeKind.Unspecified
                ? value
                : DateTime.SpecifyKind(value, DateTimeKind.Unspecified); // 방어적

            // The value is bound as DATETIME with no time-zone conversion.
            var p = new MySqlParameter(name, MySqlDbType.DateTime) { Value = dt };
            mycmd.Parameters.Add(p);
        }

        public override void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            // Column and table listing use the base class's MySQL helpers.
            GetMySqlColumnsList(tableInfo, ref lstColumns);
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            GetMySqlTableList(ref lstTables, includeViews, showAllSchemas);
        }

        public override void ConnectionTest()
        {
            // Delegates to the base class's shared connection check.
            ConnectionTestCommon();
        }
    }
}
