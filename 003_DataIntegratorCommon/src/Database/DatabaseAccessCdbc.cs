/*
 * Runs queries, row-limited reads, schema reads, statements, queued batches and table updates
 * against the Cdbc connection that the DatabaseAccess base holds as conn. Table listing, column
 * listing and connection tests go to base helpers with DbType. Most calls build a CdbcCommand over
 * that shared connection. UpdateTable instead copies its settings into a separate connection,
 * which it closes after the update. Batch statements are queued with AddQueryToMultiQuery and then
 * run together by ExecuteMultiQuery, which swaps in a fresh adapter so the next batch starts
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Cdbc.Data.Client;
using System.Data.Common;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// DataBase アクセスを管理クラス(Cdbc)
    /// </summary>
    public class DatabaseAccessCdbc : DatabaseAccess
    {
        /// <summary>
        /// 複数のSQLを実行（Insert,Update,Delete）
        /// </summary>
        private CdbcDataAdapter adapMultiQuery = new CdbcDataAdapter();


        public DatabaseAccessCdbc(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public DatabaseAccessCdbc(DbConnection dbConn, CommonEnums.DatabaseType dbType)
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
            // Fill adds the result tables to rsResult, but only the first table's row count is
            // reported. If no table comes back, iRecordCount keeps the value the caller passed in.
            new CdbcDataAdapter(new CdbcCommand(sSelect, (CdbcConnection)conn)).Fill(rsResult);
            if (rsResult.Tables.Count > 0)
            {
                iRecordCount = rsResult.Tables[0].Rows.Count;
            }

            return;
        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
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

            // ADO.NETでクエリ結果を件数制限して取得
            CdbcCommand selcmd = new CdbcCommand(GetSelectLimitedSql(sSelect, iRecordCount, DbType), (CdbcConnection)conn);
            // The command text is GetSelectLimitedSql's rewrite of sSelect for iRecordCount and
            // DbType, and the loop below still stops at iRecordCount rows by itself.
            CdbcDataAdapter adap = new CdbcDataAdapter(selcmd);
            // FillSchema gives dtResult the query's columns before any row is read. Values are
            // then copied by position j, so the reader's column order must match dtResult's.
            adap.FillSchema(dtResult, SchemaType.Mapped);
            // Read is evaluated before the count test. With iRecordCount 2, rows are added for cnt
            // 0 and 1 and the loop ends at cnt 2. With 0 or a negative limit, no row is added.
            using (DbDataReader r = selcmd.ExecuteReader())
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

        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            // Fetches only the column schema of sSelect into dtResult; no rows are added.
            CdbcDataAdapter adap = new CdbcDataAdapter(new CdbcCommand(sSelect, (CdbcConnection)conn));
            adap.FillSchema(dtResult, SchemaType.Mapped);
        }


        /// <summary>
        /// クエリ(Insert Update Delete)を実行し、影響を受けた行数を返す
        /// </summary>
        /// <param name="sSql"></param>
        /// <returns></returns>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {

            CdbcCommand cmd = new CdbcCommand(sSql, (CdbcConnection)conn);

            // The affected-row count from ExecuteNonQuery goes straight into iRecordCount.
            iRecordCount = cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// 指定したクエリを多重実行のクエリ（Insert,Update,Delete）のデータセットに追加
        /// </summary>
        /// <param name="sSql"></param>
        /// <returns></returns>
        public void AddQueryToMultiQuery(string sSql, bool isUpdate)
        {
            CdbcCommand cmd = new CdbcCommand(sSql, (CdbcConnection)conn);
            // isUpdate queues the command on the adapter's update list, otherwise on its select
            // list. Every queued command runs over the shared conn.
            if (isUpdate)
            {
                adapMultiQuery.AddMultiUpdateCommand(cmd);
            }
            else
            {
                adapMultiQuery.AddMultiSelectCommand(cmd);
            }
        }

        /// <summary>
        /// 多重クエリ(Insert Update Delete)を実行し、影響を受けた行数を返す
        /// </summary>
        /// <returns></returns>
        public int[] ExecuteMultiQuery(DataSet ds)
        {
            // Runs all queued commands against ds in one call and passes the returned array
            // through. The adapter is replaced only after a successful run, so if
            // MultiFillWithUpdate throws, the queued commands remain for the next call.
            int[] r = adapMultiQuery.MultiFillWithUpdate(ds);
            adapMultiQuery = new CdbcDataAdapter();
            return r;
        }

        private CdbcConnection GetCdbcConnection()
        {
            // Builds an independent connection with conn's product, application and user
            // credentials, connection string, encryption and compression settings, so UpdateTable
            // does not work through the shared connection.
            CdbcConnection copy = new CdbcConnection();
            CdbcConnection shared = (CdbcConnection)conn;
            copy.DatabaseProduct = shared.DatabaseProduct;
            copy.ApplicationId = shared.ApplicationId;
            copy.ApplicationPsk = shared.ApplicationPsk;
            copy.UserId = shared.UserId;
            copy.UserPassword = shared.UserPassword;
            copy.UserPsk = shared.UserPsk;
            copy.ConnectionString = shared.ConnectionString;
            // The client configuration is chosen by endpoint scheme: an https endpoint uses the
            // ".ssl" configuration and any other uses the plain one. Both keep the shared endpoint
            // address.
            if (shared.ServiceClient.Endpoint.Address.Uri.AbsoluteUri.StartsWith("https"))
            {
                copy.ServiceClient = new Cdbc.CdbcService.CdbcServiceClient("CdbcService.ICdbcService.ssl", shared.ServiceClient.Endpoint.Address);
            }
            else
            {
                copy.ServiceClient = new Cdbc.CdbcService.CdbcServiceClient("CdbcService.ICdbcService", shared.ServiceClient.Endpoint.Address);
            }
            copy.Encrypt = shared.Encrypt;
            copy.Compress = shared.Compress;
            return copy;
        }

        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, TableMappingSetting MappingSetting)
        {
            CdbcDataAdapter Adapter = new CdbcDataAdapter();
            // For PostgreSQL the adapter's default batch size is kept; every other DbType takes
            // UpdateBatchSize.
            if (DbType != CommonEnums.DatabaseType.PostgreSQL)
            {
                Adapter.UpdateBatchSize = UpdateBatchSize;
            }

            CdbcConnection connTable = GetCdbcConnection();

            Adapter.SelectCommand = new CdbcCommand(sSelect, connTable);

            // Creating the builder attaches it to Adapter, which lets Update derive its insert,
            // update and delete commands from SelectCommand.
            CdbcCommandBuilder builder = new CdbcCommandBuilder(Adapter);

            DataTable tblTarget = new DataTable();
            // tblTarget receives sSelect's column schema and no rows. CopyUpdateDataSetData then
            // writes dtUpdate into ImportDataSet using MappingSetting, and Update sends what the
            // first table holds.
            Adapter.FillSchema(tblTarget, SchemaType.Mapped);

            DataSet ImportDataSet = new DataSet();
            ImportDataSet.Tables.Add(tblTarget);
            CopyUpdateDataSetData(dtUpdate, ImportDataSet, MappingSetting);

            Adapter.Update(ImportDataSet.Tables[0]);

            // Closes only the cloned connection; conn stays as it was.
            connTable.Close();
        }

        public override void GetTableColumnList(TableInfo tableInfo,
                                         ref List<DataIntegratorStudio.Common.TableColumnInfo> lstColumns)
        {
            // Delegates column listing to the base helper with DbType.
            GetColumnsList(tableInfo, ref lstColumns, DbType);
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            GetTableList(ref lstTables, includeViews, DbType, showAllSchemas);
        }

        public override void ConnectionTest()
        {
            ConnectionTest(DbType);
        }


    }
}
