/*
 * Runs plain and bound queries, row-limited reads, schema reads and statements against the DB2
 * connection that the DatabaseAccess base holds as conn. Every command gets DefaultCommandTimeout.
 * Commands from SelectData, SelectDataWithBind and ExecuteQuery join the base transaction tran
 * whenever IsInTransaction is set. SelectDataWithBind reruns one query per input row with
 * parameters built from BindParameterSetting mappings, while SelectMetaData binds null values to
 * such parameters only to read a result schema. SelectLimitedData, and ExecuteQuery when asked,
 * open the connection themselves and close it in a finally block.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using IBM.Data.DB2;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// DB2アクセスを管理クラス
    /// </summary>
    public class DatabaseAccessDb2 : DatabaseAccess
    {
        public DatabaseAccessDb2(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public DatabaseAccessDb2(DbConnection dbConn, CommonEnums.DatabaseType dbType)
            : base(dbConn, dbType)
        {
        }

        /// <summary>
        /// 指定したアドレスのデータを指定した次数分取得する
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="rsResult"></param>
        /// <param name="iRecordCount"></param>
        /// <returns></returns>
        public override void SelectData(string sSelect,
                                        DataSet rsResult,
                                        ref int iRecordCount)
        {
            DB2Command cmdCommon = new DB2Command(sSelect, (DB2Connection)conn) { CommandTimeout = DefaultCommandTimeout };
            if (IsInTransaction)
            {
                // Joins the command to the open transaction so the query runs inside it.
                cmdCommon.Transaction = (DB2Transaction)tran;
            }

            // Only the first result table's rows are counted. Without any table, iRecordCount
            // keeps the caller's value.
            new DB2DataAdapter(cmdCommon).Fill(rsResult);
            if (rsResult.Tables.Count > 0)
            {
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }

            return;
        }

        /// <summary>
        /// 指定したアドレスのデータを指定した次数分取得する(bind変数情報を指定)
        /// </summary>
        /// <param name="sSelect">select文</param>
        /// <param name="rsResult">OutPut</param>
        /// <param name="iRecordCount">OutPut</param>
        /// <param name="rsInput">Input</param>
        /// <param name="ParameterMappings">パラメータマッピング情報</param>
        public override void SelectDataWithBind(string sSelect,
                                                DataSet rsResult,
                                                ref int iRecordCount,
                                                DataSet rsInput,
                                                List<BindParameterSetting> ParameterMappings)
        {
            DB2Command cmdCommon = new DB2Command(sSelect, (DB2Connection)conn) { CommandTimeout = DefaultCommandTimeout };
            if (IsInTransaction)
            {
                cmdCommon.Transaction = (DB2Transaction)tran;
            }
            // With no input table nothing runs and rsResult is left unchanged. Otherwise the query
            // runs once per row of rsInput's first table, so three input rows mean three
            // executions.
            if (rsInput.Tables.Count > 0)
            {
                // Parameters are rebuilt from scratch for each row, in ParameterMappings order, so
                // no value carries over from the previous row.
                foreach (DataRow row in rsInput.Tables[0].Rows)
                {
                    // パラメータをクリア
                    cmdCommon.Parameters.Clear();

                    // パラメータ分loop
                    foreach (BindParameterSetting paramSetting in ParameterMappings)
                    {

                        string paramName = paramSetting.ParameterName;
                        // A name starting with "?" is replaced by "Param" plus a new GUID in "N"
                        // form, which gives every such parameter a distinct name.
                        if (paramName.StartsWith("?"))
                        {
                            paramName = "Param" + Guid.NewGuid().ToString("N");
                        }

                        // The DB2 type comes from GetDbType for the mapping's ParameterType and
                        // this DbType. The value is read from the row's SourceColumnName column,
                        // and the DataRow indexer throws if that column does not exist.
                        DB2Parameter parameterNew = new DB2Parameter
                        {
                            ParameterName = paramName,
                            DB2Type = (DB2Type)DatabaseParameterUtils.GetDbType(paramSetting.ParameterType, this.DbType),
                            IsNullable = true,
                            Value = row[paramSetting.SourceColumnName]
                        };

                        cmdCommon.Parameters.Add(parameterNew);
                    }

                    // Each row's results go into a fresh DataSet, which is then handed to
                    // AppendDataSet together with rsResult.
                    DataSet rsInputBindNew = new DataSet();
                    new DB2DataAdapter(cmdCommon).Fill(rsInputBindNew);
                    AppendDataSet(rsInputBindNew, rsResult);

                }
            }


            // Counted once after the loop, from whatever rsResult's first table holds at this
            // point.
            if (rsResult.Tables.Count > 0)
            {
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }

            return;
        }

        /// <summary>
        /// 指定したアドレスのデータを指定した次数分取得する
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="dtResult"></param>
        /// <param name="iRecordCount"></param>
        /// <returns></returns>
        public override void SelectLimitedData(string sSelect,
                                        DataTable dtResult,
                                        int iRecordCount)
        {
            DB2Command selcmd;
            DbDataReader r;

            try
            {
                // Opens the connection here; the finally block closes it even if reading throws.
                OpenConnection();

                // sSelect runs unchanged, so the row limit comes only from the loop below.
                selcmd = new DB2Command(sSelect, (DB2Connection)conn) { CommandTimeout = DefaultCommandTimeout };
                // ADO.NETでクエリ結果を件数制限して取得
                DB2DataAdapter adap = new DB2DataAdapter(selcmd);
                // FillSchema gives dtResult the query's columns before reading, and values are
                // copied into them by position j.
                adap.FillSchema(dtResult, SchemaType.Mapped);
                r = selcmd.ExecuteReader();
                // Read runs before the count test. With iRecordCount 2, rows are added for cnt 0
                // and 1. With 0, no row is added, but dtResult still gets its columns.
                for (int cnt = 0; r.Read() && cnt < iRecordCount; cnt++)
                {
                    DataRow dr = dtResult.NewRow();
                    for (int j = 0; j < r.FieldCount; j++)
                    {
                        dr[j] = r.GetValue(j);
                    }
                    dtResult.Rows.Add(dr);
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            // ExtractParameters picks from ParameterMappings the parameters sSelect needs for
            // DbType. Binding them, with null values, lets the statement be run for its schema.
            DB2Command selcmd = new DB2Command(sSelect, (DB2Connection)conn) { CommandTimeout = DefaultCommandTimeout };
            // 指定した行のみ選択するSQLから必要な入力用パラメータを取り出したリスト
            List<BindParameterSetting> paramExtractResult = DatabaseParameterUtils.ExtractParameters(sSelect, ParameterMappings, DbType);

            // ダミー値を設定した入力用パラメータを作って入力用SQLに設定する
            AddParametersWithDummyValue(selcmd, paramExtractResult);

            // metadataをSlectしても、返ってくるのはmetadataのため、LIMIT 0を付与して呼び出す必要はない。
            DB2DataAdapter adap = new DB2DataAdapter(selcmd);
            // Only column schema is read into dtResult; no rows are added.
            adap.FillSchema(dtResult, SchemaType.Mapped);
        }


        private void AddParametersWithDummyValue(DB2Command cmd, List<BindParameterSetting> parameters)
        {
            // A null list adds no parameters and leaves the command as plain SQL.
            if (parameters == null)
            {
                return;
            }

            foreach (BindParameterSetting paramSetting in parameters)
            {
                DB2Type parameterDataType = (DB2Type)DatabaseParameterUtils.GetDbType(paramSetting.ParameterType, this.DbType);
                string paramName = paramSetting.ParameterName;
                // Uses the same "?" renaming as SelectDataWithBind, giving each such parameter a
                // distinct generated name.
                if (paramName.StartsWith("?"))
                {
                    paramName = "Param" + Guid.NewGuid().ToString("N");
                }
                DB2Parameter inputParamWithDummyValue = new DB2Parameter
                {
                    ParameterName = paramName,
                    DB2Type = parameterDataType,
                    IsNullable = true,
                    // 指定行を取得するSQLに対してメタデータを返してもらう場合、入力用のパラメータに設定する値はなんでも良い。
                    // ここではNULLを入れておく。
                    Value = null,
                };
                cmd.Parameters.Add(inputParamWithDummyValue);
            }
        }





        /// <summary>
        /// クエリ(Insert Update Delete)を実行し、影響を受けた行数を返す
        /// </summary>
        /// <param name="sSql"></param>
        /// <returns></returns>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            try
            {
                // isNeedOpenConn pairs this open with the close in finally. When it is false, the
                // caller must already have conn open and remains responsible for closing it.
                if (isNeedOpenConn)
                {
                    OpenConnection();
                }

                DB2Command cmd = new DB2Command(sSql, (DB2Connection)conn) { CommandTimeout = DefaultCommandTimeout };

                if (IsInTransaction)
                {
                    cmd.Transaction = (DB2Transaction)tran;
                }

                // ExecuteNonQuery's affected-row count is returned through iRecordCount.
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


        public override void GetTableColumnList(TableInfo table,
                         ref List<DataIntegratorStudio.Common.TableColumnInfo> lstColumns)
        {
            // Uses the base class's DB2-specific column helper rather than the DbType-based one.
            GetDb2ColumnsList(table, ref lstColumns);
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            // Uses the base class's DB2-specific table listing, passing both flags through.
            GetDB2TableList(ref lstTables, includeViews, showAllSchemas);
        }

        public override void ConnectionTest()
        {
            // Uses the base's common connection test, not the DbType overload that the Cdbc, CSV
            // and Excel classes call.
            ConnectionTestCommon();
        }



    }
}
