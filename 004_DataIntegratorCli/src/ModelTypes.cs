/*
 * Defines the JSON shape of an integration plan (connections, mappings with source and target
 * endpoints and column pairs, and schedules), together with the compiled-plan, manifest, registry,
 * journal and execution-record types, and a static helper that reads live catalog metadata.
 * CliMetadata's path runs from Supported through Open to Query: Supported limits reads to local
 * Oracle or PostgreSQL connections, Open opens a ConnectionTask, and Query runs a catalog query
 * with schema and table bound as named parameters. Columns turns the returned rows into a
 * MetadataSnapshot and fingerprints it. Family sorts database type names into coarse groups.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataIntegratorCli
{
    #region Integration plan

    /// <summary>接続・マッピング・予約をまとめた統合計画。</summary>
    public sealed class IntegrationPlan
    {
        /// <summary>
        /// Required.Always makes Json.NET reject a plan whose JSON omits this key or sets it to
        /// null.
        /// </summary>
        [JsonProperty(Required = Required.Always)] public string PlanKey { get; set; }
        /// <summary>
        /// The "1.0" default only helps objects built in code. Because of Required.Always,
        /// deserialized JSON must still contain a non-null SchemaVersion.
        /// </summary>
        [JsonProperty(Required = Required.Always)] public string SchemaVersion { get; set; } = "1.0";
        public List<ConnectionSpec> Connections { get; set; } = new List<ConnectionSpec>();
        public List<MappingSpec> Mappings { get; set; } = new List<MappingSpec>();
        public List<ScheduleSpec> Schedules { get; set; } = new List<ScheduleSpec>();
    }

    public sealed class ConnectionSpec
    {
        public string Key { get; set; }
        public string ExistingId { get; set; }
        public string ExpectedHash { get; set; }
        public string Name { get; set; }
        public string GroupId { get; set; }
        public string DbType { get; set; }
        public string Host { get; set; }
        public int? Port { get; set; }
        public string Database { get; set; }
        public string ServiceName { get; set; }
        public string Schema { get; set; }
        public string UserId { get; set; }
        public string SecretRef { get; set; }
    }

    public sealed class MappingSpec
    {
        public string Key { get; set; }
        public string ExistingId { get; set; }
        public string ExpectedHash { get; set; }
        public string Name { get; set; }
        public string GroupId { get; set; }
        public EndpointSpec Source { get; set; }
        public EndpointSpec Target { get; set; }
        public List<ColumnPair> Columns { get; set; } = new List<ColumnPair>();
    }
    public sealed class EndpointSpec
    {
        public string ConnectionRef { get; set; }
        public string Schema { get; set; }
        public string Table { get; set; }
        public RetrievalSpec Retrieval { get; set; }
        public string UpdateMode { get; set; }
        public MergeKeySpec MergeKey { get; set; }
        public bool DeleteBeforeUpdate { get; set; }
        public MetadataSnapshot Metadata { get; set; }
    }
    public sealed class RetrievalSpec
    {
        /// <summary>
        /// Json.NET keeps this initializer when the property is absent, so a retrieval block
        /// without a mode reads as "all".
        /// </summary>
        public string Mode { get; set; } = "all";
        public string Filter { get; set; }
        public string IncrementalKey { get; set; }
        public string TimeZoneId { get; set; }
        public int OverlapSeconds { get; set; }
    }
    public sealed class MergeKeySpec { public string Strategy { get; set; } public List<string> Columns { get; set; } = new List<string>(); }
    public sealed class ColumnPair { public string Source { get; set; } public string Target { get; set; } public string MatchMethod { get; set; } public bool Confirmed { get; set; } }

    public sealed class ScheduleSpec
    {
        public string Key { get; set; }
        public string ExistingId { get; set; }
        public string ExpectedHash { get; set; }
        public string Name { get; set; }
        public string GroupId { get; set; }
        /// <summary>
        /// An omitted PreferredNode stays "primary". An explicit JSON null replaces it, because
        /// Json.NET includes nulls by default.
        /// </summary>
        public string PreferredNode { get; set; } = "primary";
        public List<string> MappingRefs { get; set; } = new List<string>();
        public bool Enabled { get; set; }
        public FrequencySpec Frequency { get; set; }
        /// <summary>
        /// Execution and Retry start as non-null objects, so a schedule that omits them gets serial
        /// execution, degree 4, stop on error, and retry disabled with zero count and interval.
        /// </summary>
        public ExecutionSpec Execution { get; set; } = new ExecutionSpec();
        public RetrySpec Retry { get; set; } = new RetrySpec();
        public string IncrementalExecutionMode { get; set; } = "perTaskWatermark";
    }
    public sealed class FrequencySpec
    {
        public string Type { get; set; }
        public string TimeBasis { get; set; } = "worker-local";
        public CalendarSpec Daily { get; set; }
        public CalendarSpec Weekly { get; set; }
        public CalendarSpec Monthly { get; set; }
        public HourlySpec Hourly { get; set; }
        public RepeatSpec Repeat { get; set; }
    }
    public sealed class CalendarSpec
    {
        public string Time { get; set; }
        public List<string> Days { get; set; } = new List<string>();
        public List<int> Dates { get; set; } = new List<int>();
        public PeriodSpec ActivePeriod { get; set; }
    }
    public sealed class PeriodSpec { public string From { get; set; } public string To { get; set; } }
    public sealed class HourlySpec { public int Minute { get; set; } public int Second { get; set; } public PeriodSpec TimeWindow { get; set; } }
    public sealed class RepeatSpec { public int IntervalMinutes { get; set; } public PeriodSpec TimeWindow { get; set; } public List<int> ExcludeDates { get; set; } = new List<int>(); public List<string> ExcludeDays { get; set; } = new List<string>(); }
    /// <summary>
    /// ParallelDegree keeps its default of 4 even when Mode is "serial". Nothing in this type ties
    /// the two values together.
    /// </summary>
    public sealed class ExecutionSpec { public string Mode { get; set; } = "serial"; public int ParallelDegree { get; set; } = 4; public bool StopOnError { get; set; } = true; public bool StopOnNoData { get; set; } }
    public sealed class RetrySpec { public bool Enabled { get; set; } public int Count { get; set; } public int IntervalMinutes { get; set; } }

    public sealed class MetadataSnapshot
    {
        /// <summary>
        /// Plans default to "user_provided". CliMetadata.Columns sets "live" on snapshots that it
        /// reads from the database.
        /// </summary>
        public string Origin { get; set; } = "user_provided";
        public string ConnectionId { get; set; }
        public string Schema { get; set; }
        public string Table { get; set; }
        public string Provider { get; set; }
        public DateTimeOffset? RetrievedAt { get; set; }
        public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();
        public string Fingerprint { get; set; }
    }
    public sealed class ColumnInfo
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public int? Length { get; set; }
        public int? Precision { get; set; }
        public int? Scale { get; set; }
        /// <summary>
        /// This defaults to true, so a column that the JSON does not describe is treated as
        /// nullable and converts to NotNull false.
        /// </summary>
        public bool Nullable { get; set; } = true;
        /// <summary>
        /// 0 means the column is not part of the primary key. Columns stores the catalog's 1-based
        /// key position, so the second key column gets 2.
        /// </summary>
        public int PrimaryKeyOrder { get; set; }
        public bool HasDefault { get; set; }
        public bool Generated { get; set; }
        /// <summary>
        /// Keeps only name, type, key membership and nullability. Length, precision, scale, default
        /// and generated flags are dropped; for example, PrimaryKeyOrder 2 with Nullable false
        /// gives Pk true and NotNull true.
        /// </summary>
        internal DataIntegratorStudio.Common.TableColumnInfo ToGardetra()
        {
            return new DataIntegratorStudio.Common.TableColumnInfo
            {
                ColumnName = Name,
                ColumnType = Type,
                Pk = PrimaryKeyOrder > 0,
                NotNull = !Nullable
            };
        }
    }

    internal sealed class CompiledPlan
    {
        internal readonly List<CompiledItem> Items = new List<CompiledItem>();
        /// <summary>
        /// Both dictionaries compare keys ordinally, so keys that differ only in case are stored as
        /// separate entries.
        /// </summary>
        internal readonly Dictionary<string, DataIntegratorCommon.Setting.ConnectionTaskSetting> Connections = new Dictionary<string, DataIntegratorCommon.Setting.ConnectionTaskSetting>(StringComparer.Ordinal);
        internal readonly Dictionary<string, MetadataSnapshot> Metadata = new Dictionary<string, MetadataSnapshot>(StringComparer.Ordinal);
        internal bool MetadataVerified = true;
    }
    /// <summary>
    /// Value is typed object, so whatever reads an item has to cast it according to Kind.
    /// </summary>
    internal sealed class CompiledItem { internal string Kind; internal string Key; internal string Id; internal string ExpectedHash; internal object Value; }
    #endregion

    public sealed class Manifest
    {
        public string SchemaVersion { get; set; } = "1.0";
        public string ConfigRoot { get; set; }
        public string PlanHash { get; set; }
        public bool Deployable { get; set; }
        public IntegrationPlan Plan { get; set; }
        public Dictionary<string, string> Ids { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, MetadataSnapshot> Metadata { get; set; } = new Dictionary<string, MetadataSnapshot>();
        public List<ManifestFile> Files { get; set; } = new List<ManifestFile>();
    }
    public sealed class ManifestFile { public string Kind { get; set; } public string Key { get; set; } public string Id { get; set; } public string Hash { get; set; } public string ExpectedHash { get; set; } }

    public sealed class PlanRegistry { public string PlanKey { get; set; } public string PlanHash { get; set; } public string ApplyId { get; set; } public Dictionary<string, string> Ids { get; set; } = new Dictionary<string, string>(); public Dictionary<string, string> Hashes { get; set; } = new Dictionary<string, string>(); }
    public sealed class ApplyJournal { public string ApplyId { get; set; } public string State { get; set; } public List<JournalFile> Files { get; set; } = new List<JournalFile>(); }
    public sealed class JournalFile { public string RelativePath { get; set; } public string BeforeHash { get; set; } public string AfterHash { get; set; } public string BackupBase64 { get; set; } }
    public sealed class ExecutionRecord
    {
        public string RequestId { get; set; }
        public string MappingId { get; set; }
        public string MappingName { get; set; }
        public List<string> OperationIds { get; set; } = new List<string>();
        public string SelectorHash { get; set; }
        public string SettingsHash { get; set; }
        public string State { get; set; }
        public DateTimeOffset StartedAt { get; set; }
        public DateTimeOffset? FinishedAt { get; set; }
    }

    internal static class CliMetadata
    {
        /// <summary>
        /// Accepts only the Local access way with Oracle or PostgreSQL. Any other combination fails
        /// with code 9 before a connection is created.
        /// </summary>
        internal static void Supported(DataIntegratorCommon.Setting.ConnectionTaskSetting c)
        {
            if (c.DbAccessWay != DataIntegratorCommon.Common.CommonEnums.AccessWay.Local ||
                (c.DbType != DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle && c.DbType != DataIntegratorCommon.Common.CommonEnums.DatabaseType.PostgreSQL))
                throw new CliException("UNSUPPORTED_FEATURE", "この操作は、アクセス方式がLocalのOracle／PostgreSQL接続で使用できます。ConnectionのDB種別とアクセス方式を確認してください。", 9);
            // A non-blank Oracle login script is rejected. The message says its side effects
            // during a read-only check cannot be guaranteed.
            if (!string.IsNullOrWhiteSpace(c.ORACLE_LOGINSCRIPT))
                throw new CliException("UNSUPPORTED_FEATURE", "ログインSQL付きConnectionは読取検証の副作用を保証できないため未対応です。", 9);
        }
        /// <summary>
        /// Supported runs outside the try block, so its UNSUPPORTED_FEATURE error reaches the
        /// caller unchanged instead of being turned into CONNECTION_FAILED.
        /// </summary>
        internal static global::ConnectionTask Open(DataIntegratorCommon.Setting.ConnectionTaskSetting c, DataIntegratorCommon.Setting.GardetraSystemSettings settings)
        {
            Supported(c);
            global::ConnectionTask task = null;
            // If the constructor or Open throws, the partly built task is disposed and the
            // original exception is replaced by CONNECTION_FAILED with code 4. On success the
            // caller owns the task and must dispose it.
            try { task = new global::ConnectionTask(c, settings); task.DatabaseConnection.Open(); return task; }
            catch { if (task != null) task.Dispose(); throw new CliException("CONNECTION_FAILED", "接続に失敗しました。接続設定、資格情報、権限、プロバイダーを確認してください。", 4); }
        }
        /// <summary>
        /// Each row becomes a dictionary keyed case-insensitively by column alias, so "NAME" from
        /// Oracle and "name" from PostgreSQL look up the same way.
        /// </summary>
        static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> Query(global::ConnectionTask task, string sql, string schema = null, string table = null)
        {
            try
            {
                using (var command = task.DatabaseConnection.CreateCommand())
                {
                    command.CommandText = sql; command.CommandTimeout = 30;
                    // Oracle's managed command binds parameters by position unless BindByName is
                    // set. The Oracle table query uses :s four times but adds one parameter, so
                    // name binding is required. Providers without this property skip the step.
                    var bindByName = command.GetType().GetProperty("BindByName");
                    if (bindByName != null) bindByName.SetValue(command, true, null);
                    if (schema != null)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "s"; parameter.DbType = System.Data.DbType.String;
                        // An empty schema is sent as DBNull, which makes the "(:s IS NULL OR
                        // owner=:s)" filter match every schema. Tables passes schema ?? "" to get
                        // this behaviour.
                        parameter.Value = schema.Length == 0 ? (object)System.DBNull.Value : schema;
                        command.Parameters.Add(parameter);
                    }
                    if (table != null)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "t"; parameter.DbType = System.Data.DbType.String; parameter.Value = table;
                        command.Parameters.Add(parameter);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        var rows = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
                        while (reader.Read())
                        {
                            // The check runs before each row is added, so 100000 rows succeed and
                            // the 100001st row read throws METADATA_LIMIT.
                            if (rows.Count >= 100000) throw new CliException("METADATA_LIMIT", "メタデータ件数の上限を超えました。スキーマを指定してください。", 3);
                            var row = new System.Collections.Generic.Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
                            // DBNull becomes null here, which Int and PositiveLength treat as a
                            // missing value.
                            for (var i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            rows.Add(row);
                        }
                        return rows;
                    }
                }
            }
            catch (CliException) { throw; }
            catch { throw new CliException("METADATA_UNAVAILABLE", "構造情報を取得できません。カタログ参照権限とDBバージョンを確認してください。", 4); }
        }
        /// <summary>
        /// A null schema lists every visible schema. Oracle rows combine tables and views and are
        /// not ordered; PostgreSQL rows are ordered by schema and table, and object_type comes from
        /// table_type.
        /// </summary>
        internal static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> Tables(DataIntegratorCommon.Setting.ConnectionTaskSetting c, DataIntegratorCommon.Setting.GardetraSystemSettings system, string schema)
        {
            using (var task = Open(c, system))
            {
                var sql = c.DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle
                    ? "SELECT owner AS schema_name, table_name, 'TABLE' AS object_type FROM all_tables WHERE (:s IS NULL OR owner=:s) UNION ALL SELECT owner, view_name, 'VIEW' FROM all_views WHERE (:s IS NULL OR owner=:s)"
                    : "SELECT table_schema AS schema_name, table_name, table_type AS object_type FROM information_schema.tables WHERE (@s IS NULL OR table_schema=@s) ORDER BY table_schema, table_name";
                return Query(task, sql, schema ?? "");
            }
        }
        internal static MetadataSnapshot Columns(DataIntegratorCommon.Setting.ConnectionTaskSetting c, DataIntegratorCommon.Setting.GardetraSystemSettings system, string schema, string table)
        {
            // Unlike Tables, a blank schema is refused here, so Query never sends DBNull for the
            // column lookup.
            if (string.IsNullOrWhiteSpace(schema) || string.IsNullOrWhiteSpace(table))
                throw new CliException("TABLE_REQUIRED", "schemaとtableを指定してください。", 3);
            using (var task = Open(c, system))
            {
                // Both queries return the same aliases so that one mapping loop serves both
                // providers. On PostgreSQL, precision is fixed at 5, 10 and 19 for smallint,
                // integer and bigint and is null for real and double precision. A default becomes
                // 0 or 1 there, while Oracle supplies default_length.
                var sql = c.DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle
                    ? "SELECT c.column_name AS name, c.data_type AS type_name, c.char_length AS length_value,\nc.data_precision AS precision_value, c.data_scale AS scale_value, c.nullable AS nullable_value,\nc.default_length AS default_length_value, c.virtual_column AS generated_value, c.identity_column AS identity_value,\npk.position AS pk_order FROM all_tab_columns c LEFT JOIN\n(SELECT cc.owner,cc.table_name,cc.column_name,cc.position FROM all_constraints k JOIN all_cons_columns cc\nON k.owner=cc.owner AND k.constraint_name=cc.constraint_name AND k.table_name=cc.table_name WHERE k.constraint_type='P') pk\nON pk.owner=c.owner AND pk.table_name=c.table_name AND pk.column_name=c.column_name\nWHERE c.owner=:s AND c.table_name=:t ORDER BY c.column_id"
                    : "SELECT c.column_name AS name,c.data_type AS type_name,c.character_maximum_length AS length_value,\nCASE c.data_type WHEN 'smallint' THEN 5 WHEN 'integer' THEN 10 WHEN 'bigint' THEN 19\nWHEN 'real' THEN NULL WHEN 'double precision' THEN NULL ELSE c.numeric_precision END AS precision_value,\nc.numeric_scale AS scale_value,c.is_nullable AS nullable_value,\nCASE WHEN c.column_default IS NULL THEN 0 ELSE 1 END AS default_length_value,\nc.is_generated AS generated_value,c.is_identity AS identity_value,k.ordinal_position AS pk_order\nFROM information_schema.columns c LEFT JOIN\n(SELECT u.table_schema,u.table_name,u.column_name,u.ordinal_position FROM information_schema.table_constraints tc\nJOIN information_schema.key_column_usage u ON tc.constraint_catalog=u.constraint_catalog AND tc.constraint_schema=u.constraint_schema\nAND tc.constraint_name=u.constraint_name AND tc.table_name=u.table_name WHERE tc.constraint_type='PRIMARY KEY') k\nON k.table_schema=c.table_schema AND k.table_name=c.table_name AND k.column_name=c.column_name\nWHERE c.table_schema=@s AND c.table_name=@t ORDER BY c.ordinal_position";
                var rows = Query(task, sql, schema, table);
                // Zero rows cannot distinguish a missing table from one the user cannot read, so
                // both report TABLE_NOT_FOUND.
                if (rows.Count == 0) throw new CliException("TABLE_NOT_FOUND", "指定したテーブルの列を取得できません。名前・スキーマ・参照権限を確認してください。", 2);
                var result = new MetadataSnapshot { Origin = "live", ConnectionId = c.ConnectionID, Schema = schema, Table = table, Provider = c.DbType.ToString(), RetrievedAt = DateTimeOffset.UtcNow };
                // The flag tests are case-sensitive ordinal matches. Oracle nullable "N" with key
                // position 2 gives Nullable false and PrimaryKeyOrder 2. Generated is true for
                // "YES" or "ALWAYS" in the generated column, or for identity "YES".
                foreach (var row in rows) result.Columns.Add(new ColumnInfo { Name = Convert.ToString(row["name"]), Type = Convert.ToString(row["type_name"]), Length = PositiveLength(row["length_value"]), Precision = Int(row["precision_value"]), Scale = Int(row["scale_value"]), Nullable = new[] { "Y", "YES" }.Contains(Convert.ToString(row["nullable_value"])), PrimaryKeyOrder = Int(row["pk_order"]) ?? 0, HasDefault = (Int(row["default_length_value"]) ?? 0) > 0, Generated = new[] { "YES", "ALWAYS" }.Contains(Convert.ToString(row["generated_value"])) || Convert.ToString(row["identity_value"]) == "YES" });
                // The fingerprint is computed only after every column has been added, because it
                // hashes the column list.
                result.Fingerprint = Fingerprint(result);
                return result;
            }
        }
        /// <summary>
        /// Convert.ToInt32 accepts the provider's numeric types, such as decimal or long, and turns
        /// them into an int.
        /// </summary>
        static int? Int(object value) { return value == null ? (int?)null : Convert.ToInt32(value); }
        /// <summary>
        /// Null, zero or negative lengths all become null, so a reported length of 0 means the same
        /// as no length.
        /// </summary>
        static int? PositiveLength(object value) { var result = Int(value); return result > 0 ? result : null; }
        /// <summary>
        /// Hashes connection, schema, table, provider and columns while leaving out Origin,
        /// RetrievedAt and Fingerprint. Retrieval time therefore does not change the value.
        /// </summary>
        internal static string Fingerprint(MetadataSnapshot m) { return CliFiles.HashText(JsonSupport.Stringify(new { m.ConnectionId, m.Schema, m.Table, m.Provider, m.Columns })); }

        /// <summary>
        /// The checks run in order, so "character varying" and "VARCHAR2" are text, "NUMBER" and
        /// "double precision" are number, and "TIMESTAMP WITH TIME ZONE" and "DATE" are datetime.
        /// Any unmatched type comes back lowercased, for example "interval".
        /// </summary>
        internal static string Family(string type)
        {
            var t = (type ?? "").ToLowerInvariant();
            if (t.Contains("char") || t == "text" || t.Contains("clob")) return "text";
            if (new[] { "int2", "int4", "int8", "integer", "smallint", "bigint", "real" }.Contains(t) || t.Contains("numeric") || t.Contains("decimal") || t.Contains("number") || t.Contains("float") || t.Contains("double")) return "number";
            if (t.Contains("timestamp") || t == "date" || t == "datetime") return "datetime";
            if (t == "bool" || t == "boolean") return "boolean";
            return t;
        }
    }
}
