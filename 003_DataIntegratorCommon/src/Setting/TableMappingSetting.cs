/*
 * Holds the configuration of one data-transfer mapping and turns it into the SQL or query text
 * that moves rows from a source, through a staging table, into a target. Source reads come from
 * GetCopySelectSqlFrom or its OData form. StagingTableNameFullName resolves the staging table's
 * name for each database, GetCreateStagingTableSql creates that table, GetAppendSql or
 * GetCopyMergeSql moves its rows into the target, and GetDropTempTableSql removes it. Insert,
 * select and values lists are built by walking ColumnMappings in list order, so their positions
 * line up. IsMegrgeKey reads MergeKeyStrategy and MergeKeyColumns to pick the match-key columns
 * for every merge generator except the _bak one, while ClearAllSettings and Clone keep the nested
 * per-format settings consistent.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using System;

using System.Collections.Generic;
using System.Linq;
using DataIntegratorStudio.Common;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// Represents the settings for a table mapping operation in a data integration pipeline.
    /// </summary>
    /// <remarks>This class encapsulates configuration details for transferring data between a source table
    /// and a destination table, including connection information, incremental data retrieval options, custom SQL, and
    /// column mapping. It is typically used to define data synchronization or migration tasks, supporting both full and
    /// incremental data transfer modes. Staging table options allow for safe and atomic data updates by using temporary
    /// tables before committing changes to the target. All properties must be set appropriately to ensure successful
    /// data integration.</remarks>
    public class TableMappingSetting : GardetraSettings
    {
        /// <summary>
        /// Unique identifier for this table mapping.
        /// </summary>
        public string? MappingID { get; set; } 
        /// <summary>
        /// Display name of the mapping.
        /// </summary>
        public string? MappingName { get; set; }
        /// <summary>
        /// Optional description of the mapping.
        /// </summary>
        public string? MappingDescription { get; set; }
        /// <summary>
        /// Identifier of the group this mapping belongs to.
        /// </summary>
        public string? GroupID { get; set; }
        /// <summary>
        /// Identifier of the source connection.
        /// </summary>
        public string? ConnectionIDFrom { get; set; }
        /// <summary>
        /// Custom SQL used to select data from the source.
        /// </summary>
        public string? CustomSqlFrom { get; set; }
        /// <summary>
        /// Identifier of the target connection.
        /// </summary>
        public string? ConnectionIDTo { get; set; }
        /// <summary>
        /// Custom SQL used to update data in the target.
        /// </summary>
        public string? CustomDataUpdateSqlDetail { get; set; }
        /// <summary>
        /// Delete the target data before updating.
        /// </summary>
        public bool DeleteTargetDataBeforeUpdate { get; set; }
        /// <summary>
        /// Defines how the data retrieved from the table will be processed or structured.
        /// Values: Filter - Get all data, Incremental -get delta data by using incremental key.
        /// </summary>
        public CommonEnums.TableRetrievalMode TableRetrievalModeFrom { get; set; } = CommonEnums.TableRetrievalMode.Filter;
        /// <summary>
        /// Enables incremental data retrieval. When set to a valid column name, the system uses this column
        /// as a reference point to retrieve only new or updated rows since the last execution.
        /// This column is typically an auto-incrementing numeric key or a high-watermark timestamp column.
        /// </summary>
        public string? TableIncrementalKeyFrom { get; set; }
        /// <summary>
        /// Time zone ID for the source incremental key column.
        /// </summary>
        public string? TimeZoneIdTableIncrementalKeyFrom { get; set; } = TimeZoneInfo.Local.Id;
        /// <summary>
        /// Gets the resolved <see cref="TimeZoneInfo"/> for the source incremental key column.
        /// </summary>
        public TimeZoneInfo TimeZoneTableIncrementalKeyFrom => DataIntegratorUtils.GetTimeZoneInfoSafe(this.TimeZoneIdTableIncrementalKeyFrom);
        /// <summary>
        /// Number of seconds to extend the incremental WHERE range forward.
        /// The range condition changes from "begin &lt; key &lt;= end" to "begin &lt; key &lt;= end + IncrementalOverlapSeconds".
        /// </summary>
        public int IncrementalOverlapSeconds { get; set; } = 0;

        //CSV Settings 
        public ExcelSetting CsvSettingFrom { get; set; } = new ExcelSetting();
        //EXCEL Settings 
        public ExcelSetting ExcelSettingFrom { get; set; } = new ExcelSetting();

        //XML Settings 
        public XmlSetting XmlSettingFrom { get; set; } = new XmlSetting();

        //Json Settings 
        public JsonSetting JsonSettingFrom { get; set; } = new JsonSetting();

        //ReadFile Settings 
        public ReadFileSetting? ReadFileSettingFrom { get; set; } = new ReadFileSetting();
        //WebService Settings 
        public WebRequestSetting? WebRequestSettingFrom { get; set; } = new WebRequestSetting();
        //Target
        //CSV Settings 
        public ExcelSetting CsvSettingTo { get; set; } = new ExcelSetting();
        //EXCEL Settings 
        public ExcelSetting ExcelSettingTo { get; set; } = new ExcelSetting();

        //Json Settings 
        public JsonSetting JsonSettingTo { get; set; } = new JsonSetting();
        //Xml Settings 
        public XmlSetting XmlSettingTo { get; set; } = new XmlSetting();

        //Salesforce
        public SalesforceTargetSetting? SalesforceTarget { get; set; } = new SalesforceTargetSetting();
        /// <summary>
        /// Created by default, but ClearAllSettings sets it to null unless the source type is SaaS,
        /// so any reader must allow for null.
        /// </summary>
        public SalesforceSourceSetting? SalesforceSource { get; set; } = new SalesforceSourceSetting();


        /// <summary>
        /// Replaces all eight CSV, Excel, XML and JSON source and target settings with fresh
        /// default instances, discarding what they held. The read-file, web-request and Salesforce
        /// settings are left as they are. ClearAllSettings sets these eight to null, and calling
        /// this method afterwards gives them non-null values again.
        /// </summary>
        public void InitFileSettings()
        {
            // CSV settings use the ExcelSetting type on both the source and the target side.
            this.CsvSettingFrom = new ExcelSetting();
            this.ExcelSettingFrom = new ExcelSetting();

            this.CsvSettingTo = new ExcelSetting();
            this.ExcelSettingTo = new ExcelSetting();
            this.XmlSettingFrom = new XmlSetting();
            this.JsonSettingFrom = new JsonSetting();
            this.JsonSettingTo = new JsonSetting();
            this.XmlSettingTo = new XmlSetting();

        }

        /// <summary>
        /// Clear all sourece and target settings by source and Target types 
        /// </summary>
        public void ClearAllSettings(CommonEnums.DatabaseType dbTypeFrom, CommonEnums.DatabaseType dbTypeTo,bool IsFromConncetionWebService)
        {
            //file Setting 
            this.CsvSettingFrom = null;
            // All eight file-format settings become null whatever dbTypeFrom and dbTypeTo are, and
            // none is recreated below. Code that reads CsvSettingFrom, ExcelSettingTo and the
            // others after this call must therefore handle null.
            this.ExcelSettingFrom = null;
            this.CsvSettingTo = null;
            this.ExcelSettingTo = null;
            this.XmlSettingFrom = null;
            this.JsonSettingFrom = null;
            this.JsonSettingTo = null;
            this.XmlSettingTo = null;
            // Each event processor is dropped only when its HaveProcessorOn... property reports no
            // SQL, mail or file step, so a processor with any defined step survives the clear. A
            // processor that is already null stays null.
            if (!this.HaveProcessorOnSuccess)
            {
                this.ProcessorOnSuccess = null;
            }
            if (!this.HaveProcessorOnFailure)
            {
                this.ProcessorOnFailure = null;
            }
            if (!this.HaveProcessorOnNoData)
            {
                this.ProcessorOnNoData = null;
            }

            // The read-file setting follows the source type. For file sources an existing instance
            // is kept with its values and a missing one is created, and for every other source it
            // is set to null.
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

            // This setting depends on the flag alone, not on dbTypeFrom, so a file source keeps a
            // web-request setting whenever the flag is true.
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
            // The Salesforce source and target are decided separately. For example, a SaaS source
            // with a database target keeps SalesforceSource and sets SalesforceTarget to null.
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

        /// <summary>
        /// Gets a value that indicates whether the mapping uses incremental mode for its source selection.
        /// </summary>
        /// <value>
        /// <see langword="true"/> when the source selection mode is <see cref="SelectTableMode.Table"/> and
        /// the retrieval mode is <see cref="TableRetrievalMode.Incremental"/>; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsFromIncrementalMode
        {
            get
            {
                // Both conditions must hold. A CustomeSql, CSV or other non-table select mode
                // returns false even when TableRetrievalModeFrom is Incremental.
                if (this.SelectMode == CommonEnums.SelectTableMode.Table && this.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.Incremental)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Select Mode
        /// </summary>
        public CommonEnums.SelectTableMode SelectMode { get; set; } = CommonEnums.SelectTableMode.Unknown;



        /// <summary>
        /// Update Mode :  'Insert', 'Update', 'Delete', 'Merge'
        /// </summary>
        public CommonEnums.DataUpdateMode UpdateMode { get; set; } = CommonEnums.DataUpdateMode.Unknown;
        /// <summary>
        /// Defines how the merge (upsert) key will be determined at runtime.
        /// </summary>
        /// <remarks>
        /// - <see cref="CommonEnums.MergeKeyStrategy.ByPrimaryKey"/> uses DB-detected primary key columns (default).
        /// - <see cref="CommonEnums.MergeKeyStrategy.ByColumns"/> uses the user-specified key columns stored in <see cref="MergeKeyColumns"/>.
        /// </remarks>
        public CommonEnums.MergeKeyStrategy MergeKeyStrategy { get; set; } = CommonEnums.MergeKeyStrategy.ByPrimaryKey;
        /// <summary>
        /// Custom merge key columns used when <see cref="MergeKeyStrategy"/> is <see cref="CommonEnums.MergeKeyStrategy.ByColumns"/>.
        /// </summary>
        public List<TableColumnInfo> MergeKeyColumns { get; set; } = new List<TableColumnInfo>();

        /// <summary>
        /// Specifies the target table name for the migration operation.
        /// </summary>
        public string? TableNameTo { get; set; }

        /// <summary>
        /// Name of the source table used as the migration data source.
        /// </summary>
        public string? TableNameFrom { get; set; }

        /// <summary>
        /// Represents the schema name associated with the source element of the migration configuration.
        /// Can be used to specify or restrict the scope of schema-level migrations.
        /// </summary>
        public string? SchemaNameFrom { get; set; }
        /// <summary>
        /// Schema name of the target table.
        /// </summary>
        public string? SchemaNameTo { get; set; }


        /// <summary>
        /// Filter condition for selecting data from the source table.
        /// </summary>
        public string? TableFilterFrom { get; set; }

        /// <summary>
        /// Gets the name of the table associated with the data source, including schema and quoting as appropriate for the table name.
        /// </summary>
        /// <remarks>
        /// The returned value preserves the existing per-identifier quoting semantics. This method does not perform 
        /// any additional normalization or escaping beyond what is done when constructing the table name.
        /// </remarks>
        public string TableNameFromFullNameNoQuote
        {
            get
            {
                // Plain concatenation with no quoting: schema "dbo" and table "Orders" give
                // "dbo.Orders". A null or empty schema returns TableNameFrom unchanged, and that
                // value may itself be null.
                if (String.IsNullOrEmpty(this.SchemaNameFrom))
                {
                    return this.TableNameFrom;
                }
                else
                {

                    return this.SchemaNameFrom + "." + this.TableNameFrom;
                }
            }
        }

        /// <summary>
        /// Gets the fully qualified name of the source table, including schema and database type quoting.
        /// </summary>
        /// <param name="dbType">The database type used for quoting table names (e.g., SQL Server, Oracle).</param>
        /// <returns>A string containing the fully qualified source table name with schema and quoting applied.</returns>
        public string TableNameFromFullName(CommonEnums.DatabaseType dbType)
        {
            // Schema handling and quoting for dbType are done by
            // DataIntegratorUtils.GetTableFullName. This form goes into generated SQL, while the
            // NoQuote property is the display form.
            return DataIntegratorUtils.GetTableFullName(this.SchemaNameFrom, this.TableNameFrom, dbType);
        }
        /// <summary>
        /// Get Target Table Name for display 
        /// </summary>
        public string TableNameToFullNameNoQuote
        {
            get
            {
                // Same rule as the source display name: schema "sales" and table "Orders" give
                // "sales.Orders" without quotes, and an empty schema returns the bare table name.
                if (String.IsNullOrEmpty(this.SchemaNameTo))
                {
                    return this.TableNameTo;
                }
                else
                {
                    return this.SchemaNameTo + "." + this.TableNameTo;
                }
            }

        }
        /// <summary>
        /// Gets the fully qualified name of the target table, including schema and quoting as appropriate for the target database type.
        /// </summary>
        /// <param name="dbType">The database type of the target system, used to determine quoting and formatting of the table name.</param>
        /// <returns>A string containing the fully qualified target table name with correct schema and quoting for the specified database type.</returns>
        public string TableNameToFullName(CommonEnums.DatabaseType dbType)
        {
            // Every generator in this class that names the target uses this quoted form, for
            // example in the CREATE ... FROM, INSERT INTO, MERGE INTO and NOT EXISTS clauses.
            return DataIntegratorUtils.GetTableFullName(this.SchemaNameTo, this.TableNameTo, dbType);
        }

        /// <summary>
        /// Gets the fully qualified name for the staging table, using the configured name or an automatically generated 30-character name.
        /// </summary>
        /// <returns>The fully qualified name of the staging table as configured, or when <see cref="StagingTableName"/> is empty, a generated 30-character name based on the mapping and source data.</returns>
        public string StagingTableNameFullName(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // The checks run in a fixed order. The Oracle private case comes first, then
            // PostgreSQL and BigQuery temporary tables, then names that already contain a dot.
            // Only an undotted name falls through to the last step and gets SchemaNameTo. Each
            // branch reads StagingTableName, whose getter builds a name first when none is set.
            if (this.IsOraclePrivateStagingTable(dbType))
            {
                string schema = string.Empty, table = string.Empty;
                // Only the table part is used, so any schema in StagingTableName is discarded.
                // Surrounding double quotes are trimmed so that the prefix check below sees the
                // bare name.
                DataIntegratorUtils.GetSchemaNameTableName(this.StagingTableName, ref schema, ref table);
                table = table.Trim('"');
                // The prefix defaults to ORA$PTT_ and is marked XmlIgnore, so it is never loaded
                // from saved settings. If it is empty here, the method throws instead of returning
                // an unprefixed name.
                var prefix = this.OraclePrivateTemporaryTablePrefix;
                if (string.IsNullOrEmpty(prefix))
                {
                    throw new InvalidOperationException(ColumnValueText.Japanese
                        ? "PRIVATE一時テーブルの名前プレフィックスが未設定です。"
                        : "The private temporary table prefix is not resolved.");
                }
                // Names that already carry the prefix, or start with ORA$, are left unchanged so
                // the prefix is not doubled. For example, W_ORDERS_1A2B becomes
                // ORA$PTT_W_ORDERS_1A2B, while ORA$PTT_W_ORDERS_1A2B is kept as it is.
                if (!table.StartsWith(prefix, StringComparison.Ordinal) &&
                    !table.StartsWith("ORA$", StringComparison.Ordinal))
                {
                    table = prefix + table;
                }
                // The limit is counted in UTF-8 bytes, not characters, so multibyte names reach it
                // sooner. The check runs after the prefix is added, so the 8 bytes of the default
                // ORA$PTT_ count toward the 128.
                if (Encoding.UTF8.GetByteCount(table) > 128)
                {
                    throw new InvalidOperationException(ColumnValueText.Japanese
                        ? "PRIVATE一時テーブル名は128バイト以内にしてください。"
                        : "The private temporary table name must not exceed 128 bytes.");
                }
                // Oracle PRIVATE TEMPORARY TABLE DDL does not accept a schema qualifier.
                return this.QuoteSchemaTableColumnName(table, dbType);
            }
            // A PostgreSQL temporary staging table is referred to by its bare StagingTableName,
            // without SchemaNameTo. This matches the name that GetCreateStagingTableSql uses in
            // CREATE TEMPORARY TABLE.
            if (this.CreateStagingTableAsTempTable && dbType == CommonEnums.DatabaseType.PostgreSQL)
            {
                // PostgreSQLの一時テーブルはパブリックスキーマに作成されないので、スキーマ名を付けない
                return this.StagingTableName;
            }

            // For BigQuery temporary tables over ODBC, any dataset qualifier is removed. The name
            // is trimmed, an enclosing pair of backticks is removed, everything up to the last dot
            // is dropped, and the backticks are put back only if they were there at the start. For
            // example, `ds.W_ORDERS` becomes `W_ORDERS`, and ds.W_ORDERS becomes W_ORDERS.
            if (this.CreateStagingTableAsTempTable
                && dbType == CommonEnums.DatabaseType.ODBC
                && dbProductName == CommonEnums.DataSourceProductName.BigQuery)
            {
                string bigQueryStagingTableName = this.StagingTableName.Trim();
                // Requiring a length of at least 2 stops a single backtick from counting as both
                // the opening and the closing quote.
                bool hadQuote = bigQueryStagingTableName.Length >= 2
                    && bigQueryStagingTableName.StartsWith("`", StringComparison.Ordinal)
                    && bigQueryStagingTableName.EndsWith("`", StringComparison.Ordinal);
                if (hadQuote)
                {
                    bigQueryStagingTableName = bigQueryStagingTableName.Substring(1, bigQueryStagingTableName.Length - 2);
                }
                // LastIndexOf returns -1 when there is no dot, so Substring(0) keeps the whole
                // name. The Trim handles segments quoted one by one: `ds`.`W_X` is first treated
                // as quoted, its inner text ds`.`W_X is cut to `W_X, trimmed to W_X, and returned
                // as `W_X`.
                bigQueryStagingTableName = bigQueryStagingTableName
                    .Substring(bigQueryStagingTableName.LastIndexOf('.') + 1)
                    .Trim('`');
                if (!hadQuote)
                {
                    return bigQueryStagingTableName;
                }
                return "`" + bigQueryStagingTableName + "`";
            }

            // IndexOf > 0 treats a name with a dot after its first character as already qualified.
            // Such a name is used as written and SchemaNameTo is ignored. A name that starts with
            // a dot goes to the else branch.
            if (this.StagingTableName.IndexOf(".") > 0)
            {
                //Get Staging Table without SchemaName


                string schemaName = string.Empty;
                string tableName = string.Empty;
                // The split result is used only in the temporary-table case below. Other dotted
                // names are returned whole.
                DataIntegratorUtils.GetSchemaNameTableName(this.StagingTableName, ref schemaName, ref tableName);

                // Snowflake temporary tables, and BigQuery ones that reach this point because
                // dbType was not ODBC, get the bare table name with the schema removed.
                if (this.CreateStagingTableAsTempTable)
                {
                    //SnowflakeはTemporary Tableでは、スキーマ名を付けられない。
                    if (dbProductName == CommonEnums.DataSourceProductName.BigQuery
                        || dbProductName == CommonEnums.DataSourceProductName.Snowflake)
                    {
                        return tableName;
                    }
                }

                return this.StagingTableName;
            }
            else
            {
                // An unqualified staging name is placed in the target's schema and quoted through
                // GetTableFullName, so the staging table sits in the same schema as the target
                // table.
                return DataIntegratorUtils.GetTableFullName(this.SchemaNameTo, this.StagingTableName, dbType);
            }
        }


        /// <summary>
        /// True only when all three hold: an Oracle target, staging created as a temporary table,
        /// and the Private temporary table type. Global temporary tables and regular tables give
        /// false. Name resolution, the CREATE text, the LOB column check and the DROP text all
        /// branch on this result.
        /// </summary>
        public bool IsOraclePrivateStagingTable(CommonEnums.DatabaseType dbType)
        {
            return dbType == CommonEnums.DatabaseType.Oracle
                && this.CreateStagingTableAsTempTable
                && this.OracleTemporaryTableType == CommonEnums.OracleTemporaryTableType.Private;
        }

        public void ValidateOraclePrivateStagingColumns()
        {
            // Mapped target names are compared case-insensitively, so a mapping to "doc" matches a
            // target column listed as "DOC".
            var mapped = new HashSet<string>(this.ColumnMappings.Select(c => c.ColumnNameTo), StringComparer.OrdinalIgnoreCase);
            // A null ColumnsListTo counts as empty, so nothing is blocked when the target columns
            // are unknown. Columns that no mapping targets are ignored. The pattern matches a type
            // that begins with CLOB, NCLOB or BLOB followed by a word boundary, in any case:
            // "NCLOB" and "clob" match, but "BLOBX" does not.
            var blocked = (this.ColumnsListTo ?? new List<TableColumnInfo>())
                .Where(c => mapped.Contains(c.ColumnName)
                    && Regex.IsMatch(c.ColumnType ?? string.Empty, @"^(CLOB|NCLOB|BLOB)\b", RegexOptions.IgnoreCase))
                .Select(c => $"{c.ColumnName} ({c.ColumnType})")
                .ToArray();
            // All matching columns are reported together in the form "NAME (TYPE)", for example
            // "DOC (CLOB), IMG (BLOB)". ColumnValueText.Japanese chooses the language of the
            // message.
            if (blocked.Length > 0)
            {
                throw new InvalidOperationException(ColumnValueText.Japanese
                    ? "PRIVATE一時テーブルではLOB型の列を使用できません。GLOBAL一時テーブルまたは通常テーブルを選択してください。対象列: " + string.Join(", ", blocked)
                    : "Private temporary tables cannot contain LOB columns. Select GLOBAL or a regular table. Columns: " + string.Join(", ", blocked));
            }
        }

        public bool KeepStagingTable { get; set; }
        /// <summary>
        /// Create Staging Table as Temporary Table
        /// </summary>
        public bool CreateStagingTableAsTempTable;

        /// <summary>
        /// XmlSerializer leaves out a value equal to DefaultValue when saving, so Global is not
        /// written. When the element is absent, the initializer supplies Global again. The
        /// attribute and the initializer must stay the same for a save and reload to keep the
        /// value.
        /// </summary>
        [System.ComponentModel.DefaultValue(CommonEnums.OracleTemporaryTableType.Global)]
        public CommonEnums.OracleTemporaryTableType OracleTemporaryTableType { get; set; } = CommonEnums.OracleTemporaryTableType.Global;

        /// <summary>
        /// Name prefix for Oracle PRIVATE temporary tables. Not persisted in XML settings.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string? OraclePrivateTemporaryTablePrefix { get; set; } = "ORA$PTT_";

        /// <summary>
        /// Keep Staging Table Data Before Loading Data
        /// </summary>
        public bool KeepStagingTableDataBeforeLoadingData { get; set; }

        /// <summary>
        /// This is a public field, not a property. It marks that
        /// ProcessorSqlDetailBeforeLoadingData should run before loading, and it is one of the
        /// three flags that HaveStagingDetail checks.
        /// </summary>
        public bool HaveSqlExecutionProcessorBeforeLoadingData;
        public string ProcessorSqlDetailBeforeLoadingData { get; set; } = string.Empty;

        /// <summary>
        /// check have staging table detail 
        /// </summary>
        public bool HaveStagingDetail
        {

            get
            {
                // True as soon as any one staging option is on: a temporary staging table, keeping
                // staging data before the load, or SQL to run before the load.
                return (CreateStagingTableAsTempTable || KeepStagingTableDataBeforeLoadingData || HaveSqlExecutionProcessorBeforeLoadingData);
            }
        }

        /// <summary>
        /// Get DisplayName
        /// </summary>
        public override string GetDisplayText()
        {
            // The display text is MappingName, which may be null.
            return this.MappingName;
        }
        /// <summary>
        /// GetValueText
        /// </summary>
        public override string GetValueText()
        {
            // MappingID is the value that identifies this setting, for example when it is chosen
            // from a list.
            return this.MappingID;
        }


        /// <summary>
        /// Gets the display name of the table from which data is retrieved, either as a custom SQL query or the table name.
        /// </summary>
        public string TableFromDisplay
        {
            get
            {
                // Custom SQL mode shows the SQL text itself, and table and file modes show the
                // unquoted schema.table form. Every other mode, including Unknown, shows an empty
                // string.
                if (this.SelectMode == CommonEnums.SelectTableMode.CustomeSql)
                {
                    return this.CustomSqlFrom;
                }
                else if (this.SelectMode == CommonEnums.SelectTableMode.Table ||
                    this.SelectMode == CommonEnums.SelectTableMode.CSV ||
                    this.SelectMode == CommonEnums.SelectTableMode.Excel ||
                    this.SelectMode == CommonEnums.SelectTableMode.JSON ||
                    this.SelectMode == CommonEnums.SelectTableMode.XML
                    )
                {
                    return this.TableNameFromFullNameNoQuote;

                }
                else
                {
                    return "";
                }
            }

        }

        /// <summary>
        /// Get Staging Table Name
        /// </summary>
        public string StagingTableName
        {
            get
            {
                // The name is built once and stored in _StagingTableName. Later changes to
                // TableNameTo or MappingID do not change it, and setting an empty string makes the
                // next read build it again. MappingID must be set, because Replace is called on
                // it.
                if (String.IsNullOrEmpty(this._StagingTableName))
                {
                    string tableNameStaging = "";
                    if (!String.IsNullOrEmpty(this.TableNameTo))
                    {
                        // Dots are removed so that a qualified target such as sales.ORDERS
                        // contributes salesORDERS, with no schema separator left in the generated
                        // name.
                        tableNameStaging = this.TableNameTo.Replace(".", "");
                    }

                    // The hyphen-free MappingID, passed through ReverseString, is appended before
                    // the cut to 10 characters. It therefore appears in that 10-character part
                    // only when TableNameTo is shorter than 10 characters, and it fills the whole
                    // part when TableNameTo is empty.
                    tableNameStaging = tableNameStaging + DataIntegratorUtils.ReverseString(this.MappingID.Replace("-", "")); // 後ろを逆さまにすることで衝突を減らす
                    tableNameStaging = tableNameStaging.Substring(0, Math.Min(10, tableNameStaging.Length));
                    // Worked example: TableNameTo CUSTOMER_ORDERS gives CUSTOMER_O. A 36-character
                    // GUID MappingID has 32 characters without hyphens, so W_ plus 10, plus _,
                    // plus 32 makes 45 characters. The next line keeps the first 30: W_CUSTOMER_O_
                    // followed by 17 characters of the ID.
                    tableNameStaging = "W_" + tableNameStaging + "_" + this.MappingID.Replace("-", "");
                    // The 30-character cap applies only to generated names. A name assigned
                    // through the setter is not shortened.
                    this._StagingTableName = tableNameStaging.Substring(0, Math.Min(30, tableNameStaging.Length));
                    return this._StagingTableName;
                }
                return this._StagingTableName;
            }
            set
            {
                // The value is stored exactly as given, with no trimming or length check.
                // StagingTableNameFullName later deals with any schema qualifier or quotes it
                // contains.
                this._StagingTableName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the staging table used for data transformation before loading into the target.
        /// </summary>
        private string _StagingTableName = string.Empty;

        /// <summary>
        /// Get Staging Table Creation SQL
        /// </summary>
        public string GetCreateStagingTableSql(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // The LOB check runs before any SQL is built. A private Oracle staging table with a
            // mapped CLOB, NCLOB or BLOB column therefore throws instead of returning CREATE text.
            if (this.IsOraclePrivateStagingTable(dbType))
            {
                this.ValidateOraclePrivateStagingColumns();
            }
            // These four targets share a CREATE ... AS SELECT form. The staging table takes only
            // the mapped target columns, in ColumnMappings order, from the target table itself.
            if (dbType == CommonEnums.DatabaseType.Oracle || dbType == CommonEnums.DatabaseType.PostgreSQL
                || (dbType == CommonEnums.DatabaseType.ODBC && dbProductName == CommonEnums.DataSourceProductName.BigQuery)
                || (dbType == CommonEnums.DatabaseType.ODBC && dbProductName == CommonEnums.DataSourceProductName.Snowflake)
               )
            {
                var CRATE_STAGING_TABLE_SQL = new StringBuilder();
                if (dbType == CommonEnums.DatabaseType.PostgreSQL && this.CreateStagingTableAsTempTable == true)
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TEMPORARY TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == CommonEnums.DatabaseType.Oracle && this.CreateStagingTableAsTempTable == true)
                {
                    // Private temporary tables use ON COMMIT PRESERVE DEFINITION, so the table
                    // survives a commit for the rest of the session. Global ones use ON COMMIT
                    // PRESERVE ROWS, so loaded rows are not removed at commit.
                    bool isPrivateTempTable = this.IsOraclePrivateStagingTable(dbType);
                    CRATE_STAGING_TABLE_SQL.AppendLine(isPrivateTempTable
                        ? "CREATE PRIVATE TEMPORARY TABLE "
                        : "CREATE GLOBAL TEMPORARY TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                    CRATE_STAGING_TABLE_SQL.AppendLine(isPrivateTempTable
                        ? "ON COMMIT PRESERVE DEFINITION "
                        : "ON COMMIT PRESERVE ROWS ");
                }
                else if (dbType == CommonEnums.DatabaseType.ODBC && dbProductName == CommonEnums.DataSourceProductName.BigQuery && this.CreateStagingTableAsTempTable == true)
                {
                    // BigQueryは一連のconnectionのqueryで利用可能。セッション単位で利用できる。
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE OR REPLACE TEMP TABLE ");
                    // OR REPLACE means that a staging table of the same name already in the
                    // session is replaced rather than causing an error.
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == CommonEnums.DatabaseType.ODBC && dbProductName == CommonEnums.DataSourceProductName.Snowflake && this.CreateStagingTableAsTempTable == true)
                {
                    //SnowflakeはTemporary Tableでは、スキーマ名を付けられない。
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TEMPORARY "+" TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == CommonEnums.DatabaseType.PostgreSQL && this.CreateStagingTableAsTempTable != true)
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if (dbType == CommonEnums.DatabaseType.Oracle && this.CreateStagingTableAsTempTable != true)
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                    // Regular Oracle staging tables are created NOLOGGING, which reduces redo
                    // generation for the bulk load into them.
                    CRATE_STAGING_TABLE_SQL.AppendLine(" NOLOGGING ");
                }
                else if (dbType == CommonEnums.DatabaseType.ODBC && dbProductName == CommonEnums.DataSourceProductName.BigQuery && this.CreateStagingTableAsTempTable != true)
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                else if(dbType == CommonEnums.DatabaseType.ODBC && dbProductName == CommonEnums.DataSourceProductName.Snowflake && this.CreateStagingTableAsTempTable != true)
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TABLE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                }
                // The select list uses ColumnNameTo because the columns are read from the target
                // table, not from the source.
                CRATE_STAGING_TABLE_SQL.AppendLine(" AS SELECT  ");
                // The first column is indented with spaces and each later one is preceded by a
                // comma, so the list never starts or ends with a comma. An empty ColumnMappings
                // would leave the list empty.
                for (int i = 0; i < this.ColumnMappings.Count; i++)
                {
                    ColumnMappingSetting element = this.ColumnMappings[i];
                    if (i > 0)
                    {
                        CRATE_STAGING_TABLE_SQL.Append(" , ");
                    }
                    else
                    {
                        CRATE_STAGING_TABLE_SQL.Append("   ");
                    }
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.QuoteSchemaTableColumnName(element.ColumnNameTo, dbType));
                }
                CRATE_STAGING_TABLE_SQL.AppendLine(" FROM " + this.TableNameToFullName(dbType));
                // 1<>1 is never true, so the statement copies the column definitions without
                // copying any rows.
                CRATE_STAGING_TABLE_SQL.AppendLine(" WHERE 1<>1 ");

                return CRATE_STAGING_TABLE_SQL.ToString();
            }
            else if (dbType == CommonEnums.DatabaseType.MySQL)
            {
                var CRATE_STAGING_TABLE_SQL = new StringBuilder();
                // MySQL uses CREATE TABLE ... LIKE, which copies the whole target definition,
                // including unmapped columns. In the temporary case the returned text holds two
                // statements separated by a semicolon, a DROP followed by the CREATE, so whatever
                // runs it must accept more than one statement.
                if (this.CreateStagingTableAsTempTable == true)
                {
                    //MySQLのVIEWで使われる可能性もあるので、最初にDROPを書いておく。普通のテーブルならDROPは問題ない。
                    CRATE_STAGING_TABLE_SQL.AppendLine("DROP TEMPORARY TABLE IF EXISTS " + this.StagingTableNameFullName(dbType, dbProductName) + "; ");
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TEMPORARY TABLE ");
                }
                else
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine("CREATE TABLE ");
                }

                CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
                {
                    CRATE_STAGING_TABLE_SQL.AppendLine(" LIKE ");
                    CRATE_STAGING_TABLE_SQL.AppendLine(this.TableNameToFullName(dbType));

                }
                return CRATE_STAGING_TABLE_SQL.ToString();
            }
            else if (dbType == CommonEnums.DatabaseType.SQLServer)
            {
                // SQL Server uses SELECT * INTO, which also copies every target column rather than
                // only the mapped ones.
                return GetCreateStagingTableSqlSQLServer();
            }
            else if (dbType == CommonEnums.DatabaseType.ODBC)
            {
                // ODBC は BigQuery/Snowflake 以外の未対応製品が既定分岐へ
                // 到達しないよう、ステージング作成SQLを空文字で返します。
                return string.Empty;
            }

            // Any database type not handled above, such as OData, ends in this exception.
            throw new Exception("Not support Database : " + dbType.ToString());
        }

        /// <summary>
        /// Get Create Staging Table SQL for SQL Server
        /// </summary>
        private string GetCreateStagingTableSqlSQLServer()
        {
            // Both values are fixed to SQL Server whatever the caller holds. The product name is
            // therefore never BigQuery or Snowflake here, so StagingTableNameFullName keeps dotted
            // names whole and puts undotted ones in SchemaNameTo.
            var dbType = CommonEnums.DatabaseType.SQLServer;
            var dbProductName = CommonEnums.DataSourceProductName.SQLServer;
            var CRATE_STAGING_TABLE_SQL = new StringBuilder();

            CRATE_STAGING_TABLE_SQL.AppendLine(" SELECT * ");
            CRATE_STAGING_TABLE_SQL.AppendLine(" INTO ");
            CRATE_STAGING_TABLE_SQL.AppendLine(this.StagingTableNameFullName(dbType, dbProductName));
            CRATE_STAGING_TABLE_SQL.AppendLine(" FROM " + this.TableNameToFullName(dbType));
            CRATE_STAGING_TABLE_SQL.AppendLine(" WHERE 1<>1 ");
            return CRATE_STAGING_TABLE_SQL.ToString();
        }

        /// <summary>
        /// Get Copy Select SQL from Temp Table
        /// </summary>
        /// <param name="isSelectWithData"></param>
        public string GetCopySelectSqlTempTable(bool isSelectWithData, CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // Reads the mapped target-named columns back from the staging table. With
            // isSelectWithData false, the added WHERE 1<>1 returns only the column shape. The
            // merge generators pass true and wrap this text in parentheses as a derived table.
            var SELECT_COPY_TEMP_SQL = new StringBuilder();

            SELECT_COPY_TEMP_SQL.AppendLine("SELECT ");
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                ColumnMappingSetting element = this.ColumnMappings[i];
                if (i > 0)
                {
                    SELECT_COPY_TEMP_SQL.Append(" , ");
                }
                else
                {
                    SELECT_COPY_TEMP_SQL.Append("   ");
                }
                SELECT_COPY_TEMP_SQL.AppendLine(this.QuoteSchemaTableColumnName(element.ColumnNameTo, dbType));

            }
            if (dbProductName == CommonEnums.DataSourceProductName.BigQuery)
            {
                SELECT_COPY_TEMP_SQL.AppendLine("  FROM " + this.StagingTableNameFullName(dbType, dbProductName));
            }
            else
            {
                SELECT_COPY_TEMP_SQL.AppendLine("  FROM " + this.StagingTableNameFullName(dbType, dbProductName));
            }

            if (isSelectWithData == false)
            {
                SELECT_COPY_TEMP_SQL.AppendLine(" WHERE 1<>1 ");
            }
            return SELECT_COPY_TEMP_SQL.ToString();
        }

        /// <summary>
        /// Get Copy Select SQL from SQL
        /// </summary>
        public string GetCopySelectSqlFrom(CommonEnums.DatabaseType dbType)
        {
            // Custom SQL is returned unchanged, so ColumnMappings, TableFilterFrom and dbType have
            // no effect in that mode. The custom SQL check comes before the OData check, so custom
            // SQL also takes precedence for an OData source.
            if (this.SelectMode == CommonEnums.SelectTableMode.CustomeSql)
            {
                return this.CustomSqlFrom;
            }
            else if (dbType == CommonEnums.DatabaseType.OData)
            {
                return GetCopySelectSqlFromOdata();
            }
            var SELECT_COPY_FROM_SQL = new StringBuilder();

            SELECT_COPY_FROM_SQL.AppendLine("SELECT ");
            // Source columns are de-duplicated case-insensitively and empty names are skipped.
            // Mappings from ID, id and NAME therefore select ID and NAME once each, in first-seen
            // order. index counts only the columns actually written, so the comma logic ignores
            // the skipped ones.
            var copiedSourceColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                var sourceColumn = this.ColumnMappings[i].ColumnNameFrom;
                if (string.IsNullOrEmpty(sourceColumn) || !copiedSourceColumns.Add(sourceColumn))
                {
                    continue;
                }
                if (index > 0)
                {
                    SELECT_COPY_FROM_SQL.Append(" , ");
                }
                else
                {
                    SELECT_COPY_FROM_SQL.Append("   ");
                }
                SELECT_COPY_FROM_SQL.AppendLine(this.QuoteSchemaTableColumnName(sourceColumn, dbType));
                index++;
            }
            // A FROM clause is added only in Table mode. For file and other modes the result is
            // just the SELECT list.
            if (this.SelectMode == CommonEnums.SelectTableMode.Table)
            {
                SELECT_COPY_FROM_SQL.AppendLine("  FROM ");
                SELECT_COPY_FROM_SQL.AppendLine(this.TableNameFromFullName(dbType));
                // The filter is used only in Filter retrieval mode and is left out in Incremental
                // mode. WHERE is added unless the trimmed filter already starts with it in any
                // case: "ID > 5" becomes WHERE ID > 5, while "where ID > 5" is used as written.
                if (!String.IsNullOrEmpty(this.TableFilterFrom) && this.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.Filter)
                {
                    if (this.TableFilterFrom.Trim().ToUpper().StartsWith("WHERE") == false)
                    {
                        SELECT_COPY_FROM_SQL.AppendLine(" WHERE " );
                    }
                    SELECT_COPY_FROM_SQL.AppendLine(" "+this.TableFilterFrom);
                }
            }

            return SELECT_COPY_FROM_SQL.ToString();
        }


        /// <summary>
        /// Get Copy Select query for OData
        /// </summary>
        public string GetCopySelectSqlFromOdata()
        {
            // Builds an OData resource path rather than SQL: TableNameFrom, then ?$select=, then
            // the de-duplicated source names joined by commas without quoting. For example, Orders
            // with mappings from Id, id and Name gives Orders?$select=Id,Name.
            var SELECT_COPY_FROM_SQL = new StringBuilder();

            SELECT_COPY_FROM_SQL.Append(this.TableNameFrom+ "?$select=");
            var copiedSourceColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                var sourceColumn = this.ColumnMappings[i].ColumnNameFrom;
                if (string.IsNullOrEmpty(sourceColumn) || !copiedSourceColumns.Add(sourceColumn))
                {
                    continue;
                }
                if (index > 0)
                {
                    SELECT_COPY_FROM_SQL.Append(",");
                }
                SELECT_COPY_FROM_SQL.Append(sourceColumn);
                index++;
            }
            if (this.SelectMode == CommonEnums.SelectTableMode.Table)
            {
                // In Table and Filter mode the filter is appended as another query option, with &
                // added unless it is already there. For example, $filter=Id gt 5 gives
                // Orders?$select=Id,Name&$filter=Id gt 5. The filter text is appended as written,
                // with no URL encoding.
                if (!String.IsNullOrEmpty(this.TableFilterFrom)&& this.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.Filter)
                {
                    if (this.TableFilterFrom.StartsWith("&")==false)
                    {
                        SELECT_COPY_FROM_SQL.Append("&");
                    }
                    SELECT_COPY_FROM_SQL.Append(this.TableFilterFrom);
                }
            }

            return SELECT_COPY_FROM_SQL.ToString();
        }


        /// <summary>
        /// Quotes the specified schema table column name.
        /// </summary>
        /// <remarks>This method delegates to <see cref="DataIntegratorUtils.QuoteSchemaTableColumnName"/> to ensure consistent quoting behavior across the application.</remarks>
        /// <param name="name">The name of the schema table column to be quoted. Cannot be null or empty.</param>
        /// <param name="dbType">The database type that determines the quoting rules to apply.</param>
        /// <returns>A string containing the quoted schema table column name.</returns>
        private string QuoteSchemaTableColumnName(string name, CommonEnums.DatabaseType dbType)
        {
            return DataIntegratorUtils.QuoteSchemaTableColumnName(name, dbType);
        }

        /// <summary>
        /// GetAppendSql
        /// </summary>
        public string GetAppendSql(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // Four databases are accepted by dbType, while BigQuery and Snowflake are accepted by
            // product name, so those two pass whatever dbType is given.
            if (dbType == CommonEnums.DatabaseType.Oracle
                || dbType == CommonEnums.DatabaseType.SQLServer
                || dbType == CommonEnums.DatabaseType.MySQL
                || dbType == CommonEnums.DatabaseType.PostgreSQL
                ||dbProductName==CommonEnums.DataSourceProductName.BigQuery
                ||dbProductName==CommonEnums.DataSourceProductName.Snowflake
                )
            {
                // Both builders are filled in the same loop, so the INSERT column list and the
                // SELECT list hold the same target columns in the same order.
                var INSERT_SQL = new StringBuilder();
                var SELECT_SQL = new StringBuilder();
                INSERT_SQL.AppendLine("INSERT INTO  " + this.TableNameToFullName(dbType) + " ( ");
                SELECT_SQL.AppendLine(" SELECT ");
                for (int i = 0; i < this.ColumnMappings.Count; i++)
                {
                    ColumnMappingSetting element = this.ColumnMappings[i];
                    if (i > 0)
                    {
                        SELECT_SQL.Append(" , ");

                        INSERT_SQL.Append(" , ");
                    }
                    else
                    {
                        SELECT_SQL.Append("   ");

                        INSERT_SQL.Append("   ");
                    }
                    SELECT_SQL.AppendLine(this.QuoteSchemaTableColumnName(element.ColumnNameTo, dbType));


                    INSERT_SQL.AppendLine(this.QuoteSchemaTableColumnName(element.ColumnNameTo, dbType));
                }
                INSERT_SQL.AppendLine("  ) ");
                SELECT_SQL.AppendLine("  FROM " + this.StagingTableNameFullName(dbType, dbProductName));
                // The SELECT text is appended only after the column list is closed, giving INSERT
                // INTO target ( a , b ) SELECT a , b FROM staging.
                INSERT_SQL.Append(SELECT_SQL.ToString());
                return INSERT_SQL.ToString();
            }
            else
            {
                throw new Exception("Not support Database : " + dbType.ToString());
            }
        }
        /// <summary>
        /// False when SalesforceTarget or its SalesforceIdSync is null, so callers need no null
        /// checks. ClearAllSettings sets SalesforceTarget to null for non-SaaS targets, and this
        /// then reads false.
        /// </summary>
        public bool IsSalesforceIdSyncEnabled { get => (this.SalesforceTarget != null && this.SalesforceTarget.SalesforceIdSync != null) && this.SalesforceTarget.SalesforceIdSync.Enable; }
        //Save result file check
        public bool SaveSaaSResultFile => (this.SalesforceTarget != null && this.SalesforceTarget.ResultFileSaveSetting != null) && this.SalesforceTarget.ResultFileSaveSetting.Enable;

        /// <summary>
        /// GetCopyMergeSql
        /// </summary>
        public string GetCopyMergeSqlOracleSnowflake_bak(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // Builds the same MERGE text as GetCopyMergeSqlOracleSnowflake, except that key
            // columns are only those with ColumnPKTo equal to 1. MergeKeyStrategy and
            // MergeKeyColumns are not consulted.
            const string TABLEFROM_NAME = "TABLEFROM";
            const string TABLETO_NAME = "TABLETO";
            var SQL = new StringBuilder();
            var marједSql = "";

            SQL.AppendLine("MERGE INTO " );
            SQL.AppendLine(this.TableNameToFullName(dbType) + " " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            SQL.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            SQL.AppendLine("ON ( ");

            int index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (this.ColumnMappings[i].ColumnPKTo == 1)
                {
                    if (index > 0)
                    {
                        SQL.Append(" AND ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");
                    index++;
                }
            }
            SQL.AppendLine(") ");

            index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (this.ColumnMappings[i].ColumnPKTo != 1)
                {
                    if (index == 0)
                    {
                        SQL.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        SQL.Append(" , ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                    index++;
                }
            }
            SQL.AppendLine(" WHEN NOT MATCHED THEN INSERT ( ");
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (i > 0)
                {
                    SQL.Append(" , ");
                    marједSql += " , ";
                }
                else
                {
                    SQL.Append("   ");
                    marједSql += "   ";
                }
                SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                marједSql = marједSql + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + Environment.NewLine;
            }
            SQL.AppendLine(" ) ");
            SQL.AppendLine(" VALUES ( " + marједSql + ")");
            return SQL.ToString();
        }

        /// <summary>
        /// Get SQL command for merge/upsert operation without hardcoded key columns
        /// </summary>
        /// <remarks>
        /// This method constructs a MERGE (UPSERT) SQL command dynamically based on <see cref="IsMegrgeKey(ColumnMappingSetting)"/>.
        /// No schema-specific key column names are hardcoded.
        /// </remarks>
        /// <param name="dbType">Target database type</param>
        /// <param name="dbProductName">Data source product name</param>
        public string GetCopyMergeSqlOracleSnowflake(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // TABLETO is the fixed alias for the target and TABLEFROM for the staging select. Both
            // go through the same quoting as column names, so every alias reference matches its
            // declaration.
            const string TABLEFROM_NAME = "TABLEFROM";
            const string TABLETO_NAME = "TABLETO";
            var SQL = new StringBuilder();
            var marједSql = "";

            SQL.AppendLine("MERGE INTO ");
            SQL.AppendLine(this.TableNameToFullName(dbType) + " " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            // The merge source is GetCopySelectSqlTempTable with data, meaning every staging row
            // with the mapped target columns, wrapped in parentheses as a derived table.
            SQL.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            SQL.AppendLine("ON ( ");

            // Build merge condition by using user-specified merge key columns
            int index = 0;
            // Each key column adds one TABLEFROM.col = TABLETO.col term, and the terms are joined
            // with AND. For keys ID and CODE the condition reads TABLEFROM.ID = TABLETO.ID AND
            // TABLEFROM.CODE = TABLETO.CODE, with quoting chosen by dbType.
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index > 0)
                    {
                        SQL.Append(" AND ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");
                    index++;
                }
            }
            SQL.AppendLine(") ");

            // Non-key columns are updated
            index = 0;
            // The WHEN MATCHED header is written together with the first non-key column. When
            // every mapped column is a key the clause is left out, and matched rows stay
            // unchanged.
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index == 0)
                    {
                        SQL.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        SQL.Append(" , ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                    index++;
                }
            }
            SQL.AppendLine(" WHEN NOT MATCHED THEN INSERT ( ");
            // Every mapped column, key or not, is inserted for unmatched rows. The VALUES text is
            // built in step with the column list, so the nth INSERT column always pairs with the
            // nth TABLEFROM column.
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (i > 0)
                {
                    SQL.Append(" , ");
                    marједSql += " , ";
                }
                else
                {
                    SQL.Append("   ");
                    marједSql += "   ";
                }
                SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                marједSql = marједSql + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + Environment.NewLine;
            }
            SQL.AppendLine(" ) ");
            SQL.AppendLine(" VALUES ( " + marједSql + ")");
            return SQL.ToString();
        }

        /// <summary>
        /// Determines whether the specified column is part of the merge (upsert) key.
        /// </summary>
        /// <remarks>
        /// - <see cref="CommonEnums.MergeKeyStrategy.ByPrimaryKey"/>: use <see cref="ColumnMappingSetting.ColumnPKTo"/>.
        /// - <see cref="CommonEnums.MergeKeyStrategy.ByColumns"/>: use membership in <see cref="TableMappingSetting.MergeKeyColumns"/> (by target column name).
        /// </remarks>
        /// <param name="ColumnMapping">The column mapping to evaluate.</param>
        /// <returns>True when the column participates in the merge key.</returns>
        private bool IsMegrgeKey(ColumnMappingSetting ColumnMapping)
        {
            // ByPrimaryKey depends on ColumnPKTo being exactly 1. ByColumns compares
            // MergeKeyColumns names with ColumnNameTo using ==, which is case-sensitive, so ID and
            // id do not match. Any other strategy returns false, which makes every column a
            // non-key column.
            if (this.MergeKeyStrategy == CommonEnums.MergeKeyStrategy.ByPrimaryKey)
            {
                return ColumnMapping.ColumnPKTo == 1;
            }
            else if (this.MergeKeyStrategy == CommonEnums.MergeKeyStrategy.ByColumns)
            {
                return this.MergeKeyColumns.Any(x => x.ColumnName == ColumnMapping.ColumnNameTo);
            }
            return false;
        }

        /// <summary>
        /// Get SQL command for merge/upsert operation in PostgreSQL
        /// </summary>
        /// <returns>SQL string for merge/upsert operation</returns>
        public string GetCopyMergeSqlPostgreSql(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            // Produces INSERT INTO target (cols) SELECT cols FROM (staging select) TABLEFROM, then
            // ON CONFLICT (keys), then either DO UPDATE SET or DO NOTHING. One column text serves
            // as both the INSERT list and the SELECT list.
            var SQL = new StringBuilder();

            var COLUMN_SQL = new StringBuilder();
            int index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (index > 0)
                {

                    COLUMN_SQL.Append(" , ");
                }
                else
                {
                    COLUMN_SQL.Append("   ");
                }
                COLUMN_SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                index++;
            }

            SQL.AppendLine("INSERT INTO  ");
            SQL.AppendLine(this.TableNameToFullName(dbType) + " ( ");
            SQL.Append(COLUMN_SQL.ToString()); // Add INSERT 
            SQL.AppendLine(" )  SELECT ");
            SQL.Append(COLUMN_SQL.ToString()); // Add SELECT

            //SQL
            SQL.AppendLine(" FROM (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + this.QuoteSchemaTableColumnName("TABLEFROM", dbType));

            //On Conflict
            SQL.AppendLine(" ON CONFLICT (");
            // The ON CONFLICT list names the merge key columns. PostgreSQL accepts it only when
            // the target has a unique index or constraint on exactly those columns.
            index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index > 0)
                    {
                        SQL.Append(" , ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                    index++;
                }
            }
            SQL.Append(" ) ");
            index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index > 0)
                    {
                        SQL.Append(" , ");
                    }
                    else
                    {
                        SQL.AppendLine(" " + "DO UPDATE SET ");
                    }
                    // excluded is PostgreSQL's name for the row that could not be inserted, so
                    // col=excluded.col copies the staging value into the existing row.
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "=excluded." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");
                    index++;
                }
            }
            // When every mapped column is a key there is nothing to update. DO NOTHING then skips
            // conflicting rows instead of leaving an empty DO UPDATE SET.
            if (index == 0)
            {
                SQL.AppendLine(" DO NOTHING ");

            }
            return SQL.ToString();
        }

        /// <summary>
        /// Gets the SQL command for merge/upsert operation in MySQL
        /// </summary>
        /// <returns>SQL command for merge/upsert operation</returns>
        public string GetCopyMergeSqlMySql(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {

            // Two shapes are produced. With non-key columns the result is INSERT ... SELECT ...
            // FROM (staging select) TABLEFROM ON DUPLICATE KEY UPDATE col=TABLEFROM.col. Without
            // them, the staging select is filtered by WHERE NOT EXISTS against the target on the
            // key columns, so only rows with new keys are inserted.
            var SQL = new StringBuilder();
            var UPDATE_SQL = new StringBuilder();
            var COLUMN_SQL = new StringBuilder();
            int index = 0;
            // Unlike the PostgreSQL variant, the first column gets no leading spaces, and only the
            // later columns are preceded by a comma.
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (index > 0)
                {

                    COLUMN_SQL.Append(" , ");
                }
                COLUMN_SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                index++;
            }

            SQL.AppendLine("INSERT INTO  ");
            SQL.AppendLine(this.TableNameToFullName(dbType) + " ( ");
            SQL.Append(COLUMN_SQL.ToString()); // Add INSERT 
            SQL.AppendLine(" )  SELECT ");
            SQL.Append(COLUMN_SQL.ToString()); // Add SELECT


            // In MySQL, ON DUPLICATE KEY reacts to a conflict on any primary or unique key of the
            // target. In this shape IsMegrgeKey only decides which columns are left out of the
            // UPDATE list.
            UPDATE_SQL.Append(" ON DUPLICATE KEY  ");
            //Update
            index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index > 0)
                    {
                        UPDATE_SQL.Append(" , ");

                    }
                    else
                    {
                        UPDATE_SQL.AppendLine(" UPDATE");
                        UPDATE_SQL.Append("   ");
                    }
                    UPDATE_SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "=" + this.QuoteSchemaTableColumnName("TABLEFROM", dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");
                    index++;
                }
            }


            // The FROM clause is chosen after the update loop because index, the number of non-key
            // columns, decides which shape is built.
            if (index > 0)
            {
                //SQL
                SQL.AppendLine(" FROM (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + this.QuoteSchemaTableColumnName("TABLEFROM", dbType));
            }
            else
            {
                //DO NOTHING
                SQL.AppendLine(" FROM (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + " " + this.QuoteSchemaTableColumnName("TABLEFROM", dbType));

                // Here the parenthesis opened before the staging select stays open. The NOT EXISTS
                // filter attaches to the staging select, and the final )) closes both the subquery
                // and the derived table. With key ID the tail reads WHERE NOT EXISTS (SELECT *
                // FROM target TABLETO WHERE TABLETO.ID=TABLEFROM.ID )) TABLEFROM2.
                UPDATE_SQL = new StringBuilder();
                UPDATE_SQL.AppendLine("WHERE NOT EXISTS (SELECT * FROM  " + this.TableNameToFullName(dbType) + " " + this.QuoteSchemaTableColumnName("TABLETO", dbType));
                for (int i = 0; i < this.ColumnMappings.Count; i++)
                {
                    if (this.IsMegrgeKey(this.ColumnMappings[i]))
                    {
                        // index is still 0 when this branch runs, so the first key column gets
                        // WHERE and each later one gets AND.
                        if (index > 0)
                        {
                            UPDATE_SQL.Append(" AND ");
                        }
                        else
                        {
                            UPDATE_SQL.Append(" WHERE ");

                        }

                        UPDATE_SQL.AppendLine(this.QuoteSchemaTableColumnName("TABLETO", dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "=" + this.QuoteSchemaTableColumnName("TABLEFROM", dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");

                        index++;
                    }
                }

                UPDATE_SQL.AppendLine(" )) " + this.QuoteSchemaTableColumnName("TABLEFROM2", dbType));

            }



            // UPDATE_SQL holds either the ON DUPLICATE KEY clause or the NOT EXISTS tail, and it
            // is appended after the main statement in both shapes.
            return SQL.ToString() + UPDATE_SQL.ToString();
        }

        /// <summary>
        /// Uses the same MERGE layout as the Oracle and Snowflake variant. The insert branch reads
        /// WHEN NOT MATCHED BY TARGET, and the statement ends with the semicolon that SQL Server
        /// requires after MERGE.
        /// </summary>
        public string GetCopyMergeSqlSQLServer(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            const string TABLEFROM_NAME = "TABLEFROM";
            const string TABLETO_NAME = "TABLETO";
            var SQL = new StringBuilder();
            var marједSql = "";

            SQL.AppendLine("MERGE  ");
            SQL.AppendLine(this.TableNameToFullName(dbType) + " " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            SQL.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            SQL.AppendLine("ON ( ");

            int index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index > 0)
                    {
                        SQL.Append(" AND ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");
                    index++;
                }
            }
            SQL.AppendLine(") ");

            index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index == 0)
                    {
                        SQL.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        SQL.Append(" , ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "=" + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                    index++;
                }
            }

            SQL.AppendLine(" WHEN NOT MATCHED BY TARGET THEN INSERT ( ");
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (i > 0)
                {
                    SQL.Append(" , ");
                    marједSql += " , ";
                }
                else
                {
                    SQL.Append("   ");
                    marједSql += "   ";
                }
                SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                marједSql = marједSql + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + Environment.NewLine;
            }

            SQL.AppendLine(" ) ");
            SQL.AppendLine(" VALUES ( " + marједSql + ");");
            return SQL.ToString();
        }

        /// <summary>
        /// Uses the same MERGE layout again, with AS before both aliases and no trailing semicolon.
        /// </summary>
        public string GetCopyMergeSqlBigQuery(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            const string TABLEFROM_NAME = "TABLEFROM";
            const string TABLETO_NAME = "TABLETO";
            var SQL = new StringBuilder();
            var marједSql = "";

            SQL.AppendLine("MERGE  ");
            SQL.AppendLine(this.TableNameToFullName(dbType) + " AS " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType));
            SQL.AppendLine("USING (" + this.GetCopySelectSqlTempTable(true, dbType, dbProductName) + ") AS " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType));
            SQL.AppendLine("ON ( ");

            int index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index > 0)
                    {
                        SQL.Append(" AND ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLETO_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + " ");
                    index++;
                }
            }
            SQL.AppendLine(") ");

            index = 0;
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (!this.IsMegrgeKey(this.ColumnMappings[i]))
                {
                    if (index == 0)
                    {
                        SQL.AppendLine("WHEN MATCHED THEN UPDATE SET ");
                    }
                    else
                    {
                        SQL.Append(" , ");
                    }
                    SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + "= " + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                    index++;
                }
            }
            SQL.AppendLine(" WHEN NOT MATCHED THEN INSERT ( ");
            for (int i = 0; i < this.ColumnMappings.Count; i++)
            {
                if (i > 0)
                {
                    SQL.Append(" , ");
                    marједSql += " , ";
                }
                else
                {
                    SQL.Append("   ");
                    marједSql += "   ";
                }
                SQL.AppendLine(this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType));
                marједSql = marједSql + this.QuoteSchemaTableColumnName(TABLEFROM_NAME, dbType) + "." + this.QuoteSchemaTableColumnName(this.ColumnMappings[i].ColumnNameTo, dbType) + Environment.NewLine;
            }
            SQL.AppendLine(" ) ");
            SQL.AppendLine(" VALUES ( " + marједSql + ")");
            return SQL.ToString();
        }

        /// <summary>
        /// The order of checks decides the dialect. Oracle is matched by dbType first, and SQL
        /// Server by either dbType or product name, so an ODBC connection reporting SQL Server gets
        /// the SQL Server MERGE. MySQL and PostgreSQL follow by dbType, then BigQuery and Snowflake
        /// by product name, and anything else throws.
        /// </summary>
        public string GetCopyMergeSql(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            if (dbType == CommonEnums.DatabaseType.Oracle)
            {
                return this.GetCopyMergeSqlOracleSnowflake(dbType, dbProductName);
            }
            else if (dbType == CommonEnums.DatabaseType.SQLServer || dbProductName == CommonEnums.DataSourceProductName.SQLServer)
            {
                return this.GetCopyMergeSqlSQLServer(dbType, dbProductName);
            }
            else if (dbType == CommonEnums.DatabaseType.MySQL)
            {
                return this.GetCopyMergeSqlMySql(dbType, dbProductName);
            }
            else if (dbType == CommonEnums.DatabaseType.PostgreSQL)
            {
                return this.GetCopyMergeSqlPostgreSql(dbType, dbProductName);
            }
            else if (dbProductName == CommonEnums.DataSourceProductName.BigQuery)
            {
                return this.GetCopyMergeSqlBigQuery(dbType, dbProductName);
            }
            else if (dbProductName == CommonEnums.DataSourceProductName.Snowflake)
            {
                return this.GetCopyMergeSqlOracleSnowflake(dbType, dbProductName);
            }
            else
            {
                throw new Exception("Not support Database : " + dbType.ToString());
            }
        }

        /// <summary>
        /// tableName is used exactly as given and no quoting is applied, so the caller must pass an
        /// already qualified and quoted name.
        /// </summary>
        public string GeTruncateTableSql(string tableName)
        {

            return "TRUNCATE TABLE " + Environment.NewLine + tableName;

        }

        public string GetDeleteTableSql(string tableName,CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            var deleteSql = "DELETE FROM " + Environment.NewLine + tableName;
            // BigQuery rejects a DELETE without a WHERE clause, so the always-true WHERE 1>0 is
            // added to delete every row.
            if (dbProductName== CommonEnums.DataSourceProductName.BigQuery) {
                deleteSql = deleteSql + " WHERE 1>0 ";
            }

            return deleteSql;
        }

        /// <summary>
        /// GetDropTempTableSql
        /// </summary>
        public string GetDropTempTableSql(CommonEnums.DatabaseType dbType, CommonEnums.DataSourceProductName dbProductName)
        {
            var drop_sql = "";
            // This branch returns before the Oracle PURGE step and uses IF EXISTS, so for these
            // two products dropping a staging table that was never created raises no error.
            if (dbProductName== CommonEnums.DataSourceProductName.BigQuery|| dbProductName== CommonEnums.DataSourceProductName.Snowflake)
            {
                // BigQuery Temp table built by "CREATE OR REPLACE TEMP TABLE" (no schema prefix)
                // lives in the _SESSION schema scope, so DROP must reference _SESSION.<name>
                // instead of <DatasetId>.<name> (invalid). _SESSION is supported under both
                // single and multi datasetId deployments, so no datasetId lookup is required.
                var bqSessionPrefix = (
                    dbProductName == CommonEnums.DataSourceProductName.BigQuery
                    && this.CreateStagingTableAsTempTable
                        ? "_SESSION."
                        : string.Empty);
                drop_sql = "DROP TABLE IF EXISTS " + bqSessionPrefix + this.StagingTableNameFullName(dbType,dbProductName);
                return drop_sql;
            }

            // Other databases get a plain DROP TABLE without IF EXISTS, so the staging table must
            // exist when this runs.
            drop_sql = drop_sql+ "DROP TABLE " + Environment.NewLine + this.StagingTableNameFullName(dbType, dbProductName);
            // PURGE drops a regular or global temporary Oracle table without putting it in the
            // recycle bin. Private temporary tables get no PURGE.
            if (dbType == CommonEnums.DatabaseType.Oracle && !this.IsOraclePrivateStagingTable(dbType))
            {
                drop_sql = drop_sql + Environment.NewLine + " PURGE  ";
            }
            return drop_sql;
        }

        /// <summary>
        /// Cloneの作成
        /// </summary>
        public TableMappingSetting Clone()
        {
            // MemberwiseClone copies value fields, strings and the stored staging table name. Each
            // nested setting and processor below is then replaced by the result of its own Clone,
            // and each list is rebuilt as a new list of cloned items, so the clone never holds the
            // original's list instances. A null member stays null through ?.
            var clone = (TableMappingSetting)this.MemberwiseClone();

            clone.CsvSettingFrom = this.CsvSettingFrom?.Clone();
            clone.CsvSettingTo = this.CsvSettingTo?.Clone();
            clone.ExcelSettingFrom = this.ExcelSettingFrom?.Clone();
            clone.ExcelSettingTo = this.ExcelSettingTo?.Clone();
            clone.XmlSettingFrom = this.XmlSettingFrom?.Clone();
            clone.XmlSettingTo = this.XmlSettingTo?.Clone();
            clone.JsonSettingFrom = this.JsonSettingFrom?.Clone();
            clone.JsonSettingTo = this.JsonSettingTo?.Clone();
            clone.ReadFileSettingFrom = this.ReadFileSettingFrom?.Clone();
            clone.WebRequestSettingFrom = this.WebRequestSettingFrom?.Clone();

            clone.SalesforceSource = this.SalesforceSource?.Clone();
            clone.SalesforceTarget = this.SalesforceTarget?.Clone();
            clone.ProcessorOnSuccess = this.ProcessorOnSuccess?.Clone();
            clone.ProcessorOnFailure = this.ProcessorOnFailure?.Clone();
            clone.ProcessorOnNoData = this.ProcessorOnNoData?.Clone();
            clone.ColumnMappings = this.ColumnMappings?.Select(cm => cm.Clone()).ToList();
            clone.ColumnsListFrom = this.ColumnsListFrom?.Select(col => col.Clone()).ToList();
            clone.ColumnsListTo = this.ColumnsListTo?.Select(col => col.Clone()).ToList();
            clone.ParameterMappings = this.ParameterMappings?.Select(para => para.Clone()).ToList();
            clone.MergeKeyColumns = this.MergeKeyColumns?.Select(para => para.Clone()).ToList();
            return clone;
        }

        public string? InputMappingID { get; set; } = string.Empty;
        /// <summary>
        /// An input mapping counts as present only when InputMappingID is non-empty. The default
        /// empty string means there is none.
        /// </summary>
        public bool HaveInputMapping => !string.IsNullOrEmpty(this.InputMappingID);
        public List<ColumnMappingSetting> ColumnMappings = new List<ColumnMappingSetting>();
        public List<DataIntegratorStudio.Common.TableColumnInfo> ColumnsListFrom = new List<DataIntegratorStudio.Common.TableColumnInfo>();
        public List<DataIntegratorStudio.Common.TableColumnInfo> ColumnsListTo = new List<DataIntegratorStudio.Common.TableColumnInfo>();

        public List<BindParameterSetting> ParameterMappings = new ();
        /// <summary>
        /// These are the three recognised values of BindParameterProcessingMode. Its default empty
        /// string matches none of them.
        /// </summary>
        public const string BindParameterProcessingModeBatch = "Batch"; 
        public const string BindParameterProcessingModePerRow = "PerRow"; 
        public const string BindParameterProcessingModeDoNotUseInput = "DoNotUseInput"; 
        public string BindParameterProcessingMode { get; set; } = string.Empty;
        /// <summary>
        /// True only for the exact, case-sensitive DoNotUseInput value.
        /// </summary>
        public bool DonNotUseInputMapping => this.BindParameterProcessingMode == BindParameterProcessingModeDoNotUseInput;

        /// <summary>
        /// Clear Input Mapping
        /// </summary>
        public void ClearInputMapping()
        {
            // Only the ID and the parameter list are reset. BindParameterProcessingMode keeps its
            // current value.
            this.InputMappingID = string.Empty;
            this.ParameterMappings = new();
        }


        /// <summary>
        /// ProcessorOnSuccess starts as null, while the failure and no-data processors start as
        /// empty instances. The HaveProcessorOn... properties treat null as nothing defined, and
        /// ClearAllSettings sets to null any processor with no steps.
        /// </summary>
        public TableMappingCustomProcessor ProcessorOnSuccess;
        public TableMappingCustomProcessor ProcessorOnFailure = new();
        public TableMappingCustomProcessor ProcessorOnNoData = new();
        /// <summary>
        /// Each Have... flag pairs with the SQL detail string that follows it. The strings default
        /// to empty rather than null.
        /// </summary>
        public bool HavePreprocessorSource { get; set; }
        public string PreprocessorSourceSqlDetail { get; set; } = string.Empty;

        public bool HavePostprocessorSource { get; set; }
        public string PostprocessorSourceSqlDetail { get; set; } = string.Empty;

        public bool HavePreprocessorTarget { get; set; }
        public string PreprocessorTargetSqlDetail { get; set; } = string.Empty;


        public bool HavePostprocessorTarget { get; set; }
        public string PostprocessorTargetSqlDetail { get; set; } = string.Empty;

        /// <summary>
        /// 成功時の処理（SQL実行・メール送信・ファイル操作）が定義されているかどうかを確認します。
        /// </summary>
        /// <returns>いずれかの処理が定義されていれば true、それ以外は false を返します。</returns>
        public bool HaveProcessorOnSuccess
        {
            get
            {
                // The null check comes first, so a processor that ClearAllSettings has set to null
                // reads as not defined on later calls.
                if (ProcessorOnSuccess == null)
                {
                    return false;
                }
                return (((ProcessorOnSuccess.HaveSqlExecutionProcessor
                        || ProcessorOnSuccess.HaveMailSendProcessor)) || ProcessorOnSuccess.HaveFileOperationProcessor);
            }
        }

        /// <summary>
        /// 失敗時の処理（SQL実行・メール送信・ファイル操作）が定義されているかどうかを確認します。
        /// </summary>
        /// <returns>いずれかの処理が定義されていれば true、それ以外は false を返します。</returns>
        public bool HaveProcessorOnFailure
        {
            get
            {
                // Same rule as the success case: null gives false, and any one defined step gives
                // true.
                if (this.ProcessorOnFailure == null)
                {
                    return false;
                }
                return (((this.ProcessorOnFailure.HaveSqlExecutionProcessor
                        || this.ProcessorOnFailure.HaveMailSendProcessor)) || this.ProcessorOnFailure.HaveFileOperationProcessor);
            }
        }

        /// <summary>
        /// データなし時の処理（SQL実行・メール送信・ファイル操作）が定義されているかどうかを確認します。
        /// </summary>
        /// <returns>いずれかの処理が定義されていれば true、それ以外は false を返します。</returns>
        public bool HaveProcessorOnNoData
        {
            get
            {
                // Same rule again for the no-data processor, which starts as an empty instance and
                // becomes null only through ClearAllSettings or direct assignment.
                if (ProcessorOnNoData == null)
                {
                    return false;
                }
                return (((ProcessorOnNoData.HaveSqlExecutionProcessor
                        || ProcessorOnNoData.HaveMailSendProcessor)) || ProcessorOnNoData.HaveFileOperationProcessor);
            }
        }

    }

}
