/*
 * Serves as the shared base for the data sources: relational databases reached through one
 * DbConnection, and CSV, Excel, JSON and XML files read from a local folder, FTP, SFTP, cloud
 * object storage or a Web API. Derived classes supply the provider-specific select, execute,
 * metadata and parameter calls. This class builds catalog SQL per database type, runs
 * watermark-based incremental selects, converts values between source and target column types, and
 * downloads, pages, parses, uploads, renames and deletes files. Remote files land in a temp folder
 * and are registered through AddTempFile so that ClearTempFiles can delete them later. Connection
 * state is shared through conn and tran: OpenConnection retries certain Oracle errors,
 * BeginTransaction starts only on an open connection, and CloseConnection commits any open
 * transaction before it closes.
 */
using ClosedXML.Excel;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Utils.Net;
using DataIntegratorStudio.Common;
using ExcelDataReader;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// Abstract. A subclass supplies SelectData, SelectDataWithBind, SelectLimitedData,
    /// SelectMetaData, ExecuteQuery, GetTableColumnList, GetTableList and ConnectionTest, and may
    /// override virtual hooks such as GetParameterPrefix, AddParam_Timestamp, GetCurrentScnAndTime
    /// and UpdateTable. Much of the shared logic branches on DbType, and for ODBC sources on
    /// DbProductName, which GetProductName fills in.
    /// </summary>
    public abstract class DatabaseAccess
    {
        /// <summary>
        /// Compared with the product name the ODBC driver reports in GetProductName; both sides are
        /// upper-cased first, so the match ignores case but must cover the whole name.
        /// </summary>
        private const string BigQuery = "BigQuery";
        private const string Snowflake = "Snowflake";
        private const string Symfoware = "Symfoware";
        private const string SQLServer = "Microsoft SQL Server";
        private const string Synapse = "Synapse";
        public bool IsParallelUpdateTable = true;

        // Parent relationship. Reference when called from DatabaseAccessTable.
        public TableMappingSetting ParentTableMapping = new TableMappingSetting();

        /// <summary>
        /// Supplies the command timeout and the Web API page limit below. It also supplies the
        /// config file path used when a Web API watermark context is created. When it is null, the
        /// values fall back to the constants in CommonConsts.
        /// </summary>
        public GardetraSystemSettings CurrentSystemSettings { get; set; }

        /// <summary>
        /// Effective command timeout from current system settings.
        /// </summary>
        public int DefaultCommandTimeout
        {
            // Missing settings, or any exception thrown while reading them, yield
            // CommonConsts.DefaultCommandTimeout, so callers always get a number.
            get
            {
                try
                {
                    if (this.CurrentSystemSettings == null || this.CurrentSystemSettings.MappingExecutionSettings == null)
                    {
                        return CommonConsts.DefaultCommandTimeout;
                    }
                    // The value is assigned to DbCommand.CommandTimeout, which ADO.NET reads as
                    // seconds.
                    return this.CurrentSystemSettings.MappingExecutionSettings.GetCommandTimeout; // seconds
                }
                catch
                {
                    return CommonConsts.DefaultCommandTimeout;
                }
            }
        }

        /// <summary>
        /// Effective max page count from current system settings (0 = infinite).
        /// </summary>
        public int DefaultApiMaxPage
        {
            // Uses the same fallback pattern as DefaultCommandTimeout. SelectDataFromFiles_JsonXml
            // passes this value as maxPages to GetDownloadRemoteFilesListFromAPI.
            get
            {
                try
                {
                    if (this.CurrentSystemSettings == null || this.CurrentSystemSettings.MappingExecutionSettings == null)
                    {
                        return CommonConsts.DefaultApiMaxPages;
                    }
                    return this.CurrentSystemSettings.MappingExecutionSettings.GetApiMaxPage; // 0=infinite
                }
                catch
                {
                    return CommonConsts.DefaultApiMaxPages;
                }
            }
        }

        /// <summary>
        /// The default implementation does nothing; a subclass that writes rows overrides it. The
        /// slicing overload further down copies a row range and then calls this one.
        /// </summary>
        public virtual void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, TableMappingSetting MappingSetting)
        { }

        /// <summary>
        /// Returns the bind parameter prefix of the provider.
        /// </summary>
        public virtual string GetParameterPrefix()
        {
            // Read by ParamToken and by the Salesforce ID write-back. A subclass returns its own
            // provider prefix; a "?" prefix switches both of them to positional placeholders.
            return "@";
        }

        public bool IsConnectionOpen
        {
            get
            {
                // Reads the live state of the shared connection, so a broken or still-connecting
                // connection counts as not open.
                return (conn.State == ConnectionState.Open);
            }
        }

        /// <summary>
        /// The one connection shared by every method of this instance. OpenConnection and
        /// CloseConnection toggle it, and several catalog methods open it only when it is closed.
        /// </summary>
        protected DbConnection conn;
        /// <summary>
        /// Set by BeginTransaction and attached to the commands built in
        /// SelectIncrementalDataPublic and the Salesforce write-back. It stays assigned after a
        /// commit or rollback, so IsInTransaction is the flag to test.
        /// </summary>
        protected DbTransaction tran;
        /// <summary>
        /// True only between a BeginTransaction on an open connection and the next
        /// CommitTransaction or RollbackTransaction. SelectIncrementalDataPublic reads it to decide
        /// whether its command joins tran.
        /// </summary>
        public bool IsInTransaction = false;
        /// <summary>
        /// When false, BeginTransaction, CommitTransaction and RollbackTransaction all return at
        /// once, so statements run without a transaction from this class.
        /// </summary>
        public bool UseTransaction = true;
        /// <summary>
        /// Selects the SQL dialect and decides between the relational and file branches throughout
        /// the class. The ODBC value also makes ParamToken return bare placeholders.
        /// </summary>
        public CommonEnums.DatabaseType DbType;
        /// <summary>
        /// Stays Unknown until GetProductName runs. It chooses the ODBC column-listing query, makes
        /// the time-zone schema change skip BigQuery, and is passed to the time-zone and watermark
        /// type checks.
        /// </summary>
        public CommonEnums.DataSourceProductName DbProductName = CommonEnums.DataSourceProductName.Unknown;

        /// <summary>
        /// It holds the information required to generate the MappingSetting (of the Source DB) object.
        /// If ExcelCsvConfig is null, you cannot generate the MappingSetting (of the Source DB) object.
        /// </summary>
        public ExcelSetting ExcelCsvConfig = null;
        public SalesforceSetting SalesforceConfig { get; set; }
        /// <summary>
        /// Record element, depth and attribute options for XML sources; SelectDataFromFiles_JsonXml
        /// reads it, so it must be set before an XML read.
        /// </summary>
        public XmlSetting XmlConfig = null;
        /// <summary>
        /// Plays the same role as XmlConfig for JSON sources. JSON text is converted to an XML tree
        /// before records are picked from it.
        /// </summary>
        public JsonSetting JsonConfig = null;
        /// <summary>
        /// Chooses the storage branch in the file methods. Those methods read it without a null
        /// check, so it must be set before any file operation.
        /// </summary>
        public FileStorageSetting FileStorageConfig = null;
        /// <summary>
        /// Carries the Web API paging settings and is handed to WebServiceApiUtils.
        /// ConnectionTestFileStorage replaces it with a fresh instance, which drops any paging
        /// setting held here.
        /// </summary>
        public WebRequestSetting WebRequestConfig = new WebRequestSetting();
        /// <summary>
        /// Created on first use by GetDownloadRemoteFilesListFromAPI when the endpoint uses a
        /// watermark expression. Later calls on the same instance reuse it as long as it is not
        /// null.
        /// </summary>
        public WebApiWatermarkContext WebApiWatermarkContext { get; set; }
        /// <summary>
        /// Values for the {bind:name} tokens of the Web API address. The worker sets them per
        /// input row, and Studio per sample-value attempt.
        /// </summary>
        public IDictionary<string, string> WebApiBindValues { get; set; }
        /// <summary>
        /// Set while the Web API response is copied unchanged to a raw output file. One file holds
        /// one response, so a paged Web API is refused.
        /// </summary>
        public bool WebApiRawFileOutput { get; set; }
        /// <summary>
        /// Preview in Studio: only the first page is requested, and the response for an address is
        /// reused until ClearWebApiPreviewCache.
        /// </summary>
        public bool WebApiPreviewFirstPageOnly { get; set; }
        /// <summary>
        /// Keyed by the fully resolved request URL with ordinal comparison, so a difference in
        /// letter case or parameter order counts as a different request. Each value lists the temp
        /// files saved for that URL.
        /// </summary>
        private readonly Dictionary<string, List<string>> webApiPreviewCache = new Dictionary<string, List<string>>(StringComparer.Ordinal);

        /// <summary>
        /// Forgets the preview responses, so the next preview request downloads again. The temp
        /// files stay listed for ClearTempFiles.
        /// </summary>
        public void ClearWebApiPreviewCache()
        {
            webApiPreviewCache.Clear();
        }
        /// <summary>
        /// Default schema for the catalog queries. Empty means no schema filter, and a value here
        /// is ignored when showAllSchemas is true.
        /// </summary>
        public string SchemaName { get; set; } = string.Empty;
        /// <summary>
        /// Runs after each successful Oracle open in OpenConnection, split on semicolons. When it
        /// is empty, a probe SELECT runs instead.
        /// </summary>
        internal string LoginScript { get; set; } = string.Empty;
        /// <summary>
        /// Used to open separate ODBC connections in GetProductName and GetOdbcTableInfo.
        /// GetProductName also searches it for the Synapse host name.
        /// </summary>
        public string ConnectionString { get; set; } = string.Empty;
        /// <summary>
        /// Passed to the FTP, SFTP, Azure Blob and Web API helpers; how it is used is decided
        /// inside those helpers.
        /// </summary>
        internal string SystemEncryptionKey;
        /// <summary>
        /// Holds the local temp copies registered through AddTempFile, without duplicates, for
        /// ClearTempFiles to delete.
        /// </summary>
        internal List<string> LstTempFileNames = new List<string>();
        /// <summary>
        /// Holds the most recently registered temp file. The Web API branch of
        /// GetDownloadRemoteFile also sets it directly to the first page file.
        /// </summary>
        internal string LastTempFileName = string.Empty;

        /// <summary>
        /// With this overload DbType keeps the enum's default value, so it must be set before any
        /// DbType-dependent call.
        /// </summary>
        public DatabaseAccess(DbConnection dbConn)
        {
            conn = dbConn;
        }
        public DatabaseAccess(DbConnection dbConn, CommonEnums.DatabaseType dbType)
        {
            conn = dbConn;
            DbType = dbType;
        }

        /// <summary>
        /// Abstract select with bind parameters, implemented per provider; the row count comes back
        /// through the ref argument.
        /// </summary>
        public abstract void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings);
        /// <summary>
        /// For callers that do not need the row count; the count is fetched and discarded.
        /// </summary>
        public void SelectData(string sSelect, DataSet rsResult)
        {
            int iRecordCount = 0;
            SelectData(sSelect, rsResult, ref iRecordCount);
        }
        /// <summary>
        /// Implemented per provider. The catalog, existence and connection-test methods here read
        /// rsResult.Tables[0] right after calling it, so an implementation must add a table even
        /// when no rows are returned.
        /// </summary>
        public abstract void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount);
        public abstract void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount);
        public abstract void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings);

        /// <summary>
        /// The one-argument overload passes true for isNeedOpenConn and the two-argument overload
        /// passes false; what each value does is up to the implementation.
        /// </summary>
        public abstract void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn);
        public void ExecuteQuery(string sSql)
        {
            int iRecordCount = 0;
            ExecuteQuery(sSql, ref iRecordCount, true);
        }
        /// <summary>
        /// Runs on the connection already open (its transaction and session tables stay); a closed
        /// connection is opened and closed again around the statement.
        /// </summary>
        public void ExecuteQuery(string sSql, ref int iRecordCount)
        {
            ExecuteQuery(sSql, ref iRecordCount, false);
        }
        /// <summary>
        /// Copies the rows from startIndex to endIndex, both inclusive, into a table with the same
        /// schema and sends that slice to the batch UpdateTable. Example: with 250 rows, start 200
        /// and end 299 copy rows 200 to 249 only, because indices at or past the row count are
        /// skipped. A start past the end yields an empty slice, which is still passed on.
        /// </summary>
        public void UpdateTable(string sSelect, DataTable dtUpdate, int startIndex, int endIndex, int UpdateBatchSize, TableMappingSetting MappingSetting)
        {
            // Clone copies the columns and constraints but no rows, so the slice starts empty with
            // the same schema.
            DataTable dtSlice = dtUpdate.Clone();

            int numRows = dtUpdate.Rows.Count;
            for (int iCounter = startIndex; iCounter <= endIndex; iCounter++)
            {
                if (iCounter < numRows)
                {
                    DataRow dr = dtSlice.NewRow();
                    // The values are copied through ItemArray into a new row, because a DataRow
                    // can belong to only one table.
                    dr.ItemArray = dtUpdate.Rows[iCounter].ItemArray;
                    dtSlice.Rows.Add(dr);
                }
            }
            UpdateTable(sSelect, dtSlice, UpdateBatchSize, MappingSetting);
            // The slice is cleared once the update returns, so the override must finish with it
            // before returning.
            dtSlice.Clear();
            dtSlice = null;
        }

        /// <summary>
        /// Appends the rows of the first table of rsFrom to the first table of rsTo.
        /// If rsTo has no table, the schema of rsFrom is copied first.
        /// </summary>
        public static void AppendDataSet(DataSet rsFrom, DataSet rsTo)
        {
            // Does nothing when rsFrom has no table, and only the first table of each set is used.
            // If rsTo already has a table, its columns must accept rsFrom's ItemArray; a longer
            // array throws when assigned.
            if (rsFrom.Tables.Count > 0)
            {
                if (rsTo.Tables.Count == 0)
                {
                    // The clone copies only the schema; the loop below adds the rows.
                    rsTo.Tables.Add(rsFrom.Tables[0].Clone());
                }
                foreach (DataRow rowFrom in rsFrom.Tables[0].Rows)
                {
                    DataRow rowTo = rsTo.Tables[0].NewRow();
                    // The array is shallow-copied, so reference values such as byte arrays are
                    // still shared between the two rows.
                    rowTo.ItemArray = rowFrom.ItemArray.Clone() as object[];
                    rsTo.Tables[0].Rows.Add(rowTo);
                }
            }
        }

        public abstract void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns);
        public abstract void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas);
        public abstract void ConnectionTest();

        // RDB
        // =====================================
        // New Incremental Method (No Trigger)
        // =====================================

        /// <summary>
        /// Resolves the Oracle SCN that corresponds to the given timestamp.
        /// </summary>
        public virtual long ResolveScnByTimestamp(DateTimeOffset inputDateTimeOffset)
        {
            // Opens the shared connection, asks Oracle for the SCN that matches the timestamp, and
            // closes the connection in finally. The casts to the Oracle types throw
            // InvalidCastException on any other provider. CloseConnection also commits any
            // transaction that was open on this connection.
            try
            {
                OpenConnection();
                var cmd = new Oracle.ManagedDataAccess.Client.OracleCommand("SELECT TIMESTAMP_TO_SCN(:p_ts) FROM dual", (Oracle.ManagedDataAccess.Client.OracleConnection)conn)
                {
                    CommandTimeout = DefaultCommandTimeout
                };
                // Bound as TIMESTAMP WITH TIME ZONE, so the offset of inputDateTimeOffset is part
                // of the value sent.
                cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("p_ts", Oracle.ManagedDataAccess.Client.OracleDbType.TimeStampTZ)
                {
                    Value = (object)inputDateTimeOffset
                });
                // Convert.ToInt64 throws InvalidCastException if the query returns DBNull.Value.
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Overridable entry point. The base version passes everything on unchanged to
        /// SelectIncrementalDataPublic, so a subclass can replace the whole incremental select.
        /// </summary>
        public virtual void SelectIncrementalData(
            TableMappingSetting MappingSetting,
            GardetraSystemSettings SystemSetting,
            string sSql,
            ref Watermark lastWatermark,
            ref Watermark currentWatermark,
            DataSet rsResult,
            ref int iRecordCount,
            ref string msgIncremental)
        {
            SelectIncrementalDataPublic(MappingSetting, SystemSetting, sSql, ref lastWatermark, ref currentWatermark, rsResult, ref iRecordCount, ref msgIncremental);
        }

        /// <summary>
        /// Executes an incremental SELECT by applying a watermark range predicate to the generated SQL.
        /// 
        /// - Creates the result DataTable schema using FillSchema (instead of Fill).
        /// - Builds an executable SQL by appending: <c>WHERE &lt;incrementalColumn&gt; &gt;= :last AND &lt;incrementalColumn&gt; &lt;= :current</c>
        /// - For Oracle SCN mode, uses <c>ORA_ROWSCN &gt; :last AND ORA_ROWSCN &lt;= :current</c>.
        /// - Parameter binding: uses <c>:last</c> / <c>:current</c> for OLE DB / OdbcParameter risk.
        /// 
        /// The method outputs diagnostic logs to <paramref name="msgIncremental"/> for debugging.
        /// </summary>
        /// <param name="MappingSetting">Table mapping settings (incremental key, time zone, filter, columns).</param>
        /// <param name="SystemSetting">System-level worker settings (e.g., config file path for watermark store).</param>
        /// <param name="sSelect">Original SELECT statement (NOT containing WHERE or ORDER BY intended for incremental).</param>
        /// <param name="lastWatermark">Watermark from the previous successful run (null if none).</param>
        /// <param name="currentWatermark">Watermark to persist after successful run.</param>
        /// <param name="rsResult">Output dataset that will contain schema + retrieved rows.</param>
        /// <param name="iRecordCount">Output number of records fetched.</param>
        /// <param name="msgIncremental">Output debug log of applied WHERE clause, binds, mode, timestamps, and overlap.</param>
        public void SelectIncrementalDataPublic(
            TableMappingSetting MappingSetting,
            GardetraSystemSettings SystemSetting,
            string sSelect,
            ref Watermark lastWatermark,
            ref Watermark currentWatermark,
            DataSet rsResult,
            ref int iRecordCount,
            ref string msgIncremental)
        {
            // -------------------------
            // 0) Validate and initialize
            // -------------------------
            if (MappingSetting == null) throw new ArgumentNullException(nameof(MappingSetting));
            // currentWatermark is not checked here, but both modes below read it. Callers must
            // therefore pass a populated one, such as the result of GetCurrentWatermark.
            if (SystemSetting == null) throw new ArgumentNullException(nameof(SystemSetting));
            if (string.IsNullOrWhiteSpace(sSelect)) throw new ArgumentNullException(nameof(sSelect));
            if (rsResult == null) throw new ArgumentNullException(nameof(rsResult));

            // log collects mode and error lines, and whereLog collects the appended predicates and
            // bind values. The two are joined into msgIncremental at the end.
            var log = new StringBuilder();
            var whereLog = new StringBuilder();
            // The outputs are reset first, so an early return or an exception does not leave
            // values from an earlier call.
            msgIncremental = string.Empty;
            iRecordCount = 0;

            // overlap
            int overlapSec = MappingSetting.IncrementalOverlapSeconds;
            // A negative overlap is clamped to 0, so the overlap never moves the lower bound past
            // the stored watermark.
            if (overlapSec < 0) overlapSec = 0;

            // Remove trailing semicolons to make safe wrapping
            string baseSql = sSelect.Trim().TrimEnd(';');

            // -------------------------
            // 1) Create result schema (schema only) - DO NOT Fill yet
            // -------------------------
            rsResult.Tables.Clear();

            // The same command first serves FillSchema on the plain SELECT. It is then reused,
            // with the predicates and parameters added, for the real read, so its timeout and
            // transaction settings apply to both steps.
            using (var cmdSchema = conn.CreateCommand())
            {
                cmdSchema.CommandText = baseSql;
                // This timeout covers both the schema probe and the data read that reuse the
                // command.
                cmdSchema.CommandTimeout = DefaultCommandTimeout; // e.g., 600 sec

                // Inside a transaction the command must be enlisted in tran; SqlClient, for one,
                // rejects a command on a connection with a pending transaction otherwise. Outside
                // a transaction, OpenConnection opens the connection if it is closed.
                if (IsInTransaction)
                {
                    cmdSchema.Transaction = tran;
                }
                else
                {
                    OpenConnection();
                }

                try
                {
                    // ---- FillSchema (no row fetch) ----
                    if (conn is OdbcConnection)
                    {
                        // For ODBC connections an OdbcDataAdapter is built directly from the
                        // command.
                        using (var da = new OdbcDataAdapter((OdbcCommand)(object)cmdSchema))
                        {
                            // SchemaType.Mapped adds a table with the query's column names and
                            // types but fetches no rows. FillTable reads the rows later into this
                            // same table.
                            da.FillSchema(rsResult, SchemaType.Mapped);
                        }
                    
                    }
                    else
                    {
                        // Other providers get their adapter from the factory registered for the
                        // connection's type, so no provider-specific adapter class is needed here.
                        var providerFactory = DbProviderFactories.GetFactory(conn);
                        if (providerFactory == null)
                            throw new InvalidOperationException("Failed to get DbProviderFactory from connection.");

                        using (var da = providerFactory.CreateDataAdapter())
                        {
                            if (da == null)
                                throw new InvalidOperationException("Failed to create DbDataAdapter from provider factory.");

                            da.SelectCommand = cmdSchema;
                            da.FillSchema(rsResult, SchemaType.Mapped);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception text is stored in msgIncremental before the rethrow, so the
                    // caller gets both the exception and the log.
                    log.AppendLine("ERROR: FillSchema failed.");
                    log.AppendLine(ex.ToString());
                    msgIncremental = log.ToString();
                    throw;
                }

                // FillSchema can return without adding a table, for example for a statement that
                // yields no result set; the read below needs Tables[0].
                if (rsResult.Tables.Count == 0)
                {
                    throw new Exception("FillSchema did not create result table.");
                }

                // -------------------------
                // 2) Load last watermark and validate for this mapping
                // -------------------------
                lastWatermark = DataIntegratorUtils.LoadWatermark(
                    SystemSetting.WorkerBasicSetting.ConfigFilePath,
                    MappingSetting.MappingID);

                // A stored watermark that IsWatermarkValidForMapping rejects for this mapping is
                // dropped. The run then behaves like a first run and fetches everything up to the
                // current bound.
                if (!DataIntegratorUtils.IsWatermarkValidForMapping(lastWatermark, MappingSetting))
                {
                    lastWatermark = null;
                }

                // -------------------------
                // 3) Decide incremental mode
                // -------------------------
                string incKey = MappingSetting.TableIncrementalKeyFrom ?? string.Empty;

                // A null watermark leaves out the lower-bound predicate in both modes, so every
                // row up to the current bound is returned.
                if (lastWatermark == null)
                    log.AppendLine("LastWatermark=NULL (first run?)");

                // Compose final predicate and execution SQL
                var sb = new StringBuilder(baseSql);

                // A special incremental key value selects Oracle SCN mode.
                if (string.Equals(incKey, "___ORACLE_SCN___", StringComparison.OrdinalIgnoreCase))
                {
                    // SCN mode. The upper bound is the SCN in currentWatermark and is inclusive;
                    // the lower bound, when present, is exclusive, so a row at exactly the last
                    // SCN is not read again. Example: last 5000 and current 5200 select the rows
                    // where 5000 < ORA_ROWSCN <= 5200.
                    currentWatermark.Mode = Watermark.WatermarkMode.Scn;
                    
                    // Parameter names differ between the two modes. ParamToken adds the prefix, or
                    // for ODBC returns a bare placeholder; ODBC binds by position, so the order of
                    // Parameters.Add must match the order in which the predicates are appended.
                    string pCur = "p_current_scn";
                    string pLast = "p_last_scn";

                    AppendPredicate(sb, whereLog, "ORA_ROWSCN <= " + ParamToken(pCur));

                    // Oracle parameter classes are created directly here, so this mode runs only
                    // on an Oracle connection.
                    cmdSchema.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter(pCur, Oracle.ManagedDataAccess.Client.OracleDbType.Int64)
                    {
                        Value = (object)currentWatermark.LastScn
                    });

                    // On the first run there is no lower bound, so all records are fetched.
                    if (lastWatermark != null)
                    {
                        // A watermark without an SCN, such as one saved in timestamp mode, also
                        // leaves out the lower bound.
                        if (lastWatermark.LastScn.HasValue)
                        {
                            AppendPredicate(sb, whereLog, "ORA_ROWSCN > " + ParamToken(pLast));
                            cmdSchema.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter(pLast, Oracle.ManagedDataAccess.Client.OracleDbType.Int64)
                            {
                                Value = (object)lastWatermark.LastScn.Value
                            });
                        }
                    }

                    // The log lists the bind values in the same order as the predicates, current
                    // first.
                    whereLog.AppendLine(ParamToken(pCur) + "=" + currentWatermark.LastScn.ToString());
                    if (lastWatermark != null)
                    {
                        if (lastWatermark.LastScn.HasValue)
                        {
                            whereLog.AppendLine(ParamToken(pLast) + "=" + lastWatermark.LastScn.Value.ToString());
                        }
                    }
                    log.AppendLine("Mode=SCN");
                }
                else
                {
                    // Timestamp / table column mode
                    string incCol = (incKey ?? string.Empty).Trim();
                    // An empty key column ends the call after the schema has been filled. rsResult
                    // then holds an empty table, iRecordCount stays 0, only msgIncremental reports
                    // the problem, and no exception is raised.
                    if (string.IsNullOrEmpty(incCol))
                    {
                        log.AppendLine("ERROR: Incremental column is not selected.");
                        msgIncremental = log.ToString();
                        return;
                    }

                    // column predicate: incCol >= :last AND incCol <= :current
                    string pCur = "p_current_ts";
                    string pLast = "p_last_ts";

                    // Filled by AddParam_Ts with the adjusted bound, so the log shows the value
                    // that was bound after the overlap was applied.
                    string currentTimeForLog = string.Empty;
                    string lastTimeForLog = string.Empty;

                    // If mixed Table has a column with time zone and a column without, it is sent as DB local standard and may be unintentional.
                    bool hasTz = DataIntegratorUtils.HasTimeZone(MappingSetting.ColumnsListFrom, MappingSetting.TableIncrementalKeyFrom, this.DbProductName);

                    // The upper bound is added first and the lower bound second, which keeps the
                    // parameter order equal to the placeholder order for positional ODBC binding.
                    AppendPredicate(sb, whereLog, incCol + " <= " + ParamToken(pCur));
                    // AddParam_Ts subtracts the overlap it is given, so passing -1 moves the
                    // current bound one second later: 10:00:00 becomes 10:00:01.
                    AddParam_Ts(cmdSchema, pCur, hasTz, currentWatermark, -1, ref currentTimeForLog);

                    if (lastWatermark != null)
                    {
                        // Unlike SCN mode, the lower bound here is inclusive. With overlapSec = 60
                        // and a stored 09:00:00 the predicate starts at 08:59:00, so rows near the
                        // boundary can be read again.
                        AppendPredicate(sb, whereLog, incCol + " >= " + ParamToken(pLast));
                        AddParam_Ts(cmdSchema, pLast, hasTz, lastWatermark, overlapSec, ref lastTimeForLog);
                    }

                    whereLog.AppendLine(ParamToken(pCur) + "=" + currentTimeForLog);
                    if (!string.IsNullOrEmpty(lastTimeForLog)) whereLog.AppendLine(ParamToken(pLast) + "=" + lastTimeForLog);

                    log.AppendLine("IncrementalColumn=" + incCol);
                    log.AppendLine("TimeZone=" + TimeZoneUtils.FormatForDisplay(MappingSetting.TimeZoneIdTableIncrementalKeyFrom));
                    log.AppendLine("OverlapSeconds=" + overlapSec.ToString());
                }

                // -------------------------
                // 4) Execute the real data fetch (DataReader -> empty schema)
                // -------------------------
                if (!string.IsNullOrWhiteSpace(MappingSetting.TableFilterFrom))
                {
                    // The mapping's own filter is appended last, with its leading WHERE removed,
                    // so it is joined to the watermark predicates by AND. It carries no
                    // parameters, so positional binding stays in order.
                    whereLog.AppendLine("");
                    AppendPredicate(sb, whereLog, DataIntegratorUtils.RemoveLeadingWhere(MappingSetting.TableFilterFrom));
                }
                // Only the command text is replaced now; the parameters added above stay on the
                // command and bind to the new text.
                cmdSchema.CommandText = sb.ToString();

                DbDataReader reader = null;
                try
                {
                    // Runs on the same command, and therefore inside tran when IsInTransaction was
                    // true.
                    reader = cmdSchema.ExecuteReader();

                    // Fetch Actual rows
                    iRecordCount = this.FillTable(reader, rsResult.Tables[0]);
                }
                catch (Exception ex)
                {
                    log.AppendLine("ERROR: ExecuteReader failed.");
                    log.AppendLine(ex.ToString());
                    throw;
                }
                finally
                {
                    // Errors while closing the reader are swallowed so they cannot replace an
                    // exception from the read. msgIncremental is built in finally, so it is set on
                    // success and on failure alike.
                    try { if (reader != null) reader.Close(); } catch { }

                    // With no predicate logged, only the mode log is returned. Otherwise the
                    // predicates and bind values come first, then a blank line, then the mode log.
                    msgIncremental = string.IsNullOrWhiteSpace(whereLog.ToString())
                        ? log.ToString()
                        : whereLog.ToString() + Environment.NewLine + Environment.NewLine + log.ToString();
                }
            }
        }

        /// <summary>
        /// Retrieves the current database watermark information (SCN value and current time) for incremental data extraction.
        /// PostgreSQL uses uint64 instead of a clear SCN, so '0' is set to be determined to be the entire source.
        /// </summary>
        /// <param name="TimeZoneId">Specify the time zone of the watermark (because call Utils.TimeZoneUtils.NormalizeTimeZoneId separately)</param>
        /// <returns>Returns a Watermark object containing the current database SCN and timestamp information.</returns>
        public Watermark GetCurrentWatermark(string TimeZoneId)
        {
            // Builds the current upper bound for an incremental run from GetCurrentScnAndTime. The
            // base GetCurrentScnAndTime does nothing, so without an override the SCN stays 0 and
            // the time stays default(DateTimeOffset).
            Watermark watermarkInfo = new Watermark();
            DateTimeOffset dt = default;

            long scn = 0;
            this.GetCurrentScnAndTime(ref scn, ref dt);
            watermarkInfo.LastScn = scn;
            // Assume the acquired value is UTC
            watermarkInfo.SetLastDateTimeUsingUtc(dt, TimeZoneId);

            // TimeZoneId is stored as given; SetLastDateTimeUsingUtc above received the same id.
            watermarkInfo.TimeZoneId = TimeZoneId; 
            return watermarkInfo;
        }

        /// <summary>
        /// Helper: Appends a WHERE predicate to the SQL and indicates whether to use AND or WHERE.
        /// </summary>
        /// <param name="sql">The SQL text to modify.</param>
        /// <param name="whereLog">Log used for logging WHERE clauses.</param>
        /// <param name="predicateSql">The predicate to append (e.g. "Col &gt;= :last AND Col &lt;= :current").</param>
        private static void AppendPredicate(StringBuilder sql, StringBuilder whereLog, string predicateSql)
        {
            // Null builders throw, and a blank predicate is ignored, so an empty filter adds
            // nothing.
            if (sql == null) throw new ArgumentNullException(nameof(sql));
            if (whereLog == null) throw new ArgumentNullException(nameof(whereLog));
            if (string.IsNullOrWhiteSpace(predicateSql)) return;

            // The choice rests on a case-insensitive text search for " where " with spaces around
            // it anywhere in the SQL built so far; once the first predicate has been added, later
            // ones always get AND. Example: "SELECT * FROM T" plus "A <= :c" becomes "... WHERE (A
            // <= :c)", and a second predicate then adds " AND (B >= :l)".
            string stmt = (sql.ToString().IndexOf(" where ", StringComparison.OrdinalIgnoreCase) >= 0)
                ? " AND (" + predicateSql + ")"
                : " WHERE (" + predicateSql + ")";

            // Each appended predicate ends with a line break, so the next one starts on a new
            // line.
            sql.AppendLine(stmt);
            // The logged copy has its trailing break trimmed; whereLog.AppendLine supplies one.
            whereLog.AppendLine(stmt.TrimEnd());
        }
        /// <summary>
        /// Binds one timestamp bound. When hasTz is true, the UTC watermark value goes to
        /// AddParam_TimestampTZ; otherwise the DB-local value with Kind Unspecified goes to
        /// AddParam_Timestamp. overlapSec is subtracted, so a positive value moves the bound
        /// earlier and -1 moves it one second later. A missing watermark value for the chosen
        /// branch throws.
        /// </summary>
        protected void AddParam_Ts(DbCommand cmd, string name, bool hasTz, Watermark wm, int overlapSec, ref string timeForLog)
        {
            if (hasTz)
            {
                // Always treat TIMESTAMP WITH TIME ZONE as UTC watermark.
                if (!wm.LastDateTimeOffsetUtc.HasValue)
                    throw new Exception("Current watermark (UTC) is not set.");

                // Example: a stored 12:00:00+00:00 with overlapSec 30 is bound as 11:59:30+00:00.
                DateTimeOffset t = wm.LastDateTimeOffsetUtc.Value;
                if (overlapSec != 0) t = t.AddSeconds(-overlapSec);

                // timeForLog uses the default format of the current culture.
                timeForLog = t.ToString();
                AddParam_TimestampTZ(cmd, name, t);
                return;
            }
            else
            {
                // Always treat TIMESTAMP (without timezone) as DB local-standard watermark.
                if (!wm.LastDatetimeDbLocal.HasValue)
                    throw new Exception("Current watermark (DB Local) is not set.");

                DateTime dtLocal = wm.LastDatetimeDbLocal.Value;
                // Kind Unspecified marks the value as neither local nor UTC, so no time-zone
                // conversion is applied to it in this code.
                dtLocal = DateTime.SpecifyKind(dtLocal, DateTimeKind.Unspecified);

                if (overlapSec != 0) dtLocal = dtLocal.AddSeconds(-overlapSec);

                timeForLog = dtLocal.ToString();
                AddParam_Timestamp(cmd, name, dtLocal);
                return;
            }
        }

        /// <summary>
        /// Add a UTC-based DateTimeOffset to command.
        /// The default implementation converts to UTC DateTime and calls AddParam_Timestamp.
        /// Override in derived classes if the database driver supports timezone-aware parameters.
        /// </summary>
        protected virtual void AddParam_TimestampTZ(DbCommand cmd, string name, DateTimeOffset value)
        {
            // Default: convert to UTC DateTime Kind=Unspecified
            var utc = value.UtcDateTime;
            // UtcDateTime drops the offset: 09:00+09:00 becomes 00:00 with Kind Unspecified before
            // AddParam_Timestamp binds it.
            AddParam_Timestamp(cmd, name, DateTime.SpecifyKind(utc, DateTimeKind.Unspecified));
        }

        /// <summary>
        /// Add a DateTime parameter. 
        /// Derived classes override this to create the concrete DbParameter.
        /// </summary>
        protected virtual void AddParam_Timestamp(DbCommand cmd, string name, DateTime value)
        {
            // Must be implemented per DB (Oracle / MSSQL / PostgreSQL ...)
        }

        // Get current SCN / Time
        public virtual void GetCurrentScnAndTime(ref long scn,  ref DateTimeOffset currentDatetimeOffsetUtc)
        {
        }

        /// <summary>
        /// Returns the DB-specific bind name token used in SQL (e.g., "?" or ":p_name" or "@p_name").
        /// For non-ODBC providers, this simply concatenates the provider prefix and the logical name.
        /// </summary>
        public string ParamToken(string baseName)
        {
            // For ODBC the token is only the prefix. No names appear in the SQL, so parameters are
            // told apart only by the order in which they are added.
            if (DbType == CommonEnums.DatabaseType.ODBC)
            {
                // For ODBC, the driver typically ignores the name and binds positionally; GetParameterPrefix() is "?"
                return this.GetParameterPrefix();
            }
            // Example with the prefix "@": "p_last_ts" becomes "@p_last_ts".
            return GetParameterPrefix() + baseName;
        }
        /// <summary>
        /// Loads rows from an open reader into a table that already has columns, such as the one
        /// FillSchema made, converting each value to its column's type through
        /// ConvertForDataColumn. Returns the number of rows added. Columns are matched by position,
        /// and any extra reader fields or table columns are ignored.
        /// </summary>
        protected virtual int FillTable(DbDataReader reader, DataTable table, int? maxRows = null)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            if (table == null) throw new ArgumentNullException(nameof(table));

            int rowCount = 0;
            // BeginLoadData suspends notifications, index maintenance and constraints during the
            // load. EndLoadData in finally turns them back on and throws if the loaded rows break
            // a constraint.
            table.BeginLoadData();
            try
            {
                while (reader.Read())
                {
                    // The limit is checked after Read, so with maxRows 2 a third row is read from
                    // the reader but not added.
                    if (maxRows.HasValue && rowCount >= maxRows.Value) break;

                    DataRow row = table.NewRow();

                    // Example: a reader with 5 fields and a table with 4 columns fills columns 0
                    // to 3, and the fifth field is skipped.
                    int fieldCount = Math.Min(reader.FieldCount, table.Columns.Count);
                    for (int i = 0; i < fieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                        {
                            row[i] = DBNull.Value;
                            continue;
                        }

                        object rawValue = reader.GetValue(i);
                        Type colType = table.Columns[i].DataType;

                        row[i] = ConvertForDataColumn(rawValue, colType);
                    }

                    table.Rows.Add(row);
                    rowCount++;
                }

                return rowCount;
            }
            finally
            {
                table.EndLoadData();
            }
        }
        /// <summary>
        /// Converts a provider value to a DataColumn type. Values already assignable are returned
        /// as they are, and known pairs are converted explicitly. Anything left goes through
        /// Convert.ChangeType; when that is not possible or fails, the original value is returned
        /// and DataRow decides whether to accept it.
        /// </summary>
        private static object ConvertForDataColumn(object value, Type targetType)
        {
            // A null becomes DBNull.Value, and an object column takes any value unchanged.
            if (value == null) return DBNull.Value;
            if (targetType == null || targetType == typeof(object)) return value;

            Type valueType = value.GetType();
            if (targetType.IsAssignableFrom(valueType)) return value;

            // Handle nullable
            Type underlying = Nullable.GetUnderlyingType(targetType);
            // A Nullable<T> column is converted as T.
            if (underlying != null) targetType = underlying;

            // ---- byte[]
            if (targetType == typeof(byte[]))
            {
                if (value is byte[] b) return b;
                if (value is ReadOnlyMemory<byte> rom) return rom.ToArray();
                if (value is Memory<byte> mem) return mem.ToArray();
                // if provider returns some stream-like... just fallback
                return value;
            }

            // ---- decimal
            if (targetType == typeof(decimal))
            {
                // Some providers return strings for NUMBER.
                if (value is decimal d) return d;
                // Invariant culture is used, so the string "12.50" becomes 12.50m whatever the
                // machine culture is. A non-numeric string throws here, outside the final try.
                if (value is IConvertible) return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return value;
            }

            // ---- DateTime
            if (targetType == typeof(DateTime))
            {
                if (value is DateTime dt) return dt;

                // An offset value is converted to the machine's local time, so 00:00+00:00 on a
                // +09:00 machine is stored as 09:00.
                if (value is DateTimeOffset dto) return dto.LocalDateTime;

                if (value is string s)
                {
                    // RoundtripKind keeps the Kind the text implies, such as Utc for a trailing Z.
                    // A failed parse falls through to the general fallback at the end.
                    if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var parsed))
                        return parsed;
                }
            }

            // ---- DateTimeOffset
            if (targetType == typeof(DateTimeOffset))
            {
                if (value is DateTimeOffset dto) return dto;
                // This DateTimeOffset constructor takes its offset from Kind: zero for Utc, the
                // machine offset otherwise.
                if (value is DateTime dt) return new DateTimeOffset(dt);

                if (value is string s)
                {
                    if (DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var parsed))
                        return parsed;
                }
            }

            // ---- Guid
            if (targetType == typeof(Guid))
            {
                if (value is Guid g) return g;
                if (value is string s && Guid.TryParse(s, out var parsed)) return parsed;
            }

            // ---- bool (if needed)
            if (targetType == typeof(bool))
            {
                if (value is bool b) return b;
                if (value is string s)
                {
                    if (bool.TryParse(s, out var parsed)) return parsed;
                }
                // Numbers map to false for 0 and to true for any other value, so 2 becomes true. A
                // string that bool.TryParse rejects, such as "yes", reaches Convert.ToInt32 and
                // throws.
                if (value is IConvertible)
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0;
            }

            // Final fallback 
            try
            {
                // ChangeType is tried only when both the value and the target are IConvertible,
                // and any failure is swallowed.
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(targetType))
                    return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            }
            catch { }

            return value;
        }

        private bool IsDatabaseTypeFile()
        {
            return DataIntegratorUtils.IsDatabaseTypeFile(DbType);
        }

        private bool IsDatabaseTypeRDB()
        {
            // Every type that is not a file type counts as relational, so OpenConnection and
            // CloseConnection do nothing for file sources.
            return !IsDatabaseTypeFile();
        }

        /// <summary>
        /// Opens the shared connection only for relational types and only when it is not already
        /// open; for Oracle it then runs LoginScript or a probe SELECT. Up to three attempts are
        /// made. Only the two Oracle error codes checked below are retried, each after a two-second
        /// pause, so the worst case is three opens and about four seconds of waiting before the
        /// last error is rethrown.
        /// </summary>
        public void OpenConnection()
        {
            if (this.IsDatabaseTypeRDB())
            {
                if (conn.State != ConnectionState.Open)
                {
                    // Connection failures are handled on the application side.
                    // 1) Not only if you have a real session, but also if you fail to build the appropriate communication route, it will die in conn.Open() in case of failure
                    // 2) Oracle's session and listener communication are non-synchronous. Therefore, it may occur normally if you start communication at the same time with a process such as a restart
                    int retryCount = 3;
                    int retryDelay = 2000;

                    for (int i = 0; i < retryCount; i++)
                    {
                        try
                        {
                            conn.Open();
                            // The Oracle script runs right after each successful open, so a
                            // failing script counts as a failed open: the connection is closed and
                            // the error rethrown unless it carries a retried code.
                            if (DbType == CommonEnums.DatabaseType.Oracle)
                            {
                                string sSql = "SELECT SYSDATE FROM DUAL";
                                if (!string.IsNullOrEmpty(this.LoginScript))
                                {
                                    sSql = this.LoginScript;
                                }

                                // Support multiple statements separated by ';'
                                using (var cmd = new Oracle.ManagedDataAccess.Client.OracleCommand(sSql, (Oracle.ManagedDataAccess.Client.OracleConnection)conn))
                                {
                                    // Statements are split on every ';' without parsing the SQL,
                                    // and blank pieces are skipped. Each piece runs through
                                    // ExecuteNonQuery on the same command.
                                    foreach (string part in sSql.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                                    {
                                        string stmt = part.Trim();
                                        if (string.IsNullOrEmpty(stmt)) continue;

                                        cmd.CommandText = stmt;
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            // Leaves the retry loop after the first attempt that both opened and
                            // ran the script.
                            break; // return normally
                        }
                        catch (Exception ex)
                        {
                            // Closing here lets the next attempt call Open on a closed connection.
                            if (conn.State == ConnectionState.Open)
                            {
                                conn.Close();
                            }
                            // Retry only for ORA-12570 / ORA-12537; otherwise rethrow
                            if (((ex.Message.Contains("ORA-12570") ||
                                ex.Message.Contains("ORA-12537"))) &&
                                i != (retryCount - 1))
                            {
                                // Retry progress is written to the console, not to a logger.
                                System.Console.WriteLine(ex.Message + $", retrying... ({i + 1}/{retryCount})");
                                System.Threading.Thread.Sleep(retryDelay);
                                continue;
                            }
                            else
                            {
                                // Rethrow if retries are exhausted or the error is not retryable
                                System.Console.WriteLine("An database connection error occurred: " + ex.Message);
                                // throw; keeps the original stack trace.
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a transaction only when UseTransaction is set and the connection is already open.
        /// On a closed connection nothing happens and IsInTransaction stays false, so
        /// OpenConnection must be called first.
        /// </summary>
        public void BeginTransaction()
        {
            if (!UseTransaction)
            {
                return;
            }
            if (conn.State == ConnectionState.Open)
            {
                tran = conn.BeginTransaction();
                IsInTransaction = true;
            }
        }

        /// <summary>
        /// Commits and clears the flag. With no transaction open it does nothing, so a second call
        /// is a no-op.
        /// </summary>
        public void CommitTransaction()
        {
            if (!UseTransaction)
            {
                return;
            }
            if (IsInTransaction)
            {
                tran.Commit();
                IsInTransaction = false;
            }
        }

        /// <summary>
        /// Rolls back only a transaction that this instance started; otherwise it does nothing.
        /// </summary>
        public void RollbackTransaction()
        {
            if (!UseTransaction)
            {
                return;
            }
            if (IsInTransaction)
            {
                tran.Rollback();
                IsInTransaction = false;
            }
        }

        /// <summary>
        /// Commits any transaction still open before closing, so a caller that wants to discard its
        /// work must call RollbackTransaction first. Connections of file types are left alone.
        /// </summary>
        public void CloseConnection()
        {
            if (this.IsDatabaseTypeRDB())
            {
                if (conn.State == ConnectionState.Open)
                {
                    this.CommitTransaction();
                    conn.Close();
                }
            }
        }

        // RDB Only
        /// <summary>
        /// Copy update DataTable data to DataSet.
        /// </summary>
        /// <param name="dtUpdate">Copy source update DataTable</param>
        /// <param name="rs">Copy destination DataSet</param>
        /// <param name="mappingSetting">TableMappingSetting information</param>
        protected void CopyUpdateDataSetData(DataTable dtUpdate, DataSet rs, TableMappingSetting mappingSetting)
        {
            // When rs has no table, the target table is created inside this same DataSet from the
            // mapping. The rows are then appended to rs.Tables[0].
            this.CopyUpdateDataSetDataWithMapping(dtUpdate, ref rs, mappingSetting);
        }

        /// <summary>
        /// Copy update DataTable data to DataSet.
        /// Create a DataSet from the mapping settings from the source data type (when mappingSetting is specified)
        /// </summary>
        /// <param name="dtUpdate">Copy source update DataTable</param>
        /// <param name="rs">Copy destination DataSet（ref replaceable）</param>
        /// <param name="mappingSetting">TableMappingSetting (ColumnMappings / TableNameTo)</param> 
        private void CopyUpdateDataSetDataWithMapping(DataTable dtUpdate, ref DataSet rs, TableMappingSetting mappingSetting)
        {
            if (mappingSetting == null) throw new ArgumentNullException(nameof(mappingSetting));
            if (dtUpdate == null) throw new ArgumentNullException(nameof(dtUpdate));

            // If DataSet/DataTable  is not specified, create and prepare them.
            if (rs == null || rs.Tables.Count == 0)
            {
                // Columns come from the mapping's target names, each typed like the matching
                // source column, or as object when no source column matches.
                GetOrCreateTargetTable(dtUpdate, ref rs, mappingSetting, null);
            }

            // TO column type map
            var toTypeMap = BuildToColumnTypeMap(mappingSetting.ColumnsListTo);
            // Runs before any row is copied, because switching a column to DateTimeOffset replaces
            // the table. rs.Tables[0] is therefore read only afterwards.
            NormalizeTargetTableSchemaForTimeZone(ref rs, toTypeMap);

            // The first table in DataSet is the destination for the update.
            DataTable rsResult = rs.Tables[0];

            // Column map（Treated as MappingTarget == 1）
            var resultCols = dtUpdate.Columns
                .Cast<DataColumn>()
                .ToDictionary(c => c.ColumnName, c => c, StringComparer.OrdinalIgnoreCase);

            // Both lookups ignore case, so a mapping to "Code" finds a column named "CODE".
            var destCols = rsResult.Columns
                .Cast<DataColumn>()
                .ToDictionary(c => c.ColumnName, c => c, StringComparer.OrdinalIgnoreCase);

            // 1-based row number, used only in error messages.
            int iLine = 0;

            foreach (DataRow rowFrom in dtUpdate.Rows)
            {
                var newRow = rsResult.NewRow();
                iLine++;

                // Perform column mapping only for target=1
                foreach (var colMap in mappingSetting.ColumnMappings ??
                         Enumerable.Empty<ColumnMappingSetting>())
                {
                    if (colMap == null) continue;

                    // Only mappings with MappingTarget 1 are copied. Other mappings, and targets
                    // missing from the destination table, are skipped, which leaves the column at
                    // its default value: DBNull unless DefaultValue is set.
                    if (colMap.MappingTarget != 1) continue;
                    if (string.IsNullOrEmpty(colMap.ColumnNameTo)) continue;

                    DataColumn destCol;
                    if (!destCols.TryGetValue(colMap.ColumnNameTo, out destCol)) continue;

                    // Source: resolve the source column; missing or empty values become DBNull.
                    DataColumn srcCol;
                    // A mapping without a source column, or naming one that dtUpdate lacks, writes
                    // DBNull instead of failing.
                    if (string.IsNullOrEmpty(colMap.ColumnNameFrom) || !resultCols.TryGetValue(colMap.ColumnNameFrom, out srcCol))
                    {
                        newRow[destCol] = DBNull.Value;
                        continue;
                    }

                    object raw = rowFrom[srcCol];
                    if (raw == null || raw == DBNull.Value)
                    {
                        newRow[destCol] = DBNull.Value;
                        continue;
                    }

                    try
                    {
                        var destType = destCol.DataType;
                        // The declared target type, such as a timestamp with time zone, decides
                        // whether dates are normalized to UTC during conversion.
                        string toType = GetColumnType(toTypeMap, colMap.ColumnNameTo);

                        newRow[destCol] = ConvertValueForTargetType(raw, destType, toType);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(
                            "Line " + iLine.ToString()
                            + " Mapping " + colMap.ColumnNameFrom
                            + " → " + destCol.ColumnName
                            + " error: " + ex.Message
                            + " (ToColumnType=" + GetColumnType(toTypeMap, colMap.ColumnNameTo) + ")",
                            ex);
                    }
                }

                rsResult.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// If the input target is also a type WithTimeZone, the destination table schema will be corrected so that it can be used as it is.
        /// </summary>
        /// <param name="rs"></param>
        /// <param name="toTypeMap"></param>
        protected void NormalizeTargetTableSchemaForTimeZone(ref DataSet rs, Dictionary<string, string> toTypeMap)
        {
            // Skipped for BigQuery.
            if (this.DbProductName == CommonEnums.DataSourceProductName.BigQuery) return;

            if (rs == null || rs.Tables.Count == 0)
                return;

            DataTable src = rs.Tables[0];
            if (src == null)
                return;

            // A first pass only checks whether any timestamp-with-time-zone target column is not
            // yet DateTimeOffset, so the table is rebuilt only when needed.
            bool needsChange = false;

            foreach (DataColumn c in src.Columns)
            {
                string toType = GetColumnType(toTypeMap, c.ColumnName);
                if (!DataIntegratorUtils.IsTimestampWithTimeZone(toType, DbProductName))
                    continue;

                if (c.DataType != typeof(DateTimeOffset))
                {
                    needsChange = true;
                    break;
                }
            }

            if (!needsChange)
                return;

            // Clone copies the columns but not the rows, so the replacement table starts empty. A
            // column's DataType can be changed only while its table holds no data, which the empty
            // clone allows.
            DataTable tz = src.Clone();

            foreach (DataColumn c in tz.Columns)
            {
                string toType = GetColumnType(toTypeMap, c.ColumnName);
                if (!DataIntegratorUtils.IsTimestampWithTimeZone(toType, DbProductName))
                    continue;

                if (c.DataType == typeof(DateTimeOffset))
                    continue;

                // Only DateTime columns are switched. A matching column of another type, such as
                // object or string, still triggers the rebuild but keeps its type.
                if (c.DataType == typeof(DateTime))
                {
                    c.DataType = typeof(DateTimeOffset);
                }
            }

            // The new table is added at the end of the collection; when it is the only table, it
            // becomes Tables[0] again.
            rs.Tables.RemoveAt(0);
            rs.Tables.Add(tz);
        }

        /// <summary>
        /// ColumnsListTo を「ColumnName -> ColumnType」に正規化（大文字小文字無視、型配列は文字列化）。
        /// </summary>
        protected Dictionary<string, string> BuildToColumnTypeMap(List<TableColumnInfo> columnsListTo)
        {
            // Keys compare without regard to case, so "Code" and "CODE" share one entry.
            var dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (columnsListTo == null) return dic;

            foreach (var c in columnsListTo)
            {
                if (c == null) continue;
                // Names and types are trimmed. A blank name is skipped, and a blank type is stored
                // as an empty string.
                string name = (c.ColumnName ?? string.Empty).Trim();
                string type = (c.ColumnType ?? string.Empty).Trim();
                if (name.Length == 0) continue;
                if (dic.ContainsKey(name)) continue; // 同名重複がある場合は先勝ち
                dic.Add(name, type);
            }
            return dic;
        }
        protected string GetColumnType(Dictionary<string, string> toTypeMap, string columnNameTo)
        {
            // Returns null for a null map, an empty name or an unknown column.
            if (toTypeMap == null) return null;
            if (string.IsNullOrEmpty(columnNameTo)) return null;
            string type;
            if (toTypeMap.TryGetValue(columnNameTo, out type)) return type;
            return null;
        }

        /// <summary>
        /// If the target DataSet is not specified (rs == null or Tables.Count == 0), create a table based on the mapping settings and return it.
        /// Column names are generated from ColumnMappings (ColumnNameTo).  
        /// Data types:
        /// - If the source column type matches, copy it as is.
        /// - Default to object if no type information is available.
        /// DataSet / DataTable names:
        /// - DataTable name: TableMappingSetting.TableNameTo (if empty, "Result")
        /// </summary>
        private static DataTable GetOrCreateTargetTable(DataTable dtUpdate, ref DataSet rs, TableMappingSetting mappingSetting, Func<string, bool> isTimestampTzColumn = null)
        {
            if (mappingSetting == null) throw new ArgumentNullException(nameof(mappingSetting));

            // Prepare an empty DataSet in case it is null
            if (rs == null) rs = new DataSet();

            DataTable table;
            if (rs.Tables.Count == 0)
            {
                // Example: TableNameTo "ORDERS" names the table ORDERS, and a blank name gives
                // "Result".
                table = new DataTable(GetNonEmpty(mappingSetting.TableNameTo, "Result"));
                rs.Tables.Add(table);
            }
            else
            {
                table = rs.Tables[0];
            }

            // If there are no columns, create them from the mapping
            foreach (var colMap in mappingSetting.ColumnMappings ??
                         Enumerable.Empty<ColumnMappingSetting>())
            {
                if (colMap == null)
                    continue;

                if (colMap.MappingTarget != 1)
                    continue;

                string colNameTo = colMap.ColumnNameTo;
                if (string.IsNullOrWhiteSpace(colNameTo))
                    continue;

                // Column name conflicts (Column names to ignore)
                if (FindColumnIgnoreCase(table, colNameTo) != null)
                    continue;

                // Inferred DataType (from source type, otherwise object)
                DataColumn srcCol = null;
                // The source column is looked up in dtUpdate without regard to case. Its DataType
                // becomes the target column's type, so an int source column gives an int target
                // column.
                if (!string.IsNullOrWhiteSpace(colMap.ColumnNameFrom) && dtUpdate != null)
                {
                    srcCol = dtUpdate.Columns
                        .Cast<DataColumn>()
                        .FirstOrDefault(c =>
                            string.Equals(c.ColumnName, colMap.ColumnNameFrom, StringComparison.OrdinalIgnoreCase));
                }

                Type dataType = srcCol?.DataType ?? typeof(object);

                // A caller-supplied predicate can force DateTimeOffset for a column, overriding
                // the source type.
                if (isTimestampTzColumn != null && isTimestampTzColumn(colNameTo))
                {
                    dataType = typeof(DateTimeOffset);
                }

                var newCol = new DataColumn(colNameTo, dataType)
                {
                    AllowDBNull = true
                };

                if (isTimestampTzColumn != null && isTimestampTzColumn(colNameTo))
                {
                    // Tags the column with a "PgType" extended property whose value names the
                    // timestamp-with-time-zone type.
                    newCol.ExtendedProperties["PgType"] = "timestamp with time zone";
                }

                table.Columns.Add(newCol);
            }

            return table;
        }

        /// <summary>
        /// Returns a column in a case-insensitive manner; returns null if no column matches.
        /// </summary>
        private static DataColumn FindColumnIgnoreCase(DataTable table, string name)
        {
            return table.Columns
                .Cast<DataColumn>()
                .FirstOrDefault(c => string.Equals(c.ColumnName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the string as is if it is not empty; otherwise returns the default values.
        /// </summary>
        private static string GetNonEmpty(string value, string fallback)
        {
            // A whitespace-only string counts as empty.
            return string.IsNullOrWhiteSpace(value) ? fallback : value;
        }

        /// <summary>
        /// Converts one mapped value to the CLR type of the destination column, and normalizes
        /// dates to UTC when the declared target type is a timestamp with time zone. Each branch
        /// returns its own result. Types without a branch go to Convert.ChangeType with the
        /// invariant culture, which throws for impossible pairs; the caller catches that and adds
        /// the row and column to the message.
        /// </summary>
        private object ConvertValueForTargetType(object value, Type targetType, string columnTypeTo)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;

            // ☆If the string is empty/whitespace-only, treat it as "no value" and bind DBNull.Value.
            // - CopyUpdateDataSetDataWithMapping → ConvertValueForTargetType →cmd.Parameters.Add(value)
            //   In Oracle update/insert/delete, the strings "Empty/Space WhiteSpace" would otherwise be stored as is.
            if (value is string sEarly && string.IsNullOrWhiteSpace(sEarly))
                return DBNull.Value;

            // A Nullable<T> column is handled as T.
            Type t = Nullable.GetUnderlyingType(targetType) ?? targetType;

            // ① DateTime
            bool isTimestampWithTimeZone = DataIntegratorUtils.IsTimestampWithTimeZone(columnTypeTo, this.DbProductName);
            if (t == typeof(DateTime))
            {
                DateTime dt;

                if (value is DateTime d1)
                {
                    dt = d1;
                }
                else if (value is DateTimeOffset dto)
                {
                    // An offset value becomes its UTC instant: 09:00+09:00 becomes 00:00 with Kind
                    // Utc.
                    dt = dto.UtcDateTime;
                }
                else if (value is double dVal)
                {
                    // Doubles are read as OLE Automation dates, the serial form in which
                    // spreadsheet readers return dates. The integer part counts days and the
                    // fraction is the time of day, so a fraction of .5 is noon.
                    dt = DateTime.FromOADate(dVal);
                }
                else if (value is float fVal)
                {
                    dt = DateTime.FromOADate(fVal);
                }
                else if (value is string s)
                {
                    // TryParseDateSmart tries fixed formats as local time first, then a general
                    // parse as UTC.
                    if (TryParseDateSmart(s, out var d2))
                    {
                        dt = d2;
                    }
                    else
                    {
                        throw new FormatException("Invalid DateTime string: '" + s + "'");
                    }
                }
                else
                {
                    // Any other type goes through Convert.ToDateTime, which throws for values such
                    // as integers.
                    dt = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                }

                // Normalize DateTime only when targeting a TIMESTAMPTZ-like
                if (isTimestampWithTimeZone)
                {
                    // Example on a +09:00 machine: an Unspecified or Local 09:00 becomes 00:00
                    // UTC, and a Utc value is unchanged.
                    dt = NormalizeDateTimeToUtc(dt);
                }

                return dt;
            }

            // ② DateTimeOffset
            if (t == typeof(DateTimeOffset))
            {
                DateTimeOffset dto;

                if (value is DateTimeOffset)
                {
                    dto = (DateTimeOffset)value;
                }
                else if (value is DateTime)
                {
                    // A DateTime goes through GetDateTimeOffsetFromDateTime, which yields the UTC
                    // instant with a zero offset.
                    dto = GetDateTimeOffsetFromDateTime((DateTime)value);
                }
                else if (value is string dtoStr)
                {
                    // If the string has an offset, DateTimeOffset.TryParse will interpret it correctly:
                    // - "...Z" => UTC
                    // - "+09:00" => preserved as +09:00
                    if (DateTimeOffset.TryParse(
                        dtoStr,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                        out DateTimeOffset p))
                    {
                        // With AdjustToUniversal the parsed instant comes back with a zero offset,
                        // so "10:00+09:00" gives 01:00+00:00; with AssumeUniversal a string
                        // without an offset is read as UTC.
                        dto = p;
                    }
                    else
                    {
                        // Fallback: parse as "local wall-clock" using your existing OLE rule
                        if (TryParseDateSmart(dtoStr, out DateTime dt))
                        {
                            // A Local result from the fixed formats takes the machine offset; a
                            // Utc result from the general parse gets offset zero.
                            dto = new DateTimeOffset(dt); // offset becomes local machine offset
                        }
                        else
                        {
                            throw new FormatException("Invalid DateTimeOffset string: '" + dtoStr + "'");
                        }
                    }
                }
                else if (value is double)
                {
                    // FromOADate returns Kind Unspecified, so the value takes the machine's
                    // offset.
                    dto = new DateTimeOffset(DateTime.FromOADate((double)value));
                }
                else
                {
                    // DateTimeOffset does not implement IConvertible, so this ChangeType throws
                    // for the input types that reach it.
                    dto = (DateTimeOffset)Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                }

                // Normalize only when targeting a TIMESTAMPTZ-like
                if (isTimestampWithTimeZone)
                {
                    // ToUniversalTime keeps the instant and sets the offset to zero.
                    dto = dto.ToUniversalTime();
                }

                return dto;
            }

            // ③ bool
            if (t == typeof(bool))
            {
                if (value is bool) return (bool)value;
                if (value is string)
                {
                    // GetBool maps TRUE, YES and Y in any letter case, and "1", to true, and every
                    // other string to false, so "no" and "abc" both become false.
                    return GetBool((string)value);
                }
                if (value is int) return ((int)value) != 0;
                if (value is long) return ((long)value) != 0;

                // Convert.ToBoolean covers the other numeric types, with nonzero meaning true.
                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }

            // ④ byte[]
            if (t == typeof(byte[]))
            {
                if (value is byte[]) return (byte[])value;
                // A string is tried as Base64; an invalid string falls through to the
                // InvalidCastException below.
                if (value is string s)
                {
                    // For layouts that may be Base64.
                    try { return Convert.FromBase64String(s); } catch { /* To continue */ }
                }
                throw new InvalidCastException("Cannot convert " + value.GetType().FullName + " to byte[].");
            }

            // ⑤ decimal
            if (t == typeof(decimal))
            {
                // GetDecimal parses the value's text with the current culture.
                return GetDecimal(value);
            }

            // ⑥ TimeSpan
            if (t == typeof(TimeSpan))
            {
                if (value is TimeSpan) return (TimeSpan)value;
                // Only the time of day of a DateTime is kept; the date part is dropped.
                if (value is DateTime) return GetTimeSpanFromDateTime((DateTime)value);
                if (value is string)
                {
                    string sValue = (string)value;

                    // A plain "12:30:00" parses here directly. A full date-time string fails here
                    // and is then parsed as a date, and its time of day is used.
                    if (TimeSpan.TryParse(sValue, CultureInfo.InvariantCulture, out TimeSpan ts))
                        return ts;
                    else
                    {
                        if (TryParseDateSmart(sValue, out var d2))
                        {
                            return GetTimeSpanFromDateTime(d2);
                        }
                        else
                        {
                            // TimeSpan does not implement IConvertible, so this ChangeType throws.
                            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            // Default: general conversion
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Normalize DateTime to UTC regardless of Kind.
        /// - Utc: keep as-is
        /// - Local: convert to UTC using OS timezone rules
        /// - Unspecified: treat as Local by row value only,
        ///                then apply OS timezone rules (extremely important)
        /// </summary>
        protected static DateTime NormalizeDateTimeToUtc(DateTime dt)
        {
            // If Unspecified, interpret as Local.
            // This is the only practical way to respect OS time zone rules.
            if (dt.Kind == DateTimeKind.Utc)
                return dt;

            if (dt.Kind == DateTimeKind.Local)
                return dt.ToUniversalTime();

            // Unspecified → treat as Local → then convert to UTC
            return DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>
        /// TryParseDateSmart
        /// </summary>
        /// <param name="s"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static bool TryParseDateSmart(string s, out DateTime dt)
        {
            dt = default;

            if (string.IsNullOrWhiteSpace(s))
                return false;

            // The exact formats are tried first with AssumeLocal, which gives Kind Local, so a
            // bare yyyyMMdd value means local midnight. Any other text goes to a general parse
            // with AssumeUniversal and AdjustToUniversal, which gives Kind Utc. A string with an
            // offset fails the exact formats, so the general parse converts it to UTC.
            s = s.Trim();

            // Main forms: "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyyMMdd", "yyyyMMddHHmmss"
            string[] formats =
            {
                "yyyy/MM/dd",
                "yyyy/MM/dd HH:mm:ss",
                "yyyy-MM-dd",
                "yyyy-MM-dd HH:mm:ss",
                "yyyyMMdd",
                "yyyyMMddHHmmss",
                "MM-dd-yyyy HH:mm:ss",
                "MM-dd-yyyy",
            };

            // Exact formats are assumed to be local time
            if (DateTime.TryParseExact(
                    s,
                    formats,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeLocal,
                    out dt))
                return true;

            // General DateTime parsing: without an offset, the string is assumed to be UTC
            return DateTime.TryParse(
                s,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                out dt);
        }

        /// <summary>
        /// Removes every column of the first table whose name is not the target of a MappingTarget
        /// 1 mapping; names compare without regard to case. With no mappings, nothing is removed.
        /// </summary>
        public void FilterColumnsByMappingTarget(DataSet rs, TableMappingSetting mappingSetting)
        {
            if (rs == null || rs.Tables.Count == 0)
            {
                // A DataSet without a table is an error here, unlike missing mappings, which
                // return quietly.
                throw new ArgumentException("結果セット (DataSet rs) にテーブルがありません。");
            }
            if (mappingSetting == null || mappingSetting.ColumnMappings == null)
            {
                return;
            }

            DataTable rsResult = rs.Tables[0];

            var keepColumnNames = new HashSet<string>(
                mappingSetting.ColumnMappings
                    .Where(m => m != null && m.MappingTarget == 1 && !string.IsNullOrEmpty(m.ColumnNameTo))
                    .Select(m => m.ColumnNameTo),
                StringComparer.OrdinalIgnoreCase);

            // The columns to remove are collected into a list first, because removing from the
            // Columns collection while enumerating it would throw.
            var removeCols = rsResult.Columns
                .Cast<DataColumn>()
                .Where(c => !keepColumnNames.Contains(c.ColumnName))
                .ToList();

            foreach (var col in removeCols)
            {
                rsResult.Columns.Remove(col);
            }
        }

        private TimeSpan GetTimeSpanFromDateTime(DateTime dt)
        {
            return dt.TimeOfDay;
        }
        private static DateTimeOffset GetDateTimeOffsetFromDateTime(DateTime dt)
        {
            // Normalize semantics:
            // - Utc:   interpret as already UTC
            // - Local: convert to UTC
            // - Unspecified: assume it is local wall-clock → convert to UTC
            DateTime dtUtc;
            switch (dt.Kind)
            {
                case DateTimeKind.Utc:
                    dtUtc = dt;
                    break;

                case DateTimeKind.Local:
                    dtUtc = dt.ToUniversalTime();
                    break;

                default: // Unspecified
                    dtUtc = DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime();
                    break;
            }

            // The result always has a zero offset, so equal instants compare equal whatever the
            // input's Kind was.
            return new DateTimeOffset(dtUtc, TimeSpan.Zero);
        }
        /// <summary>
        /// TRUE, YES and Y match in any letter case, while "1" must match exactly. Any other text,
        /// including "false" and blanks, gives false.
        /// </summary>
        private bool GetBool(string s)
        {

            string w = s;

            if (s.ToUpper() == "True".ToUpper() ||
                s.ToUpper() == "Yes".ToUpper() ||
                s == "1" ||
                s.ToUpper() == "Y"
                )
            {
                w = "true";
            }
            else
            {
                w = "false";
            }
            try
            {
                return Boolean.Parse(w);
            }
            catch (FormatException)
            {
                Console.WriteLine("The string is not a valid Boolean value.");
            }
            return false;
        }
        /// <summary>
        /// DBNull passes through. Any other value is converted through its text with
        /// Convert.ToDecimal under the current culture, which throws FormatException for
        /// non-numeric text such as "abc".
        /// </summary>
        protected object GetDecimal(object o)
        {
            if (o == System.DBNull.Value)
            {
                return System.DBNull.Value;
            }
            else
            {
                return Convert.ToDecimal(o.ToString());
            }
        }

        /// <summary>
        /// Opens the connection, writes the rows of the "Tables" schema collection to the console,
        /// and closes the connection. A failure to open or read throws to the caller.
        /// </summary>
        protected void ConnectionTestCommon()
        {
            conn.Open();

            DataTable dt = conn.GetSchema("Tables");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Console.WriteLine(dt.Rows[i].ItemArray.ToString());
            }
            conn.Close();
        }
        /// <summary>
        /// Determines DbProductName. Native types get a fixed value, SQL Server is told apart from
        /// Synapse by its connection string, and ODBC uses the product name reported by the driver,
        /// which needs a live connection. Anything unmatched stays Unknown.
        /// </summary>
        public CommonEnums.DataSourceProductName GetProductName()
        {
            string productName = string.Empty;

            // OleDb / ODBC
            if (DbType == CommonEnums.DatabaseType.ODBC)
            {
                // The lookup opens a separate ODBC connection from ConnectionString, so conn is
                // not touched.
                using (var o = new OdbcConnection(ConnectionString))
                {
                    try
                    {
                        o.Open();
                        DataTable dt = o.GetSchema("DataSourceInformation");
                        if (dt.Rows.Count > 0)
                        {
                            // Prefers the DataSourceProductName column and falls back to DBMSName.
                            productName = dt.Columns.Contains("DataSourceProductName")
                                ? dt.Rows[0]["DataSourceProductName"]?.ToString()
                                : dt.Columns.Contains("DBMSName")
                                    ? dt.Rows[0]["DBMSName"]?.ToString()
                                    : string.Empty;
                        }
                    }
                    finally
                    {
                        if (o.State == ConnectionState.Open)
                        {
                            o.Close();
                        }
                    }
                }
            }

            // Reset before matching, so an earlier result does not persist.
            DbProductName = CommonEnums.DataSourceProductName.Unknown;
            if (DbType == CommonEnums.DatabaseType.Oracle)
            {
                DbProductName = CommonEnums.DataSourceProductName.Oracle;
            }
            else if (DbType == CommonEnums.DatabaseType.SQLServer)
            {
                // A SQL Server connection counts as Synapse when the upper-cased connection string
                // contains the Synapse host suffix.
                if (this.ConnectionString.ToUpper().IndexOf("azuresynapse.net".ToUpper()) > 0)
                {
                    DbProductName = CommonEnums.DataSourceProductName.Synapse;
                }
                else
                {
                    DbProductName = CommonEnums.DataSourceProductName.SQLServer;
                }
            }
            else if (DbType == CommonEnums.DatabaseType.PostgreSQL)
            {
                DbProductName = CommonEnums.DataSourceProductName.PostgreSQL;
            }
            else if (DbType == CommonEnums.DatabaseType.MySQL)
            {
                DbProductName = CommonEnums.DataSourceProductName.MySQL;
            }
            else if (DbType == CommonEnums.DatabaseType.Salesforce)
            {
                DbProductName = CommonEnums.DataSourceProductName.Salesforce;
            }
            // ODBC only
            else if (productName.ToUpper() == BigQuery.ToUpper())
            {
                // These three need a whole-name match, ignoring case, against the name the ODBC
                // driver reported.
                DbProductName = CommonEnums.DataSourceProductName.BigQuery;
            }
            else if (productName.ToUpper() == Snowflake.ToUpper())
            {
                DbProductName = CommonEnums.DataSourceProductName.Snowflake;
            }
            else if (productName.ToUpper() == Symfoware.ToUpper())
            {
                DbProductName = CommonEnums.DataSourceProductName.Symfoware;
            }
            return DbProductName;
        }

        /// <summary>
        /// Dispatches to a SELECT round trip for Oracle, SQL Server, MySQL and PostgreSQL, or to a
        /// folder check for file types. Any other type passes without a test.
        /// </summary>
        protected void ConnectionTest(CommonEnums.DatabaseType dbType)
        {
            // RDB
            if (dbType == CommonEnums.DatabaseType.Oracle)
            {
                this.ConnectionTestOracle();
            }
            else if (dbType == CommonEnums.DatabaseType.SQLServer)
            {
                this.ConnectionTestSqlServer();
            }
            else if ((dbType == CommonEnums.DatabaseType.MySQL) || (dbType == CommonEnums.DatabaseType.PostgreSQL))
            {
                this.ConnectionTestMySqlPostgres();
            }
            else if (DataIntegratorUtils.IsDatabaseTypeFile(dbType))
            {
                // Check accessible on File Storage
                ConnectionTestFileStorage(this.FileStorageConfig, this.SystemEncryptionKey);
            }
        }
        /// <summary>
        /// Checks that the configured folder or endpoint can be reached for the storage type, and
        /// throws a storage-specific message when it cannot. An unknown storage type passes
        /// silently.
        /// </summary>
        protected void ConnectionTestFileStorage(FileStorageSetting StorageSetting, string SystemEncryptionKey)
        {
            if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                // Local storage only checks that the folder exists; read permission is not tested.
                if (Directory.Exists(StorageSetting.File_FilePath) == false)
                {
                    throw new Exception("Folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
            {
                FtpUtils FtpUtils = new FtpUtils(StorageSetting.File_FtpSetting, SystemEncryptionKey);
                if (!FtpUtils.DirectoryExists(StorageSetting.File_FtpSetting.FTP_FOLDER))
                {
                    throw new Exception("FTP folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
            {
                SftpUtils SftpUtils = new SftpUtils(StorageSetting.File_SshSetting, SystemEncryptionKey);
                if (!SftpUtils.DirectoryExists(StorageSetting.File_SshSetting.SSH_FOLDER))
                {
                    throw new Exception("SFTP folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
            {
                AwsS3Utils AwsS3Utils = new AwsS3Utils(StorageSetting.File_AwsS3Setting);
                // Cloud folder names pass through GetCloudStorageFolderName before the existence
                // check.
                if (!AwsS3Utils.DirectoryExists(DataIntegratorUtils.GetCloudStorageFolderName(StorageSetting.File_AwsS3Setting.FolderName)))
                {
                    throw new Exception("AWS S3 folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
            {
                OciOsUtils OciOsUtils = new OciOsUtils(StorageSetting.File_OciOsSetting);
                if (!OciOsUtils.DirectoryExists(DataIntegratorUtils.GetCloudStorageFolderName(StorageSetting.File_OciOsSetting.FolderName)))
                {
                    throw new Exception("OCI Object Storage folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
            {
                GcpCloudStorageUtils GcpCloudStorageUtils = new GcpCloudStorageUtils(StorageSetting.File_GcpCloudStorageSetting);
                if (!GcpCloudStorageUtils.DirectoryExists(DataIntegratorUtils.GetCloudStorageFolderName(StorageSetting.File_GcpCloudStorageSetting.FolderName)))
                {
                    throw new Exception("GCP Cloud Storage folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                AzureBlobStorageUtils AzureBlobStorageUtils = new AzureBlobStorageUtils(StorageSetting.File_AzureBlobStorageSetting, SystemEncryptionKey);
                if (!AzureBlobStorageUtils.DirectoryExists(DataIntegratorUtils.GetCloudStorageFolderName(StorageSetting.File_AzureBlobStorageSetting.FolderName)))
                {
                    throw new Exception("Azure Blob Storage folder does not exist.");
                }
            }
            else if (StorageSetting.FileStorageType == CommonEnums.GardetraFileStorageType.WEBSERVICEAPI)
            {
                Stream stream = null;
                string ErrorMessage = "";

                // If you don't reset WebRequestConfig, sendRequest fails with ex.
                WebRequestConfig = new WebRequestSetting();

                // The Web API check sends one request to the base URL and treats a false result as
                // a failure, with ErrorMessage as the exception text. The response stream is not
                // read here.
                var WebServiceApiUtils = new WebServiceApiUtils(StorageSetting.File_WebServiceApiSetting, SystemEncryptionKey, WebRequestConfig, null);
                WebHeaderCollection responseHeaders;
                if (WebServiceApiUtils.SendRequest(
                    StorageSetting.File_WebServiceApiSetting.BaseUrl,
                    this.DbType,
                    ref stream,
                    out responseHeaders,
                    ref ErrorMessage) == false)
                {
                    throw new Exception(ErrorMessage);
                }
            }
        }

        public GardetraFileInfo[] GetFileInfoList(ReadFileSetting readFileSetting)
        {
            // Lists every file in the storage, then filters the list with readFileSetting.
            return DataIntegratorUtils.GetFileListByReadFileSeting(GetFileInfoList(), readFileSetting);
        }
        protected string[] GetFileList()
        {
            // Returns only the names, in the order GetFileInfoList produced them.
            GardetraFileInfo[] ar = this.GetFileInfoList();
            List<string> lst = new List<string>();
            foreach (var o in ar)
            {
                lst.Add(o.FileName);
            }
            return lst.ToArray();
        }
        protected GardetraFileInfo[] GetFileInfoList()
        {
            // Starts as an empty array, so an unmatched storage type or DbType returns no files
            // rather than null.
            GardetraFileInfo[] ar = new GardetraFileInfo[0];

            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                if (this.DbType == CommonEnums.DatabaseType.CSV)
                {
                    // Local folders are filtered by extension for each file type. The remote
                    // helpers below return whatever their listing contains, without filtering by
                    // extension here.
                    ar = DataIntegratorUtils.GetAllFilesWithDatetime(this.FileStorageConfig.File_FilePath, "*.csv|*.txt");    // CSV
                }
                else if (this.DbType == CommonEnums.DatabaseType.Excel)
                {
                    ar = DataIntegratorUtils.GetAllFilesWithDatetime(this.FileStorageConfig.File_FilePath, "*.xls|*.xlsx|*.xlsb");  // Excel
                }
                else if (this.DbType == CommonEnums.DatabaseType.JSON)
                {
                    ar = DataIntegratorUtils.GetAllFilesWithDatetime(this.FileStorageConfig.File_FilePath, "*.json"); // JSON
                }
                else if (this.DbType == CommonEnums.DatabaseType.XML)
                {
                    ar = DataIntegratorUtils.GetAllFilesWithDatetime(this.FileStorageConfig.File_FilePath, "*.xml");       // XML
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
            {
                FtpUtils Utils = new FtpUtils(this.FileStorageConfig.File_FtpSetting, this.SystemEncryptionKey);
                ar = Utils.GetFileInfoList();
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
            {
                SftpUtils Utils = new SftpUtils(this.FileStorageConfig.File_SshSetting, this.SystemEncryptionKey);
                ar = Utils.GetFileInfoList();
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
            {
                AwsS3Utils Utils = new AwsS3Utils(this.FileStorageConfig.File_AwsS3Setting);
                ar = Utils.GetFileInfoList();
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
            {
                OciOsUtils Utils = new OciOsUtils(this.FileStorageConfig.File_OciOsSetting);
                ar = Utils.GetFileInfoList();
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
            {
                GcpCloudStorageUtils Utils = new GcpCloudStorageUtils(this.FileStorageConfig.File_GcpCloudStorageSetting);
                ar = Utils.GetFileInfoList();
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                AzureBlobStorageUtils Utils = new AzureBlobStorageUtils(this.FileStorageConfig.File_AzureBlobStorageSetting, this.SystemEncryptionKey);
                ar = Utils.GetFileInfoList();
            }
            return ar;
        }

        /// <summary>
        /// Connection test: selects a new GUID as a literal and compares it with the value
        /// returned, which proves a full round trip through SelectData. A mismatch throws "Unknown
        /// error.".
        /// </summary>
        protected void ConnectionTestSqlServer()
        {
            string sGuid = System.Guid.NewGuid().ToString();
            string sSql = "SELECT '" + sGuid + "'  ";
            DataSet rs = new DataSet();
            this.SelectData(sSql, rs);
            string v = DataIntegratorUtils.NvlStr(rs.Tables[0].Rows[0][0]);
            if (v == sGuid)
            {
                //OK
            }
            else
            {
                throw new Exception("Unknown error.");
            }
        }
        protected void ConnectionTestOracle()
        {
            string sGuid = System.Guid.NewGuid().ToString();
            // Oracle needs FROM DUAL for a SELECT without a table.
            string sSql = "SELECT '" + sGuid + "'  FROM DUAL ";
            DataSet rs = new DataSet();
            this.SelectData(sSql, rs);
            string v = DataIntegratorUtils.NvlStr(rs.Tables[0].Rows[0][0]);
            if (v == sGuid)
            {
                //OK
            }
            else
            {
                throw new Exception("Unknown error.");
            }
        }
        protected void ConnectionTestMySqlPostgres()
        {
            string sGuid = System.Guid.NewGuid().ToString();
            // MySQL and PostgreSQL both accept a SELECT without FROM, so one method serves both.
            string sSql = "SELECT '" + sGuid + "'  ";
            DataSet rs = new DataSet();
            this.SelectData(sSql, rs);
            string v = DataIntegratorUtils.NvlStr(rs.Tables[0].Rows[0][0]);
            if (v == sGuid)
            {
                //OK
            }
            else
            {
                throw new Exception("Unknown error.");
            }
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL string literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps the value inside the literal: it's becomes it''s. A
            // null passes through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// The schema filter comes from schemaName, or from this.SchemaName when schemaName is empty.
        /// </summary>
        protected string GetSQLServerCheckTableExistsSql(
            string schemaName, string tableName)
        {
            // Looks in sys.objects for a user table (type 'U') by name, ignoring case. Unlike the
            // other dialect builders, an empty schemaName falls back to this.SchemaName.
            string sSql = "";

            sSql += " SELECT name ";
            sSql += "  FROM sys.objects ";
            sSql += "  WHERE UPPER(name)=UPPER('" + EscapeSqlLiteral(tableName) + "') ";
            string schema = string.IsNullOrEmpty(schemaName) ? this.SchemaName : schemaName;
            if (!(string.IsNullOrEmpty(schema)))
            {
                // The schema is upper-cased in C# and compared with the upper-cased SQL value.
                sSql += " AND UPPER(SCHEMA_NAME(schema_id))='" + EscapeSqlLiteral(schema.ToUpper()) + "'";
            }
            sSql += " AND type='U' ";

            return sSql;
        }

        /// <summary>
        /// Looks up pg_tables by upper-cased table name and, when one is given, schema; views do
        /// not match.
        /// </summary>
        protected string GetPostgreSqlCheckTableExistsSql(
            string schemaName, string tableName)
        {
            string sSql = "";

            sSql += "SELECT schemaname , tablename  ";
            sSql += "  FROM pg_tables ";
            sSql += "  WHERE UPPER(tablename) = UPPER('" + EscapeSqlLiteral(tableName) + "') ";
            if (!(string.IsNullOrEmpty(schemaName)))
            {
                sSql += "  AND UPPER(schemaname) = UPPER('" + EscapeSqlLiteral(schemaName) + "') ";
            }

            return sSql;
        }

        /// <summary>
        /// information_schema.tables lists views as well as tables, so this check also matches a
        /// view with that name.
        /// </summary>
        protected string GetMySqlCheckTableExistsSql(
            string schemaName, string tableName)
        {
            string sSql = "";

            sSql += " SELECT TABLE_NAME ";
            sSql += "   FROM information_schema.tables ";
            sSql += "  WHERE UPPER(TABLE_NAME)=UPPER('" + EscapeSqlLiteral(tableName) + "') ";
            if (!(string.IsNullOrEmpty(schemaName)))
            {
                sSql += "  AND UPPER(TABLE_SCHEMA) = UPPER('" + EscapeSqlLiteral(schemaName) + "') ";
            }

            return sSql;
        }

        /// <summary>
        /// Only OBJECT_TYPE 'TABLE' in ALL_OBJECTS matches, so views, and tables the connected user
        /// cannot see, count as missing.
        /// </summary>
        protected string GetOracleCheckTableExistsSql(
            string schemaName, string tableName)
        {
            string sSql = "";

            sSql += " SELECT OBJECT_NAME ";
            sSql += "      , OBJECT_TYPE  ";
            sSql += "   FROM ALL_OBJECTS ";
            sSql += "  WHERE OBJECT_TYPE='TABLE' ";
            sSql += "    AND UPPER(OBJECT_NAME)=UPPER('" + EscapeSqlLiteral(tableName) + "') ";
            if (!(string.IsNullOrEmpty(schemaName)))
            {
                sSql += "  AND UPPER(OWNER) = UPPER('" + EscapeSqlLiteral(schemaName) + "') ";
            }
            
            return sSql;
        }

        /// <summary>
        /// Runs the dialect's existence query and checks the row count. ODBC instead scans
        /// GetTableList across all schemas and compares schema and table names, ignoring case.
        /// Types other than these five throw.
        /// </summary>
        public bool IsTableExists(string SchemaName, string TableName)
        {
            string sSql = "";

            if (this.DbType == CommonEnums.DatabaseType.Oracle)             // Oracle
            {
                sSql = GetOracleCheckTableExistsSql(SchemaName, TableName);
            }
            else if (this.DbType == CommonEnums.DatabaseType.SQLServer)     // SQL Server
            {
                sSql = GetSQLServerCheckTableExistsSql(SchemaName, TableName);
            }
            else if (this.DbType == CommonEnums.DatabaseType.MySQL)       // MySQL
            {
                sSql = GetMySqlCheckTableExistsSql(SchemaName, TableName);
            }
            else if (this.DbType == CommonEnums.DatabaseType.PostgreSQL)    // PostgreSQL
            {
                sSql = GetPostgreSqlCheckTableExistsSql(SchemaName, TableName);
            }
            else if (this.DbType == CommonEnums.DatabaseType.ODBC)          // ODBC
            {
                List<TableInfo> lstTables = new List<TableInfo>();
                // showAllSchemas true ignores the SchemaName property, so only the schema argument
                // decides the match.
                GetTableList(ref lstTables, false, true);
                foreach (TableInfo t in lstTables)
                {
                    if (t.SchemaName.ToUpper() == SchemaName.ToUpper()
                        && t.TableName.ToUpper() == TableName.ToUpper())
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                throw new Exception("Unsupported database.");
            }
            
            DataSet rs = new DataSet();
            int iRecordCount = 0;
            this.SelectData(sSql, rs, ref iRecordCount);
            // The answer depends on SelectData reporting the fetched row count in iRecordCount.
            if (iRecordCount > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Types without a branch here leave lstTables unchanged.
        /// </summary>
        protected void GetTableList(ref List<TableInfo> lstTables, bool includeViews, DataIntegratorCommon.Common.CommonEnums.DatabaseType dbType, bool showAllSchemas)
        {
            if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle)      // Oracle
            {
                GetOracleTableList(ref lstTables, includeViews, showAllSchemas);
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.SQLServer)  // SQL Server
            {
                GetSqlServerTableList(ref lstTables, includeViews, showAllSchemas);
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.MySQL)  // MySQL
            {
                GetMySqlTableList(ref lstTables, includeViews, showAllSchemas);
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.PostgreSQL)  // PostgreSQL
            {
                GetNpgsqlTableList(ref lstTables, includeViews, showAllSchemas);
            }
        }

        /// <summary>
        /// Lists PostgreSQL tables, and optionally views, as TableInfo entries: tables first,
        /// because 'T' sorts before 'V', then by schema and name.
        /// </summary>
        protected void GetNpgsqlTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            DataSet rs = new DataSet();

            string sSql = "";

            // PostgreSQL.
            sSql += " SELECT OBJ.SCHEMANAME , OBJ.OBJECTNAME , OBJ.OBJECT_TYPE ";
            sSql += "   FROM (      ";          // Because UNION ALL exists, make it a subquery.
            // The ::text casts give both branches of the UNION ALL the same column type.
            sSql += "   SELECT SCHEMANAME AS SCHEMANAME, TABLENAME AS OBJECTNAME, 'T'::text AS OBJECT_TYPE FROM pg_tables ";
            if (includeViews)
            {
                sSql += "     UNION ALL";
                sSql += "     SELECT SCHEMANAME AS SCHEMANAME, VIEWNAME AS OBJECTNAME, 'V'::text AS OBJECT_TYPE FROM pg_views ";
            }
            sSql += "  ) OBJ";

            // The schema filter applies only when SchemaName is set and showAllSchemas is false,
            // and it compares upper-cased names.
            if (!(string.IsNullOrEmpty(this.SchemaName)) && !showAllSchemas)
            {
                sSql += "  WHERE UPPER(SCHEMANAME) = UPPER('" + EscapeSqlLiteral(this.SchemaName) + "') ";
            }
            sSql += "  ORDER BY OBJ.OBJECT_TYPE ,OBJ.SCHEMANAME, OBJ.OBJECTNAME  ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                TableInfo tInfo = new TableInfo();
                tInfo.SchemaName = DataIntegratorUtils.NvlStr(rw["SCHEMANAME"]);
                tInfo.TableName = DataIntegratorUtils.NvlStr(rw["OBJECTNAME"]);
                if (DataIntegratorUtils.NvlStr(rw["OBJECT_TYPE"]) == "V")
                {
                    tInfo.IsView = true;
                }
                else
                {
                    tInfo.IsView = false;
                }
                lstTables.Add(tInfo);
            }
        }

        /// <summary>
        /// Lists SQL Server objects from sys.objects: user tables ('U') and optionally views ('V'),
        /// ordered by schema id, type and name.
        /// </summary>
        protected void GetSqlServerTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            DataSet rs = new DataSet();

            string sSql = "";
            // SQL Server
            sSql += " SELECT SCHEMA_NAME(schema_id) SCHEMA_NAME ";
            sSql += "      , name TABLE_NAME  ";
            sSql += "      , type OBJECT_TYPE  ";
            sSql += "  FROM sys.objects ";
            // WHERE is always written. The optional schema condition ends with AND, so the type
            // group can follow in either case.
            sSql += "  WHERE ";
            if (!(string.IsNullOrEmpty(this.SchemaName)) && !showAllSchemas)
            {
                sSql += "  UPPER(SCHEMA_NAME(schema_id))='" + EscapeSqlLiteral(this.SchemaName.ToUpper()) + "' AND ";
            }
            sSql += "    (type='U' ";
            if (includeViews)
            {
                sSql += "     OR type='V' ";
            }
            sSql += "  ) ";
            sSql += "  ORDER BY schema_id, type ";
            sSql += "         , name ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                TableInfo tInfo = new TableInfo();
                tInfo.SchemaName = DataIntegratorUtils.NvlStr(rw["SCHEMA_NAME"]);
                tInfo.TableName = DataIntegratorUtils.NvlStr(rw["TABLE_NAME"]);
                // sys.objects.type is char(2), so a view comes back as "V " and needs Trim before
                // the comparison.
                if (DataIntegratorUtils.NvlStr(rw["OBJECT_TYPE"]).Trim() == "V")
                {
                    tInfo.IsView = true;
                }
                else
                {
                    tInfo.IsView = false;
                }
                lstTables.Add(tInfo);
            }

        }

        /// <summary>
        /// Lists tables, and optionally views, from ALL_OBJECTS, which covers the objects visible
        /// to the connected user in every schema unless SchemaName narrows it.
        /// </summary>
        protected void GetOracleTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            DataSet rs = new DataSet();
            string sSql = "";

            // Oracle
            sSql += " SELECT OWNER ";
            sSql += "      , OBJECT_NAME  ";
            sSql += "      , OBJECT_TYPE  ";
            sSql += "   FROM ALL_OBJECTS ";
            sSql += "  WHERE  ";
            if (!(string.IsNullOrEmpty(this.SchemaName)) && !showAllSchemas)
            {
                sSql += "  UPPER(OWNER)='" + EscapeSqlLiteral(this.SchemaName.ToUpper()) + "'  AND ";
            }
            sSql += "  (OBJECT_TYPE='TABLE' ";
            if (includeViews)
            {
                sSql += "     OR OBJECT_TYPE='VIEW' ";
            }
            sSql += " ) ";
            sSql += "  ORDER BY OWNER , OBJECT_TYPE ";
            sSql += "         , OBJECT_NAME ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                TableInfo tInfo = new TableInfo();
                tInfo.SchemaName = DataIntegratorUtils.NvlStr(rw["OWNER"]);
                tInfo.TableName = DataIntegratorUtils.NvlStr(rw["OBJECT_NAME"]);
                if (DataIntegratorUtils.NvlStr(rw["OBJECT_TYPE"]) == "VIEW")
                {
                    tInfo.IsView = true;
                }
                else
                {
                    tInfo.IsView = false;
                }
                lstTables.Add(tInfo);
            }
        }

        // MySQL
        protected void GetMySqlTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            // Lists MySQL base tables, and optionally views, from information_schema.tables.
            DataSet rs = new DataSet();
            string sSql = "";

            // MySQL
            sSql += " SELECT  T.TABLE_SCHEMA , T.TABLE_NAME,T.TABLE_TYPE ";
            sSql += "   FROM  information_schema.tables T     ";
            // The opening parenthesis is closed in both branches below: after the VIEW
            // alternative, or on its own.
            sSql += "  WHERE (T.TABLE_TYPE ='BASE TABLE' ";
            if (includeViews)
            {
                sSql += "     OR  T.TABLE_TYPE ='VIEW') ";
            }
            else
            {
                sSql += " ) ";
            }

            // The schema condition follows the closed type group, so it always joins with AND.
            if (!(string.IsNullOrEmpty(this.SchemaName)) && !showAllSchemas)
            {
                sSql += "  AND  UPPER(T.TABLE_SCHEMA) = UPPER('" + EscapeSqlLiteral(this.SchemaName) + "') ";
            }
            sSql += "  ORDER BY T.TABLE_SCHEMA ,T.TABLE_TYPE ,  T.TABLE_NAME ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                TableInfo tInfo = new TableInfo();
                tInfo.SchemaName = DataIntegratorUtils.NvlStr(rw["TABLE_SCHEMA"]);
                tInfo.TableName = DataIntegratorUtils.NvlStr(rw["TABLE_NAME"]);
                if (DataIntegratorUtils.NvlStr(rw["TABLE_TYPE"]) == "VIEW")
                {
                    tInfo.IsView = true;
                }
                else
                {
                    tInfo.IsView = false;
                }
                lstTables.Add(tInfo);
            }
        }

        /// <summary>
        /// DB2 listing from SYSCAT.TABLES, where type 'T' marks tables and 'V' marks views.
        /// </summary>
        protected void GetDB2TableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            DataSet rs = new DataSet();

            string sSql = "";

            // DB2
            sSql += " SELECT OBJ.TABSCHEMA SCHEMANAME , OBJ.TABNAME OBJECTNAME , OBJ.TYPE AS OBJECT_TYPE ";
            sSql += "   FROM  SYSCAT.TABLES OBJ  ";
            if (includeViews)
            {
                sSql += "  WHERE OBJ.TYPE IN ('T','V') ";
            }
            else
            {
                sSql += "  WHERE OBJ.TYPE = 'T' ";
            }
            if (!(string.IsNullOrEmpty(this.SchemaName)) && !showAllSchemas)
            {
                sSql += "  AND UPPER(OBJ.TABSCHEMA) = UPPER('" + EscapeSqlLiteral(this.SchemaName) + "') ";
            }
            sSql += "  ORDER BY OBJ.TYPE ,OBJ.TABSCHEMA, OBJ.TABNAME  ";
            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                // SCHEMANAME , OBJECTNAME , OBJECT_TYPE
                TableInfo tInfo = new TableInfo();
                tInfo.SchemaName = DataIntegratorUtils.NvlStr(rw["SCHEMANAME"]);
                tInfo.TableName = DataIntegratorUtils.NvlStr(rw["OBJECTNAME"]);
                if (DataIntegratorUtils.NvlStr(rw["OBJECT_TYPE"]) == "V")
                {
                    tInfo.IsView = true;
                }
                else
                {
                    tInfo.IsView = false;
                }
                lstTables.Add(tInfo);
            }
        }

        /// <summary>
        /// Service = Get ODBC Tables
        /// </summary>
        /// <param name="lstTables"></param>
        /// <param name="includeViews"></param>
        protected void GetOdbcTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            // Uses the ADO.NET schema collections of conn instead of SQL. The connection is opened
            // only when needed, and closed again only in that case.
            bool isCloseConnection = false;

            if (this.conn.State != ConnectionState.Open)
            {
                this.conn.Open();
                isCloseConnection = true;
            }
            // The ODBC "Tables" collection names the schema column TABLE_SCHEM.
            DataTable tables = this.conn.GetSchema("Tables");

            foreach (DataRow row in tables.Rows)
            {
                TableInfo tInfo = new TableInfo();
                tInfo.SchemaName = DataIntegratorUtils.NvlStr(row["TABLE_SCHEM"]);
                tInfo.TableName = DataIntegratorUtils.NvlStr(row["TABLE_NAME"]);
                tInfo.IsView = false;

                // A row is kept when no SchemaName is set, when its schema equals SchemaName
                // ignoring case, or when showAllSchemas is true.
                if (((string.IsNullOrEmpty(this.SchemaName) || (this.SchemaName.ToUpper() == tInfo.SchemaName.ToUpper()))) | showAllSchemas)
                {
                    lstTables.Add(tInfo);
                }
            }
            if (includeViews)
            {
                DataTable views = this.conn.GetSchema("Views");

                foreach (DataRow row in views.Rows)
                {
                    TableInfo tInfo = new TableInfo();
                    tInfo.SchemaName = DataIntegratorUtils.NvlStr(row["TABLE_SCHEM"]);
                    tInfo.TableName = DataIntegratorUtils.NvlStr(row["TABLE_NAME"]);
                    tInfo.IsView = false;

                    if (((string.IsNullOrEmpty(this.SchemaName) || (this.SchemaName.ToUpper() == tInfo.SchemaName.ToUpper()))) | showAllSchemas)
                    {
                        lstTables.Add(tInfo);
                    }
                }
            }

            if (isCloseConnection)
            {
                this.conn.Close();
            }
        }
        /// <summary>
        /// BigQuery and Snowflake use their own SQL. Any other ODBC product is read from the
        /// driver's Columns schema collection over a separate connection made from
        /// ConnectionString.
        /// </summary>
        protected void GetOdbcTableInfo(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            if (this.DbProductName == CommonEnums.DataSourceProductName.BigQuery)
            {
                GetBigQueryColumnsList(tableInfo, ref lstColumns);
            }
            else if (this.DbProductName == CommonEnums.DataSourceProductName.Snowflake)
            {
                GetSnowFlakeColumnsList(tableInfo, ref lstColumns);
            }
            else
            {
                using (var conn = new OdbcConnection(this.ConnectionString))
                {
                    try
                    {
                        conn.Open();

                        // The restrictions are catalog, schema and table, and null means no
                        // restriction. An empty schema therefore searches every schema and can
                        // return same-named tables from several schemas.
                        string[] restrictions = { null, string.IsNullOrEmpty(tableInfo.SchemaName) ? null : tableInfo.SchemaName, tableInfo.TableName };

                        DataTable columns = ((OdbcConnection)conn).GetSchema(OdbcMetaDataCollectionNames.Columns, restrictions);

                        foreach (DataRow row in columns.Rows)
                        {
                            var o = new TableColumnInfo();

                            string sColumnName = DataIntegratorUtils.NvlStr(row["COLUMN_NAME"]);
                            string sNULLABLE = DataIntegratorUtils.NvlStr(row["NULLABLE"]);
                            o.ColumnName = sColumnName;
                            // NULLABLE 0 is the ODBC value for a column that does not accept NULL.
                            if (sNULLABLE == "0")
                            {
                                o.NotNull = true;
                            }
                            o.ColumnType = DataIntegratorUtils.NvlStr(row["TYPE_NAME"]);
                            lstColumns.Add(o);
                        }
                    }
                    finally
                    {
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Reads DB2 columns in column order with the primary-key flag and constraint name from
        /// SYSCAT. The left join gives non-key columns NULL key fields.
        /// </summary>
        protected void GetDb2ColumnsList(TableInfo table, ref List<TableColumnInfo> lstColumns)
        {
            DataSet rs = new DataSet();
            string sSql = "";

            // DB2
            sSql += "   SELECT PKCOL.PK ";
            sSql += "        , PKCOL.CONSTNAME PKNAME ";
            sSql += "        , COLS.COLNAME COLUMN_NAME ";
            sSql += "        , COLS.TYPENAME DATA_TYPE ";
            sSql += "        , COLS.NULLS NULLABLE ";
            sSql += "     FROM SYSCAT.COLUMNS COLS ";
            sSql += "     LEFT JOIN  ";
            sSql += "       (  SELECT KEYC.TABSCHEMA ";
            sSql += "               , KEYC.TABNAME ";
            sSql += "               , KEYC.COLNAME ";
            sSql += "               , KEYC.CONSTNAME ";
            sSql += "               , CONS.TYPE PK ";
            sSql += "            FROM SYSCAT.KEYCOLUSE KEYC ";
            sSql += "           INNER JOIN SYSCAT.TABCONST CONS ";
            sSql += "              ON KEYC.TABSCHEMA= CONS.TABSCHEMA ";
            sSql += "             AND KEYC.TABNAME= CONS.TABNAME ";
            sSql += "             AND KEYC.CONSTNAME = CONS.CONSTNAME ";
            sSql += "             AND CONS.TYPE='P' ";
            sSql += "        ) PKCOL ";
            sSql += "         ON COLS.TABSCHEMA= PKCOL.TABSCHEMA ";
            sSql += "       AND COLS.TABNAME= PKCOL.TABNAME ";
            sSql += "       AND COLS.COLNAME= PKCOL.COLNAME ";
            sSql += "    WHERE  COLS.TABNAME = '" + EscapeSqlLiteral(table.TableName) + "' ";
            if (!(string.IsNullOrEmpty(table.SchemaName)))
            {
                sSql += "         AND  COLS.TABSCHEMA = '" + EscapeSqlLiteral(table.SchemaName) + "' ";
            }
            sSql += "   ORDER BY COLS.TABNAME,COLS.COLNO ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                var o = new TableColumnInfo();

                string sColumnName = DataIntegratorUtils.NvlStr(rw["COLUMN_NAME"]);
                string sPK = DataIntegratorUtils.NvlStr(rw["PK"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["NULLABLE"]);
                o.ColumnName = sColumnName;
                // TYPE 'P' from the joined constraint marks a key column, and NULLS 'N' marks NOT
                // NULL.
                if (sPK == "P")
                {
                    o.Pk = true;
                }
                if (sNULLABLE == "N")
                {
                    o.NotNull = true;
                }
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["DATA_TYPE"]);

                o.PKName = DataIntegratorUtils.NvlStr(rw["PKNAME"]);
                lstColumns.Add(o);
            }
        }

        protected void GetColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns, DataIntegratorCommon.Common.CommonEnums.DatabaseType dbType)
        {
            if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle)          // Oracle
            {
                GetOracleColumnsList(tableInfo, ref lstColumns);
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.SQLServer)  // SQL Server
            {
                GetSqlServerColumnsList(tableInfo, ref lstColumns);
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.MySQL)      // MySQL
            {
                GetMySqlColumnsList(tableInfo, ref lstColumns);
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.PostgreSQL) // PostgreSQL
            {
                GetNpgsqlColumnsList(tableInfo, ref lstColumns);
            }
        }

        /// <summary>
        /// Wraps a SELECT so that at most iRecordCount rows come back, in each dialect's form.
        /// Example with 10: Oracle "SELECT * FROM (q) WHERE ROWNUM &lt;=10", SQL Server "SELECT TOP
        /// 10 * FROM (q) T", MySQL and PostgreSQL "... LIMIT 10". Other types get the SELECT back
        /// unchanged.
        /// </summary>
        protected string GetSelectLimitedSql(string sSelect, int iRecordCount, DataIntegratorCommon.Common.CommonEnums.DatabaseType dbType)
        {
            if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle)      // Oracle
            {
                return "SELECT  * FROM ( " + sSelect + ")  WHERE ROWNUM <=" + iRecordCount.ToString();
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.SQLServer)  // SQL Server
            {
                // SQL Server requires an alias on a derived table, hence T.
                return "SELECT TOP " + iRecordCount.ToString() + " * FROM ( " + sSelect + ") T";
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.MySQL)  // MySQL
            {
                return "SELECT * FROM ( " + sSelect + ") T LIMIT " + iRecordCount.ToString();
            }
            else if (dbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.PostgreSQL)  // PostgreSQL
            {
                return "SELECT * FROM ( " + sSelect + ") T LIMIT " + iRecordCount.ToString();
            }
            return sSelect;
        }

        /// <summary>
        /// Reads SQL Server columns in column order with their type name and primary-key
        /// information; IsView decides between sys.views and sys.tables.
        /// </summary>
        protected void GetSqlServerColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            DataSet rs = new DataSet();
            string sSql = "";

            // SQL Server
            sSql += "   SELECT ";
            sSql += "      col.name AS column_name, ";
            sSql += "      col.is_nullable, ";
            sSql += "      types.name AS data_type, ";
            sSql += "  \t   primary_keys.pk_type , ";
            sSql += "  \t   primary_keys.pk_name  ";
            sSql += "  FROM ";
            if (tableInfo.IsView)
            {
                sSql += "      sys.views tab";
            }
            else
            {
                sSql += "      sys.tables tab";
            }
            sSql += "  INNER JOIN ";
            sSql += "      sys.schemas ";
            sSql += "  ON ";
            sSql += "      tab.schema_id = schemas.schema_id ";
            // N'' literals keep Unicode table and schema names intact.
            sSql += "  \tAND tab.name =N'" + EscapeSqlLiteral(tableInfo.TableName) + "'  ";
            if (!(string.IsNullOrEmpty(tableInfo.SchemaName)))
            {
                sSql += "  \tAND schemas.name =N'" + EscapeSqlLiteral(tableInfo.SchemaName) + "'  ";
            }
            sSql += "  INNER JOIN ";
            sSql += "      sys.columns col";
            sSql += "  ON ";
            sSql += "      tab.object_id = col.object_id ";
            sSql += "  INNER JOIN ";
            sSql += "      sys.types ";
            sSql += "  ON ";
            // Joining on user_type_id reports the name of a user-defined type instead of its base
            // type.
            sSql += "      col.user_type_id = types.user_type_id ";
            // The left join gives pk_type 'PK' and the key name only to columns of the primary
            // key's index.
            sSql += "  LEFT OUTER JOIN ";
            sSql += "      ( ";
            sSql += "      SELECT ";
            sSql += "          index_columns.object_id, ";
            sSql += "          index_columns.column_id, ";
            sSql += "          index_columns.key_ordinal, ";
            sSql += "  \t\t   key_constraints.type as pk_type, ";
            sSql += "  \t\t   key_constraints.name as pk_name ";
            sSql += "      FROM ";
            sSql += "          sys.index_columns ";
            sSql += "      INNER JOIN ";
            sSql += "          sys.key_constraints ";
            sSql += "      ON ";
            sSql += "          key_constraints.type = 'PK' ";
            sSql += "      AND ";
            sSql += "          index_columns.object_id = key_constraints.parent_object_id ";
            sSql += "      AND ";
            sSql += "          index_columns.index_id = key_constraints.unique_index_id ";
            sSql += "      ) AS primary_keys ";
            sSql += "  ON ";
            sSql += "      col.object_id = primary_keys.object_id ";
            sSql += "  AND ";
            sSql += "      col.column_id = primary_keys.column_id ";
            sSql += "  ORDER BY  col.column_id ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                var o = new TableColumnInfo();

                string sColumnName = DataIntegratorUtils.NvlStr(rw["column_name"]);
                string sPK = DataIntegratorUtils.NvlStr(rw["pk_type"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["is_nullable"]);
                o.ColumnName = sColumnName;
                if (sPK == "PK")
                {
                    o.Pk = true;
                }
                if (sNULLABLE == "0")
                {
                    o.NotNull = true;
                }
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["data_type"]);

                o.PKName = DataIntegratorUtils.NvlStr(rw["pk_name"]);
                lstColumns.Add(o);
            }
        }

        /// <summary>
        /// Reads Oracle columns in COLUMN_ID order with the primary-key constraint name. Schema and
        /// table are compared upper-cased, so tableInfo.SchemaName must not be null.
        /// </summary>
        protected void GetOracleColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            DataSet rs = new DataSet();
            string sSql = "";

            sSql += " SELECT T.COLUMN_ID ";
            sSql += "      , P.CONSTRAINT_TYPE PK ";
            sSql += "      , P.CONSTRAINT_NAME PKNAME ";
            sSql += "      , T.COLUMN_NAME ";
            sSql += "      , T.DATA_TYPE ";
            sSql += "      , T.NULLABLE ";
            sSql += "   FROM ALL_TAB_COLUMNS T ";
            sSql += "   LEFT JOIN (SELECT S.OWNER ";
            sSql += "                   , S.TABLE_NAME ";
            sSql += "                   , S.CONSTRAINT_NAME ";
            sSql += "                   , COL.COLUMN_NAME ";
            sSql += "                   , S.CONSTRAINT_TYPE   ";
            sSql += "               FROM ALL_CONSTRAINTS S ";
            sSql += "              INNER JOIN ALL_CONS_COLUMNS COL ";
            sSql += "                 ON S.OWNER=COL.OWNER   ";
            sSql += "                AND S.TABLE_NAME=COL.TABLE_NAME   ";
            sSql += "                AND S.CONSTRAINT_NAME=COL.CONSTRAINT_NAME  ";
            sSql += "                AND S.CONSTRAINT_TYPE='P') P ";
            sSql += "     ON T.OWNER     =P.OWNER  ";
            sSql += "    AND T.TABLE_NAME=P.TABLE_NAME  ";
            sSql += "    AND T.COLUMN_NAME=P.COLUMN_NAME ";
            sSql += "  WHERE UPPER(T.OWNER)='" + EscapeSqlLiteral(tableInfo.SchemaName.ToUpper()) + "' ";
            sSql += "    AND UPPER(T.TABLE_NAME)='" + EscapeSqlLiteral(tableInfo.TableName.ToUpper()) + "' ";
            sSql += "  ORDER BY T.COLUMN_ID  ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                var o = new TableColumnInfo();

                string sColumnName = DataIntegratorUtils.NvlStr(rw["COLUMN_NAME"]);
                string sPK = DataIntegratorUtils.NvlStr(rw["PK"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["NULLABLE"]);
                o.ColumnName = sColumnName;
                // CONSTRAINT_TYPE 'P' marks key columns, and NULLABLE 'N' marks NOT NULL.
                if (sPK == "P")
                {
                    o.Pk = true;
                }
                if (sNULLABLE == "N")
                {
                    o.NotNull = true;
                }
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["DATA_TYPE"]);

                o.PKName = DataIntegratorUtils.NvlStr(rw["PKNAME"]);
                lstColumns.Add(o);
            }
        }

        // MySQL
        protected void GetMySqlColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            // MySQL: COLUMN_KEY 'PRI' marks primary-key columns and IS_NULLABLE 'NO' marks NOT
            // NULL. Schema and table names are compared as given, not upper-cased.
            DataSet rs = new DataSet();
            string sSql = "";

            sSql += " SELECT C.COLUMN_NAME ";
            sSql += "      , C.DATA_TYPE ";
            sSql += "      , C.COLUMN_KEY ";
            sSql += "      , C.IS_NULLABLE ";
            sSql += "   FROM INFORMATION_SCHEMA.COLUMNS C ";
            sSql += "  WHERE C.table_schema='" + EscapeSqlLiteral(tableInfo.SchemaName) + "' ";
            sSql += "    AND C.table_name='" + EscapeSqlLiteral(tableInfo.TableName) + "' ";
            sSql += "  ORDER BY ordinal_position  ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                // COLUMN_NAME , DATA_TYPE , COLUMN_KEY , IS_NULLABLE
                var o = new TableColumnInfo();
                string sColumnName = DataIntegratorUtils.NvlStr(rw["COLUMN_NAME"]);
                string sPK = DataIntegratorUtils.NvlStr(rw["COLUMN_KEY"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["IS_NULLABLE"]);
                o.ColumnName = sColumnName;
                if (sPK == "PRI")
                {
                    o.Pk = true;
                }
                if (sNULLABLE == "NO")
                {
                    o.NotNull = true;
                }
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["DATA_TYPE"]);
                lstColumns.Add(o);
            }
        }

        /// <summary>
        /// PostgreSQL: a left join to the primary-key constraints gives key columns a
        /// constraint_type of 'PRIMARY KEY'; columns come in ordinal order.
        /// </summary>
        protected void GetNpgsqlColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            DataSet rs = new DataSet();
            string sSql = string.Empty;

            sSql += "SELECT ";
            sSql += "    col.column_name  ";
            sSql += "    ,col.data_type  ";
            sSql += "    ,col.is_nullable  ";
            sSql += "\t, tpk.constraint_name ";
            sSql += "\t, tpk.constraint_type ";
            sSql += "FROM ";
            sSql += "    information_schema.columns col ";
            sSql += "left join \t ";
            sSql += "(SELECT tc.table_catalog ";
            sSql += "      , tc.table_schema ";
            sSql += "      , tc.table_name ";
            sSql += "      , tc.constraint_name ";
            sSql += "      , tc.constraint_type ";
            sSql += "      , ccu.column_name ";
            sSql += " FROM information_schema.table_constraints tc ";
            sSql += "INNER join information_schema.constraint_column_usage ccu  ";
            sSql += "   on tc.table_catalog=ccu.table_catalog ";
            sSql += "  and tc.table_schema=ccu.table_schema ";
            sSql += "  and tc.table_name=ccu.table_name ";
            sSql += "  and tc.constraint_name=ccu.constraint_name ";
            sSql += "WHERE tc.constraint_type='PRIMARY KEY') tpk ";
            sSql += "   on col.table_catalog=tpk.table_catalog ";
            sSql += "  and col.table_schema=tpk.table_schema ";
            sSql += "  and col.table_name=tpk.table_name ";
            sSql += "  and col.column_name=tpk.column_name ";
            sSql += "WHERE col.table_schema = '" + EscapeSqlLiteral(tableInfo.SchemaName) + "'";
            sSql += "  AND col.table_name = '" + EscapeSqlLiteral(tableInfo.TableName) + "'\t ";
            sSql += "ORDER BY ";
            sSql += "    col.ordinal_position ";

            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                var o = new TableColumnInfo();

                string sColumnName = DataIntegratorUtils.NvlStr(rw["column_name"]);
                string sPK = DataIntegratorUtils.NvlStr(rw["constraint_type"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["is_nullable"]);
                o.ColumnName = sColumnName;
                if (sPK == "PRIMARY KEY")
                {
                    o.Pk = true;
                }
                if (sNULLABLE == "NO")
                {
                    o.NotNull = true;
                }
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["data_type"]);
                lstColumns.Add(o);
            }
        }

        /// <summary>
        /// BigQuery: the INFORMATION_SCHEMA views are qualified by dataset, so SchemaName appears
        /// both in the backtick names and in the WHERE. is_primary_key is derived as YES or NO from
        /// the left join.
        /// </summary>
        protected void GetBigQueryColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.AppendLine("WITH pk_columns AS (");
            sbSql.AppendLine("  SELECT");
            sbSql.AppendLine("    kcu.table_name,");
            sbSql.AppendLine("    kcu.column_name");
            sbSql.AppendLine("  FROM");
            sbSql.AppendLine("    `" + tableInfo.SchemaName + ".INFORMATION_SCHEMA.KEY_COLUMN_USAGE` kcu");
            sbSql.AppendLine("  JOIN");
            sbSql.AppendLine("    `" + tableInfo.SchemaName + ".INFORMATION_SCHEMA.TABLE_CONSTRAINTS` tc");
            sbSql.AppendLine("  ON");
            sbSql.AppendLine("    kcu.constraint_name = tc.constraint_name");
            sbSql.AppendLine("  WHERE");
            sbSql.AppendLine("    tc.constraint_type = 'PRIMARY KEY'");
            sbSql.AppendLine(")");
            sbSql.AppendLine("SELECT");
            sbSql.AppendLine("  c.column_name,");
            sbSql.AppendLine("  c.data_type,");
            sbSql.AppendLine("  c.is_nullable,");
            sbSql.AppendLine("  CASE");
            sbSql.AppendLine("    WHEN pk.column_name IS NOT NULL THEN 'YES'");
            sbSql.AppendLine("    ELSE 'NO'");
            sbSql.AppendLine("  END AS is_primary_key");
            sbSql.AppendLine("FROM");
            sbSql.AppendLine("  `" + tableInfo.SchemaName + ".INFORMATION_SCHEMA.COLUMNS` c");
            sbSql.AppendLine("LEFT JOIN");
            sbSql.AppendLine("  pk_columns pk");
            sbSql.AppendLine("ON");
            sbSql.AppendLine("  c.table_name = pk.table_name AND c.column_name = pk.column_name");
            sbSql.AppendLine("WHERE");
            sbSql.AppendLine("  c.table_schema = '" + EscapeSqlLiteral(tableInfo.SchemaName) + "'");
            sbSql.AppendLine("AND ");
            sbSql.AppendLine("  c.table_name = '" + EscapeSqlLiteral(tableInfo.TableName) + "'");

            DataSet rs = new DataSet();
            string sSql = sbSql.ToString();
            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                var o = new TableColumnInfo();

                string sColumnName = DataIntegratorUtils.NvlStr(rw["column_name"]);
                string sPK = DataIntegratorUtils.NvlStr(rw["is_primary_key"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["is_nullable"]);
                o.ColumnName = sColumnName;
                if (sPK == "YES")
                {
                    o.Pk = true;
                }
                if (sNULLABLE == "NO")
                {
                    o.NotNull = true;
                }
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["data_type"]);
                lstColumns.Add(o);
            }
        }

        /// <summary>
        /// Snowflake: SHOW PRIMARY KEYS fills a set of key names, then INFORMATION_SCHEMA.COLUMNS
        /// gives the columns in ordinal order. The set uses ordinal comparison, so a key name must
        /// match its column name exactly.
        /// </summary>
        protected void GetSnowFlakeColumnsList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            DataSet rs = new DataSet();
            HashSet<string> primaryKeys = new HashSet<string>();

            // SnowFlakeには主キー情報を取得するSQLが用意されていないので、それぞれのSQLで結果を取得する
            string sSql = $@"SHOW PRIMARY KEYS IN TABLE {tableInfo.SchemaName}.{tableInfo.TableName};";
            this.SelectData(sSql, rs);
            foreach (DataRow row in rs.Tables[0].Rows)
            {
                primaryKeys.Add(DataIntegratorUtils.NvlStr(row["column_name"]));
            }

            sSql = $@"
            SELECT COLUMN_NAME, DATA_TYPE, IS_NULLABLE
              FROM INFORMATION_SCHEMA.COLUMNS
             WHERE TABLE_SCHEMA = '{EscapeSqlLiteral(tableInfo.SchemaName)}' AND TABLE_NAME = '{EscapeSqlLiteral(tableInfo.TableName)}'
             ORDER BY ORDINAL_POSITION";

            rs = new DataSet();
            this.SelectData(sSql, rs);

            // Give the result as a list
            foreach (DataRow rw in rs.Tables[0].Rows)
            {
                var o = new TableColumnInfo();

                string sColumnName = DataIntegratorUtils.NvlStr(rw["COLUMN_NAME"]);
                string sNULLABLE = DataIntegratorUtils.NvlStr(rw["IS_NULLABLE"]);
                o.ColumnName = sColumnName;
                o.Pk = primaryKeys.Contains(sColumnName);
                if (sNULLABLE == "NO")
                {
                    o.NotNull = true;
                }
                // DataRow lookup by column name ignores case when the name is unambiguous, so
                // "data_type" finds DATA_TYPE.
                o.ColumnType = DataIntegratorUtils.NvlStr(rw["data_type"]);
                lstColumns.Add(o);
            }
        }

        /// <summary>
        /// Turns a loaded table's columns into TableColumnInfo entries with the CLR type name, such
        /// as String or Double, as ColumnType. Each column is also written to the console.
        /// </summary>
        public void GetDataTableColumns(DataTable table, ref List<TableColumnInfo> lstColumn)
        {
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                Console.WriteLine(string.Format("{0} {1}", table.Columns[i].ColumnName, table.Columns[i].DataType));

                TableColumnInfo tableColumnInfo = new TableColumnInfo();
                tableColumnInfo.ColumnName = table.Columns[i].ColumnName;
                tableColumnInfo.ColumnType = (table.Columns[i].DataType).Name;
                lstColumn.Add(tableColumnInfo);
            }
        }

        /// <summary>
        /// Example: "data.csv" becomes the temp directory plus "data", the 32 hex digits of a new
        /// GUID, a yyMMddHHmmss stamp and ".csv", so downloads of the same name do not collide.
        /// </summary>
        protected string GetTempWorkFileName(string FileName)
        {
            string dt = Guid.NewGuid().ToString().Replace("-", "");
            string localFileFullName = Path.Combine(
                DataIntegratorUtils.GetTempDir(),
                Path.GetFileNameWithoutExtension(FileName) + dt + DateTime.Now.ToString("yyMMddHHmmss") + Path.GetExtension(FileName));
            return localFileFullName;
        }

        /// <summary>
        /// Registers a temp file for ClearTempFiles. Blank names, and names already listed
        /// (ignoring case), are skipped, and LastTempFileName changes only when a name is added.
        /// </summary>
        protected void AddTempFile(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) return;

            if (LstTempFileNames == null)
                LstTempFileNames = new List<string>();

            foreach (var n in LstTempFileNames)
                if (string.Equals(n, fileName, StringComparison.OrdinalIgnoreCase))
                    return;

            LastTempFileName = fileName;
            LstTempFileNames.Add(fileName);
        }

        /// <summary>
        /// Since the remote file is retrieved in a temporary folder on the server, delete it at the end of processing.
        /// </summary>
        public void ClearTempFiles()
        {
            try
            {
                // The set merges LastTempFileName with the list, ignoring case, so no file is
                // deleted twice.
                var files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                if (!string.IsNullOrWhiteSpace(LastTempFileName))
                    files.Add(LastTempFileName);

                if (LstTempFileNames != null)
                {
                    foreach (var f in LstTempFileNames)
                        if (!string.IsNullOrWhiteSpace(f))
                            files.Add(f);
                }

                if (files.Count == 0) return;

                foreach (var f in files)
                {
                    try
                    {
                        // A failed deletion, for example of a file still open, is ignored and the
                        // loop goes on.
                        if (File.Exists(f))
                            File.Delete(f);
                    }
                    catch { /* ignore */ }
                }

                // Only the list is cleared; LastTempFileName keeps its value.
                if (LstTempFileNames != null)
                    LstTempFileNames.Clear();
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Returns a local path from which to read the named file. FileSystem returns the path
        /// inside the configured folder without copying. Remote storages download to a unique temp
        /// path and register it for ClearTempFiles, and the Web API saves one response. An empty
        /// string means nothing was downloaded.
        /// </summary>
        public string GetDownloadRemoteFile(string FileName)
        {
            string localFileFullName = string.Empty;

            string msg = string.Empty;
            int iResult = 0;
            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                // No copy is made and nothing is registered, so ClearTempFiles never touches this
                // file.
                localFileFullName = Path.Combine(this.FileStorageConfig.File_FilePath, FileName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
            {
                localFileFullName = GetTempWorkFileName(FileName);

                FtpUtils FtpUtils = new FtpUtils(this.FileStorageConfig.File_FtpSetting, this.SystemEncryptionKey);
                iResult = FtpUtils.DownloadFile(FileName, localFileFullName, ref msg);
                // Helper result codes: 0 returns an empty path, -1 throws with the helper's
                // message, and any other value counts as a successful download.
                if (iResult == 0)
                {
                    return string.Empty;
                }
                else if (iResult == -1)
                {
                    throw new Exception(msg);
                }
                AddTempFile(localFileFullName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
            {
                localFileFullName = GetTempWorkFileName(FileName);

                SftpUtils SftpUtils = new SftpUtils(FileStorageConfig.File_SshSetting, SystemEncryptionKey);
                iResult = SftpUtils.DownloadFile(FileName, localFileFullName, ref msg);
                if (iResult == 0)
                {
                    return string.Empty;
                }
                else if (iResult == -1)
                {
                    throw new Exception(msg);
                }
                AddTempFile(localFileFullName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
            {
                localFileFullName = GetTempWorkFileName(FileName);

                AwsS3Utils AwsS3Utils = new AwsS3Utils(this.FileStorageConfig.File_AwsS3Setting);
                iResult = AwsS3Utils.DownloadFile(FileName, localFileFullName, ref msg);
                if (iResult == 0)
                {
                    return string.Empty;
                }
                else if (iResult == -1)
                {
                    throw new Exception(msg);
                }
                AddTempFile(localFileFullName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
            {
                localFileFullName = GetTempWorkFileName(FileName);

                OciOsUtils OciOsUtils = new OciOsUtils(this.FileStorageConfig.File_OciOsSetting);
                iResult = OciOsUtils.DownloadFile(FileName, localFileFullName, ref msg);
                if (iResult == 0)
                {
                    return string.Empty;
                }
                else if (iResult == -1)
                {
                    throw new Exception(msg);
                }
                AddTempFile(localFileFullName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
            {
                localFileFullName = GetTempWorkFileName(FileName);

                GcpCloudStorageUtils GcpCloudStorageUtils = new GcpCloudStorageUtils(this.FileStorageConfig.File_GcpCloudStorageSetting);
                iResult = GcpCloudStorageUtils.DownloadFile(FileName, localFileFullName, ref msg);
                if (iResult == 0)
                {
                    return string.Empty;
                }
                else if (iResult == -1)
                {
                    throw new Exception(msg);
                }
                AddTempFile(localFileFullName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                localFileFullName = GetTempWorkFileName(FileName);

                AzureBlobStorageUtils AzureBlobStorageUtils = new AzureBlobStorageUtils(this.FileStorageConfig.File_AzureBlobStorageSetting, this.SystemEncryptionKey);
                iResult = AzureBlobStorageUtils.DownloadFile(FileName, localFileFullName, ref msg);
                if (iResult == 0)
                {
                    return string.Empty;
                }
                else if (iResult == -1)
                {
                    throw new Exception(msg);
                }
                AddTempFile(localFileFullName);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.WEBSERVICEAPI)
            {
                // Single page only. The first file is used as the DB file name.
                string sMsg = string.Empty;
                WebServiceApiPagingSetting paging = this.WebRequestConfig?.PagingSetting;
                // A raw file output cannot span several pages, so any paging mode other than None
                // is refused before a request is sent.
                if (WebApiRawFileOutput && paging != null && paging.PagingMode != CommonEnums.WebServiceApiPagingMode.None)
                {
                    throw new NotSupportedException("A raw file output holds a single Web API response. Paging is not supported.");
                }
                // With maxPages 1 the single-request path of GetDownloadRemoteFilesListFromAPI is
                // always taken.
                List<string> lstFiles = GetDownloadRemoteFilesListFromAPI(FileName, ref sMsg, 1);
                if (lstFiles.Count > 0)
                {
                    // The download method has already registered the file; LastTempFileName is set
                    // again so that it points at this response.
                    LastTempFileName = lstFiles[0];
                    return LastTempFileName;
                }
                else
                {
                    return string.Empty;
                }
            }
            return localFileFullName;
        }

        /// <summary>
        /// Web API JSON/XML を そのまま 一時フォルダに保存して、パス返す
        /// </summary>
        public List<string> GetDownloadRemoteFilesListFromAPI(string fileName, ref string msg, int maxPages)
        {
            // Resolves the endpoint, then saves one response, or one file per page, into temp
            // files. Each file is registered for ClearTempFiles, and the paths come back in page
            // order. msg gets one URL line per request, and a failed request throws with the
            // helper's error text.
            List<string> tempFilesList = new List<string>();
            // Save in a file exactly as the Web API returns it.
            string localFileFullName = string.Empty;
            string errMsg = string.Empty;

            // Create the watermark context once here,
            // only when the Web API URL uses a watermark expression.
            if (WebApiWatermarkHelper.UsesWatermark(fileName, this.WebRequestConfig) && this.WebApiWatermarkContext == null)
            {
                // The watermark context is built from the parent mapping, so one is required here.
                if (this.ParentTableMapping == null)
                {
                    throw new InvalidOperationException("A mapping is required for Web API watermark expressions.");
                }

                // Created at most once per instance; the null check above makes later calls reuse
                // it.
                this.WebApiWatermarkContext = WebApiWatermarkHelper.CreateContext(
                    this.CurrentSystemSettings.WorkerBasicSetting.ConfigFilePath,
                    this.ParentTableMapping,
                    this.FileStorageConfig.File_WebServiceApiSetting);
            }

            WebServiceApiPagingSetting p = this.WebRequestConfig?.PagingSetting;
            // Watermark expressions in the path are evaluated before it is combined with the base
            // URL.
            // Bind tokens are replaced with WebApiBindValues; Resolve evaluates the literal parts.
            string endpointPath = WebApiEndpointTemplate.HasBindings(fileName)
                ? WebApiEndpointTemplate.Resolve(fileName, this.WebApiBindValues, this.WebApiWatermarkContext)
                : DataIntegratorUtils.EvaluateAndReplaceString(fileName, this.WebApiWatermarkContext);
            // The resolved path is joined to the configured base URL. The preview cache and the
            // paging parameters below work on this full URL.
            string currentUrl = DataIntegratorUtils.CombineUri(this.FileStorageConfig.File_WebServiceApiSetting.BaseUrl, endpointPath);

            if (WebApiPreviewFirstPageOnly)
            {
                // Preview forces a single page, which also sends it through the single-request
                // branch below, where the cache is filled.
                maxPages = 1;
                List<string> cached;
                // A cached entry is used only while every listed file still exists, so files
                // deleted by ClearTempFiles cause a fresh download.
                if (webApiPreviewCache.TryGetValue(currentUrl, out cached) && cached.All(File.Exists))
                {
                    msg += "URL:" + currentUrl + Environment.NewLine;
                    // A copy is returned so that callers cannot change the cached list.
                    return new List<string>(cached);
                }
            }

            Encoding encoding = Encoding.UTF8;
            if (this.DbType == CommonEnums.DatabaseType.CSV
                || this.DbType == CommonEnums.DatabaseType.Excel)
            {
                // CSV and Excel responses are saved in the configured file encoding; other types
                // use UTF-8.
                encoding = this.ExcelCsvConfig.FileEncoding;
            }

            WebServiceApiUtils Utils = new WebServiceApiUtils(
                                            FileStorageConfig.File_WebServiceApiSetting,
                                            SystemEncryptionKey,
                                            this.WebRequestConfig,
                                            this.WebApiWatermarkContext);

            // Paging not configured, or only 1 page is allowed → keep old behavior.
            if (p == null || p.PagingMode == CommonEnums.WebServiceApiPagingMode.None || maxPages <= 1)
            {
                string ext = DataIntegratorUtils.GetDefaultExt(this.DbType);
                // A single response is named temp_0001 with the extension for DbType, and
                // GetTempWorkFileName makes the name unique.
                localFileFullName = GetTempWorkFileName("temp_0001." + ext);
                msg += "URL:" + currentUrl + Environment.NewLine;
                WebHeaderCollection resultWebHeaderCollection;
                if (!Utils.SaveRequestToFile(currentUrl, this.DbType, encoding, localFileFullName, out resultWebHeaderCollection, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
                AddTempFile(localFileFullName);
                tempFilesList.Add(localFileFullName);
                if (WebApiPreviewFirstPageOnly)
                {
                    // Stored as a copy, under the URL without any paging parameters.
                    webApiPreviewCache[currentUrl] = new List<string>(tempFilesList);
                }

                return tempFilesList;
            }

            // For paging purposes:
            // Save each page as separate files (temp_0001.json, temp_0002.json, …).
            // All paging result files are returned to the caller.

            int pageNumber = -1;    // First time -1
            // -1 marks a value not read yet, so the first page takes it from the URL or from a
            // default.
            int offset = -1;        // First time -1
            // 0 means the page size is not known yet.
            int effectiveLimit = 0; // If you don't have 0, get it during the first run.

            // The loop ends by return when a stop condition holds. Running through all maxPages
            // pages throws, so maxPages must exceed the real number of pages.
            for (int pageIndex = 1; pageIndex <= maxPages; pageIndex++)
            {
                // Set output file name for this page
                string ext = DataIntegratorUtils.GetDefaultExt(this.DbType);
                // Example: page 12 is saved under a name built from temp_0012 plus the type's
                // extension.
                localFileFullName = GetTempWorkFileName($"temp_{pageIndex.ToString("0000")}.{ext}");

                string urlToCall = currentUrl;
                WebHeaderCollection headers;

                // Add paging parameters
                if (p.PagingMode == CommonEnums.WebServiceApiPagingMode.PageNumber)
                {
                    var pageParam = string.IsNullOrWhiteSpace(p.PageParamName) ? "page" : p.PageParamName;

                    if (pageNumber < 0)
                    {
                        // Example: a URL with page=3 starts at 3; without that parameter, or with
                        // a non-numeric value, it starts at 1.
                        if (!int.TryParse(GetQueryParamValue(currentUrl, pageParam), out pageNumber))
                        {
                            pageNumber = 1; // default start
                        }
                    }
                    // The parameter is set or replaced on every request, so the base URL's own
                    // value is not sent twice.
                    urlToCall = SetOrReplaceQueryParam(urlToCall, pageParam, pageNumber.ToString());
                }
                else if (p.PagingMode == CommonEnums.WebServiceApiPagingMode.OffsetLimit)
                {
                    var offsetParam = string.IsNullOrWhiteSpace(p.OffsetParamName) ? "skip" : p.OffsetParamName;
                    var limitParam = string.IsNullOrWhiteSpace(p.LimitParamName) ? "top" : p.LimitParamName;

                    if (offset < 0)
                    {
                        // Example: skip=200 in the URL starts at 200; a missing value gives 0.
                        if (!int.TryParse(GetQueryParamValue(currentUrl, offsetParam), out offset))
                        {
                            offset = 0; // default
                        }
                    }

                    if (effectiveLimit <= 0)
                    {
                        // PageSize from the settings wins. Otherwise the limit already in the URL,
                        // for example top=50, is used and stays in the URL as sent.
                        if (p.PageSize.HasValue && p.PageSize.Value > 0)
                        {
                            effectiveLimit = p.PageSize.Value;
                        }
                        else
                        {
                            // Otherwise use "limit", "top", etc. from the initial URL
                            int tmpLimit;
                            if (int.TryParse(GetQueryParamValue(currentUrl, limitParam), out tmpLimit) && tmpLimit > 0)
                            {
                                effectiveLimit = tmpLimit;
                            }
                        }

                        if (effectiveLimit <= 0)
                        {
                            // Without a known page size the offset cannot advance, so the call
                            // fails before any request.
                            throw new Exception("OffsetLimit requires PageSize or initial URL limit/top.");
                        }
                    }

                    urlToCall = SetOrReplaceQueryParam(urlToCall, offsetParam, offset.ToString());
                    // The limit parameter is written only when PageSize is set; a limit taken from
                    // the URL is already there.
                    if (p.PageSize.HasValue && p.PageSize.Value > 0)
                    {
                        urlToCall = SetOrReplaceQueryParam(urlToCall, limitParam, p.PageSize.Value.ToString());
                    }
                }
                // Link, Cursor modes will use "path/next_url" extracted from the actual response if available.

                // Send request and save to file
                if (!Utils.SaveRequestToFile(urlToCall, this.DbType, encoding, localFileFullName, out headers, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
                // The URL is appended to msg only after a successful save, so a failing page's URL
                // does not appear in it.
                msg += "URL:" + urlToCall + System.Environment.NewLine;

                // Each page is registered at once, so ClearTempFiles can remove the earlier pages
                // even if a later page throws.
                AddTempFile(localFileFullName);
                tempFilesList.Add(localFileFullName);

                // Should paging continue?
                // OffsetLimit / PageNumber : If the number of records retrieved in 1 page is less than PageSize (or effectiveLimit, etc.)
                // paging is judged to be completed.
                if (p.PagingMode == CommonEnums.WebServiceApiPagingMode.OffsetLimit
                    || p.PagingMode == CommonEnums.WebServiceApiPagingMode.PageNumber)
                {
                    // Counts the records in the saved page. A JSON parse error here reaches the
                    // caller, and content that is neither JSON nor XML counts as 0, which ends
                    // paging.
                    int count = this.TryGetItemCountFromSavedFile(localFileFullName);
                    // The empty page stays in the returned list, and its file is already
                    // registered.
                    if (count == 0)
                    {
                        // No records, so there are no more pages, and exit.
                        return tempFilesList;
                    }

                    // OffsetLimit compares with the effective limit, and PageNumber with PageSize
                    // or 0. With 0, a short page does not end PageNumber paging; only an empty
                    // page does. Example: with limit 100, a page of 37 records ends the loop and a
                    // page of 100 continues it.
                    var refSize = p.PagingMode == CommonEnums.WebServiceApiPagingMode.OffsetLimit ? effectiveLimit
                        : (p.PageSize ?? 0);
                    if (refSize > 0 && count < refSize)
                    {
                        // Truncated in the latest page. Ends at this point.
                        return tempFilesList;
                    }
                }

                // Advance to the next page.
                switch (p.PagingMode)
                {
                    // PageNumber advances by 1, and OffsetLimit by the limit, giving offsets such
                    // as 0, 100, 200.
                    case CommonEnums.WebServiceApiPagingMode.PageNumber:
                        pageNumber++;
                        break;
                    case CommonEnums.WebServiceApiPagingMode.OffsetLimit:
                        offset += effectiveLimit;
                        break;
                    case CommonEnums.WebServiceApiPagingMode.Link:
                        {
                            // JSON: Get the next URL from the specified element (name, depth) of the body file
                            // XML: Get the next URL from the specified element of the body file

                            string nextUrl = null;

                            if (p.NextSource == CommonEnums.WebServiceApiNextSource.HttpHeader)
                            {
                                // Header mode
                                string headerName = string.IsNullOrWhiteSpace(p.NextHeaderName) ? "Link" : p.NextHeaderName;
                                // A missing header gives null, which ends paging.
                                nextUrl = ExtractNextFromLinkHeader(headers?[headerName]);
                            }
                            else
                            {
                                // Body mode
                                // JSON/XML determination based on file contents
                                nextUrl = ExtractNextFromBodyFile(localFileFullName, p.NextLinkXmlElementName, p.NextLinkXmlElementDepth);
                            }

                            if (string.IsNullOrWhiteSpace(nextUrl))
                            {
                                return tempFilesList; // no more pages
                            }
                            // A relative next link is resolved against the URL just requested. The
                            // absolute result replaces currentUrl, so the next request uses it.
                            currentUrl = NormalizeNextUrl(FileStorageConfig.File_WebServiceApiSetting.BaseUrl, nextUrl, urlToCall);
                            break;
                        }
                    case CommonEnums.WebServiceApiPagingMode.Cursor:
                        {
                            // JSON: Get the next cursor from the specified element (name, depth) of the body file
                            // XML: Get the next cursor from the specified element of the body file

                            // * NextCursor is obtained from the body only. Does not get URL from Link.
                            string next = ExtractNextFromBodyFile(localFileFullName, p.NextCursorXmlElementName, p.NextCursorXmlElementDepth);
                            if (string.IsNullOrWhiteSpace(next))
                            {
                                return tempFilesList; // no more pages
                            }

                            string paramName = string.IsNullOrWhiteSpace(p.CursorParamName) ? "cursor" : p.CursorParamName;
                            // The cursor parameter is replaced on currentUrl, so each request
                            // carries only the latest cursor.
                            currentUrl = SetOrReplaceQueryParam(currentUrl, paramName, next);
                            break;
                        }
                    default:
                        // A paging mode without a case here returns after the first page.
                        return tempFilesList; // no paging mode
                }
            }

            // Reaching this point means paging continued until maxPages.
            // Return an exception because it is possible that the terminating condition was set incorrectly.
            throw new Exception("Paging exceeded MaxPages. Please verify paging settings.");
        }

        /// <summary>
        /// Return -1 if the acquired file is not in record format (array format) or cannot be confirmed to be JSON
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private static int TryGetItemCountFromSavedFile(string filePath, CommonEnums.DatabaseType dbType)
        {
            // CSV, Excel → not used for paging → Ignore
            if (dbType == CommonEnums.DatabaseType.CSV || dbType == CommonEnums.DatabaseType.Excel)
            {
                // CSV and Excel give -1, meaning the count is unknown.
                return -1;
            }

            // The file is read as UTF-8, whatever encoding it was saved in.
            string text = File.ReadAllText(filePath, Encoding.UTF8).TrimStart();
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            // Only text that starts like JSON is counted; XML and other content give -1, while the
            // instance overload also counts XML.
            if (text.StartsWith("{") || text.StartsWith("["))
            {
                try
                {
                    if (text.StartsWith("["))
                    {
                        // A top-level array counts its elements, so [{},{},{}] gives 3.
                        return JArray.Parse(text).Count;
                    }

                    var obj = JObject.Parse(text);

                    // First, "items" is preferred
                    var itemsToken = obj["items"] as JArray;
                    if (itemsToken != null)
                    {
                        // "items" counts only when it is a top-level array; an "items" object is
                        // passed over.
                        return itemsToken.Count;
                    }

                    // Otherwise the first array property is the data
                    foreach (var prop in obj.Properties())
                    {
                        // Properties are checked in document order, so {"meta":[1],"data":[1,2]}
                        // gives 1.
                        var propArray = prop.Value as JArray;
                        if (propArray != null)
                        {
                            return propArray.Count;
                        }
                    }

                    // An object without an array property counts as 0.
                    return 0;
                }
                catch
                {
                    // Failed to parse as JSON → judgment failed
                    return -1;
                }
            }
            else
            {
                // Not JSON(XML, etc.) → Judgment failed
                return -1;
            }
        }

        /// <summary>
        /// Supports both xml and json
        /// </summary>
        private static string ExtractNextFromBodyFile(string filePath, DataIntegratorCommon.Common.CommonEnums.DatabaseType dbType, string elementName, int depth)
        {
            // A blank element name means there is no next value.
            if (string.IsNullOrWhiteSpace(elementName))
            {
                return null;
            }

            string text = File.ReadAllText(filePath, Encoding.UTF8);
            string trimmed = text.TrimStart();

            // JSON
            if (trimmed.StartsWith("{") || trimmed.StartsWith("["))
            {
                // The untrimmed text is parsed, since JToken.Parse accepts leading whitespace.
                return ExtractNextFromJsonByNameAndDepth(text, elementName, depth);
            }

            // XML
            if (trimmed.StartsWith("<"))
            {
                return ExtractXmlElementValue(filePath, elementName, depth);
            }

            // Other → Signify absence of next
            return null;
        }

        /// <summary>
        /// Breadth-first search for the first property with the given name, ignoring case, at
        /// exactly the given depth; the root is depth 0 and its properties depth 1. Example:
        /// {"paging":{"next":"abc"}} with name next and depth 2 gives "abc". Array elements sit one
        /// level below their array, so in {"data":[{"next":"x"}]} next is at depth 3. A depth of 0
        /// or less never matches.
        /// </summary>
        private static string ExtractNextFromJsonByNameAndDepth(string json, string name, int depth)
        {
            try
            {
                var token = JToken.Parse(json);
                var queue = new Queue<Tuple<JToken, int>>();
                queue.Enqueue(new Tuple<JToken, int>(token, 0));  // Root depth0

                while (queue.Count > 0)
                {
                    var item = queue.Dequeue();
                    var node = item.Item1;
                    int currentDepth = item.Item2;

                    // Name fits & Depth fits → Next.
                    var obj = node as JObject;
                    if (obj != null)
                    {
                        foreach (var prop in obj.Properties())
                        {
                            int childDepth = currentDepth + 1;
                            if (childDepth == depth &&
                                string.Equals(prop.Name, name, StringComparison.OrdinalIgnoreCase))
                            {
                                // Returns the string value, or the token text for other types.
                                if (prop.Value == null)
                                    return null;

                                // String values come back unquoted; numbers and objects return
                                // their JSON text, so a cursor 42 gives "42".
                                if (prop.Value.Type == JTokenType.String)
                                    return (string)prop.Value;

                                return prop.Value.ToString();
                            }

                            // The value of a non-matching property is queued even when it is a
                            // plain value; the loop skips it later.
                            queue.Enqueue(new Tuple<JToken, int>(prop.Value, childDepth));
                        }
                        continue;
                    }

                    var arr = node as JArray;
                    if (arr != null)
                    {
                        foreach (var child in arr)
                        {
                            // Children of an array are one level deeper than the array
                            queue.Enqueue(new Tuple<JToken, int>(child, currentDepth + 1));
                        }
                    }
                }
            }
            catch
            {
                // Failed to parse JSON → treated as null
            }

            // Invalid JSON and a missing match both give null, which ends Link or Cursor paging.
            return null;
        }


        /// <summary>
        /// Retrieving the number of records from structured data files (JSON or XML)
        /// For a JSON object, "items" is preferred, otherwise the first array property is handled as the data.
        /// (Returns 0 if not structured or not recognized)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private int TryGetItemCountFromSavedFile(string path)
        {
            // Currently considering both xml or json.

            string text = File.ReadAllText(path, Encoding.UTF8).TrimStart();
            // Blank content counts as 0.
            if (string.IsNullOrWhiteSpace(text))
                return 0;

            // 1) JSON
            if (text.StartsWith("["))
            {
                // Unlike the static overload, JSON parse errors are not caught here.
                return JArray.Parse(text).Count;
            }
            if (text.StartsWith("{"))
            {
                var obj = JObject.Parse(text);

                // 1 priority items[]
                var items = obj["items"] as JArray;
                if (items != null)
                    return items.Count;

                // 2: the first array property is the data.
                foreach (var p in obj.Properties())
                {
                    var a = p.Value as JArray;
                    if (a != null)
                        return a.Count;
                }
                return 0;
            }

            // 2) XML
            if (text.StartsWith("<"))
            {
                // XML is counted by the rules in TryGetXmlItemCount; any other content counts as
                // 0.
                return TryGetXmlItemCount(text);
            }

            return 0;
        }

        /// <summary>
        /// Estimates the number of records in one XML page by trying several rules in turn and
        /// returning the first positive result. A document that has child elements but no repeated
        /// ones counts as 1. A parse failure returns 0, which ends paging.
        /// </summary>
        private int TryGetXmlItemCount(string xmlText)
        {
            try
            {
                var doc = new XmlDocument();
                // A null XmlResolver stops the parser from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(xmlText);

                var root = doc.DocumentElement;
                if (root == null)
                    return 0;

                // 0) An explicit count/total element of 0 marks an empty page.
                int explicitCount = TryGetExplicitCount(doc);
                // Other values may be a total for the whole result set, so they are not used as
                // the count of this page.
                if (explicitCount == 0)
                    return 0;

                // 1) Count repeated sibling record elements that share the same parent.
                //    For <rss><channel><item/><item/></channel>, count item under channel.
                int repeatedSiblingCount = TryGetRepeatedSiblingElementCount(root);
                // Example: <list><meta/><rec/><rec/><rec/></list> gives 3.
                if (repeatedSiblingCount > 0)
                    return repeatedSiblingCount;

                // 2) Count repeated direct-child element names under the root element.
                //    For <Report:StateRpt><Row/><Row/></Report:StateRpt>, count row elements.
                int directChildRepeatedCount = TryGetDirectChildRepeatedCount(root);
                if (directChildRepeatedCount > 0)
                    return directChildRepeatedCount;

                // 3) Common XML API/RSS/Atom element names.
                int preferredCount = TryGetPreferredElementCount(doc);
                if (preferredCount > 0)
                    return preferredCount;

                // 4) Fallback: repeated element with child elements.
                int fallbackCount = TryGetFallbackRepeatedElementCount(doc);
                if (fallbackCount > 0)
                    return fallbackCount;

                // A single record such as <r><a/></r> counts as 1, so a one-item page is not taken
                // as empty.
                if (HasAnyElementChild(root))
                    return 1;

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the value of the first count-like element, in document order, whose trimmed text
        /// is a non-negative integer, or -1 when none qualifies.
        /// </summary>
        private int TryGetExplicitCount(XmlDocument doc)
        {
            // Looks for a count-like element (case-insensitive) and returns the first non-negative integer value.
            string xpath = "//*["
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='totalcount' or "
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='count' or "
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='total' or "
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='recordcount' or "
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='itemcount' or "
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='results' or "
                + "translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='resultcount'"
                + "]";

            // translate() lower-cases the local names because XPath 1.0 has no lower-case
            // function.
            XmlNodeList nodes = doc.SelectNodes(xpath);
            if (nodes == null)
                return -1;

            foreach (XmlNode node in nodes)
            {
                if (node == null)
                    continue;

                int count;
                string text = (node.InnerText ?? "").Trim();
                // Example: <total>0</total> returns 0, which marks an empty page;
                // <count>abc</count> is passed over.
                if (int.TryParse(text, out count) && count >= 0)
                {
                    return count;
                }
            }

            return -1;
        }

        /// <summary>
        /// Walks every element breadth-first and, for each parent, counts the child names that
        /// occur more than once. The largest count among the preferred record names wins; failing
        /// that, the largest count of any repeated name is used, and 0 means nothing repeats
        /// anywhere.
        /// </summary>
        private int TryGetRepeatedSiblingElementCount(XmlElement root)
        {
            int bestPreferredCount = 0;
            int bestAnyCount = 0;

            var preferredNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "item", "entry", "row", "record", "result", "object", "product", "user", "customer", "order", "detail"
            };

            var queue = new Queue<XmlNode>();
            queue.Enqueue(root);

            while (queue.Count > 0)
            {
                XmlNode node = queue.Dequeue();
                var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType != XmlNodeType.Element)
                        continue;

                    string name = child.LocalName;
                    if (string.IsNullOrEmpty(name))
                        continue;

                    if (!counts.ContainsKey(name))
                        counts[name] = 0;

                    counts[name]++;
                    // Every element child is queued, so the whole tree is visited.
                    queue.Enqueue(child);
                }

                foreach (var pair in counts)
                {
                    // A name that appears once under a parent is not taken as a record list.
                    if (pair.Value <= 1)
                        continue;

                    if (preferredNames.Contains(pair.Key))
                    {
                        if (pair.Value > bestPreferredCount)
                            bestPreferredCount = pair.Value;
                    }

                    if (pair.Value > bestAnyCount)
                        bestAnyCount = pair.Value;
                }
            }

            // Example: <r><item/><item/><x/><x/><x/></r> returns 2, because item is preferred over
            // the more frequent x.
            return bestPreferredCount > 0 ? bestPreferredCount : bestAnyCount;
        }

        /// <summary>
        /// Counts repeated child names under the root only, and returns the largest count when it
        /// is above 1, otherwise 0.
        /// </summary>
        private int TryGetDirectChildRepeatedCount(XmlElement root)
        {
            var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            foreach (XmlNode child in root.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;

                string name = child.LocalName;
                if (string.IsNullOrEmpty(name))
                    continue;

                if (!counts.ContainsKey(name))
                    counts[name] = 0;

                counts[name]++;
            }

            int bestCount = 0;
            foreach (var pair in counts)
            {
                if (pair.Value > bestCount)
                    bestCount = pair.Value;
            }

            return bestCount > 1 ? bestCount : 0;
        }

        /// <summary>
        /// Counts each preferred name anywhere in the document, in list order, and returns the
        /// first count above 1, so item is tried before entry, and so on.
        /// </summary>
        private int TryGetPreferredElementCount(XmlDocument doc)
        {
            string[] preferred = new string[]
            {
                "item", "entry", "row", "record", "result", "object", "product", "user", "customer", "order", "detail"
            };

            foreach (string name in preferred)
            {
                // Names are compared lower-cased through translate, so <Item> and <ITEM> both
                // count.
                XmlNodeList nodes = doc.SelectNodes("//*[translate(local-name(), 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz')='" + name.ToLowerInvariant() + "']");
                if (nodes != null && nodes.Count > 1)
                    return nodes.Count;
            }

            return 0;
        }

        /// <summary>
        /// Last resort: counts every element name in the document. A name repeated on elements that
        /// have child elements is preferred; otherwise the most frequent repeated name of any kind
        /// is used.
        /// </summary>
        private int TryGetFallbackRepeatedElementCount(XmlDocument doc)
        {
            XmlNodeList nodes = doc.SelectNodes("//*");
            if (nodes == null)
                return 0;

            var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var childCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            foreach (XmlNode node in nodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                string name = node.LocalName;
                if (string.IsNullOrEmpty(name))
                    continue;

                if (!counts.ContainsKey(name))
                    counts[name] = 0;

                counts[name]++;

                if (HasAnyElementChild(node))
                {
                    if (!childCounts.ContainsKey(name))
                        childCounts[name] = 0;

                    childCounts[name]++;
                }
            }

            int bestChildCount = 0;
            foreach (var pair in childCounts)
            {
                if (pair.Value > bestChildCount)
                    bestChildCount = pair.Value;
            }

            // Example: three <rec> elements with children and five leaf <v> elements give 3.
            if (bestChildCount > 1)
                return bestChildCount;

            int bestCount = 0;
            foreach (var pair in counts)
            {
                if (pair.Value > bestCount)
                    bestCount = pair.Value;
            }

            return bestCount > 1 ? bestCount : 0;
        }

        private bool HasAnyElementChild(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                // Text, comment and whitespace nodes do not count as element children.
                if (child.NodeType == XmlNodeType.Element)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the page again and dispatches on its first non-blank character: { or [ goes to the
        /// JSON search, &lt; goes to the XML reader, and anything else gives null.
        /// </summary>
        private string ExtractNextFromBodyFile(string path, string elementName, int depth)
        {
            if (string.IsNullOrWhiteSpace(elementName))
                return null;

            string content = File.ReadAllText(path, Encoding.UTF8).TrimStart();

            // JSON
            if (content.StartsWith("{") || content.StartsWith("["))
            {
                return ExtractNextFromJsonByNameAndDepth(content, elementName, depth);
            }

            // XML
            if (content.StartsWith("<"))
            {
                return ExtractXmlElementValue(path, elementName, depth);
            }

            // Neither JSON nor XML
            return null;
        }

        /// <summary>
        /// Returns the decoded value of one query parameter, or null when it is absent or the input
        /// is blank. The URL must be absolute; a relative URL makes the Uri constructor throw
        /// UriFormatException.
        /// </summary>
        private string GetQueryParamValue(string url, string name)
        {
            if (string.IsNullOrWhiteSpace(url) || string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            var uri = new Uri(url, UriKind.Absolute);
            // A repeated parameter comes back comma-joined, which fails int parsing and so leads
            // to the default.
            return System.Web.HttpUtility.ParseQueryString(uri.Query)[name];
        }

        /// <summary>
        /// Adds or replaces one query parameter and rebuilds the URL; the other parameters keep
        /// their values but are encoded again by the collection's ToString. Example: setting page
        /// to 2 on ...?q=a&amp;page=1 gives ...?q=a&amp;page=2.
        /// </summary>
        private string SetOrReplaceQueryParam(string url, string name, string value)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return url;
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                return url;
            }

            var uri = new Uri(url, UriKind.Absolute);
            var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
            // A null value is written as an empty string, giving name=.
            query[name] = value ?? "";

            var builder = new UriBuilder(uri);
            builder.Query = query.ToString();
            // Uri.ToString returns the unescaped display form of the URL.
            return builder.Uri.ToString();
        }

        /// <summary>
        /// Blank input gives null. Otherwise the extracted link is resolved through
        /// HttpRequestOriginPolicy against the URL just requested, or against the base URL when
        /// none is given.
        /// </summary>
        private static string NormalizeNextUrl(string baseUrl, string extracted, string currentRequestUrl = null)
        {
            if (string.IsNullOrWhiteSpace(extracted))
            {
                return null;
            }

            return HttpRequestOriginPolicy.Resolve(
                HttpRequestOriginPolicy.Parse(string.IsNullOrWhiteSpace(currentRequestUrl) ? baseUrl : currentRequestUrl),
                extracted).ToString();
        }

        /// <summary>
        /// Reads the rel=next entry of an HTTP Link header. Entries are split on commas, and the
        /// first one that contains rel="next" or rel=next returns the text between its &lt; and
        /// &gt;. Example: &lt;p2&gt;; rel="next", &lt;p9&gt;; rel="last" gives p2.
        /// </summary>
        private string ExtractNextFromLinkHeader(string linkHeader)
        {
            if (string.IsNullOrWhiteSpace(linkHeader))
                return null;

            // ',' separated
            var parts = linkHeader.Split(',');
            foreach (var p in parts)
            {
                var segment = p.Trim();

                // Accepted notation: rel="next" or rel=next
                if (segment.IndexOf("rel=\"next\"", StringComparison.OrdinalIgnoreCase) < 0 &&
                    segment.IndexOf("rel=next", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                // URL part: Enclosed in '<' and '>'.
                int ltIndex = segment.IndexOf('<');
                int gtIndex = segment.IndexOf('>');

                // An entry without a well-formed <...> part is skipped, and the search goes on.
                if (ltIndex >= 0 && gtIndex > ltIndex)
                {
                    var url = segment.Substring(ltIndex + 1, gtIndex - ltIndex - 1).Trim();
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        return url; // extract that
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Streams the XML file and returns the text of the first element with the given qualified
        /// name, ignoring case, at the given depth, where the root is depth 1. A depth of 0 or less
        /// matches any depth. Blank matches are skipped and the search goes on; no match gives
        /// null.
        /// </summary>
        private static string ExtractXmlElementValue(string xmlFilePath, string elementName, int depth)
        {
            if (string.IsNullOrWhiteSpace(xmlFilePath) || !File.Exists(xmlFilePath))
                return null;

            if (string.IsNullOrWhiteSpace(elementName))
                return null;

            bool hasDepth = depth > 0;

            // FileShare.ReadWrite allows the read while another handle still has the file open.
            using (var fs = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = System.Xml.XmlReader.Create(fs, new System.Xml.XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreWhitespace = true
            }))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        // XmlReader.Depth is 0 for the root, hence the +1.
                        int currentDepth = reader.Depth + 1; // root = 1

                        // reader.Name includes any namespace prefix, so a prefixed element matches
                        // only when the prefix is part of elementName, as in "ns:next".
                        if (reader.Name.Equals(elementName, StringComparison.OrdinalIgnoreCase))
                        {
                            // ReadElementContentAsString expects text-only content; an element
                            // that has child elements makes it throw XmlException.
                            if (!hasDepth || currentDepth == depth)
                            {
                                // Reads only the element text and moves the cursor next
                                string text = reader.ReadElementContentAsString();
                                if (!string.IsNullOrWhiteSpace(text))
                                    return text;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies a local file (e.g. the raw file output by the Web API) to the configured file storage.
        /// </summary>
        /// <param name="localFileFullName"></param>
        /// <param name="FileName"></param>
        public void CopyRawFile(string localFileFullName, string FileName)
        {
            // FileSystem overwrites the target file, and the listed remote storages upload through
            // UploadFile. Any other storage type, including the Web API, does nothing.
            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                // FileStorage_FilePath + FileName
                File.Copy(localFileFullName, Path.Combine(this.FileStorageConfig.File_FilePath, FileName), true);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                UploadFile(localFileFullName, FileName);
            }
        }

        /// <summary>
        /// Uploads one local file to the configured remote storage. Each helper's failure becomes
        /// an exception carrying the helper's message, except for FTP, whose helper returns only a
        /// flag. FileSystem and other types do nothing here.
        /// </summary>
        protected void UploadFile(string localPath, string remotePath)
        {
            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
            {
                FtpUtils FtpUtils = new FtpUtils(this.FileStorageConfig.File_FtpSetting, this.SystemEncryptionKey);
                if (!FtpUtils.UploadFile(localPath, remotePath))
                {
                    throw new Exception("FTP UploadFile Failed");
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
            {
                string errMsg = string.Empty;
                SftpUtils SftpUtils = new SftpUtils(this.FileStorageConfig.File_SshSetting, this.SystemEncryptionKey);
                if (!SftpUtils.UploadFile(localPath, remotePath, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
            {
                string errMsg = string.Empty;
                AwsS3Utils AwsS3Utils = new AwsS3Utils(this.FileStorageConfig.File_AwsS3Setting);
                if (!AwsS3Utils.UploadFile(localPath, remotePath, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
            {
                string errMsg = string.Empty;
                OciOsUtils OciOsUtils = new OciOsUtils(this.FileStorageConfig.File_OciOsSetting);
                if (!OciOsUtils.UploadFile(localPath, remotePath, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
            {
                string errMsg = string.Empty;
                GcpCloudStorageUtils GcpCloudStorageUtils = new GcpCloudStorageUtils(this.FileStorageConfig.File_GcpCloudStorageSetting);
                if (!GcpCloudStorageUtils.UploadFile(localPath, remotePath, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                string errMsg = string.Empty;
                AzureBlobStorageUtils AzureBlobStorageUtils = new AzureBlobStorageUtils(this.FileStorageConfig.File_AzureBlobStorageSetting, this.SystemEncryptionKey);
                if (!AzureBlobStorageUtils.UploadFile(localPath, remotePath, ref errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
        }

        /// <summary>
        /// Moves a file within the configured storage. An empty newFilePath means the storage's own
        /// folder. CreateSubfolderByDate replaces that path with the one
        /// OperationLogs.GetOperatioLogPathDay derives from it, the current time and the storage
        /// type.
        /// </summary>
        internal void RenameFile(string oldFileName, string newFilePath, string newFileName, bool CreateSubfolderByDate)
        {
            // Paths in which files reside
            string localFilePath = string.Empty;
            string remoteFilePath = string.Empty;

            //  File after renaming
            string newFullFilePath = string.Empty;

            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                localFilePath = Path.Combine(this.FileStorageConfig.File_FilePath, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_FilePath;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                newFullFilePath = Path.Combine(newFilePath, newFileName);

                // The local source file must exist, or a resource message is thrown; the remote
                // branches leave a missing file to their helpers.
                if (!File.Exists(localFilePath))
                {
                    throw new Exception(string.Format(Properties.Resources.MsgFileNotExists, oldFileName));
                }
                // Generate target directory if not exists as contents may move to subfolder
                string newDir = Path.GetDirectoryName(newFullFilePath);
                // The target folder is created first because File.Move does not create
                // directories.
                if (!string.IsNullOrEmpty(newDir) && !Directory.Exists(newDir))
                {
                    Directory.CreateDirectory(newDir);
                }
                // File.Move throws when a file of the new name already exists.
                File.Move(localFilePath, newFullFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
            {
                // FTP and SFTP paths are joined as URIs; cloud paths use
                // GetCloudStorageFileFullName.
                localFilePath = DataIntegratorUtils.CombineUri(this.FileStorageConfig.File_FtpSetting.FTP_FOLDER, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_FtpSetting.FTP_FOLDER;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                remoteFilePath = DataIntegratorUtils.CombineUri(newFilePath, newFileName);

                FtpUtils FtpUtils = new FtpUtils(this.FileStorageConfig.File_FtpSetting, this.SystemEncryptionKey);
                FtpUtils.Rename(localFilePath, remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
            {
                localFilePath = DataIntegratorUtils.CombineUri(this.FileStorageConfig.File_SshSetting.SSH_FOLDER, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_SshSetting.SSH_FOLDER;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                remoteFilePath = DataIntegratorUtils.CombineUri(newFilePath, newFileName);

                SftpUtils SftpUtils = new SftpUtils(this.FileStorageConfig.File_SshSetting, this.SystemEncryptionKey);
                SftpUtils.Rename(localFilePath, remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
            {
                localFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_AwsS3Setting.FolderName, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_AwsS3Setting.FolderName;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(newFilePath, newFileName);

                AwsS3Utils Utils = new AwsS3Utils(this.FileStorageConfig.File_AwsS3Setting);
                Utils.Rename(localFilePath, remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
            {
                localFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_OciOsSetting.FolderName, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_OciOsSetting.FolderName;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(newFilePath, newFileName);

                OciOsUtils OciOsUtils = new OciOsUtils(this.FileStorageConfig.File_OciOsSetting);
                OciOsUtils.Rename(localFilePath, remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
            {
                localFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_GcpCloudStorageSetting.FolderName, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_GcpCloudStorageSetting.FolderName;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(newFilePath, newFileName);

                GcpCloudStorageUtils GcpCloudStorageUtils = new GcpCloudStorageUtils(this.FileStorageConfig.File_GcpCloudStorageSetting);
                GcpCloudStorageUtils.Rename(localFilePath, remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                localFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_AzureBlobStorageSetting.FolderName, oldFileName);

                if (string.IsNullOrEmpty(newFilePath))
                {
                    newFilePath = this.FileStorageConfig.File_AzureBlobStorageSetting.FolderName;
                }
                if (CreateSubfolderByDate)
                {
                    newFilePath = OperationLogs.GetOperatioLogPathDay(newFilePath, DateTime.Now, this.FileStorageConfig.FileStorageType);
                }
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(newFilePath, newFileName);

                AzureBlobStorageUtils AzureBlobStorageUtils = new AzureBlobStorageUtils(this.FileStorageConfig.File_AzureBlobStorageSetting, this.SystemEncryptionKey);
                AzureBlobStorageUtils.Rename(localFilePath, remoteFilePath);
            }
        }

        /// <summary>
        /// Deletes a file from the configured storage. On FileSystem a missing file throws a
        /// resource message; the remote branches leave that case to their helpers.
        /// </summary>
        internal void DeleteFile(string fileName)
        {
            // Paths in which files reside
            string localFilePath = string.Empty;
            string remoteFilePath = string.Empty;

            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                localFilePath = Path.Combine(this.FileStorageConfig.File_FilePath, fileName);
                if (File.Exists(localFilePath))
                {
                    File.Delete(localFilePath);
                }
                else
                {
                    throw new Exception(string.Format(Properties.Resources.MsgFileNotExists, fileName));
                }
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
            {
                FtpUtils FtpUtils = new FtpUtils(this.FileStorageConfig.File_FtpSetting, this.SystemEncryptionKey);
                remoteFilePath = DataIntegratorUtils.CombineUri(this.FileStorageConfig.File_FtpSetting.FTP_FOLDER, fileName);
                FtpUtils.DeleteFile(remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
            {
                SftpUtils SftpUtils = new SftpUtils(this.FileStorageConfig.File_SshSetting, this.SystemEncryptionKey);
                remoteFilePath = DataIntegratorUtils.CombineUri(this.FileStorageConfig.File_SshSetting.SSH_FOLDER, fileName);
                SftpUtils.DeleteFile(remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
            {
                AwsS3Utils Utils = new AwsS3Utils(this.FileStorageConfig.File_AwsS3Setting);
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_AwsS3Setting.FolderName, fileName);
                Utils.DeleteFile(remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
            {
                OciOsUtils OciOsUtils = new OciOsUtils(this.FileStorageConfig.File_OciOsSetting);
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_OciOsSetting.FolderName, fileName);
                OciOsUtils.DeleteFile(remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
            {
                GcpCloudStorageUtils GcpCloudStorageUtils = new GcpCloudStorageUtils(this.FileStorageConfig.File_GcpCloudStorageSetting);
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_GcpCloudStorageSetting.FolderName, fileName);
                GcpCloudStorageUtils.DeleteFile(remoteFilePath);
            }
            else if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                AzureBlobStorageUtils AzureBlobStorageUtils = new AzureBlobStorageUtils(this.FileStorageConfig.File_AzureBlobStorageSetting, this.SystemEncryptionKey);
                remoteFilePath = DataIntegratorUtils.GetCloudStorageFileFullName(this.FileStorageConfig.File_AzureBlobStorageSetting.FolderName, fileName);
                AzureBlobStorageUtils.DeleteFile(remoteFilePath);
            }
        }

        protected void GetExcelCsvTableColumnList(TableInfo table, ref List<TableColumnInfo> lstColumns)
        {
            // Downloads or locates the file, reads its columns, then removes the temp files. On
            // FileSystem the path returned is the real file, which is never registered, so
            // ClearTempFiles does not delete it.
            string localFileFullName = this.GetDownloadRemoteFile(table.TableName);

            GetExcelCsvTableColumnListFromFile(localFileFullName, ref lstColumns);

            // Delete the file once it has been read.
            ClearTempFiles();
        }

        /// <summary>
        /// Excel / CSV Common process for reading columns
        /// </summary>
        /// <param name="FileFullName"></param>
        /// <param name="lstColumns"></param>
        public void GetExcelCsvTableColumnListFromFile(string FileFullName, ref List<TableColumnInfo> lstColumns)
        {
            // A missing file, or a type other than Excel or CSV, leaves lstColumns unchanged.
            if (!File.Exists(FileFullName))
            {
                return;
            }
            using (FileStream fs = File.Open(FileFullName, FileMode.Open, FileAccess.Read))
            {
                IExcelDataReader reader;
                if (this.DbType == CommonEnums.DatabaseType.Excel)
                {
                    // Encoding.GetEncoding throws for an unknown EncodingName before anything is
                    // read.
                    reader = ExcelDataReader.ExcelReaderFactory.CreateReader(fs,
                        new ExcelReaderConfiguration() { FallbackEncoding = Encoding.GetEncoding(this.ExcelCsvConfig.EncodingName) });
                }
                else if (this.DbType == CommonEnums.DatabaseType.CSV)
                {
                    reader = ExcelDataReader.ExcelReaderFactory.CreateCsvReader(fs,
                        new ExcelReaderConfiguration() { FallbackEncoding = Encoding.GetEncoding(this.ExcelCsvConfig.EncodingName) });
                }
                else
                {
                    return;
                }

                // Specifies the conversion setting to apply to the column name of DataTable
                int startRow = Math.Max(1, this.ExcelCsvConfig.StartRow); // At least 1

                // Only the chosen sheet passes FilterSheet, so Tables[0] is that sheet. A
                // SheetIndex past the last sheet gives no table and therefore no columns.
                DataSet result = reader.AsDataSet(new ExcelDataSetConfiguration()
                {
                    // Identify the sheet to retrieve by index (SheetIndex is 1-based, so internal set to -1)
                    FilterSheet = (tableReader, sheetIndex) => sheetIndex == (this.ExcelCsvConfig.SheetIndex - 1),

                    // Set the first row skip process
                    ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                    {
                        // Use the first row as column names (otherwise Column0, Column1, etc.)
                        UseHeaderRow = this.ExcelCsvConfig.UseHeaderRow,

                        // With a header row: skip the lines before the header
                        ReadHeaderRow = this.ExcelCsvConfig.UseHeaderRow && startRow > 1 ?
                        (rowReader) =>
                        {
                            // Read the lines before the header row.
                            for (int i = 1; i < startRow; i++)
                            {
                                // Example: StartRow 3 with a header row reads rows 1 and 2 here,
                                // so row 3 becomes the header.
                                rowReader.Read();
                            }
                        }
                        : null,  // Otherwise, null

                        // Adjust the starting position of the data (only set when you don't use the column name)
                        // Make sure you don't go wrong here, as this will prevent the data row from being skipped.
                        FilterRow = !this.ExcelCsvConfig.UseHeaderRow && startRow > 1 ?
                        rowReader =>
                        {
                            // rowReader.Depth is the row number (starting with 0)
                            // For example, if startRow=3, skip 0-index 0 and 1-index 1 and get only the 0-index 2 (3 rows) and above.
                            int firstRowIndex = startRow - 1;
                            return rowReader.Depth >= firstRowIndex;
                        }
                        : null // Otherwise no lines are skipped
                    }
                });

                // Only the first table (selected sheet) is used.
                if (result.Tables.Count >= 1)
                {
                    var table = result.Tables[0];
                    this.GetDataTableColumns(table, ref lstColumns);
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Reads a JSON or XML source into one table. A Web API source can return several page
        /// files, which are parsed with the same record settings and merged; other storages give
        /// one file. iRecordCount receives the total row count.
        /// </summary>
        protected void SelectDataFromFiles_JsonXml(
            string fileName,
            List<DataIntegratorCommon.Setting.ColumnMappingSetting> columnMappings,
            DataSet rsResult,
            ref string msg,
            ref int iRecordCount)
        {
            // The count is reset first, so an early return reports 0.
            iRecordCount = 0;

            // List of candidate temp files (1 for normal files, multiple for paging).
            List<string> tempFileCandidates = new List<string>();

            // Web API paging: if enabled, GetDownloadRemoteFilesListFromAPI places multiple files (temp_0001/0002/...).
            if (this.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.WEBSERVICEAPI)
            {
                // DefaultApiMaxPage sets the page limit; a limit of one or less fetches a single
                // response.
                tempFileCandidates = this.GetDownloadRemoteFilesListFromAPI(fileName, ref msg, this.DefaultApiMaxPage);
            }
            else
            {
                // Normal non-paging path (FTP/SFTP/S3/GCS/Blob/FileSystem), one temp file.
                string localFileFullName = this.GetDownloadRemoteFile(fileName);
                // An empty path from GetDownloadRemoteFile is skipped by the blank check in the
                // loop.
                tempFileCandidates.Add(localFileFullName);
            }

            if (tempFileCandidates == null || tempFileCandidates.Count == 0)
            {
                return;
            }

            DataTable merged = null;

            foreach (var localFileFullName in tempFileCandidates)
            {
                if (string.IsNullOrWhiteSpace(localFileFullName)) continue;
                // A missing file is skipped instead of failing the read.
                if (!File.Exists(localFileFullName)) continue;

                DataSet dsPart = null;

                using (FileStream fs = File.Open(localFileFullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if (this.DbType == CommonEnums.DatabaseType.JSON)
                    {
                        // UTF-8 is assumed, and the true argument lets a byte order mark override
                        // it.
                        using (StreamReader jsonReader = new StreamReader(fs, Encoding.UTF8, true))
                        {
                            // JSON is converted to an XML document so that both formats share the
                            // tree conversion and the record selection below.
                            XmlDocument xmlContent = DataIntegratorUtils.GetXmlFromJsonString(jsonReader.ReadToEnd());
                            XmlNode RootNode = xmlContent.DocumentElement;

                            XmlToTreeNodeConverter myTreeNodeConverter = new XmlToTreeNodeConverter();
                            TreeNodeData RootTreeNodeData = myTreeNodeConverter.ConvertXmlNodeToTreeNodeFullData(RootNode);

                            dsPart = GetDatasetFromTreeNode(RootTreeNodeData,
                                                           columnMappings,
                                                           this.JsonConfig.ShowAttributes,
                                                           this.JsonConfig.ShowParentNode,
                                                           this.JsonConfig.SelectedXmlElementDepth,
                                                           this.JsonConfig.SelectedXmlElementName);

                            // Empty strings become DBNull before the merge.
                            SetNullOrWhiteSpaceToDBNull(dsPart);
                        }
                    }
                    else if (this.DbType == CommonEnums.DatabaseType.XML)
                    {
                        XmlDocument xmlContent = new XmlDocument();
                        xmlContent.XmlResolver = null;
                        xmlContent.Load(fs);
                        XmlNode RootNode = xmlContent.DocumentElement;

                        XmlToTreeNodeConverter myTreeNodeConverter = new XmlToTreeNodeConverter();
                        TreeNodeData RootTreeNodeData = myTreeNodeConverter.ConvertXmlNodeToTreeNodeFullData(RootNode);

                        dsPart = GetDatasetFromTreeNode(RootTreeNodeData,
                                                       columnMappings,
                                                       this.XmlConfig.ShowAttributes,
                                                       this.XmlConfig.ShowParentNode,
                                                       this.XmlConfig.SelectedXmlElementDepth,
                                                       this.XmlConfig.SelectedXmlElementName);

                        SetNullOrWhiteSpaceToDBNull(dsPart);
                    }
                    else
                    {
                        return;
                    }
                }

                if (dsPart != null && dsPart.Tables.Count >= 1)
                {
                    // Support for the first table only.
                    var tablePart = dsPart.Tables[0];
                    if (tablePart != null)
                    {
                        // For the first time, adopt a schema from the division result.
                        if (merged == null)
                        {
                            // The first page's schema, without its rows, becomes the merged table.
                            merged = tablePart.Clone();
                        }

                        // If the schema of the division result changes for each page, it cannot be made one table, so it will be an error.
                        if (tablePart.Columns.Count != merged.Columns.Count)
                        {
                            throw new Exception("Paging response schema changed between pages. Cannot merge tables safely.");
                        }

                        foreach (DataRow dr in tablePart.Rows)
                        {
                            // ImportRow copies the values and the row state into merged.
                            merged.ImportRow(dr);
                        }

                        iRecordCount = iRecordCount + tablePart.Rows.Count;
                    }
                }
            }

            // Referable set
            if (merged != null)
            {
                // rsResult gets no table when no file produced one, so callers must check
                // Tables.Count.
                rsResult.Tables.Add(merged);
            }
        }

        /// <summary>
        /// Execute the column selection process and generate rsResult (DataSet).  
        /// It is left to each DB Access to clear the files retrieved in the temporary folder.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="columnMappings"></param>
        /// <param name="rsResult"></param>
        /// <param name="iRecordCount"></param>
        protected void SelectDataFromFile(string fileName, List<ColumnMappingSetting> columnMappings, DataSet rsResult, ref string msg, ref int iRecordCount)
        {
            // JSON and XML take the multi-file path. Excel and CSV read the chosen sheet of one
            // downloaded file, from StartRow on, into rsResult.
            if ((this.DbType == CommonEnums.DatabaseType.JSON) || (this.DbType == CommonEnums.DatabaseType.XML))
            {
                SelectDataFromFiles_JsonXml(fileName, columnMappings, rsResult, ref msg, ref iRecordCount);
            }
            else
            {
                string localFileFullName = this.GetDownloadRemoteFile(fileName);
                // A missing file, including the empty path of a failed download, returns with no
                // table and the count unchanged.
                if (!File.Exists(localFileFullName))
                {
                    return;
                }

                using (FileStream fs = File.Open(localFileFullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    DataSet dataSet = null;
                    if (this.DbType == CommonEnums.DatabaseType.Excel || this.DbType == CommonEnums.DatabaseType.CSV)
                    {
                        IExcelDataReader reader;
                        if (this.DbType == CommonEnums.DatabaseType.Excel)
                        {
                            reader = ExcelDataReader.ExcelReaderFactory.CreateReader(fs,
                                    new ExcelReaderConfiguration() { FallbackEncoding = Encoding.GetEncoding(this.ExcelCsvConfig.EncodingName) });
                        }
                        else if (this.DbType == CommonEnums.DatabaseType.CSV)
                        {
                            reader = ExcelDataReader.ExcelReaderFactory.CreateCsvReader(fs,
                                    new ExcelReaderConfiguration() { FallbackEncoding = Encoding.GetEncoding(this.ExcelCsvConfig.EncodingName) });
                        }
                        else
                        {
                            return;
                        }
                        int startRow = Math.Max(1, this.ExcelCsvConfig.StartRow); // At least 1

                        dataSet = reader.AsDataSet(new ExcelDataSetConfiguration()
                        {
                            FilterSheet = (tableReader, sheetIndex) => sheetIndex == (this.ExcelCsvConfig.SheetIndex - 1),

                            // Set the first row skip process
                            ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                            {
                                // Use the first row as column names (otherwise Column0, Column1, etc.)
                                UseHeaderRow = this.ExcelCsvConfig.UseHeaderRow,

                                // With a header row: skip the lines before the header
                                ReadHeaderRow = (this.ExcelCsvConfig.UseHeaderRow && startRow > 1) ?
                                (rowReader) =>
                                {
                                    // Read the lines before the header row.
                                    for (int i = 1; i < startRow; i++)
                                    {
                                        rowReader.Read();
                                    }
                                }
                                : null,  // Otherwise, null

                                // Adjust the starting position of the data (only set when you don't use the column name)
                                // Make sure you don't go wrong here, as this will prevent the data row from being skipped.
                                FilterRow = !this.ExcelCsvConfig.UseHeaderRow && startRow > 1 ?
                                rowReader =>
                                {
                                    // rowReader.Depth is the row number (starting with 0)
                                    // For example, if startRow=3, skip 0-index 0 and 1-index 1 and get only the 0-index 2 (3 rows) and above.
                                    int firstRowIndex = startRow - 1;
                                    return rowReader.Depth >= firstRowIndex;
                                }
                                : null // Otherwise no lines are skipped
                            }
                        });

                        // Empty strings become DBNull before the table is copied.
                        SetNullOrWhiteSpaceToDBNull(dataSet);

                        reader.Close();
                    }
                    else
                    {
                        return;
                    }

                    if (dataSet.Tables.Count >= 1)
                    {
                        // Copy makes a table that belongs to no DataSet, which is required because
                        // a table cannot be added to two sets.
                        rsResult.Tables.Add(dataSet.Tables[0].Copy());

                        iRecordCount = dataSet.Tables[0].Rows.Count;
                    }
                }
            }
        }

        // Empty strings in string columns are treated as null for further processing
        private void SetNullOrWhiteSpaceToDBNull(DataSet dataset)
        {
            // Cleans only the first table, which must exist. A string cell is set to DBNull when
            // its text is empty; whitespace-only text is kept.
            DataTable dt = dataset.Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.DataType == typeof(string) && dr[dc] != System.DBNull.Value && string.IsNullOrEmpty(dr[dc].ToString()))
                    {
                        dr[dc] = System.DBNull.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one string-typed table named "tablesxml", with a column for each distinct mapped
        /// source name and one row for each record node found by SelectedXmlElementName and
        /// SelectedXmlElementDepth. Each cell is resolved from its record: the element's value, or
        /// an attribute when one is named. Cells that cannot be resolved stay DBNull.
        /// </summary>
        private DataSet GetDatasetFromTreeNode(TreeNodeData rootTreeNodeData, List<ColumnMappingSetting> ColumnMappings, bool ShowAttributes, bool ShowParentNode, int SelectedXmlElementDepth, string SelectedXmlElementName)
        {
            foreach (
                var group in ColumnMappings
                    .Where(column => column.MappingTarget == 1)
                    .GroupBy(column => column.ColumnNameFrom, StringComparer.OrdinalIgnoreCase))
            {
                // Two mappings with the same source name but a different path, name, depth or
                // attribute would fill one column in two ways, so they are rejected; identical
                // duplicates are allowed. Example: CODE taken from item/code and CODE taken from
                // item/id throws.
                if (group.Select(column => new
                    {
                        Path = column.XmlElementPathFrom ?? "",
                        Name = column.XmlElementNameFrom ?? "",
                        Depth = column.XmlElementDepthFrom,
                        Attribute = column.XmlElementAttributeNameFrom ?? ""
                    }).Distinct().Skip(1).Any())
                {
                    throw new InvalidDataException(Properties.Resources.ResourceManager.GetString("AmbiguousSourceElementPath"));
                }
            }

            DataSet rsResult = new DataSet();
            DataTable result = rsResult.Tables.Add("tablesxml");

            for (int i = 0; i < ColumnMappings.Count; ++i)
            {
                // DataColumnCollection.Contains ignores case, so "Code" and "CODE" share one
                // column.
                if (ColumnMappings[i].MappingTarget == 1 && !result.Columns.Contains(ColumnMappings[i].ColumnNameFrom))
                {
                    result.Columns.Add(ColumnMappings[i].ColumnNameFrom, typeof(string));
                }
            }

            List<TreeNodeData> selectedRecordsAsRoot = rootTreeNodeData.FindMultiTreeNodeDataByName(rootTreeNodeData, SelectedXmlElementName, SelectedXmlElementDepth);

            foreach (TreeNodeData selectedRootData in selectedRecordsAsRoot)
            {
                DataRow row = result.NewRow();

                for (int j = 0; j < ColumnMappings.Count; j++)
                {
                    // Resolve each mapped source node relative to the selected record node
                    if (ColumnMappings[j].MappingTarget == 1)
                    {
                        TreeNodeData selectedData = this.ResolveSourceNode(selectedRootData, ColumnMappings[j]);
                        if (selectedData != null)
                        {
                            if (string.IsNullOrEmpty(ColumnMappings[j].XmlElementAttributeNameFrom))
                            {
                                row[ColumnMappings[j].ColumnNameFrom] = selectedData.NodeValue;
                            }
                            else
                            {
                                string dataValue;
                                // A missing attribute leaves the cell DBNull.
                                if (selectedData.Attributes.TryGetValue(ColumnMappings[j].XmlElementAttributeNameFrom, out dataValue))
                                {
                                    row[ColumnMappings[j].ColumnNameFrom] = dataValue;
                                }
                            }
                        }
                    }
                }

                result.Rows.Add(row);
            }
            return rsResult;
        }

        private TreeNodeData ResolveSourceNode(TreeNodeData recordNode, ColumnMappingSetting mapping)
        {
            // A stored path picks the node relative to the record; mappings without a path use the
            // depth-based lookup.
            if (!string.IsNullOrWhiteSpace(mapping.XmlElementPathFrom))
            {
                return recordNode.FindByRelativePath(
                    mapping.XmlElementPathFrom,
                    mapping.XmlElementNameFrom,
                    mapping.XmlElementDepthFrom);
            }
            return this.ResolveLegacySourceNode(recordNode, mapping);
        }

        private TreeNodeData ResolveLegacySourceNode(TreeNodeData recordNode, ColumnMappingSetting mapping)
        {
            // Example: with the record at depth 2, a mapping at depth 1 is looked up among the
            // record's ancestors, and a mapping at depth 3 is searched for inside the record.
            if (mapping.XmlElementDepthFrom <= recordNode.Depth)
            {
                return recordNode.FindNodeInAncestors(
                    mapping.XmlElementNameFrom,
                    mapping.XmlElementDepthFrom);
            }

            return recordNode.FindSingleTreeNodeDataByName(
                recordNode,
                mapping.XmlElementNameFrom,
                mapping.XmlElementDepthFrom);
        }

        public virtual TreeNodeData GetXmlTreeNodeStructureData(TableInfo table)
        {
            return null;
        }

        public virtual TreeNodeData GetXmlTreeNodeStructureDataFomString(string stringContent)
        {
            return null;
        }

        /// <summary>
        /// Parses JSON or XML text into a tree and passes it to GetTableColumnListFromTreeNode,
        /// which does nothing in the base class. Other types, or a null tree, add nothing.
        /// </summary>
        public void GetTableColumnListFromString(string stringContent, ref List<TableColumnInfo> lstColumns, CommonEnums.DatabaseType dbType)
        {
            TreeNodeData RootData = null;
            if (dbType == CommonEnums.DatabaseType.JSON)
            {
                RootData = DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString(stringContent);
            }
            else if (dbType == CommonEnums.DatabaseType.XML)
            {
                RootData = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(stringContent);
            }
            if (RootData != null)
            {
                this.GetTableColumnListFromTreeNode(RootData, ref lstColumns);
            }
        }

        public virtual void GetTableColumnListFromTreeNode(
            TreeNodeData rootData, ref List<TableColumnInfo> lstColumns)
        {
        }

        protected void GetTableColumnListFromTreeNote(TreeNodeData selectedData, ref List<TableColumnInfo> lstColumns, bool ShowAttributes, bool ShowParentNode, int SelectedXmlElementDepth, string SelectedXmlElementName)
        {
            if (selectedData == null)
            {
                return;
            }
            if (ShowParentNode && selectedData.Parent != null)
            {
                // Tracks the nodes already added, so a node reached twice adds its columns once;
                // the record node itself is skipped here.
                var addedParentNodes = new HashSet<TreeNodeData>();
                foreach (var ancestorNode in selectedData.GetAncestorsAndSiblingsSortedByDepth())
                {
                    if (ReferenceEquals(ancestorNode, selectedData) || !addedParentNodes.Add(ancestorNode))
                        continue;

                    this.AddTreeNodeColumns(ancestorNode, selectedData, ref lstColumns, ShowAttributes);
                }
            }

            this.AddAttributeNamesToList(
                selectedData,
                ref lstColumns, ".",
                ShowAttributes);

            foreach (var node in selectedData.GetDescendants()) // enumerate all descendants
            {
                this.AddTreeNodeColumns(node, selectedData, ref lstColumns, ShowAttributes);
            }
        }

        private void AddTreeNodeColumns(TreeNodeData node, TreeNodeData selectedData, ref List<TableColumnInfo> lstColumns, bool showAttributes)
        {
            string elementPath = node.GetRelativePath(selectedData);

            // Only leaf nodes become element columns, since a node with children has no single
            // value; attributes are listed for every node.
            if (node.Children.Count == 0)
            {
                lstColumns.Add(new TableColumnInfo()
                {
                    ColumnName = elementPath,
                    XmlElementName = node.Name,
                    XmlElementDepth = node.Depth,
                    XmlElementPath = elementPath
                });
            }

            this.AddAttributeNamesToList(
                node,
                ref lstColumns,
                elementPath,
                showAttributes);
        }

        private void AddAttributeNamesToList(
            TreeNodeData node,
            ref List<TableColumnInfo> lstColumns,
            string elementPath,
            bool showAttributes)
        {
            if (!showAttributes) return;

            foreach (var attribute in node.AttributeNames)
            {
                lstColumns.Add(new TableColumnInfo()
                {
                    ColumnName = elementPath == "." ? "@" + attribute : elementPath + ".@" + attribute,
                    XmlElementName = node.Name,
                    XmlElementDepth = node.Depth,
                    XmlElementAttributeName = attribute,
                    XmlElementPath = elementPath
                });
            }
        }

        /// <summary>
        /// Get CSV response from Salesforce REST API → "String → DataRow" to DataTable
        /// </summary>
        internal DataTable ReadSalesforceResultCsvToDataTableFromString(string csvContent)
        {
            // Reads a CSV string with its header row as column names. A blank string gives an
            // empty table named SalesforceResult; a parsed result keeps the reader's table name.
            DataTable dt = new DataTable("SalesforceResult");

            if (string.IsNullOrWhiteSpace(csvContent))
                return dt;

            Encoding encoding = Encoding.UTF8;
            // The string is encoded to UTF-8 bytes and read back with the same encoding.
            using (var memoryStream = new MemoryStream(encoding.GetBytes(csvContent)))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateCsvReader(
                        memoryStream,
                        new ExcelReaderConfiguration
                        {
                            FallbackEncoding = encoding
                        }))
            {
                var cfg = new ExcelDataSetConfiguration
                {
                    ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                    {
                        UseHeaderRow = true
                    }
                };

                DataSet ds = reader.AsDataSet(cfg);

                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
            }

            return dt;
        }

        /// <summary>
        /// Write the corresponding SFID back to the business table based on the CSV response after Bulk 2.0 execution.
        /// - Key matching uses the source DB key column (e.g., CODE, Id) and its corresponding value from the Bulk CSV.
        /// - Compatible with multi-column keys. Only rows with sf__Created = true are written back when that column exists.
        /// </summary>
        public bool UpdateSourceDbWithSalesforceIdFromFile(string fileContent, TableMappingSetting mapping, ref string infoMsg, ref string errMsg, ILog logger = null)
        {
            // Writes Salesforce IDs from a Bulk result CSV back into a source table. The CSV is
            // parsed, each key column is mapped to a CSV column, one parameterized UPDATE is
            // prepared, and each qualifying row binds its ID and key values. Returns true when the
            // sync is disabled, has nothing to do, or fully succeeds, and false when any row fails
            // or the whole run fails.
            bool IsNormalResult = true;

            SalesforceIdSyncSetting syncSetting = mapping.SalesforceTarget?.SalesforceIdSync;
            // Disabled or missing settings, and empty content, count as success with nothing done.
            // A missing table name or key list throws before any database work.
            if (syncSetting == null || !syncSetting.Enable)
            {
                if (logger != null)
                {
                    logger.Info("Salesforce ID Sync is disabled or setting is null.");
                }
                return true;
            }

            if (string.IsNullOrWhiteSpace(fileContent))
            {
                if (logger != null)
                {
                    logger.Info("Result CSV content is empty. Salesforce ID Sync skipped.");
                }
                return true;
            }

            if (string.IsNullOrEmpty(syncSetting.TargetTableName))
            {
                throw new InvalidOperationException("SalesforceIdSyncSetting.TargetTableName is not set.");
            }
            if (syncSetting.KeyColumns == null || syncSetting.KeyColumns.Count <= 0)
            {
                throw new InvalidOperationException("SalesforceIdSyncSetting.KeyColumns is empty.");
            }

            DataTable resultTable = ReadSalesforceResultCsvToDataTableFromString(fileContent);
            if (resultTable == null || resultTable.Rows.Count == 0)
            {
                if (logger != null)
                {
                    logger.Info("Result CSV has no data rows. Salesforce ID Sync skipped.");
                }
                return true;
            }

            // Determine columns in Salesforce result CSV (Id / sf__Id, sf__Created).
            var columnNames = resultTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

            // sf__Id is preferred over Id when both exist.
            string sfIdColumn = columnNames.FirstOrDefault(c => c.Equals("sf__Id", StringComparison.OrdinalIgnoreCase))
                             ?? columnNames.FirstOrDefault(c => c.Equals("Id", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(sfIdColumn))
            {
                throw new InvalidOperationException("CSV does not contain 'sf__Id' or 'Id' column.");
            }

            string sfCreatedColumn = columnNames.FirstOrDefault(c => c.Equals("sf__Created", StringComparison.OrdinalIgnoreCase));
            // Without an sf__Created column, every row with an ID is written back.
            bool hasCreatedColumn = !string.IsNullOrEmpty(sfCreatedColumn);

            // Maps key column names in DB to CSV column names in Salesforce (CODE → Code[SalesforceField] etc.).
            Dictionary<string, string> keyColumnMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Example: key CODE mapped to the Salesforce field Code__c is looked for as a Code__c
            // CSV column, then as CODE itself. If neither exists, the run throws before any
            // update.
            foreach (TableColumnInfo keyCol in syncSetting.KeyColumns)
            {
                string fromColName = keyCol.ColumnName; // Target Table Column Name (Format: CODE, Id, etc.)

                // Find the column mapping whose source column matches, to get the Salesforce field (ColumnNameTo).
                ColumnMappingSetting matchedMapping = mapping.ColumnMappings.FirstOrDefault(m =>
                    m.ColumnNameFrom.Equals(fromColName, StringComparison.OrdinalIgnoreCase));

                string sfFieldName = matchedMapping?.ColumnNameTo;

                // Finds the corresponding column in the Salesforce result CSV.
                string csvMatchColumn = null;

                //1. First, if there is a Target Field name on the Salesforce side, look for that.
                if (!string.IsNullOrEmpty(sfFieldName))
                {
                    csvMatchColumn = columnNames.FirstOrDefault(c => c.Equals(sfFieldName, StringComparison.OrdinalIgnoreCase));
                }

                // 2. If not found, search by DB column name (e.g., just to be sure, sometimes "CODE" matches the CSV header "CODE").
                if (csvMatchColumn == null)
                {
                    csvMatchColumn = columnNames.FirstOrDefault(c => c.Equals(fromColName, StringComparison.OrdinalIgnoreCase));
                }

                // Neither existed.
                if (csvMatchColumn == null)
                {
                    throw new InvalidOperationException($"Key column '{fromColName}' does not have corresponding column in CSV.");
                }

                keyColumnMap[fromColName] = csvMatchColumn; // Store pairs of DB names and corresponding CSV names in the map
            }

            // Build WHERE (based on column side)
            string fullTableName = string.IsNullOrEmpty(syncSetting.TargetSchemaName)
                                    ? syncSetting.TargetTableName
                                    : syncSetting.TargetSchemaName + "." + syncSetting.TargetTableName;

            // A "?" prefix means positional binding, so every placeholder is a bare ?.
            string paramPrefix = this.GetParameterPrefix(); // "?" for ODBC
            string paramNameForSfId = paramPrefix == "?" ? "?" : (paramPrefix + "sfid");

            // PARAM for keys
            List<string> whereClauses = new List<string>();
            const string keyParamPrefix = "p"; // Label for storing by list in this method

            for (int i = 0; i < syncSetting.KeyColumns.Count; i++)
            {
                var keyCol = syncSetting.KeyColumns[i];
                // Example with prefix "@" and keys CODE and BRANCH: WHERE CODE = @p0 AND BRANCH =
                // @p1.
                string paramName = paramPrefix == "?" ? "?" : $"{paramPrefix}{keyParamPrefix}{i}";
                whereClauses.Add($"{keyCol.ColumnName} = {paramName}");
            }

            // Table, schema and column names are inserted as text; only the values are bound.
            string updateSql = $"UPDATE {fullTableName} " +
                               $"SET {syncSetting.SalesforceIdColumnName} = {paramNameForSfId} " +
                               $"WHERE {string.Join(" AND ", whereClauses)}";

            if (logger != null)
            {
                logger.Debug("Salesforce ID Sync SQL: " + updateSql);
            }

            // perform update db
            OpenConnection();

            try
            {
                // Runs after OpenConnection, so BeginTransaction finds an open connection.
                BeginTransaction();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.Transaction = tran;
                    cmd.CommandText = updateSql;

                    // A missing or non-positive CommitBatchSize gives 0, which means one commit at
                    // the end.
                    int batchSize;
                    if (syncSetting.CommitBatchSize.HasValue && syncSetting.CommitBatchSize.Value > 0)
                    {
                        batchSize = syncSetting.CommitBatchSize.Value;
                    }
                    else
                    {
                        batchSize = 0;
                    }

                    // The SET value is added first, then the keys in KeyColumns order, which
                    // matches the placeholder order for positional providers.
                    var pSfId = cmd.CreateParameter();
                    pSfId.ParameterName = "sfid";
                    cmd.Parameters.Add(pSfId);

                    // Create parameters for key columns
                    List<IDataParameter> keyParameters = new List<IDataParameter>();
                    for (int i = 0; i < syncSetting.KeyColumns.Count; i++)
                    {
                        var keyCol = syncSetting.KeyColumns[i];
                        var pKey = cmd.CreateParameter();
                        pKey.ParameterName = $"{keyParamPrefix}{i}";

                        // Apply a meaningful DbType based on the TableColumnInfo type:
                        // - String / integer types: DbType.String, DbType.Int32, etc.
                        // - Date types: DbType.Date / DbType.DateTime
                        // - Boolean type: DbType.Boolean
                        DbType guessedDbType = GuessDbTypeFromColumnInfo(keyCol, this.DbType);
                        // DbType comes from the declared key column type, such as number to
                        // Decimal or varchar to String; the values bound below are converted to
                        // match.
                        pKey.DbType = guessedDbType;

                        cmd.Parameters.Add(pKey);
                        keyParameters.Add(pKey);
                    }

                    int batchSuccessTotal = 0; // Total of successes
                    int committedCount = 0;    // Total of processed rows
                    int batchCount = 0;        // count for a commit 
                    int sqlErrorRowCount = 0;

                    // Process CSV line by line and update DB
                    foreach (DataRow row in resultTable.Rows)
                    {
                        // With sf__Created present, rows whose value is not true are skipped.
                        if (hasCreatedColumn)
                        {
                            // Only newly created records are written back
                            if (!string.Equals(row[sfCreatedColumn]?.ToString(), "true", StringComparison.OrdinalIgnoreCase))
                                continue;
                        }

                        string sfIdVal = row[sfIdColumn]?.ToString();
                        // Rows without an ID are skipped and counted nowhere.
                        if (string.IsNullOrEmpty(sfIdVal))
                            continue;

                        pSfId.Value = sfIdVal;

                        // Bind value to key column
                        for (int i = 0; i < syncSetting.KeyColumns.Count; i++)
                        {
                            TableColumnInfo keyCol = syncSetting.KeyColumns[i];        // Source Column Info (Type info to acquire)
                            string csvCol = keyColumnMap[keyCol.ColumnName];  // Corresponding column of the Salesforce result CSV
                            object raw = row[csvCol];                         // The original value of the row currently being read.

                            // A failed conversion falls back to the raw text, leaving the provider
                            // to accept or reject it.
                            keyParameters[i].Value = ConvertKeyValueForDb(raw, syncSetting.KeyColumns[i], this.DbType);
                        }

                        try
                        {
                            int rows = cmd.ExecuteNonQuery();
                            // Zero affected rows is only a warning and does not make the result
                            // abnormal.
                            if (rows == 0)
                            {
                                if (logger != null)
                                {
                                    logger.Warn("No row updated for Salesforce ID = " + sfIdVal + ".");
                                }
                            }
                            else
                            {
                                batchSuccessTotal += rows;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row is counted, logged and added to errMsg, and the loop
                            // goes on with the same command and transaction.
                            sqlErrorRowCount++;
                            if (logger != null)
                            {
                                logger.Error("Salesforce ID Sync row failed. Salesforce ID = " + sfIdVal, ex);
                            }
                            errMsg += Environment.NewLine + "[RowError] SFID=" + sfIdVal + ": " + ex.Message;

                            // A row error makes the overall result abnormal.
                            IsNormalResult = false;

                            // Since it is allowed to continue with the rest, continue to the next line here.
                            continue;
                        }

                        // Only rows that executed without error count toward a batch, so with a
                        // batch size of 500 a commit follows the 500th successful statement.
                        committedCount++;
                        batchCount++;

                        // Execute the middle Commit every batch of rows.
                        if (batchSize > 0 && batchCount >= batchSize)
                        {
                            // Commits within the run make the earlier batches permanent, even when
                            // a later failure rolls back the current one.
                            this.CommitTransaction();
                            if (logger != null)
                            {
                                logger.Debug(string.Format(
                                    "Salesforce ID Sync: committed {0} rows so far (updated={1}, errorRows={2}).",
                                    committedCount, batchSuccessTotal, sqlErrorRowCount));
                            }

                            // Begin the next batch again
                            this.BeginTransaction();
                            // The new transaction must be attached to the reused command, which
                            // still references the committed one.
                            cmd.Transaction = tran;
                            batchCount = 0;
                        }
                    }

                    infoMsg = string.Format("Salesforce ID Sync finished. Updated rows = {0}, Error rows = {1}.",
                                            batchSuccessTotal, sqlErrorRowCount);
                    if (logger != null)
                    {
                        logger.Info(infoMsg);
                    }

                    // Commits the last partial batch; CloseConnection in finally would also commit
                    // a transaction still open.
                    this.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                // Only the batch not yet committed is rolled back.
                RollbackTransaction();

                if (logger != null)
                {
                    logger.Error("Salesforce ID Sync failed.", ex);
                }
                errMsg += ex.Message;

                return false;
            }
            finally
            {
                CloseConnection();
            }

            // False when any row raised an error, even though the other rows were committed.
            return IsNormalResult;
        }

        /// <summary>
        /// Converts the original string retrieved from the Salesforce response CSV (and the DataRow, etc.)
        /// to the most suitable type for the Type (RDB Column) of the key column.
        /// </summary>
        private object ConvertKeyValueForDb(object raw, TableColumnInfo keyCol, CommonEnums.DatabaseType dbType)
        {
            // Null, DBNull and blank text all bind as DBNull.
            if (raw == null || raw == System.DBNull.Value)
                return System.DBNull.Value;

            string s = raw.ToString();
            if (string.IsNullOrWhiteSpace(s))
                return System.DBNull.Value;

            // Guess DbType from RDB-side key column type
            DbType targetType = GuessDbTypeFromColumnInfo(keyCol, dbType);

            try
            {
                // Example: an Int16 key with the text "40000" overflows, and the catch returns
                // "40000" as a string. Byte has no case and also returns the string.
                switch (targetType)
                {
                    case System.Data.DbType.Int16:
                        return Convert.ToInt16(s, CultureInfo.InvariantCulture);
                    case System.Data.DbType.Int32:
                        return Convert.ToInt32(s, CultureInfo.InvariantCulture);
                    case System.Data.DbType.Int64:
                        return Convert.ToInt64(s, CultureInfo.InvariantCulture);

                    case System.Data.DbType.Decimal:
                    case System.Data.DbType.Double:
                    case System.Data.DbType.Single:
                        // Double and Single keys are also bound as decimal values.
                        return Convert.ToDecimal(s, CultureInfo.InvariantCulture);

                    case System.Data.DbType.Date:
                    case System.Data.DbType.DateTime:
                        DateTime dt;
                        // The invariant culture is tried first, then the current culture; when
                        // both fail, the text is passed through.
                        if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ||
                            DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                        {
                            return dt;
                        }
                        return s;

                    case System.Data.DbType.Time:
                        TimeSpan ts;
                        if (TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out ts) ||
                            TimeSpan.TryParse(s, out ts))
                        {
                            return ts;
                        }
                        return s;

                    case System.Data.DbType.Boolean:
                        string lower = s.Trim().ToLowerInvariant();
                        // The recognized words ignore case; any other text stays a string.
                        if (lower == "1" || lower == "true" || lower == "t" || lower == "y" || lower == "yes")
                            return true;
                        if (lower == "0" || lower == "false" || lower == "f" || lower == "n" || lower == "no")
                            return false;
                        return s;

                    case System.Data.DbType.Binary:
                        // Binary is passed through as is.
                        return raw;

                    default:
                        // Other cases string as is.
                        return s;
                }
            }
            catch
            {
                // If conversion fails, return a string as is and hand it to a provider.
                return s;
            }
        }

        /// <summary>
        /// Estimate the approximate DbType using the ColumnType string of TableColumnInfo.
        /// The goal is not perfection but to significantly reduce binding errors for each provider.
        /// </summary>
        private DbType GuessDbTypeFromColumnInfo(TableColumnInfo col, CommonEnums.DatabaseType dbType)
        {
            // Guesses a DbType by substring tests on the lower-cased type name, in a fixed order
            // where earlier tests win. Examples: varchar2(20) gives String, number(10) Decimal,
            // bigint Int64, integer Int32, datetime2 DateTime, date Date, time Time, bit Boolean
            // and varbinary Binary. A blank or unknown name gives String.
            if (col == null || string.IsNullOrWhiteSpace(col.ColumnType))
                return System.Data.DbType.String;

            string t = col.ColumnType.Trim().ToLowerInvariant();

            // character series
            if (t.Contains("char") || t.Contains("text") || t.Contains("clob") || t.Contains("string"))
                return System.Data.DbType.String;

            // Numerical system
            if (t.Contains("number") || t.Contains("decimal") || t.Contains("numeric") ||
                t.Contains("real") || t.Contains("float") || t.Contains("double") ||
                t.Contains("money"))
                return System.Data.DbType.Decimal;

            // bigint, smallint and tinyint are tested before the plain int test, which would match
            // them too.
            if (t.Contains("bigint"))
                return System.Data.DbType.Int64;
            if (t.Contains("smallint") || t.Contains("int2"))
                return System.Data.DbType.Int16;
            if (t.Contains("tinyint"))
                return System.Data.DbType.Byte;
            if (t.Contains("int"))
                return System.Data.DbType.Int32;

            // Date / Time Series
            if (t.Contains("timestamp") || t.Contains("timestamptz") ||
                t.Contains("datetime") || t.Contains("smalldatetime"))
                return System.Data.DbType.DateTime;
            // Only the exact name "date" maps to Date; other date-like names were matched above or
            // fall through to the time test.
            if (t == "date")
                return System.Data.DbType.Date;

            // Reached only after the timestamp and datetime tests, so a plain time type gives
            // Time.
            if (t.Contains("time"))
                return System.Data.DbType.Time;

            // Boolean System
            if (t.Contains("bool") || t == "bit")
                return System.Data.DbType.Boolean;

            // Binary System
            if (t.Contains("binary") || t.Contains("blob") || t.Contains("varbinary"))
                return System.Data.DbType.Binary;

            // Anything else is bound as a string
            return System.Data.DbType.String;
        }
    }
}
