/*
 * Holds one table mapping's settings (source and target tables, file, web and Salesforce options,
 * column mappings, staging flags, and the processors for success, failure or no data) and turns
 * them into SQL text. ColumnMappings drives every statement: source column names feed the extract
 * query, and target column names shape the staging table, the append insert and the merge. The
 * statements meet at the staging table named by StagingTableName, which must exist and hold rows
 * before GetAppendSql or GetCopyMergeSql run, since both read from it. IsMegrgeKey, steered by
 * MergeKeyStrategy, splits columns into join keys and updated columns. Clone, InitFileSettings and
 * ClearAllSettings reshape the object for the editing UI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using DataIntegratorCommon.Processor;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System.Linq;
using DatabaseType = DataIntegratorCommon.Common.CommonEnums.DatabaseType;
using DataSourceProductName = DataIntegratorCommon.Common.CommonEnums.DataSourceProductName;
using SelectTableMode = DataIntegratorCommon.Common.CommonEnums.SelectTableMode;
using TableRetrievalMode = DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode;
using DataUpdateMode = DataIntegratorCommon.Common.CommonEnums.DataUpdateMode;
using MergeKeyStrategy = DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy;

namespace DataIntegratorCommon.Setting
{
    public class TableMappingSetting : GardetraSettings
    {
        // Property for Excel, CSV Loading Settings
        public ExcelSetting CsvSettingFrom { get; set; } = new ExcelSetting();//File Option (CSV Import)
        /// <summary>
        /// ExcelSetting serves both the CSV and the Excel options. Each of the eight file option
        /// objects starts as a new empty instance, is set to null by ClearAllSettings and is
        /// recreated by InitFileSettings.
        /// </summary>
        public ExcelSetting ExcelSettingFrom { get; set; } = new ExcelSetting();//File Option (Excel Import)
        public XmlSetting XmlSettingFrom { get; set; } = new XmlSetting();//File Option (XML Import)
        public JsonSetting JsonSettingFrom { get; set; } = new JsonSetting();//File Option (JSON Import)
        public ExcelSetting CsvSettingTo { get; set; } = new ExcelSetting(); //File Option (CSV Export)
        public ExcelSetting ExcelSettingTo { get; set; } = new ExcelSetting(); //File Option (Excel Export)
        public JsonSetting JsonSettingTo { get; set; } = new JsonSetting(); //File Option (JSON Export)
        public XmlSetting XmlSettingTo { get; set; } = new XmlSetting(); //File Option (XML Export)
        /// <summary>
        /// ClearAllSettings keeps or creates this only when the source database type is a file
        /// type, and sets it to null otherwise.
        /// </summary>
        public ReadFileSetting ReadFileSettingFrom { get; set; } = new ReadFileSetting(); //File Source Option
        /// <summary>
        /// ClearAllSettings keeps this only when the source connection is a web service and sets it
        /// to null otherwise, so readers must allow null.
        /// </summary>
        public WebRequestSetting WebRequestSettingFrom { get; set; } = new WebRequestSetting(); //Web Request Source Option
        /// <summary>
        /// SaveSaaSResultFile and IsSalesforceIdSyncEnabled read this and treat a null value as
        /// disabled. ClearAllSettings nulls it unless the target type is SaaS.
        /// </summary>
        public SalesforceTargetSetting SalesforceTarget { get; set; } = new SalesforceTargetSetting(); //Web Target Option
        /// <summary>
        /// ClearAllSettings nulls this unless the source database type is SaaS.
        /// </summary>
        public SalesforceSourceSetting SalesforceSource { get; set; } = new SalesforceSourceSetting(); //Web Source Option
        /// <summary>
        /// Starts as Unknown. None of the SQL builders in this class read it; append or merge is
        /// chosen by which of GetAppendSql or GetCopyMergeSql gets called.
        /// </summary>
        public DataUpdateMode UpdateMode { get; set; } = DataUpdateMode.Unknown;

        #region # -- For Merge Tables (BEGIN) --
        /// <summary>
        /// Decides how IsMegrgeKey picks merge keys. ByPrimaryKey uses each column mapping's
        /// ColumnPKTo flag, ByColumns uses MergeKeyColumns, and any other value makes no column a
        /// key.
        /// </summary>
        public MergeKeyStrategy MergeKeyStrategy { get; set; } = MergeKeyStrategy.ByPrimaryKey;
        /// <summary>
        /// Read only under the ByColumns strategy. A column mapping is a key when some entry's
        /// ColumnName equals its ColumnNameTo under exact, case-sensitive comparison.
        /// </summary>
        public List<TableColumnInfo> MergeKeyColumns { get; set; } = new List<TableColumnInfo>();
        #endregion

        #region # -- For Parameter Mapping (BEGIN) --
        /// <summary>
        /// A public field rather than a property. ClearInputMapping replaces it with a fresh list
        /// instead of clearing the old one, and Clone rebuilds it from cloned entries.
        /// </summary>
        public List<BindParameterSetting> ParameterMappings = new List<BindParameterSetting>();
        /// <summary>
        /// Holds one of the three constants below, or stays empty. DonNotUseInputMapping compares
        /// it to the DoNotUseInput value as an exact, case-sensitive string.
        /// </summary>
        public string BindParameterProcessingMode { get; set; }  = string.Empty;
        /// <summary>
        /// The mode string is compared to these spellings directly, so a value with different
        /// casing matches none of them.
        /// </summary>
        public const string BindParameterProcessingModeBatch = "Batch";
        public const string BindParameterProcessingModePerRow = "PerRow";
        public const string BindParameterProcessingModeDoNotUseInput = "DoNotUseInput";
        #endregion

        #region # -- For Processor on Success (BEGIN) --
        /// <summary>
        /// A Processor executing after loading data successfully
        /// </summary>
        public TableMappingCustomProcessor ProcessorOnSuccess;
        #endregion
        #region # -- For Processor on Failure (BEGIN) --
        /// <summary>
        /// A Processor executing after loading failed.
        /// </summary>
        public TableMappingCustomProcessor ProcessorOnFailure = new TableMappingCustomProcessor();
        #endregion
        #region # -- For Processor on NoData (BEGIN) --
        /// <summary>
        /// A Processor executing when there is no data to loading
        /// </summary>
        public TableMappingCustomProcessor ProcessorOnNoData = new TableMappingCustomProcessor();
        #endregion

				
				/// <summary>
				/// Returned by GetValueText and mixed, without hyphens, into the generated
				/// StagingTableName. It must therefore be non-null whenever that name is generated
				/// rather than set.
				/// </summary>
				public string MappingID { get; set; }
        /// <summary>
        /// GetDisplayText returns this as the mapping's label.
        /// </summary>
        public string MappingName { get; set; }
        public string MappingDescription { get; set; }
        public string GroupID { get; set; }

        #region # -- Source (BEGIN) --
        /// <summary>
        /// Picks the kind of source. Table and CustomeSql change the extract query, while Table and
        /// the CSV, Excel, JSON and XML modes show a schema.table name in TableFromDisplay.
        /// </summary>
        public SelectTableMode SelectMode { get; set; } = SelectTableMode.Unknown;
        public string ConnectionIDFrom { get; set; }
        public string SchemaNameFrom { get; set; }
        public string TableNameFrom { get; set; }
        #endregion

        #region # -- Table Filter (BEGIN) --
        /// <summary>
        /// In Table mode with Filter retrieval, this text is appended to the extract query. A
        /// leading WHERE is optional because GetCopySelectSqlFrom adds one when it is missing. For
        /// OData the text is joined after an ampersand.
        /// </summary>
        public string TableFilterFrom { get; set; }
        /// <summary>
        /// Filter is the default. With Incremental, the extract query leaves the filter text out,
        /// and IsFromIncrementalMode turns true in Table mode.
        /// </summary>
        public TableRetrievalMode TableRetrievalModeFrom { get; set; } = TableRetrievalMode.Filter;
        public string TableIncrementalKeyFrom { get; set; }
        /// <summary>
        /// Defaults to the local zone of the machine when the object is built. It is stored as an
        /// id string and turned into a TimeZoneInfo on each read of the property below.
        /// </summary>
        public string TimeZoneIdTableIncrementalKeyFrom { get; set; } = TimeZoneInfo.Local.Id;
        public TimeZoneInfo TimeZoneTableIncrementalKeyFrom
        {
            // Resolves the id through the shared helper on every get, so a changed id takes effect
            // at once; no TimeZoneInfo is cached.
            get { return DataIntegratorUtils.GetTimeZoneInfoSafe(TimeZoneIdTableIncrementalKeyFrom); }
        }
        public int IncrementalOverlapSeconds { get; set; }
        /// <summary>
        /// In CustomeSql mode this is returned unchanged as the whole extract query, and it is also
        /// the source's display text.
        /// </summary>
        public string CustomSqlFrom { get; set; }

        public bool IsFromIncrementalMode
        {
            get
            {
                // Both conditions must hold. Incremental retrieval combined with any other select
                // mode counts as non-incremental.
                if (SelectMode == SelectTableMode.Table && TableRetrievalModeFrom == TableRetrievalMode.Incremental)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region # -- Destination (BEGIN) --
        public string ConnectionIDTo { get; set; }
        public string SchemaNameTo { get; set; }
        public string TableNameTo { get; set; }
        public string CustomDataUpdateSqlDetail { get; set; }

        public bool SaveSaaSResultFile
        {
            get
            {
                // A null target setting, as ClearAllSettings leaves for non-SaaS targets, means no
                // result file is saved.
                if (SalesforceTarget == null)
                {
                    return false;
                }
                // A missing result-file sub-setting also yields false, through the null-coalescing
                // default.
                return (SalesforceTarget.ResultFileSaveSetting?.Enable ?? false);
            }
        }

        public bool IsSalesforceIdSyncEnabled
        {
            get
            {
                if (SalesforceTarget == null)
                {
                    return false;
                }
                // Same null handling as above: sync is on only when the target setting and its
                // id-sync part both exist and Enable is true.
                return (SalesforceTarget.SalesforceIdSync?.Enable ?? false);
            }
        }

        /// <summary> If Delete target data or Truncate target data before loading, this value is true. </summary>
        public bool DeleteTargetDataBeforeUpdate { get; set; }
        #endregion

        #region # -- Preprocessor (Extract)/Postprocessor (Load) Setting (BEGIN) --
        /// <summary> Whether use Preprocessor(Extract) or not </summary>
        public bool HavePreprocessorSource { get; set; }
        /// <summary> Where the SQL is executed or which SQL contains it (in case of multiple SQL Execution) </summary>
        public string PreprocessorSourceSqlDetail { get; set; }
        /// <summary> Whether use Postprocessor(Extract) or not </summary>
        public bool HavePostprocessorSource { get; set; }
        public string PostprocessorSourceSqlDetail { get; set; }

        /// <summary> Whether use Preprocessor(Load) or not </summary>
        public bool HavePreprocessorTarget { get; set; }
        public string PreprocessorTargetSqlDetail { get; set; }
        /// <summary> Whether use Postprocessor(Load) or not </summary>
        public bool HavePostprocessorTarget { get; set; }
        public string PostprocessorTargetSqlDetail { get; set; }

        public bool HaveProcessorOnSuccess
        {
            get
            {
                // ProcessorOnSuccess has no initializer, unlike the failure and no-data
                // processors. It is null until assigned, so this check matters even on a fresh
                // object.
                if (ProcessorOnSuccess == null)
                {
                    return false;
                }
                // Having a processor object is not enough; it counts only when at least one SQL,
                // mail or file step is set. ClearAllSettings drops it otherwise.
                return ProcessorOnSuccess.HaveSqlExecutionProcessor || ProcessorOnSuccess.HaveMailSendProcessor || ProcessorOnSuccess.HaveFileOperationProcessor;
            }
        }

        public bool HaveStagingDetail
        {
            get
            {
                // True when any staging option is set: a temporary staging table, keeping staging
                // rows, or a SQL step before loading.
                return CreateStagingTableAsTempTable || KeepStagingTableDataBeforeLoadingData || HaveSqlExecutionProcessorBeforeLoadingData;
            }
        }

        /// <summary> Whether use Processor when Loading is failed </summary>
        public bool HaveProcessorOnFailure
        {
            get
            {
                // ProcessorOnFailure starts as an empty instance, but ClearAllSettings can set it
                // to null, so null still has to read as false.
                if (ProcessorOnFailure == null)
                {
                    return false;
                }
                return ProcessorOnFailure.HaveSqlExecutionProcessor || ProcessorOnFailure.HaveMailSendProcessor || ProcessorOnFailure.HaveFileOperationProcessor;
            }
        }

        public bool HaveProcessorOnNoData
        {
            get
            {
                // Same rule as the failure processor: null, or an instance with no SQL, mail or
                // file step, gives false.
                if (ProcessorOnNoData == null)
                {
                    return false;
                }
                return ProcessorOnNoData.HaveSqlExecutionProcessor || ProcessorOnNoData.HaveMailSendProcessor || ProcessorOnNoData.HaveFileOperationProcessor;
            }
        }


        #endregion

        # region # -- input mapping --
        public string InputMappingID { get; set; }
        public bool HaveInputMapping
        {
            get
            {
                // Null and empty ids both mean no input mapping. ClearInputMapping uses the empty
                // form.
                return !String.IsNullOrEmpty(InputMappingID);
            }
        }
        public bool DonNotUseInputMapping
        {
            get
            {
                // Exact ordinal match with the DoNotUseInput constant; an empty mode or any other
                // mode gives false.
                return this.BindParameterProcessingMode == BindParameterProcessingModeDoNotUseInput;
            }
        }
        public void ClearInputMapping()
        {
            // Emptying the id makes HaveInputMapping false.
            this.InputMappingID = string.Empty;
            // A new list is assigned rather than calling Clear, so any other reference to the old
            // list keeps its entries.
            this.ParameterMappings = new List<BindParameterSetting>();
        }
        #endregion

        #region # -- The Staging Table Option (BEGIN) --
        /// <summary> Whether to keep the data from the previous execution. </summary>
        public bool KeepStagingTable { get; set; }
        /// <summary>
        /// These flags feed HaveStagingDetail. CreateStagingTableAsTempTable also changes the
        /// CREATE statement and the form of the staging name for each database.
        /// </summary>
        public bool KeepStagingTableDataBeforeLoadingData { get; set; }
        /// <summary>
        /// A public field. When true, PostgreSQL gets the bare staging name, and BigQuery or
        /// Snowflake keep only the table part of a dotted name.
        /// </summary>
        public bool CreateStagingTableAsTempTable;

        /// <summary>
        /// A public field counted by HaveStagingDetail; the SQL text for this step is
        /// ProcessorSqlDetailBeforeLoadingData.
        /// </summary>
        public bool HaveSqlExecutionProcessorBeforeLoadingData;
        public string ProcessorSqlDetailBeforeLoadingData { get; set; }

        #endregion

        #region # -- Column Mapping Information (BEGIN) --

        /// <summary>
        /// Order matters here. Every generated column list walks these entries in order, which
        /// keeps the append and merge column lists aligned by position with the staging select.
        /// </summary>
        public List<ColumnMappingSetting> ColumnMappings = new List<ColumnMappingSetting>();

        /// <summary>
        /// These two lists are cached column metadata. Clone copies each entry through its own
        /// Clone, so a clone's lists are separate objects.
        /// </summary>
        public List<TableColumnInfo> ColumnsListFrom = new List<TableColumnInfo>(); //Caching Column List by Source Setting
        public List<TableColumnInfo> ColumnsListTo = new List<TableColumnInfo>(); //Caching Column List by Target Setting

        public string TableFromDisplay
        {
            get
            {
                // CustomeSql shows the query text itself instead of a table name.
                if (SelectMode == SelectTableMode.CustomeSql)
                {
                    return CustomSqlFrom;
                }
                else if (SelectMode == SelectTableMode.Table || SelectMode == SelectTableMode.CSV || SelectMode == SelectTableMode.Excel || SelectMode == SelectTableMode.JSON || SelectMode == SelectTableMode.XML )
                {
                    // The file modes use the same schema.table text as Table mode.
                    return TableNameFromFullNameNoQuote;
                }
                // Any other select mode, Unknown included, displays an empty string.
                return "";
            }
        }

        /// <summary>
        /// Get full name of TableFrom with out quotes.
        /// ex. SCHEMANAME.TABLE
        /// </summary>
        public string TableNameFromFullNameNoQuote
        {
            get
            {
                // Null and empty schema both give the bare name. Schema "sales" with table
                // "orders" gives "sales.orders"; with no schema the result is just "orders".
                if ( String.IsNullOrEmpty(  this.SchemaNameFrom ))
                {
                    return TableNameFrom;
                }
                return SchemaNameFrom + "." + TableNameFrom;
            }
        }
        public string TableNameFromFullName(DatabaseType dbType)
        {
            // Unlike the NoQuote form, joining and quoting are left to the shared helper, which
            // takes the database type into account.
            return DataIntegratorUtils.GetTableFullName(this.SchemaNameFrom, this.TableNameFrom, dbType);
        }

        public string TableNameToFullNameNoQuote
        {
            get
            {
                // Same rule as the source form, applied to SchemaNameTo and TableNameTo.
                if (String.IsNullOrEmpty(this.SchemaNameTo))
                {
                    return TableNameTo;
                }
                return SchemaNameTo + "." + TableNameTo;
            }
        }

        public string TableNameToFullName(DatabaseType dbType)
        {
            return DataIntegratorUtils.GetTableFullName(this.SchemaNameTo, this.TableNameTo, dbType);
        }

        public string StagingTableNameFullName(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // PostgreSQL keeps temporary tables in a schema of its own, so the staging name is
            // returned bare, without SchemaNameTo or quoting.
            if (this.CreateStagingTableAsTempTable && dbType == DatabaseType.PostgreSQL)
            {
                return this.StagingTableName;
            }
            // A dot after the first character is read as a schema prefix, so the name is used as
            // given instead of being qualified with SchemaNameTo.
            if (this.StagingTableName.IndexOf(".") > 0)
            {
                string schema = string.Empty;
                string table = string.Empty;
                // Splits the dotted name into schema and table parts through the shared helper;
                // only the table part is used below.
                DataIntegratorUtils.GetSchemaNameTableName(this.StagingTableName, ref schema, ref table);
                // BigQuery and Snowflake temporary tables drop the schema part, so "stage.W_X"
                // becomes "W_X". This test reads only the product name, not dbType.
                if (this.CreateStagingTableAsTempTable && (dbProductName == DataSourceProductName.BigQuery || dbProductName == DataSourceProductName.Snowflake))
                {
                    return table;
                }
                else
                {
                    return this.StagingTableName;
                }
            }
            // Names without a dot are qualified with the target schema and quoted for dbType by
            // the shared helper.
            return DataIntegratorUtils.GetTableFullName(this.SchemaNameTo, this.StagingTableName, dbType);
        }

        /// <summary>
        /// Backing field for StagingTableName. Empty means the name is generated on the next read
        /// and then cached here, so later changes to TableNameTo or MappingID leave it unchanged.
        /// Clone copies the cached value.
        /// </summary>
        string _StagingTableName = String.Empty;
        public string StagingTableName
        {
            get
            {
                // Null also counts as unset, so assigning null or empty through the setter makes
                // the next read generate the name again.
                if (String.IsNullOrEmpty(_StagingTableName))
                {
                    string tableName = "";
                    if (String.IsNullOrEmpty(this.TableNameTo) == false)
                    {
                        // Dots are removed from the target table name, so this part adds no schema
                        // separator to the generated name.
                        tableName = this.TableNameTo.Replace(".", "");
                    }
                    // Appends MappingID with hyphens removed and then reversed, so the first ten
                    // characters come from the reversed id when the table name is short or empty.
                    tableName = tableName + DataIntegratorUtils.ReverseString(this.MappingID.Replace("-", ""));
                    // Keeps the first ten characters. The combined string must be at least ten
                    // long, or Substring throws ArgumentOutOfRangeException.
                    tableName = tableName.Substring(0, 10);
                    // Example: TableNameTo "dbo.ORDERS" and MappingID "1234-5678-9012-3456-7890"
                    // give "dboORDERS" plus the reversed "09876543210987654321". That is cut to
                    // "dboORDERS0" and becomes "W_dboORDERS0_12345678901234567890", 33 characters
                    // long.
                    tableName = "W_" + tableName + "_" + this.MappingID.Replace("-", "");
                    // Cutting to 30 characters turns the example into
                    // "W_dboORDERS0_12345678901234567". With 13 fixed characters in front, the
                    // stripped MappingID needs at least 17 characters, or Substring throws.
                    _StagingTableName = tableName.Substring(0, 30);
                    return _StagingTableName;
                }
                else
                {
                    return _StagingTableName;
                }
            }
            set
            {
                // An explicit value, which may carry a schema, skips generation;
                // StagingTableNameFullName uses a dotted value as given.
                _StagingTableName = value;
            }
        }

        // commonly used
        private const string TABLEFROM_NAME = "TABLEFROM";
        // commonly used
        private const string TABLETO_NAME = "TABLETO";
        /// <summary>
        /// First Step, for Create a Target Stage Table
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public string GetCreateStagingTableSql(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // make Destination stage Table
            if ((dbType == DatabaseType.Oracle ||
                dbType == DatabaseType.PostgreSQL) ||
                (dbType == DatabaseType.ODBC && (dbProductName == DataSourceProductName.BigQuery || dbProductName == DataSourceProductName.Snowflake)))
            {
                // For Oracle, PostgreSQL, and BigQuery or Snowflake over ODBC, the staging table
                // is built by CREATE ... AS SELECT over the mapped target columns. The eight
                // branches cover every pairing of these databases with the temp-table flag, so
                // exactly one CREATE header comes before the shared SELECT text.
                StringBuilder builder = new StringBuilder();
                if (dbType == DatabaseType.PostgreSQL && this.CreateStagingTableAsTempTable)
                {
                    builder.AppendLine("CREATE TEMPORARY TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == DatabaseType.Oracle && this.CreateStagingTableAsTempTable)
                {
                    builder.AppendLine("CREATE GLOBAL TEMPORARY TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                    // Oracle global temporary tables drop their rows at commit by default.
                    // PRESERVE ROWS keeps the staging rows for the session, so later statements
                    // can still read them.
                    builder.AppendLine("ON COMMIT PRESERVE ROWS ");
                }
                else if (dbType == DatabaseType.ODBC && dbProductName == DataSourceProductName.BigQuery && this.CreateStagingTableAsTempTable)
                {
                    // CREATE OR REPLACE lets a rerun in the same session overwrite a temporary
                    // table of the same name.
                    builder.AppendLine("CREATE OR REPLACE TEMP TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == DatabaseType.ODBC && dbProductName == DataSourceProductName.Snowflake && this.CreateStagingTableAsTempTable)
                {
                    builder.AppendLine("CREATE TEMPORARY  TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == DatabaseType.PostgreSQL && this.CreateStagingTableAsTempTable == false)
                {
                    builder.AppendLine("CREATE TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == DatabaseType.Oracle && this.CreateStagingTableAsTempTable == false)
                {
                    builder.AppendLine("CREATE TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                    // Oracle takes NOLOGGING as a table attribute here, ahead of the AS SELECT
                    // clause.
                    builder.AppendLine(" NOLOGGING ");
                }
                else if (dbType == DatabaseType.ODBC && dbProductName == DataSourceProductName.BigQuery && this.CreateStagingTableAsTempTable == false)
                {
                    builder.AppendLine("CREATE TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == DatabaseType.ODBC && dbProductName == DataSourceProductName.Snowflake && this.CreateStagingTableAsTempTable == false)
                {
                    builder.AppendLine("CREATE TABLE ");
                    builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                builder.AppendLine(" AS SELECT  ");
                // The first column is indented with three spaces and each later one is prefixed
                // with " , ", giving one mapped column per line.
                for (int index = 0; index < this.ColumnMappings.Count; index++)
                {
                    ColumnMappingSetting columnMapping = this.ColumnMappings[index];
                    if (index > 0)
                    {
                        builder.Append(" , ");
                    }
                    else
                    {
                        builder.Append("   ");
                    }
                    // Staging columns take the target names, matching the append and merge
                    // statements that later read ColumnNameTo from the staging table.
                    builder.AppendLine(QuoteSchemaTableColumnName(columnMapping.ColumnNameTo, dbType));
                }
                // Columns are selected from the target table, not the source, so the staging
                // column types follow the target. The always-false predicate below keeps the new
                // table empty.
                builder.AppendLine(" FROM " + this.TableNameToFullName(dbType));
                builder.AppendLine(" WHERE 1<>1 "); // do not copy data
                return builder.ToString();
            }
            else if (dbType == DatabaseType.MySQL)
            {
                StringBuilder builderStarging = new StringBuilder();
                if (this.CreateStagingTableAsTempTable)
                {
                    // A temporary table left from an earlier run in the same session is dropped
                    // first. The result then holds two statements separated by a semicolon.
                    builderStarging.AppendLine("DROP TEMPORARY TABLE IF EXISTS " + this.StagingTableNameFullName(dbType, dbProductName) + "; ");
                    builderStarging.AppendLine("CREATE TEMPORARY TABLE ");
                }
                else
                {
                    // The permanent form has no drop before it, so it expects that no table of
                    // that name exists yet.
                    builderStarging.AppendLine("CREATE TABLE ");
                }
                builderStarging.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                // MySQL copies the full target definition with LIKE, so this staging table has
                // every target column, not just the mapped ones.
                builderStarging.AppendLine(" LIKE ");
                builderStarging.AppendLine(this.TableNameToFullName(dbType));
                return builderStarging.ToString();
            }
            else if (dbType == DatabaseType.SQLServer)
            {
                // SQL Server uses SELECT ... INTO, which copies every target column. The
                // temp-table flag is not read on this path.
                return this.GetCreateStagingTableSqlSQLServer();
            }
            else if (dbType == DatabaseType.ODBC)
            {
                // Other ODBC products get an empty string rather than an exception.
                return string.Empty;
            }
            else
            {
                // Any remaining database type, OData included, ends here.
                throw new Exception("Not support Database : " + dbType.ToString());
            }
        }

        private string GetCreateStagingTableSqlSQLServer()
        {
            
            // Fixed to SQL Server, so StagingTableNameFullName qualifies a name without a dot with
            // SchemaNameTo instead of taking a temp-table branch.
            DatabaseType dbType = DatabaseType.SQLServer;
            DataSourceProductName dbProductName = DataSourceProductName.SQLServer;
            StringBuilder builder = new StringBuilder();
            // SELECT * INTO creates the staging table from the target's columns, and the WHERE
            // 1<>1 below keeps it empty.
            builder.AppendLine(" SELECT * ");
            builder.AppendLine(" INTO ");
            builder.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
            builder.AppendLine(" FROM " + this.TableNameToFullName(dbType));
            builder.AppendLine(" WHERE 1<>1 "); // do not copy data
            return builder.ToString();
        }


        /// <summary>
        /// Copy Staging table data to Temp Table
        /// </summary>
        /// <param name="isSelectWithData"></param>
        /// <returns></returns>
        public string GetCopySelectSqlTempTable(bool isSelectWithData, DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // Reads the staging table back by target column names, in ColumnMappings order. Every
            // merge builder passes true and wraps the result as its source subquery; false gives
            // an empty result that carries only the shape.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("SELECT ");
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                ColumnMappingSetting columnMapping = this.ColumnMappings[index];
                if (index > 0)
                {
                    builder.Append(" , ");
                }
                else
                {
                    builder.Append("   ");
                }
                builder.AppendLine(QuoteSchemaTableColumnName(columnMapping.ColumnNameTo, dbType));
            }
            if (dbProductName == DataSourceProductName.BigQuery)
            {
                builder.AppendLine("  FROM " + this.StagingTableNameFullName(dbType, dbProductName));
            }
            else
            {
                builder.AppendLine("  FROM " + this.StagingTableNameFullName(dbType, dbProductName));
            }
            if (isSelectWithData == false)
            {
                builder.AppendLine(" WHERE 1<>1 "); // do not copy data
            }
            return builder.ToString();
        }

        /// <summary>
        /// Copy source table data to Staging Table.
        /// </summary>
        /// <returns></returns>
        public string GetCopySelectSqlFrom(DatabaseType dbType)
        {
            // Custom SQL is returned verbatim; ColumnMappings, filters and quoting are not applied
            // to it.
            if (this.SelectMode == SelectTableMode.CustomeSql)
            {
                return this.CustomSqlFrom;
            }
            else if (dbType == DatabaseType.OData)
            {
                // OData sources get a URL query string instead of SQL.
                return this.GetCopySelectSqlFromOdata();
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("SELECT ");
            // The set ignores case, so "ID" and "id" count as one source column and only the first
            // is selected.
            var colExisting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // This counter is kept apart from the loop index so skipped entries add no separator.
            // For example, From names "ID", "", "id" and "Name" produce just ID, then " , " and
            // Name.
            int indexcol = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                var columnNameFrom = this.ColumnMappings[index].ColumnNameFrom;
                if (String.IsNullOrEmpty(columnNameFrom) || colExisting.Contains(columnNameFrom))
                {
                    continue;
                }
                if (indexcol > 0)
                {
                    builder.Append(" , ");
                }
                else
                {
                    builder.Append("   ");
                }
                builder.AppendLine(QuoteSchemaTableColumnName(columnNameFrom, dbType));
                colExisting.Add(columnNameFrom);
                indexcol++;
            }
            // Only Table mode adds a FROM clause; for any other select mode the result is just
            // SELECT and the column list.
            if (SelectMode == SelectTableMode.Table)
            {
                builder.AppendLine("  FROM ");
                builder.AppendLine(this.TableNameFromFullName(dbType));

                // The filter text is used only with Filter retrieval; incremental retrieval leaves
                // it out here.
                if (!String.IsNullOrEmpty(this.TableFilterFrom) && this.TableRetrievalModeFrom == TableRetrievalMode.Filter)
                {
                    // The check trims and upper-cases the text, so " where x=1" is kept as it is,
                    // while "x=1" gets WHERE put in front.
                    if (this.TableFilterFrom.Trim().ToUpper().StartsWith("WHERE") == false)
                    {
                        builder.AppendLine(" WHERE ");
                    }
                    builder.AppendLine(" " + this.TableFilterFrom);
                }
            }
            return builder.ToString();
        }

        public string GetCopySelectSqlFromOdata()
        {
            StringBuilder builder = new StringBuilder();
            // The OData form is the entity name followed by a $select list of raw, unquoted source
            // column names, such as "Orders?$select=ID,Name".
            builder.Append(this.TableNameFrom + "?$select=");

            var colExisting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int indexcol = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                var columnNameFrom = this.ColumnMappings[index].ColumnNameFrom;
                // Empty and repeated names are dropped here too, with the same case-insensitive
                // check as the SQL path.
                if (String.IsNullOrEmpty(columnNameFrom) || colExisting.Contains(columnNameFrom))
                {
                    continue;
                }
                if (indexcol > 0)
                {
                    builder.Append(",");
                }
                builder.Append(columnNameFrom);
                colExisting.Add(columnNameFrom);
                indexcol++;
            }
            if (SelectMode == SelectTableMode.Table && !String.IsNullOrEmpty(this.TableFilterFrom) && this.TableRetrievalModeFrom == TableRetrievalMode.Filter)
            {
                // The filter is joined as one more query option: "$filter=ID gt 5" becomes
                // "Orders?$select=ID,Name&$filter=ID gt 5", and text that already starts with & is
                // appended as it is. Unlike the SQL path, this text is not trimmed.
                if (!TableFilterFrom.StartsWith("&"))
                {
                    builder.Append("&");
                }
                builder.Append(this.TableFilterFrom);
            }
            return builder.ToString();
        }

        private string QuoteSchemaTableColumnName(string name, DatabaseType dbType)
        {
            // A thin wrapper, so every builder in this class quotes names the same way for dbType.
            return DataIntegratorUtils.QuoteSchemaTableColumnName(name, dbType);
        }

        public string GetAppendSql(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // Accepted either by database type or by a BigQuery or Snowflake product name,
            // whatever the type; any other combination throws below.
            if (dbType == DatabaseType.Oracle ||
                dbType == DatabaseType.SQLServer ||
                dbType == DatabaseType.MySQL ||
                dbType == DatabaseType.PostgreSQL ||
                dbProductName == DataSourceProductName.BigQuery || dbProductName == DataSourceProductName.Snowflake)
            {
                StringBuilder builder = new StringBuilder();
                StringBuilder selectBuilder = new StringBuilder();

                // One loop fills both builders, so INSERT INTO target (cols) and SELECT cols FROM
                // staging list the same ColumnNameTo names in the same order.
                builder.AppendLine("INSERT INTO  " + this.TableNameToFullName(dbType) + " ( ");
                selectBuilder.AppendLine(" SELECT ");
                for (int index = 0; index < this.ColumnMappings.Count; index++)
                {
                    ColumnMappingSetting columnMapping = this.ColumnMappings[index];
                    if (index > 0)
                    {
                        selectBuilder.Append(" , ");
                        builder.Append(" , ");
                    }
                    else
                    {
                        selectBuilder.Append("   ");
                        builder.Append("   ");
                    }
                    selectBuilder.AppendLine(QuoteSchemaTableColumnName(columnMapping.ColumnNameTo, dbType));
                    builder.AppendLine(QuoteSchemaTableColumnName(columnMapping.ColumnNameTo, dbType));
                }
                builder.AppendLine("  ) ");
                selectBuilder.AppendLine("  FROM " + this.StagingTableNameFullName(dbType, dbProductName));
                // The SELECT text goes after the closing parenthesis, making one INSERT ... SELECT
                // statement.
                builder.Append(selectBuilder.ToString());
                return builder.ToString();
            }
            throw new Exception("Not support Database : " + dbType.ToString());
        }

        public string GetCopyMergeSqlOracleSnowflake_bak(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // Builds the same MERGE as GetCopyMergeSqlOracleSnowflake, except that a key is only a
            // column with ColumnPKTo equal to 1; MergeKeyStrategy and MergeKeyColumns are not
            // read.
            StringBuilder builder = new StringBuilder();
            string insertValueBuilder  = "";
            builder.AppendLine("MERGE INTO ");
            builder.AppendLine(this.TableNameToFullName(dbType) + " " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            // The source subquery selects all staging rows under the alias TABLEFROM, and the
            // target takes the alias TABLETO.
            builder.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            builder.AppendLine("ON ( ");

            int indexJoin = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (this.ColumnMappings[index].ColumnPKTo == 1)
                {
                    if (indexJoin > 0)
                    {
                        builder.Append(" AND ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                    indexJoin++;
                }
            }
            builder.AppendLine(") ");
            indexJoin = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (this.ColumnMappings[index].ColumnPKTo != 1)
                {
                    if (indexJoin == 0)
                    {
                        builder.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        builder.Append(" , ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                    indexJoin++;
                }
            }
            builder.AppendLine(" WHEN NOT MATCHED THEN INSERT ( ");
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (index > 0)
                {
                    builder.Append(" , ");
                    insertValueBuilder += " , ";
                }
                else
                {
                    builder.Append("   ");
                    insertValueBuilder += "   ";
                }
                builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                insertValueBuilder += QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + Environment.NewLine;
            }
            builder.AppendLine(" ) ");
            builder.AppendLine(" VALUES ( " + insertValueBuilder + ")");
            return builder.ToString();
        }

        public string GetCopyMergeSqlOracleSnowflake(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // MERGE for Oracle and Snowflake: the target is aliased TABLETO and the staging select
            // TABLEFROM, and rows are matched on the key columns. Matched rows get their non-key
            // columns updated; unmatched rows are inserted with all mapped columns.
            StringBuilder builder = new StringBuilder();
            string insertValueBuilder = "";
            builder.AppendLine("MERGE INTO ");
            builder.AppendLine(this.TableNameToFullName(dbType) + " " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            builder.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            builder.AppendLine("ON ( ");

            // Key equalities are joined with AND. With no key columns, nothing is written between
            // the ON parentheses.
            int indexJoin = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[index]))
                {
                    if (indexJoin > 0)
                    {
                        builder.Append(" AND ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                    indexJoin++;
                }
            }
            builder.AppendLine(") ");
            indexJoin = 0;
            // The UPDATE SET header is written at the first non-key column. With only key columns,
            // the WHEN MATCHED clause is left out and matched rows stay as they are.
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[index]))
                {
                    if (indexJoin == 0)
                    {
                        builder.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        builder.Append(" , ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                    indexJoin++;
                }
            }
            builder.AppendLine(" WHEN NOT MATCHED THEN INSERT ( ");
            // The column list and the value list grow together, so position N of the INSERT list
            // pairs with TABLEFROM's column N in VALUES.
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (index > 0)
                {
                    builder.Append(" , ");
                    insertValueBuilder += " , ";
                }
                else
                {
                    builder.Append("   ");
                    insertValueBuilder += "   ";
                }
                builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                insertValueBuilder += QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + Environment.NewLine;
            }
            builder.AppendLine(" ) ");
            builder.AppendLine(" VALUES ( " + insertValueBuilder + ")");
            return builder.ToString();
        }

        private bool IsMegrgeKey(ColumnMappingSetting ColumnMapping)
        {
            // Example: under ByPrimaryKey, if ID is the only mapping with ColumnPKTo 1, then ID is
            // the key and every other mapped column is an update column.
            if (this.MergeKeyStrategy == MergeKeyStrategy.ByPrimaryKey)
            {

                return ColumnMapping.ColumnPKTo == 1;
            }
            else
            {
                if (this.MergeKeyStrategy == MergeKeyStrategy.ByColumns)
                {

                    // A linear scan on every call, comparing names ordinally and case-sensitively.
                    return this.MergeKeyColumns.Any(x => x.ColumnName == ColumnMapping.ColumnNameTo);
                }
                // Any other strategy value makes no column a key.
                return false;
            }
        }

        /// <summary>
        /// INSERT INTO ... ON CONFLICT, requires a primary key or UNIQUE INDEX on the merge key columns.
        /// </summary>
        /// <returns></returns>
        public string GetCopyMergeSqlPostgreSql(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // One column list is built and used twice, as the INSERT target list and as the outer
            // SELECT list over the staging subquery, so columns line up by position.
            StringBuilder builderSql = new StringBuilder();
            StringBuilder builderColInsert = new StringBuilder();
            int indexCount = 0;
            for (int index1 = 0; index1 < ColumnMappings.Count; index1++)
            {

                if (indexCount > 0)
                {

                    builderColInsert.Append(" , ");
                }
                else
                {
                    builderColInsert.Append("   ");

                }
                builderColInsert.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index1].ColumnNameTo, dbType));
                indexCount++;
            }
            builderSql.AppendLine("INSERT INTO  ");
            builderSql.AppendLine(this.TableNameToFullName(dbType) + " ( ");
            builderSql.Append(builderColInsert.ToString());
            builderSql.AppendLine(" )  SELECT ");
            builderSql.Append(builderColInsert.ToString());
            // Staging rows are wrapped in a subquery aliased TABLEFROM, and the outer SELECT reads
            // the same column names from it.
            builderSql.AppendLine(" FROM (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            builderSql.AppendLine(" ON CONFLICT (");
            indexCount = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[index]))
                {
                    if (indexCount > 0)
                    {
                        builderSql.Append(" , ");
                    }
                    builderSql.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                    indexCount++;
                }
            }
            builderSql.Append(" ) ");
            indexCount = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[index]))
                {
                    if (indexCount > 0)
                    {
                        builderSql.Append(" , ");
                    }
                    else
                    {
                        // DO UPDATE SET is written at the first non-key column. Each assignment
                        // takes its value from excluded, the row whose insert hit the conflict.
                        builderSql.AppendLine(" DO UPDATE SET ");
                    }
                    builderSql.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "=excluded." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                    indexCount++;
                }
            }
            // With only key columns there is nothing to update, so conflicting rows are skipped
            // with DO NOTHING.
            if (indexCount == 0)
            {
                builderSql.AppendLine(" DO NOTHING ");
            }
            return builderSql.ToString();
        }

        public string GetCopyMergeSqlMySql(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // MySQL form: INSERT ... SELECT from the staging subquery, then ON DUPLICATE KEY
            // UPDATE for non-key columns. MySQL finds duplicates through the target's own primary
            // and unique keys, so IsMegrgeKey here only decides which columns are left out of the
            // update.
            StringBuilder mergesql = new StringBuilder();
            StringBuilder updateBuilder = new StringBuilder();
            StringBuilder builderColInsert = new StringBuilder();
            int indexTotal = 0;
            for (int index1 = 0; index1 < this.ColumnMappings.Count; index1++)
            {

                if (indexTotal > 0)
                {

                    builderColInsert.Append(" , ");
                }

                // Unlike the other builders, the first column gets no leading spaces; only the
                // separators are added.
                builderColInsert.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index1].ColumnNameTo, dbType));
                indexTotal++;
            }
            mergesql.AppendLine("INSERT INTO  ");
            mergesql.AppendLine(this.TableNameToFullName(dbType) + " ( ");
            mergesql.Append(builderColInsert.ToString());
            mergesql.AppendLine(" )  SELECT ");
            mergesql.Append(builderColInsert.ToString());


            updateBuilder.Append(" ON DUPLICATE KEY  ");
            indexTotal = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[index]))
                {

                    if (indexTotal > 0)
                    {
                        updateBuilder.Append(" , ");
                    }
                    else
                    {
                        updateBuilder.AppendLine(" UPDATE");
                        updateBuilder.Append("   ");
                    }

                    // Each assignment copies the column from TABLEFROM, the alias of the staging
                    // subquery.
                    updateBuilder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "=" + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                    indexTotal++;
                }
            }
            // When update columns exist, the subquery is closed and aliased TABLEFROM ahead of the
            // ON DUPLICATE KEY clause.
            if (indexTotal > 0)
            {
                mergesql.AppendLine(" FROM (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));

            }
            else
            {
                // With only key columns, the parenthesis is left open. The staging table takes the
                // alias TABLEFROM inside it, and the NOT EXISTS text below closes it.
                mergesql.AppendLine(" FROM (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + " " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));

                // The ON DUPLICATE KEY text is discarded and replaced with a NOT EXISTS filter, so
                // only staging rows whose key is absent from the target are inserted.
                updateBuilder = new StringBuilder();
                updateBuilder.AppendLine("WHERE NOT EXISTS (SELECT * FROM  " + this.TableNameToFullName(dbType) + " " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
                indexTotal = 0;
                for (int index = 0; index < this.ColumnMappings.Count; index++)
                {
                    if (this.IsMegrgeKey(this.ColumnMappings[index]))
                    {
                        if (indexTotal > 0)
                        {
                            updateBuilder.Append(" AND ");
                        }
                        else
                        {
                            updateBuilder.Append(" WHERE ");
                        }
                        updateBuilder.AppendLine(QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "=" + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                        indexTotal++;
                    }
                }
                // Closes the NOT EXISTS and the outer subquery, which MySQL requires to carry an
                // alias. For key ID, and ignoring quoting, the tail reads "staging TABLEFROM WHERE
                // NOT EXISTS (SELECT * FROM target TABLETO WHERE TABLETO.ID=TABLEFROM.ID ))
                // TABLEFROM2".
                updateBuilder.AppendLine(" )) " + QuoteSchemaTableColumnName("TABLEFROM2", dbType));
            }
            // Joins the insert text with either the update clause or the NOT EXISTS tail.
            return mergesql.ToString() + updateBuilder.ToString();

        }

        public string GetCopyMergeSqlSQLServer(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            StringBuilder builder = new StringBuilder();
            string insertValueBuilder = "";
            // SQL Server MERGE follows the same key, update and insert pattern. NOT MATCHED BY
            // TARGET names the insert case explicitly.
            builder.AppendLine("MERGE  ");
            builder.AppendLine(this.TableNameToFullName(dbType) + " " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            builder.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            builder.AppendLine("ON ( ");
            int indexJoin = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[index]))
                {
                    if (indexJoin > 0)
                    {
                        builder.Append(" AND ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                    indexJoin++;
                }
            }
            builder.AppendLine(") ");
            indexJoin = 0;
            for (int index1 = 0; index1 < this.ColumnMappings.Count; index1++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[index1]))
                {

                    if (indexJoin == 0)
                    {
                        builder.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        builder.Append(" , ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index1].ColumnNameTo, dbType) + "=" + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index1].ColumnNameTo, dbType));
                    indexJoin++;
                }
            }
            builder.AppendLine(" WHEN NOT MATCHED BY TARGET THEN INSERT ( ");
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (index > 0)
                {
                    builder.Append(" , ");
                    insertValueBuilder += " , ";
                }
                else
                {
                    builder.Append("   ");
                    insertValueBuilder += "   ";
                }
                builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                insertValueBuilder += QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + Environment.NewLine;
            }
            builder.AppendLine(" ) ");
            // The closing semicolon is added because SQL Server requires a MERGE statement to end
            // with one.
            builder.AppendLine(" VALUES ( " + insertValueBuilder + ");");
            return builder.ToString();
        }

        /// <summary>
        /// For BigQuery Temp Table
        /// </summary>
        /// <returns></returns>
        public string GetCopyMergeSqlBigQuery(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // BigQuery form of the same MERGE, with AS written before both aliases.
            StringBuilder builder = new StringBuilder();
            string insertValueBuilder = "";
            builder.AppendLine("MERGE  ");
            builder.AppendLine(this.TableNameToFullName(dbType) + " AS " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            builder.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") AS " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            builder.AppendLine("ON ( ");
            int indexJoin = 0;
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[index]))
                {
                    if (indexJoin > 0)
                    {
                        builder.Append(" AND ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + " ");
                    indexJoin++;
                }
            }
            builder.AppendLine(") ");
            indexJoin = 0;
            for (int index1 = 0; index1 < this.ColumnMappings.Count; index1++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[index1]))
                {

                    if (indexJoin == 0)
                    {
                        builder.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        builder.Append(" , ");
                    }
                    builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index1].ColumnNameTo, dbType) + "= " + QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index1].ColumnNameTo, dbType));
                    indexJoin++;
                }
            }
            builder.AppendLine(" WHEN NOT MATCHED THEN INSERT ( ");
            for (int index = 0; index < this.ColumnMappings.Count; index++)
            {
                if (index > 0)
                {
                    builder.Append(" , ");
                    insertValueBuilder += " , ";
                }
                else
                {
                    builder.Append("   ");
                    insertValueBuilder += "   ";
                }
                builder.AppendLine(QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType));
                insertValueBuilder += QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + QuoteSchemaTableColumnName(this.ColumnMappings[index].ColumnNameTo, dbType) + Environment.NewLine;
            }
            builder.AppendLine(" ) ");
            builder.AppendLine(" VALUES ( " + insertValueBuilder + ")");
            return builder.ToString();
        }
        /// <summary>
        /// Copy Staging table to ETL target table
        /// </summary>
        /// <returns></returns>
        public string GetCopyMergeSql(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            // The order of these tests matters. Oracle is tested by type first, and SQL Server by
            // type or product name, so an ODBC connection reporting SQL Server takes the SQL
            // Server builder. BigQuery and Snowflake are matched by product name only after the
            // native types.
            if (dbType == DatabaseType.Oracle)
            {
                return this.GetCopyMergeSqlOracleSnowflake(dbType, dbProductName);
            }
            else if (dbType == DatabaseType.SQLServer || dbProductName == DataSourceProductName.SQLServer)
            {
                return this.GetCopyMergeSqlSQLServer(dbType, dbProductName);
            }
            else if (dbType == DatabaseType.MySQL)
            {
                return this.GetCopyMergeSqlMySql(dbType, dbProductName);
            }
            else if (dbType == DatabaseType.PostgreSQL)
            {
                return this.GetCopyMergeSqlPostgreSql(dbType, dbProductName);
            }
            else if (dbProductName == DataSourceProductName.BigQuery)
            {
                return this.GetCopyMergeSqlBigQuery(dbType, dbProductName);
            }
            else if (dbProductName == DataSourceProductName.Snowflake)
            {
                return this.GetCopyMergeSqlOracleSnowflake(dbType, dbProductName);
            }
            // Any other combination throws, and the message names only dbType.
            throw new Exception("Not support Database : " + dbType.ToString());
        }

        public string GeTruncateTableSql(string tableName)
        {
            // The table name is inserted as given, so the caller passes an already quoted and
            // qualified name, such as the result of StagingTableNameFullName.
            return "TRUNCATE TABLE " + System.Environment.NewLine + tableName;
        }

        public string GetDeleteTableSql(string tableName, DatabaseType dbType, DataSourceProductName dbProductName)
        {
            string sql = "DELETE FROM " + System.Environment.NewLine + tableName;
            if (dbProductName == DataSourceProductName.BigQuery)
            {
                // BigQuery rejects a DELETE without a WHERE clause, so an always-true condition is
                // added to remove every row.
                sql = sql + " WHERE 1>0 ";
            }
            return sql;
        }

        public string GetDropTempTableSql(DatabaseType dbType, DataSourceProductName dbProductName)
        {
            string sqlDropTempTable = "";
            if (dbProductName == DataSourceProductName.BigQuery || dbProductName == DataSourceProductName.Snowflake)
            {
                // BigQuery and Snowflake use IF EXISTS, so dropping a staging table that is
                // already gone does not fail.
                sqlDropTempTable = "DROP TABLE IF EXISTS " + this.StagingTableNameFullName(dbType, dbProductName);
                return sqlDropTempTable;
            }
            sqlDropTempTable = sqlDropTempTable + "DROP TABLE " + System.Environment.NewLine + this.StagingTableNameFullName(dbType, dbProductName);
            if (dbType == DatabaseType.Oracle)
            {
                // PURGE drops the Oracle table without keeping it in the recycle bin.
                sqlDropTempTable = sqlDropTempTable + Environment.NewLine + " PURGE  ";
            }
            return sqlDropTempTable;
        }
        #endregion

        #region Necessary For UI Section
        public TableMappingSetting Clone()
        {
            // MemberwiseClone copies every field, including the scalars and the cached staging
            // name. Reference fields still point at the original's objects until they are replaced
            // below.
            var cloned = (TableMappingSetting)this.MemberwiseClone();

            // Each nested setting is swapped for the result of its own Clone; a null setting stays
            // null through the null-conditional call.
            cloned.CsvSettingFrom = this.CsvSettingFrom?.Clone();
            cloned.CsvSettingTo = this.CsvSettingTo?.Clone();

            cloned.ExcelSettingFrom = this.ExcelSettingFrom?.Clone();
            cloned.ExcelSettingTo = this.ExcelSettingTo?.Clone();

            cloned.XmlSettingFrom = this.XmlSettingFrom?.Clone();
            cloned.XmlSettingTo = this.XmlSettingTo?.Clone();

            cloned.JsonSettingFrom = this.JsonSettingFrom?.Clone();
            cloned.JsonSettingTo = this.JsonSettingTo?.Clone();

            cloned.ReadFileSettingFrom = this.ReadFileSettingFrom?.Clone();

            cloned.WebRequestSettingFrom = this.WebRequestSettingFrom?.Clone();
            cloned.SalesforceSource = this.SalesforceSource?.Clone();
            cloned.SalesforceTarget = this.SalesforceTarget?.Clone();

            cloned.ProcessorOnSuccess = this.ProcessorOnSuccess?.Clone();
            cloned.ProcessorOnFailure = this.ProcessorOnFailure?.Clone();
            cloned.ProcessorOnNoData = this.ProcessorOnNoData?.Clone();

            // Lists are rebuilt from cloned elements, so edits to the clone's lists do not reach
            // the original. A null list stays null.
            cloned.ColumnMappings = this.ColumnMappings?.Select(cm => cm.Clone()).ToList();
            cloned.ColumnsListFrom = this.ColumnsListFrom?.Select(col => col.Clone()).ToList();
            cloned.ColumnsListTo = this.ColumnsListTo?.Select(col => col.Clone()).ToList();
            cloned.ParameterMappings = this.ParameterMappings?.Select(para => para.Clone()).ToList();
            cloned.MergeKeyColumns = this.MergeKeyColumns?.Select(para => para.Clone()).ToList();

            return cloned;
        }

        /// <summary>
        /// Resets the eight file option objects to fresh instances, undoing what ClearAllSettings
        /// did to them. The read-file, web request and Salesforce settings are left untouched.
        /// </summary>
        public void InitFileSettings()
        {
            this.CsvSettingFrom = new ExcelSetting();
            this.ExcelSettingFrom = new ExcelSetting();
            this.CsvSettingTo = new ExcelSetting();
            this.ExcelSettingTo = new ExcelSetting();
            this.XmlSettingFrom = new XmlSetting();
            
            this.JsonSettingFrom = new JsonSetting();
            this.JsonSettingTo = new JsonSetting();
            this.XmlSettingTo = new XmlSetting();
        }

        public void ClearAllSettings(DatabaseType dbTypeFrom, DatabaseType dbTypeTo, bool IsFromConncetionWebService)
        {
            // All eight file option objects are dropped unconditionally, so code reading them
            // afterwards must handle null or call InitFileSettings.
            this.CsvSettingFrom = null;
            this.ExcelSettingFrom = null;
            this.CsvSettingTo = null;
            this.ExcelSettingTo = null;
            this.XmlSettingFrom = null;
            this.JsonSettingFrom = null;
            this.JsonSettingTo = null;
            this.XmlSettingTo = null;
            // Processors with no SQL, mail or file step are dropped; configured ones are kept.
            if (this.HaveProcessorOnSuccess == false)
            {
                this.ProcessorOnSuccess = null;
            }
            if (this.HaveProcessorOnFailure == false)
            {
                this.ProcessorOnFailure = null;
            }
            if (this.HaveProcessorOnNoData == false)
            {
                this.ProcessorOnNoData = null;
            }
            // For file sources an existing ReadFileSettingFrom is kept, and a new one is created
            // only when it is missing.
            if (DataIntegratorUtils.IsDatabaseTypeFile(dbTypeFrom))
            {
                if (this.ReadFileSettingFrom == null)
                {
                    this.ReadFileSettingFrom = new ReadFileSetting();
                }
            }
            else
            {
                this.ReadFileSettingFrom = null;
            }
            // The web request setting follows this flag, not dbTypeFrom.
            if (IsFromConncetionWebService)
            {
                if (this.WebRequestSettingFrom == null)
                {
                    this.WebRequestSettingFrom = new WebRequestSetting();
                }
            }
            else
            {
                this.WebRequestSettingFrom = null;
            }
            // The Salesforce source and target settings each follow the database type of their own
            // side.
            if (DataIntegratorUtils.IsDatabaseTypeSaaS(dbTypeFrom))
            {
                if (this.SalesforceSource == null)
                {
                    this.SalesforceSource = new SalesforceSourceSetting();
                }
            }
            else
            {
                this.SalesforceSource = null;
            }

            if (DataIntegratorUtils.IsDatabaseTypeSaaS(dbTypeTo))
            {
                if (this.SalesforceTarget == null)
                {
                    this.SalesforceTarget = new SalesforceTargetSetting();
                }
            }
            else
            {
                this.SalesforceTarget = null;
            }
        }
        #endregion

        public override string GetDisplayText()
        {
            // The UI label comes from MappingName, while GetValueText below supplies MappingID as
            // the value key.
            return this.MappingName;
        }

        public override string GetValueText()
        {
            return this.MappingID;
        }
    }
}
