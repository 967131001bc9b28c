/*
 * Compiles an IntegrationPlan into a CompiledPlan of connection, mapping and schedule settings,
 * validating every spec on the way. Build processes connections first, then mappings, then
 * schedules, and this order is required: mappings resolve connectionRef through the connections
 * already compiled, and schedules resolve mappingRefs through the key-to-ID map filled while
 * mappings compile. A CliException from one entry is caught and recorded on the CliResult with a
 * path such as "/mappings/2", so the remaining entries are still checked. When a CliContext is
 * given, settings on disk are also consulted for existing IDs, groups and name collisions. In
 * non-live mode, column metadata comes from the plan itself and is reported as unverified.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
namespace DataIntegratorCli {
internal static partial class CliPlan {
    /// <summary>
    /// Exit code is 9 for codes with the ordinal prefix "UNSUPPORTED_" and 3 for all others, e.g.
    /// "UNSUPPORTED_FEATURE" gives 9 and "INVALID_PORT" gives 3.
    /// </summary>
    internal static void Require(bool condition, string code, string message, string path = null) { if (!condition) throw new CliException(code, message, code.StartsWith("UNSUPPORTED_", StringComparison.Ordinal) ? 9 : 3, path); }
    /// <summary>
    /// The keys are materialized once so the check does not enumerate the source twice. It fails on
    /// any null or blank key and on ordinal duplicates, so ["a","A"] passes while ["a","a"] fails.
    /// </summary>
    private static void Keys(IEnumerable<string> keys, string path) { var a = keys.ToList(); Require(a.All(x => !string.IsNullOrWhiteSpace(x)) && a.Distinct(StringComparer.Ordinal).Count() == a.Count, "DUPLICATE_KEY", "keyは空でない一意な値にしてください。", path); }
    /// <summary>
    /// Builds a new local Basic-mode connection from the spec under the caller-supplied ID, and
    /// optionally attaches the stored password.
    /// </summary>
    internal static ConnectionTaskSetting MakeConnection(ConnectionSpec spec, string id, CliContext ctx, bool useSecret) {
        // A null spec fails here, before any of its fields are read.
        Require(spec != null && !string.IsNullOrWhiteSpace(spec.Name), "CONNECTION_NAME_REQUIRED", "新規Connectionのnameが必要です。");
        // The comparison is exact and case-sensitive. Any other database type is reported with
        // exit code 9.
        Require(spec.DbType == "Oracle" || spec.DbType == "PostgreSQL", "UNSUPPORTED_FEATURE", "新規ConnectionはOracle/PostgreSQLのBasic接続に対応します。");
        Require(!string.IsNullOrWhiteSpace(spec.Host) && !string.IsNullOrWhiteSpace(spec.UserId), "CONNECTION_REQUIRED", "hostとuserIdが必要です。");
        // A null port is allowed and is replaced below by the default for the chosen database
        // type.
        Require(spec.Port == null || (spec.Port > 0 && spec.Port <= 65535), "INVALID_PORT", "portの範囲が不正です。");
        bool oracle = spec.DbType == "Oracle";
        // Oracle needs a service name; PostgreSQL needs a database name.
        Require(!string.IsNullOrWhiteSpace(oracle ? spec.ServiceName : spec.Database), "DATABASE_REQUIRED", oracle ? "serviceNameが必要です。" : "databaseが必要です。");
        // Semicolons, CR, LF and parentheses are rejected in the host, user, database and service
        // name, because the message treats them as connection-string delimiters.
        foreach (var v in new[] { spec.Host, spec.UserId, spec.Database, spec.ServiceName }) Require(v == null || v.IndexOfAny(new char[] { ';', '\r', '\n', '(', ')' }) < 0, "INVALID_CONNECTION_VALUE", "Basic接続値に接続文字列の区切り文字は使用できません。");
        var c = new ConnectionTaskSetting { ConnectionID = id, ConnectionName = spec.Name, GroupID = spec.GroupId, DbAccessWay = CommonEnums.AccessWay.Local, DbType = oracle ? CommonEnums.DatabaseType.Oracle : CommonEnums.DatabaseType.PostgreSQL };
        // Defaults when no port is given: 1521 for Oracle and 5432 for PostgreSQL.
        if (oracle) { c.ORACLE_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic; c.ORACLE_HOST = spec.Host; c.ORACLE_PORT = spec.Port ?? 1521; c.ORACLE_UserId = spec.UserId; c.ORACLE_SERVICENAME = spec.ServiceName; c.ORACLE_SCHEMA = spec.Schema; } else { c.PostgreSQL_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic; c.PostgreSQL_HOST = spec.Host; c.PostgreSQL_PORT = spec.Port ?? 5432; c.PostgreSQL_UserId = spec.UserId; c.PostgreSQL_DATABASE = spec.Database; c.PostgreSQL_SCHEMA = spec.Schema; }
        // Build passes its live flag as useSecret, so a secret is read only for live compiles. The
        // secret is resolved through ReadSecret and handed to SetPassword, with the system ID as
        // the key argument.
        if (useSecret) { Require(ctx != null && !string.IsNullOrWhiteSpace(spec.SecretRef), "CREDENTIAL_REQUIRED", "connection set-secretで資格情報を登録してください。"); SetPassword(c, ReadSecret(ctx, spec.SecretRef), ctx.System().MappingExecutionSettings.GetSystemId()); }
        return c;
    }
    /// <summary>
    /// Null passwords and passwords containing a semicolon, CR or LF are rejected first. The value
    /// is then routed by DbType, and any type other than Oracle or PostgreSQL fails with exit code
    /// 9.
    /// </summary>
    internal static void SetPassword(ConnectionTaskSetting c, string password, string key) { Require(password != null && password.IndexOfAny(new char[] { ';', '\r', '\n' }) < 0, "UNSUPPORTED_SECRET_FORMAT", "既存Basic接続の制約によりセミコロン・改行を含む資格情報は未対応です。"); if (c.DbType == CommonEnums.DatabaseType.Oracle) c.SetORACLEUserPassword(password, key); else if (c.DbType == CommonEnums.DatabaseType.PostgreSQL) c.SetPostgreSQLUserPassword(password, key); else throw new CliException("UNSUPPORTED_FEATURE", "このDB種別の資格情報変更は未対応です。", 9); }
    /// <summary>
    /// The reference goes through CliFiles.Id before it is used in the path
    /// Runtime/ai-secrets/&lt;ref&gt;.bin. The file is decrypted with Windows DPAPI in CurrentUser
    /// scope, and the plaintext byte buffer is zeroed after decoding. Any failure inside the try,
    /// such as a missing file or another user's blob, becomes CREDENTIAL_REQUIRED with exit code 4.
    /// </summary>
    internal static string ReadSecret(CliContext ctx, string reference) { CliFiles.Id(reference); try { byte[] b = System.Security.Cryptography.ProtectedData.Unprotect(File.ReadAllBytes(Path.Combine(ctx.Root, "Runtime", "ai-secrets", reference + ".bin")), null, System.Security.Cryptography.DataProtectionScope.CurrentUser); try { return System.Text.Encoding.UTF8.GetString(b); } finally { Array.Clear(b, 0, b.Length); } } catch { throw new CliException("CREDENTIAL_REQUIRED", "このユーザーで資格情報を読み取れません。再登録してください。", 4); } }
    /// <summary>
    /// The ids argument holds caller-supplied IDs keyed "Kind/key", which take priority over the
    /// registry. The live flag enables database metadata reads and secret loading.
    /// </summary>
    internal static CompiledPlan Build(IntegrationPlan p, CliContext ctx, bool live, CliResult result, Dictionary<string, string> ids = null) {
        // These structural checks are outside any try block, so they throw out of Build instead of
        // being recorded on result.
        Require(p != null && p.SchemaVersion == "1.0" && !string.IsNullOrWhiteSpace(p.PlanKey), "PLAN_REQUIRED", "schemaVersion: 1.0とplanKeyが必要です。");
        Require(p.Connections != null && p.Mappings != null && p.Schedules != null, "INVALID_PLAN", "配列をnullにできません。");
        // Null entries map to a null key, so they fail here as DUPLICATE_KEY.
        Keys(p.Connections.Select(x => x == null ? null : x.Key), "/connections"); Keys(p.Mappings.Select(x => x == null ? null : x.Key), "/mappings"); Keys(p.Schedules.Select(x => x == null ? null : x.Key), "/schedules");
        // The registry is looked up per planKey and only when local settings are available.
        var b = new CompiledPlan(); var registry = ctx == null ? null : CliStore.Registry(ctx, p.PlanKey);
        // An existingId reference may carry only its key. It is loaded from disk and used for
        // lookups, but it is not added to Items and so is never rewritten. A new connection gets a
        // resolved ID and a registry hash. Both kinds must pass CliMetadata.Supported before they
        // are registered under their key.
        foreach (var e in p.Connections) try { ConnectionTaskSetting c; if (e.ExistingId != null) { Require(ctx != null, "LOCAL_SETTINGS_MISSING", "既存Connectionの参照にはローカル設定が必要です。"); Require(e.SecretRef == null && e.Host == null && e.Name == null && e.DbType == null && e.Port == null && e.Database == null && e.ServiceName == null && e.Schema == null && e.UserId == null && e.GroupId == null && e.ExpectedHash == null, "EXISTING_CONNECTION_IMMUTABLE", "既存Connection参照はexistingId/keyのみ指定してください。資格情報変更はset-secretを使います。"); c = ctx.Connection(e.ExistingId); } else { string id = ResolveId("Connection", e.Key, null, ids, registry); c = MakeConnection(e, id, ctx, live); b.Items.Add(new CompiledItem { Kind = "Connection", Key = e.Key, Id = id, Value = c, ExpectedHash = RegistryHash(registry, "Connection", e.Key) }); if (!live) b.MetadataVerified = false; } CliMetadata.Supported(c); b.Connections.Add(e.Key, c); }
        catch (CliException ex) { result.Fail(ex.Code, ex.Message, ex.ExitCode, "/connections/" + p.Connections.IndexOf(e), ex.Details); }
        // Maps each successfully compiled mapping key to its setting ID; BuildSchedule uses it to
        // resolve mappingRefs.
        var map = new Dictionary<string, string>(StringComparer.Ordinal);
        // The key is added to map only after BuildMapping succeeds. A schedule that references a
        // failed mapping therefore fails with MAPPING_REF_REQUIRED.
        foreach (var m in p.Mappings) try { string id = ResolveId("Mapping", m.Key, m.ExistingId, ids, registry); var s = BuildMapping(m, id, b, ctx, live, result); s.MappingID = id; map.Add(m.Key, id); b.Items.Add(new CompiledItem { Kind = "Mapping", Key = m.Key, Id = id, Value = s, ExpectedHash = Expected("Mapping", id, m.ExistingId, m.ExpectedHash, registry, m.Key, ctx) }); }
        catch (CliException ex) { result.Fail(ex.Code, ex.Message, ex.ExitCode, "/mappings/" + p.Mappings.IndexOf(m), ex.Details); }
        // When a schedule file already exists for the resolved ID, a file-trigger schedule is
        // refused. The old description is always kept, and the old group is kept when the spec
        // gives none. A schedule without existingId must be submitted disabled.
        foreach (var s in p.Schedules) try { string id = ResolveId("Schedule", s.Key, s.ExistingId, ids, registry); var v = BuildSchedule(s, map); v.ScheduleID = id; if (ctx != null && File.Exists(ctx.PathFor("Schedule", id))) { var old = CliFiles.ReadXml<ScheduleSetting>(ctx.PathFor("Schedule", id)); Require(old.ScheduleStartType != CommonEnums.ScheduleType.FileTrigger, "UNSUPPORTED_FEATURE", "既存のファイルトリガー設定は更新できません。"); v.GroupID = s.GroupId ?? old.GroupID; v.ScheduleDescription = old.ScheduleDescription; } Require(s.ExistingId != null || !s.Enabled, "SCHEDULE_DISABLE_REQUIRED", "新規Schedulerは無効で適用し、検証前に別操作で有効化してください。"); b.Items.Add(new CompiledItem { Kind = "Schedule", Key = s.Key, Id = id, Value = v, ExpectedHash = Expected("Schedule", id, s.ExistingId, s.ExpectedHash, registry, s.Key, ctx) }); }
        catch (CliException ex) { result.Fail(ex.Code, ex.Message, ex.ExitCode, "/schedules/" + p.Schedules.IndexOf(s), ex.Details); }
        // Catches two keys of one kind that resolve to the same ID, for example two mapping keys
        // whose registry entries point to one file.
        if (b.Items.GroupBy(x => x.Kind + "/" + x.Id, StringComparer.Ordinal).Any(x => x.Count() > 1)) result.Fail("DUPLICATE_SETTING_ID", "同じ設定IDを複数のkeyで更新できません。", 3);
        // Names must be unique per kind within the compiled items. Referenced existing connections
        // are not in Items, so they are not part of this check.
        if (b.Items.GroupBy(x => x.Kind + "/" + (x.Kind == "Connection" ? ((ConnectionTaskSetting)x.Value).ConnectionName : x.Kind == "Mapping" ? ((TableMappingSetting)x.Value).MappingName : ((ScheduleSetting)x.Value).ScheduleName), StringComparer.Ordinal).Any(x => x.Count() > 1)) result.Fail("NAME_COLLISION", "同じPlan内で設定名を重複させないでください。", 3);
        if (ctx != null) {
            // Blank group IDs are ignored. One GROUP_NOT_FOUND failure is recorded for each
            // missing group.
            var groups = p.Connections.Select(x => x.GroupId).Concat(p.Mappings.Select(x => x.GroupId)).Concat(p.Schedules.Select(x => x.GroupId)).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
            if (groups.Count > 0) { var existing = ctx.ReadList<GroupSetting>("Group").Select(x => x.GroupID).ToList(); foreach (var g in groups.Where(x => !existing.Contains(x))) result.Fail("GROUP_NOT_FOUND", "指定したGroupIDが存在しません。", 3); }
            foreach (var item in b.Items) {
                // The settings list on disk is read again for each item. A same-named setting
                // under a different ID is reported together with its IDs, so the user can reuse
                // that ID instead of creating a duplicate.
                string name = item.Kind == "Connection" ? ((ConnectionTaskSetting)item.Value).ConnectionName : item.Kind == "Mapping" ? ((TableMappingSetting)item.Value).MappingName : ((ScheduleSetting)item.Value).ScheduleName; IEnumerable<string> ids2;
                if (item.Kind == "Connection") ids2 = ctx.ReadList<ConnectionTaskSetting>("Connection").Where(x => x.ConnectionName == name && x.ConnectionID != item.Id).Select(x => x.ConnectionID);
                else if (item.Kind == "Mapping") ids2 = ctx.ReadList<TableMappingSetting>("Mapping").Where(x => x.MappingName == name && x.MappingID != item.Id).Select(x => x.MappingID);
                else ids2 = ctx.ReadList<ScheduleSetting>("Schedule").Where(x => x.ScheduleName == name && x.ScheduleID != item.Id).Select(x => x.ScheduleID);
                if (ids2.Any()) result.Fail("NAME_COLLISION", "同名設定が存在します。台帳または既存IDを確認し、重複作成を避けてください。", 3, null, new { kind = item.Kind, ids = ids2.ToArray() });
            }
        }
        // The metadata check reads "passed" only for a live compile with no failure recorded so
        // far; otherwise it reads "skipped".
        result.Checks.Add(new { name = "metadata", status = live && result.ExitCode == 0 ? "passed" : "skipped" }); if (!live) result.Warning("METADATA_UNVERIFIED", "構造情報は実DB未照合です。ドラフト生成のみ可能です。");
        return b;
    }
    /// <summary>
    /// Returns the hash recorded under "Kind/key", or null when there is no registry or no entry.
    /// </summary>
    private static string RegistryHash(PlanRegistry r, string kind, string key) { string x; return r != null && r.Hashes.TryGetValue(kind + "/" + key, out x) ? x : null; }
    /// <summary>
    /// Priority order is explicit existingId, then a caller override, then the registry, then a
    /// freshly generated ID. Every reused ID passes through CliFiles.Id. The kind string must match
    /// a SettingFileType name, such as "Mapping".
    /// </summary>
    private static string ResolveId(string kind, string key, string existing, Dictionary<string, string> ids, PlanRegistry registry) { if (existing != null) return CliFiles.Id(existing); string x; if (ids != null && ids.TryGetValue(kind + "/" + key, out x)) return CliFiles.Id(x); if (registry != null && registry.Ids.TryGetValue(kind + "/" + key, out x)) return CliFiles.Id(x); return DataIntegratorUtils.GetNewID((CommonEnums.SettingFileType)Enum.Parse(typeof(CommonEnums.SettingFileType), kind)); }
    /// <summary>
    /// Updating an existing setting requires a caller-supplied hash and an existing file. Mappings
    /// must also pass EnsureSimple, and file-trigger schedules are refused. New or registry-known
    /// items return the registry hash, which is null on the first apply.
    /// </summary>
    private static string Expected(string kind, string id, string existing, string hash, PlanRegistry r, string key, CliContext ctx) { if (existing != null) { Require(!string.IsNullOrWhiteSpace(hash), "EXPECTED_HASH_REQUIRED", "既存設定更新にはexpectedHashが必要です。"); Require(ctx != null && File.Exists(ctx.PathFor(kind, id)), "CONFIG_CONFLICT", "更新対象の設定が存在しません。"); if (kind == "Mapping") CliExecution.EnsureSimple(CliFiles.ReadXml<TableMappingSetting>(ctx.PathFor(kind, id))); if (kind == "Schedule") Require(CliFiles.ReadXml<ScheduleSetting>(ctx.PathFor(kind, id)).ScheduleStartType != CommonEnums.ScheduleType.FileTrigger, "UNSUPPORTED_FEATURE", "ファイルトリガー設定は更新できません。"); return hash; } return RegistryHash(r, kind, key); }
    /// <summary>
    /// Produces the column snapshot for one mapping endpoint, either read live from the database or
    /// taken from the plan.
    /// </summary>
    private static MetadataSnapshot Snapshot(EndpointSpec e, CompiledPlan built, CliContext ctx, bool live) {
        // connectionRef must name a connection compiled above, whether new or existing. A
        // connection that failed earlier therefore also fails every mapping that uses it.
        ConnectionTaskSetting c; Require(e != null && !string.IsNullOrWhiteSpace(e.ConnectionRef) && built.Connections.TryGetValue(e.ConnectionRef, out c), "CONNECTION_REF_REQUIRED", "有効なconnectionRefを指定してください。"); c = built.Connections[e.ConnectionRef];
        Require(!string.IsNullOrWhiteSpace(e.Schema) && !string.IsNullOrWhiteSpace(e.Table), "TABLE_REQUIRED", "schemaとtableが必要です。");
        // A live compile reads the columns from the database. Otherwise the plan must supply them,
        // and the whole plan is marked unverified.
        var snap = live ? CliMetadata.Columns(c, ctx.System(), e.Schema, e.Table) : null;
        if (!live) { Require(e.Metadata != null && e.Metadata.Columns != null && e.Metadata.Columns.Count > 0, "METADATA_REQUIRED", "静的検証にはsource/target.metadata.columnsを指定してください。接続検証ならlevel connectedを使用します。"); snap = new MetadataSnapshot { Origin = "user_provided", ConnectionId = c.ConnectionID, Schema = e.Schema, Table = e.Table, Provider = c.DbType.ToString(), Columns = e.Metadata.Columns }; built.MetadataVerified = false; }
        // Every column needs a name and a type, and names must be unique by ordinal comparison.
        // The fingerprint is computed only after these checks pass.
        Require(snap.Columns.All(x => x != null && !string.IsNullOrWhiteSpace(x.Name) && !string.IsNullOrWhiteSpace(x.Type)), "COLUMN_METADATA_REQUIRED", "全列にname/typeが必要です。");
        Keys(snap.Columns.Select(x => x.Name), "/metadata/columns"); snap.Fingerprint = CliMetadata.Fingerprint(snap); return snap;
    }
    /// <summary>
    /// Builds or updates one table mapping from the spec and the two endpoint snapshots, applying
    /// the column, key, retrieval and delete rules.
    /// </summary>
    private static TableMappingSetting BuildMapping(MappingSpec m, string id, CompiledPlan built, CliContext ctx, bool live, CliResult result) {
        // Update-only fields (updateMode, mergeKey, deleteBeforeUpdate) are refused on the source,
        // and retrieval is refused on the target.
        Require(!string.IsNullOrWhiteSpace(m.Name), "MAPPING_NAME_REQUIRED", "Mappingのnameが必要です。"); Require(m.Source != null && m.Target != null && m.Source.UpdateMode == null && m.Source.MergeKey == null && !m.Source.DeleteBeforeUpdate && m.Target.Retrieval == null, "ENDPOINT_ROLE_CONFLICT", "抽出設定はsource、更新設定はtargetに指定してください。");
        // Both snapshots are stored before the later checks run, so they remain in built.Metadata
        // even if this mapping fails afterwards.
        var src = Snapshot(m.Source, built, ctx, live); var dst = Snapshot(m.Target, built, ctx, live); built.Metadata[m.Key + "/source"] = src; built.Metadata[m.Key + "/target"] = dst;
        // Target names must be unique, so each target column is written once; a source column may
        // feed several targets.
        Require(m.Columns != null && m.Columns.Count > 0, "COLUMN_MAPPING_REQUIRED", "columnsが必要です。suggest-columnsの候補を確認して指定してください。"); Keys(m.Columns.Select(x => x == null ? null : x.Target), "/columns/target");
        // An existing mapping is cloned from disk so that fields not set below keep their stored
        // values.
        var settings = ctx != null && File.Exists(ctx.PathFor("Mapping", id)) ? CliFiles.ReadXml<TableMappingSetting>(ctx.PathFor("Mapping", id)).Clone() : new TableMappingSetting();
        CliExecution.EnsureSimpleForUpdate(settings, File.Exists(ctx == null ? "" : ctx.PathFor("Mapping", id)));
        settings.MappingName = m.Name; settings.GroupID = m.GroupId ?? settings.GroupID; settings.ConnectionIDFrom = src.ConnectionId; settings.ConnectionIDTo = dst.ConnectionId; settings.SchemaNameFrom = src.Schema; settings.TableNameFrom = src.Table; settings.SchemaNameTo = dst.Schema; settings.TableNameTo = dst.Table;
        // Any value other than "append" is set to Merge here, but the check below still rejects
        // values other than "append" and "merge".
        settings.SelectMode = CommonEnums.SelectTableMode.Table; settings.UpdateMode = m.Target.UpdateMode == "append" ? CommonEnums.DataUpdateMode.Append : CommonEnums.DataUpdateMode.Merge; settings.DeleteTargetDataBeforeUpdate = m.Target.DeleteBeforeUpdate;
        // Column mappings are rebuilt from scratch rather than merged with the stored ones.
        settings.ColumnsListFrom = src.Columns.Select(x => x.ToGardetra()).ToList(); settings.ColumnsListTo = dst.Columns.Select(x => x.ToGardetra()).ToList(); settings.ColumnMappings = new List<ColumnMappingSetting>();
        // Retrieval defaults to Filter mode with no incremental key; the incremental branch below
        // overrides this.
        settings.TableRetrievalModeFrom = CommonEnums.TableRetrievalMode.Filter; settings.TableIncrementalKeyFrom = null;
        Require(m.Target.UpdateMode == "append" || m.Target.UpdateMode == "merge", "UPDATE_MODE_REQUIRED", "updateModeはappendまたはmergeです。");
        foreach (var pair in m.Columns) {
            // Names are unique in both snapshots, so SingleOrDefault finds at most one column.
            var a = src.Columns.SingleOrDefault(x => x.Name == pair.Source); var b = dst.Columns.SingleOrDefault(x => x.Name == pair.Target);
            Require(a != null && b != null, "COLUMN_NOT_FOUND", "列対応に存在しない列があります。"); Require(!b.Generated, "GENERATED_TARGET_COLUMN", "生成列・自動採番列は書込対象から除外してください。");
            // Both types must fall into the same family, and that family must be text, number,
            // datetime or boolean. Differing concrete types only produce a warning tied to this
            // pair's index.
            Require(CliMetadata.Family(a.Type) == CliMetadata.Family(b.Type), "COLUMN_TYPE_MISMATCH", "列の型に互換性がありません。明示的な変換方法が必要です。"); Require(new[] { "text", "number", "datetime", "boolean" }.Contains(CliMetadata.Family(a.Type)), "UNSUPPORTED_COLUMN_TYPE", "この列型は自動変換できません。変換元の列型を確認してください。対応する型分類はtext／number／datetime／booleanです。"); if (a.Type != b.Type) result.Warning("TYPE_CONVERSION_UNVERIFIED", "異なるDB型間の変換は実データで確認してください。", "/columns/" + m.Columns.IndexOf(pair));
            // Numeric checks compare integer digits and scale separately. Source (10,2) has 8
            // integer digits: target (9,2) has 7 and fails, while target (12,4) passes. Typo-based
            // matches must be confirmed. Primary-key target columns are flagged in ColumnPKTo.
            Require(!a.Nullable || b.Nullable, "NULLABILITY_MISMATCH", "NULL許可元から必須列への対応を確認してください。"); Require(!a.Length.HasValue || !b.Length.HasValue || a.Length <= b.Length, "COLUMN_LENGTH_MISMATCH", "先列の文字列長が不足する可能性があります。"); Require(CliMetadata.Family(a.Type) != "text" || (a.Length.HasValue || !b.Length.HasValue), "UNBOUNDED_SOURCE_LENGTH", "上限不明の文字列から長さ制限付きの先列への対応は自動確定できません。"); Require(CliMetadata.Family(a.Type) != "number" || (a.Precision.HasValue || !b.Precision.HasValue), "UNBOUNDED_SOURCE_PRECISION", "範囲不明の数値から精度制限付きの先列への対応は自動確定できません。"); Require(!a.Precision.HasValue || !b.Precision.HasValue || (a.Precision - (a.Scale ?? 0)) <= b.Precision - (b.Scale ?? 0) && (a.Scale ?? 0) <= (b.Scale ?? 0), "COLUMN_PRECISION_MISMATCH", "先列の数値精度が不足する可能性があります。"); Require(pair.MatchMethod != "adjacent_transposition" || pair.Confirmed, "COLUMN_MAPPING_AMBIGUOUS", "誤字候補の列対応を確認してください。"); settings.ColumnMappings.Add(new ColumnMappingSetting { ColumnNameFrom = pair.Source, ColumnNameTo = pair.Target, ColumnPKTo = b.PrimaryKeyOrder > 0 ? 1 : 0, MappingTarget = 1 });
        }
        // Every target column that is non-null, has no default and is not generated must receive a
        // mapped value.
        foreach (var column in dst.Columns.Where(x => !x.Nullable && !x.HasDefault && !x.Generated)) Require(m.Columns.Any(x => x.Target == column.Name), "REQUIRED_TARGET_COLUMN", "必須の先列が未対応です: " + column.Name);
        // With primaryKey, keys are the target primary-key columns in key order, and
        // MergeKeyColumns stays empty. With columns, the listed names are used, MergeKeyColumns
        // follows target column order, and a warning is added unless the list equals the primary
        // key in order. Each key must be mapped and non-null.
        if (settings.UpdateMode == CommonEnums.DataUpdateMode.Merge) { Require(m.Target.MergeKey != null, "MERGE_KEY_REQUIRED", "mergeKey.strategyと更新キーが必要です。"); var mk = m.Target.MergeKey; Require(mk.Strategy == "primaryKey" || mk.Strategy == "columns", "MERGE_KEY_REQUIRED", "strategyはprimaryKeyまたはcolumnsです。"); List<string> keys; if (mk.Strategy == "primaryKey") { Require(mk.Columns == null || mk.Columns.Count == 0, "MERGE_KEY_CONFLICT", "primaryKeyではcolumnsを指定しません。"); keys = dst.Columns.Where(x => x.PrimaryKeyOrder > 0).OrderBy(x => x.PrimaryKeyOrder).Select(x => x.Name).ToList(); settings.MergeKeyStrategy = CommonEnums.MergeKeyStrategy.ByPrimaryKey; } else { keys = mk.Columns; settings.MergeKeyStrategy = CommonEnums.MergeKeyStrategy.ByColumns; } Require(keys != null && keys.Count > 0, "MERGE_KEY_REQUIRED", "更新キー列が必要です。"); Keys(keys, "/target/mergeKey/columns"); foreach (var key in keys) Require(m.Columns.Any(x => x.Target == key) && dst.Columns.Any(x => x.Name == key && !x.Nullable), "INVALID_MERGE_KEY", "更新キーは対応済みの非NULL列にしてください。"); settings.MergeKeyColumns = mk.Strategy == "columns" ? dst.Columns.Where(x => keys.Contains(x.Name)).Select(x => x.ToGardetra()).ToList() : new List<TableColumnInfo>(); if (mk.Strategy == "columns" && !keys.SequenceEqual(dst.Columns.Where(x => x.PrimaryKeyOrder > 0).OrderBy(x => x.PrimaryKeyOrder).Select(x => x.Name))) result.Warning("KEY_UNIQUENESS_UNVERIFIED", "明示キー列のデータ一意性は検証していません。"); }
        // Filter text is allowed only in filter mode and is copied for every mode. Incremental
        // mode needs Merge without delete, a non-null datetime source key, a non-negative overlap
        // and a resolvable Windows time zone ID. A lookup failure becomes INVALID_TIME_ZONE with
        // exit code 3.
        var r = m.Source.Retrieval ?? new RetrievalSpec(); Require(r.Mode == "all" || r.Mode == "filter" || r.Mode == "incremental", "UNSUPPORTED_FEATURE", "抽出方式にはall／filter／incrementalを指定してください。CustomSQLはこの操作では使用できません。"); Require(r.Mode != "filter" || !string.IsNullOrWhiteSpace(r.Filter), "FILTER_REQUIRED", "filter方式にはfilterが必要です。"); Require(r.Mode == "filter" || string.IsNullOrWhiteSpace(r.Filter), "FILTER_MODE_REQUIRED", "filter文字列はfilter方式でのみ指定できます。"); settings.TableFilterFrom = r.Filter; if (r.Mode == "incremental") { Require(!m.Target.DeleteBeforeUpdate && settings.UpdateMode == CommonEnums.DataUpdateMode.Merge, "INCREMENTAL_MERGE_REQUIRED", "差分は削除なしのMergeで使用してください。"); Require(r.OverlapSeconds >= 0 && src.Columns.Any(x => x.Name == r.IncrementalKey && !x.Nullable && CliMetadata.Family(x.Type) == "datetime"), "INCREMENTAL_KEY_REQUIRED", "非NULL日時の差分キーと非負のOverlapSecondsが必要です。"); Require(!string.IsNullOrWhiteSpace(r.TimeZoneId), "TIME_ZONE_REQUIRED", "差分キーのWindowsタイムゾーンIDが必要です。"); try { TimeZoneInfo.FindSystemTimeZoneById(r.TimeZoneId); } catch { throw new CliException("INVALID_TIME_ZONE", "WindowsタイムゾーンIDを確認してください。", 3); } settings.TableRetrievalModeFrom = CommonEnums.TableRetrievalMode.Incremental; settings.TableIncrementalKeyFrom = r.IncrementalKey; settings.TimeZoneIdTableIncrementalKeyFrom = r.TimeZoneId; settings.IncrementalOverlapSeconds = r.OverlapSeconds; result.Warning("INITIAL_WATERMARK", "初回はSDI既存のWatermark動作に従います。任意の初期境界・削除連携には対応しません。"); }
        // Delete-before-update is allowed only with Append and always adds a warning.
        Require(!m.Target.DeleteBeforeUpdate || settings.UpdateMode == CommonEnums.DataUpdateMode.Append, "REPLACE_APPEND_REQUIRED", "洗替はAppendとdeleteBeforeUpdateの組合せにしてください。"); if (m.Target.DeleteBeforeUpdate) result.Warning("TARGET_DELETE", "実行時に対象テーブルの既存行を削除します。自動復元は行いません。"); return settings;
    }
    /// <summary>
    /// Builds a schedule setting from the spec. mappingIds maps plan mapping keys to setting IDs.
    /// </summary>
    internal static ScheduleSetting BuildSchedule(ScheduleSpec s, Dictionary<string, string> mappingIds) {
        // Every mappingRef must be a key of mappingIds, and refs must be unique.
        Require(s != null && !string.IsNullOrWhiteSpace(s.Name) && s.Frequency != null && s.Execution != null && s.Retry != null, "SCHEDULE_REQUIRED", "Schedulerのname/frequency/execution/retryを確認してください。"); Require(s.PreferredNode == "primary", "UNSUPPORTED_FEATURE", "preferredNodeにはprimaryを指定してください。"); Require(s.MappingRefs != null && s.MappingRefs.Count > 0 && s.MappingRefs.All(mappingIds.ContainsKey), "MAPPING_REF_REQUIRED", "対象Mappingの参照が必要です。"); Keys(s.MappingRefs, "/mappingRefs");
        // Target mapping IDs keep the order of mappingRefs.
        var c = new ScheduleSetting { ScheduleName = s.Name, GroupID = s.GroupId, IsEnable = s.Enabled, ScheduledDates = new List<int>(), ScheduledDays = new List<DayOfWeek>(), RepeatExcludeDates = new List<int>(), RepeatExcludeDays = new List<DayOfWeek>(), TargetMappingTasks = s.MappingRefs.Select(x => mappingIds[x]).ToList(), PreferredNode = CommonEnums.HighAvailabilityNode.Primary };
        // Exactly one of the five frequency objects may be present.
        FrequencySpec f = s.Frequency; Require(f.TimeBasis == "worker-local", "UNSUPPORTED_TIME_BASIS", "timeBasisはworker-localのみです。"); Require(new object[] { f.Daily, f.Weekly, f.Monthly, f.Hourly, f.Repeat }.Count(x => x != null) == 1, "FREQUENCY_CONFLICT", "種別に対応する設定を1つだけ指定してください。");
        // The object is chosen by Type, not by whichever one is present. A "weekly" type carrying
        // only a Daily object yields null here and ends in UNSUPPORTED_FREQUENCY.
        CalendarSpec cs = f.Type == "daily" ? f.Daily : f.Type == "weekly" ? f.Weekly : f.Type == "monthly" ? f.Monthly : null;
        // Calendar schedules combine a fixed time of day with full local dates. In the hourly and
        // repeat branches below, the time window is stored in PeriodFrom and PeriodTo on
        // 2000-01-01. A repeat schedule starts at the window start, and its interval is capped at
        // 525600 minutes (365 days).
        if (cs != null) { Require(cs.ActivePeriod != null, "ACTIVE_PERIOD_REQUIRED", "日付付きの有効期間が必要です。"); c.ScheduleStartType = f.Type == "daily" ? CommonEnums.ScheduleType.Daily : f.Type == "weekly" ? CommonEnums.ScheduleType.Weekly : CommonEnums.ScheduleType.Monthly; c.StartTime = FixedTime(cs.Time); c.PeriodFrom = LocalDate(cs.ActivePeriod.From); c.PeriodTo = LocalDate(cs.ActivePeriod.To); if (f.Type == "weekly") { c.ScheduledDays = Days(cs.Days); Require(c.ScheduledDays.Count > 0, "DAYS_REQUIRED", "曜日を指定してください。"); } if (f.Type == "monthly") { c.ScheduledDates = Dates(cs.Dates); Require(c.ScheduledDates.Count > 0, "DATES_REQUIRED", "日番号を指定してください。"); } }
        else if (f.Type == "hourly" && f.Hourly != null) { Require(f.Hourly.Minute >= 0 && f.Hourly.Minute <= 59 && f.Hourly.Second >= 0 && f.Hourly.Second <= 59, "INVALID_TIME", "分秒は0～59です。"); c.ScheduleStartType = CommonEnums.ScheduleType.Hourly; c.StartTime = new DateTime(2000, 1, 1, 0, f.Hourly.Minute, f.Hourly.Second); Window(c, f.Hourly.TimeWindow); }
        else if (f.Type == "repeat" && f.Repeat != null) { Require(f.Repeat.IntervalMinutes > 0 && f.Repeat.IntervalMinutes <= 525600, "INVALID_INTERVAL", "繰り返し間隔が不正です。"); c.ScheduleStartType = CommonEnums.ScheduleType.Repeat; c.RepeatIntervalMinutes = f.Repeat.IntervalMinutes; Window(c, f.Repeat.TimeWindow); c.StartTime = c.PeriodFrom; c.RepeatExcludeDates = Dates(f.Repeat.ExcludeDates); c.RepeatExcludeDays = Days(f.Repeat.ExcludeDays); }
        else throw new CliException("UNSUPPORTED_FREQUENCY", "Scheduler種別と種別オブジェクトを確認してください。", 3);
        // Because windows share the fixed date, a window that crosses midnight, such as 22:00:00
        // to 02:00:00, fails here. A positive parallel degree is required even for serial mode.
        Require(c.PeriodFrom <= c.PeriodTo, "INVALID_PERIOD", "開始と終了が逆、または日をまたぐ時刻帯です。"); Require(s.Execution.Mode == "serial" || s.Execution.Mode == "parallel", "INVALID_EXECUTION_MODE", "実行方式はserial/parallelです。"); Require(s.Execution.ParallelDegree > 0, "INVALID_PARALLEL_DEGREE", "並列度は正の整数です。");
        c.ExecuteWay = s.Execution.Mode == "serial" ? CommonEnums.ScheduleExecuteWay.Serial : CommonEnums.ScheduleExecuteWay.Parallel; c.ScheduleParallelDegree = s.Execution.ParallelDegree; c.ScheduleSerialStopOnError = s.Execution.StopOnError; c.ScheduleSerialStopOnNoData = s.Execution.StopOnNoData;
        Require(s.IncrementalExecutionMode == "unifiedWatermark" || s.IncrementalExecutionMode == "perTaskWatermark", "INVALID_INCREMENTAL_MODE", "差分実行モードを確認してください。"); c.IncrementalExeMode = s.IncrementalExecutionMode == "unifiedWatermark" ? CommonEnums.SchedulerIncrementalExeMode.UnifiedWatermark : CommonEnums.SchedulerIncrementalExeMode.PerTaskWatermark;
        // With retry disabled, count and interval are stored as 0. The GetExecuteTime results are
        // discarded, but any exception from the execute-time calculation on these three dates
        // propagates out of BuildSchedule.
        Require(!s.Retry.Enabled || (s.Retry.Count > 0 && s.Retry.IntervalMinutes > 0), "INVALID_RETRY", "リトライ回数と間隔は正の整数です。"); c.NeedRetry = s.Retry.Enabled; c.RetryCount = s.Retry.Enabled ? s.Retry.Count : 0; c.RetryIntervalMinutes = s.Retry.Enabled ? s.Retry.IntervalMinutes : 0; ValidateSchedule(c); c.GetExecuteTime(c.PeriodFrom.Date); c.GetExecuteTime(c.PeriodTo.Date); c.GetExecuteTime(new DateTime(2000, 1, 2)); return c;
    }
    /// <summary>
    /// Both window ends are placed on 2000-01-01 by FixedTime.
    /// </summary>
    private static void Window(ScheduleSetting c, PeriodSpec p) { Require(p != null, "TIME_WINDOW_REQUIRED", "timeWindowが必要です。"); c.PeriodFrom = FixedTime(p.From); c.PeriodTo = FixedTime(p.To); }
    /// <summary>
    /// Accepts strict 24-hour HH:mm:ss only. "07:30:00" becomes 2000-01-01 07:30:00, while
    /// "7:30:00" fails.
    /// </summary>
    private static DateTime FixedTime(string value) { DateTime d; Require(DateTime.TryParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d), "INVALID_TIME", "時刻はHH:mm:ssで指定してください。"); return new DateTime(2000, 1, 1, d.Hour, d.Minute, d.Second); }
    /// <summary>
    /// No offset or trailing Z is accepted, so the parsed value has Unspecified kind and is read as
    /// worker-local.
    /// </summary>
    private static DateTime LocalDate(string value) { DateTime d; Require(DateTime.TryParseExact(value, "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d), "INVALID_DATE", "日付はWorkerローカルのyyyy-MM-ddTHH:mm:ssで指定してください。"); return d; }
    /// <summary>
    /// An empty list passes here; the monthly branch rejects it separately. A copy of the list is
    /// returned.
    /// </summary>
    private static List<int> Dates(List<int> values) { Require(values != null && values.All(x => x >= 1 && x <= 31) && values.Count == values.Distinct().Count(), "INVALID_DATES", "日番号は重複なしの1～31です。"); return values.ToList(); }
    /// <summary>
    /// The parse is case-sensitive. The name round-trip rejects numeric input such as "1", which
    /// TryParse would otherwise accept. An empty list passes, and duplicate days are refused.
    /// </summary>
    private static List<DayOfWeek> Days(List<string> values) { Require(values != null, "INVALID_DAYS", "曜日配列をnullにできません。"); var r = new List<DayOfWeek>(); foreach (var x in values) { DayOfWeek d; Require(Enum.TryParse(x, false, out d) && Enum.IsDefined(typeof(DayOfWeek), d) && Enum.GetName(typeof(DayOfWeek), d) == x, "INVALID_DAYS", "曜日はSunday～Saturdayで指定してください。"); r.Add(d); } Require(r.Distinct().Count() == r.Count, "INVALID_DAYS", "曜日が重複しています。"); return r; }
}
}
