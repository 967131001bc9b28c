/*
 * Turns a parsed command into a result object for the CLI. The Options, Required and
 * SelectorOptions tables describe each dotted command name, and Capabilities publishes them.
 * Execute answers commands that need no settings before it builds a CliContext, then handles the
 * rest against that context. Any command in neither switch ends in UNSUPPORTED_FEATURE. The View
 * helpers project stored settings and attach the current file hash as configHash.
 * schedule.set-enabled needs that hash back as expected-hash before it writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DataIntegratorCommon;
using DataIntegratorCommon.Setting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DataIntegratorCli
{
    internal static class CliCommands
    {
        /// <summary>
        /// Maps each dotted command name to its accepted option names, separated by spaces. An
        /// empty value means no command-specific options. Capabilities splits these values to build
        /// its commands list.
        /// </summary>
        internal static readonly Dictionary<string, string> Options = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            {"system.inspect",""}, {"system.capabilities",""}, {"system.help",""}, {"system.version",""}, {"schema.get","name"}, {"examples.list",""}, {"examples.get","name"},
            {"connection.list","limit offset"}, {"connection.show","id"}, {"connection.validate","file"}, {"connection.test","id file"}, {"connection.set-secret","id plan-file connection-ref"},
            {"metadata.tables","connection-id schema limit offset"}, {"metadata.columns","connection-id schema table"},
            {"mapping.list","limit offset"}, {"mapping.show","id"}, {"mapping.suggest-columns","file"}, {"mapping.exe","id name timeout-seconds"},
            {"schedule.list","limit offset"}, {"schedule.show","id"}, {"schedule.preview","file schedule-ref id count from max-days"}, {"schedule.set-enabled","id enabled expected-hash"},
            {"plan.template","type output"}, {"plan.validate","file level"}, {"plan.diff","file level"}, {"plan.generate","file mode output-dir"}, {"plan.apply","manifest"}, {"plan.recover","apply-id action"},
            {"worker.status",""}, {"execution.show","id"}, {"execution.list","mapping-id limit offset"}, {"report.generate","manifest output-dir"}
        };
        /// <summary>
        /// Lists the mandatory options, space-separated, for the commands that have any. Commands
        /// missing here report an empty required list. Selector commands such as connection.test
        /// are absent because they need one option out of a pair instead.
        /// </summary>
        internal static readonly Dictionary<string, string> Required = new Dictionary<string, string>
        {
            {"schema.get","name"}, {"examples.get","name"}, {"connection.show","id"}, {"connection.validate","file"}, {"metadata.tables","connection-id"},
            {"metadata.columns","connection-id schema table"}, {"mapping.show","id"}, {"mapping.suggest-columns","file"}, {"schedule.show","id"},
            {"schedule.set-enabled","id enabled expected-hash"}, {"plan.template","type"}, {"plan.validate","file"}, {"plan.diff","file"}, {"plan.generate","file output-dir"},
            {"plan.apply","manifest"}, {"plan.recover","apply-id action"}, {"execution.show","id"}, {"report.generate","manifest output-dir"}
        };
        /// <summary>
        /// Returns the mutually exclusive option pairs that Capabilities reports as a command's
        /// selector. connection.test, schedule.preview and connection.set-secret check below that
        /// exactly one of their pair is given.
        /// </summary>
        internal static string[] SelectorOptions(string command)
        {
            if (command == "mapping.exe") return new[] { "id", "name" };
            if (command == "connection.test" || command == "schedule.preview") return new[] { "id", "file" };
            if (command == "connection.set-secret") return new[] { "id", "plan-file" };
            return new string[0];
        }

        /// <summary>
        /// Returns the payload for a.Command. Errors are thrown as CliException or recorded on r,
        /// whose ExitCode later decides validity in plan.validate and plan.diff.
        /// </summary>
        internal static object Execute(CliArguments a, CliResult r)
        {
            // Commands in this first switch never construct a CliContext, so they still work when
            // no settings are available.
            switch (a.Command)
            {
                case "system.version": return new { cliVersion = r.CliVersion, schemaVersion = "1.0" };
                case "system.help": case "system.capabilities": return Capabilities();
                case "schema.get": return Schema(a.Need("name"));
                case "examples.list": return new { examples = new[] { "table-merge-daily" } };
                case "examples.get":
                    // Only one example name exists, and it returns the same plan that
                    // plan.template builds.
                    CliPlan.Require(a.Need("name") == "table-merge-daily", "EXAMPLE_NOT_FOUND", "例が見つかりません。");
                    return Template();
                case "plan.template":
                    CliPlan.Require(a.Need("type") == "table-merge", "UNSUPPORTED_TEMPLATE", "typeはtable-mergeです。");
                    var plan = Template();
                    // The plan is returned whether or not --output is given. When it is, the file
                    // is also written and its absolute path is recorded as an artifact.
                    if (a.Get("output") != null) { JsonSupport.Write(a.Get("output"), plan); r.Artifacts.Add(new { path = Path.GetFullPath(a.Get("output")) }); }
                    return plan;
                case "mapping.suggest-columns": return Suggest(a);
                case "connection.validate":
                    // Passing a null context and false makes this a check of the spec alone. No
                    // connection is opened, which is why connected is reported as false.
                    CliPlan.MakeConnection(JsonSupport.Read<ConnectionSpec>(a.Need("file")), "PREVIEW", null, false);
                    return new { valid = true, connected = false };
                case "system.inspect": return Inspect(a, r);
            }
            // From here on every command depends on the settings that CliContext reads.
            var ctx = new CliContext(a);
            switch (a.Command)
            {
                // The list is fully read and projected before Page slices it, so totalCount counts
                // every stored item rather than just the page.
                case "connection.list": return Page(ctx.ReadList<ConnectionTaskSetting>("Connection").Select(x => (object)ConnectionView(x, ctx)).ToList(), a);
                case "connection.show": return ConnectionView(ctx.Connection(a.Need("id")), ctx);
                case "mapping.list": return Page(ctx.ReadList<TableMappingSetting>("Mapping").Select(x => (object)MappingView(x, ctx)).ToList(), a);
                // show commands read the single file at the id's path instead of scanning the
                // whole list.
                case "mapping.show": return MappingView(CliFiles.ReadXml<TableMappingSetting>(ctx.PathFor("Mapping", a.Need("id"))), ctx);
                case "schedule.list": return Page(ctx.ReadList<ScheduleSetting>("Schedule").Select(x => (object)ScheduleView(x, ctx)).ToList(), a);
                case "schedule.show": return ScheduleView(CliFiles.ReadXml<ScheduleSetting>(ctx.PathFor("Schedule", a.Need("id"))), ctx);
                case "worker.status":
                    return new
                    {
                        processes = CliContext.Processes(true),
                        definitions = ctx.ReadList<WorkerAgentSetting>("WorkerAgent").Select(x => new { id = x.WorkerAgentID, name = x.WorkerAgentName }),
                        heartbeats = ctx.ReadList<WorkerAgentStatus>("Runtime" + Path.DirectorySeparatorChar + "WorkerAgentStatus").Select(x => new { id = x.WorkerAgentID, lastActive = x.LastActiveTime, lastConfig = x.LastConfigLoadTime, status = x.CurrentServiceAgentStatus.ToString(), manual = x.ManualStartRequired, configError = !string.IsNullOrEmpty(x.ConfigLoadError), zombie = false })
                    };
                case "connection.test":
                    // Because == is left-associative, this compares (id is null) with (file is
                    // null). That is true when both options are given or both are missing, so the
                    // negation lets exactly one through. For example, id given and file missing
                    // gives false == true, which is false, and !false passes.
                    CliPlan.Require(!(a.Get("id") == null == (a.Get("file") == null)), "SELECTOR_REQUIRED", "idまたはfileを一方だけ指定してください。");
                    var connection = a.Get("id") != null ? ctx.Connection(a.Get("id")) : CliPlan.MakeConnection(JsonSupport.Read<ConnectionSpec>(a.Get("file")), "TEST", ctx, true);
                    // The using block closes the connection at once. Success means only that Open
                    // returned without throwing.
                    using (CliMetadata.Open(connection, ctx.System())) return new { connected = true, connectionId = connection.ConnectionID, dbType = connection.DbType.ToString() };
                case "connection.set-secret": return SetSecret(ctx, a, r);
                case "metadata.tables":
                    return Page(CliMetadata.Tables(ctx.Connection(a.Need("connection-id")), ctx.System(), a.Get("schema")).Cast<object>().ToList(), a);
                case "metadata.columns":
                    return CliMetadata.Columns(ctx.Connection(a.Need("connection-id")), ctx.System(), a.Need("schema"), a.Need("table"));
                case "plan.validate":
                {
                    // level defaults to static, and only connected makes Build use live
                    // connections.
                    var level = a.Get("level", "static"); CliPlan.Require(level == "static" || level == "connected", "INVALID_LEVEL", "levelはstatic/connectedです。");
                    var compiled = CliPlan.Build(JsonSupport.Read<IntegrationPlan>(a.Need("file")), ctx, level == "connected", r);
                    // Validity comes from r.ExitCode, so an issue that Build records on r makes
                    // valid false without throwing. connected is true only when the level is
                    // connected and no issue was recorded.
                    return new { valid = r.ExitCode == 0, connected = level == "connected" && r.ExitCode == 0, metadata = compiled.Metadata, plan = compiled.Items.Select(x => new { kind = x.Kind, key = x.Key, id = x.Id }) };
                }
                case "plan.diff":
                {
                    var plan = JsonSupport.Read<IntegrationPlan>(a.Need("file")); var level = a.Get("level", "static"); CliPlan.Require(level == "static" || level == "connected", "INVALID_LEVEL", "levelはstatic/connectedです。");
                    var compiled = CliPlan.Build(plan, ctx, level == "connected", r);
                    // For each compiled item, action is update if its file already exists and
                    // create otherwise. conflict is true when the item's ExpectedHash differs from
                    // the hash of the file on disk now.
                    return new { items = compiled.Items.Select(x => new { kind = x.Kind, key = x.Key, id = x.Id, action = File.Exists(ctx.PathFor(x.Kind, x.Id)) ? "update" : "create", expected = x.ExpectedHash, current = CliFiles.HashFile(ctx.PathFor(x.Kind, x.Id)), conflict = x.ExpectedHash != CliFiles.HashFile(ctx.PathFor(x.Kind, x.Id)) }), valid = r.ExitCode == 0 };
                }
                case "plan.generate":
                    // mode defaults to draft when not given.
                    return CliStore.Generate(JsonSupport.Read<IntegrationPlan>(a.Need("file")), ctx, a.Get("mode", "draft"), a.Need("output-dir"), r);
                case "plan.apply":
                    return CliStore.Apply(ctx, a.Need("manifest"), r);
                case "plan.recover":
                    return CliStore.Recover(ctx, a.Need("apply-id"), a.Need("action"));
                case "schedule.preview":
                    return Preview(ctx, a);
                case "schedule.set-enabled":
                {
                    // bool.TryParse accepts only true or false, ignoring case. Anything else stops
                    // the command before any file is touched.
                    bool enabled; CliPlan.Require(bool.TryParse(a.Need("enabled"), out enabled), "INVALID_BOOLEAN", "enabledはtrue/falseです。");
                    // The hash check, the rewrite and the commit all run inside the scope returned
                    // by ctx.Work(false).
                    using (ctx.Work(false))
                    {
                        // This is an optimistic concurrency check. expected-hash must equal the
                        // file's current hash, as shown in configHash by schedule.show or
                        // schedule.list. If the file has changed since then, CONFIG_CONFLICT is
                        // raised.
                        var file = ctx.PathFor("Schedule", a.Need("id")); CliPlan.Require(CliFiles.HashFile(file) == a.Need("expected-hash"), "CONFIG_CONFLICT", "設定が変更されています。");
                        // The stored schedule is validated before it is changed, so an invalid
                        // file cannot be re-committed just by toggling it.
                        var item = CliFiles.ReadXml<ScheduleSetting>(file); CliPlan.ValidateSchedule(item); item.IsEnable = enabled; item.LastUpdateTime = DateTime.Now;
                        CliStore.Commit(ctx, new Dictionary<string, byte[]> { { CliStore.Relative(ctx, file), CliFiles.Xml(item) } }, null);
                        // configHash is recomputed after the commit, so a caller can pass it as
                        // expected-hash for the next change. workerState is a fixed value.
                        return new { id = item.ScheduleID, enabled, workerState = "stopped", configHash = CliFiles.HashFile(file) };
                    }
                }
                case "mapping.exe": return CliExecution.Run(ctx, a, r);
                case "execution.show": return CliExecution.Show(ctx, a.Need("id"), r);
                // Uses the same offset validation and limit arguments as Page.
                case "execution.list": return CliExecution.List(ctx, a.Get("mapping-id"), Offset(a), a.Number("limit", 100, 10000));
                // The manifest's own absolute directory is passed along with the manifest, the
                // output directory and r.
                case "report.generate": return CliReport.Write(JsonSupport.Read<Manifest>(a.Need("manifest")), a.Need("output-dir"), r, Path.GetDirectoryName(Path.GetFullPath(a.Need("manifest"))));
            }
            // Reached for any command handled by neither switch. Exit code 9 marks it as
            // unsupported.
            throw new CliException("UNSUPPORTED_FEATURE", "未対応の機能です。", 9);
        }
        /// <summary>
        /// offset defaults to 0. Non-numeric or negative text fails with INVALID_OFFSET and exit
        /// code 3.
        /// </summary>
        private static int Offset(CliArguments a)
        {
            int o;
            if (!int.TryParse(a.Get("offset", "0"), out o) || o < 0) throw new CliException("INVALID_OFFSET", "offsetは非負整数です。", 3);
            return o;
        }
        private static object Page(List<object> items, CliArguments a)
        {
            int offset = Offset(a), limit = a.Number("limit", 100, 10000);
            // nextOffset is computed in long so that offset + limit cannot overflow int, and it is
            // null when nothing remains. With 250 items, offset 200 and limit 100, 300 >= 250
            // gives null. With offset 0 it gives 100.
            return new { items = items.Skip(offset).Take(limit).ToArray(), totalCount = items.Count, nextOffset = (long)offset + limit >= items.Count ? (int?)null : offset + limit };
        }
        private static object ConnectionView(ConnectionTaskSetting x, CliContext c)
        {
            // credentialSaved is always reported as true here. configHash is the hash of the
            // connection's stored file.
            return new { id = x.ConnectionID, name = x.ConnectionName, groupId = x.GroupID, dbType = x.DbType.ToString(), accessWay = x.DbAccessWay.ToString(), configHash = CliFiles.HashFile(c.PathFor("Connection", x.ConnectionID)), credentialSaved = true };
        }
        private static object MappingView(TableMappingSetting x, CliContext c)
        {
            // A column counts as a primary key only when ColumnPKTo equals 1. configHash lets a
            // caller detect later changes to the mapping file.
            return new
            {
                id = x.MappingID,
                name = x.MappingName,
                groupId = x.GroupID,
                source = new { connectionId = x.ConnectionIDFrom, schema = x.SchemaNameFrom, table = x.TableNameFrom },
                target = new { connectionId = x.ConnectionIDTo, schema = x.SchemaNameTo, table = x.TableNameTo },
                updateMode = x.UpdateMode.ToString(),
                mergeKeyStrategy = x.MergeKeyStrategy.ToString(),
                deleteTargetDataBeforeUpdate = x.DeleteTargetDataBeforeUpdate,
                columns = x.ColumnMappings.Select(y => new
                { sourceColumn = y.ColumnNameFrom, targetColumn = y.ColumnNameTo, primaryKey = y.ColumnPKTo == 1 }),
                configHash = CliFiles.HashFile(c.PathFor("Mapping", x.MappingID))
            };
        }
        private static object ScheduleView(ScheduleSetting x, CliContext c)
        {
            // mappingIds passes TargetMappingTasks through unchanged. workerScopePolicy is a fixed
            // value.
            return new { id = x.ScheduleID, name = x.ScheduleName, groupId = x.GroupID, enabled = x.IsEnable, configuredStartType = x.ScheduleStartType.ToString(), mappingIds = x.TargetMappingTasks, executeWay = x.ExecuteWay.ToString(), incrementalExecutionMode = x.IncrementalExeMode.ToString(), workerScopePolicy = "worker-local", configHash = CliFiles.HashFile(c.PathFor("Schedule", x.ScheduleID)) };
        }

        /// <summary>
        /// Inspect reports as much as it can instead of failing. A process lookup error is recorded
        /// and the inspect continues. An unreadable GARDETRA section or a licence problem only adds a
        /// warning. If the settings cannot be read at all, a reduced object is returned.
        /// </summary>
        private static object Inspect(CliArguments a, CliResult r)
        {
            // A process lookup failure goes through r.Fail, so the exit code reflects it, but
            // processes becomes null and inspection carries on.
            object processes;
            try { processes = CliContext.Processes(true); }
            catch (CliException ex) { r.Fail(ex.Code, ex.Message, ex.ExitCode); processes = null; }
            // Only CliException is caught here. The fallback result still carries the processes
            // gathered above and an empty CliLicenseInfo.
            try
            {
                // A failing ctx.System() only clears gardetraValid, while the other checks still
                // run.
                var ctx = new CliContext(a); var gardetraValid = true;
                try { ctx.System(); }
                catch (CliException ex) { gardetraValid = false; r.Warning(ex.Code, ex.Message); }
                // A licence that cannot be read ("unavailable") gets its own warning code,
                // separate from one that is read but not valid.
                var license = CliLicense.ReadInstalled(ctx.Basic.LicenseNo);
                if (license.Status == "unavailable")
                    r.Warning("LICENSE_UNAVAILABLE", "ライセンス情報を取得できません。Studioでライセンスの登録状態を確認してください。");
                else if (!license.Valid)
                    r.Warning("LICENSE_EXPIRED", "ライセンスの有効期限が切れています。Studioでライセンスの登録状態を確認してください。");
                var invalid = new List<object>();
                foreach (var kind in new[] { "Connection", "Mapping", "Schedule" })
                {
                    var directory = Path.Combine(ctx.Root, kind);
                    // Only *.config files in existing Connection, Mapping and Schedule folders are
                    // checked. Each file that raises CliException is listed as unreadable instead
                    // of ending the inspection.
                    if (Directory.Exists(directory)) foreach (var file in Directory.GetFiles(directory, "*.config"))
                        try { CliStore.ReadXml(kind, file); } catch (CliException) { invalid.Add(new { kind, file = Path.GetFileName(file), status = "unreadable" }); }
                }
                // workerPresent and cryptKeyStatus are fixed values, while timeZone and localUser
                // come from the running process.
                return new { settingsFile = ctx.SettingsFile, settingsRoot = ctx.Root, logPath = ctx.Basic.LogFileRootPath, workerPresent = true, gardetraSettingsValid = gardetraValid, timeZone = TimeZoneInfo.Local.Id, localUser = Environment.UserName, processes, invalidConfigurations = invalid, cryptKeyStatus = "unknown", license };
            }
            catch (CliException ex) { r.Warning(ex.Code, ex.Message); return new { settingsReadable = false, processes, timeZone = TimeZoneInfo.Local.Id, license = new CliLicenseInfo() }; }
        }
        /// <summary>
        /// Metadata snapshots inside the spec are used as given. A CliContext is built, and live
        /// columns fetched, only for a side that lacks one. A spec carrying both snapshots
        /// therefore needs no settings or database.
        /// </summary>
        private static object Suggest(CliArguments a)
        {
            var spec = JsonSupport.Read<MappingSpec>(a.Need("file"));
            // Checked before any metadata access, because spec.Source and spec.Target are read on
            // the next line.
            CliPlan.Require(spec != null && spec.Source != null && spec.Target != null, "METADATA_REQUIRED", "source/targetを指定してください。");
            var source = spec.Source.Metadata; var target = spec.Target.Metadata;
            if (source == null || target == null)
            {
                var ctx = new CliContext(a); var sys = ctx.System();
                if (source == null) source = CliMetadata.Columns(ctx.Connection(spec.Source.ConnectionRef), sys, spec.Source.Schema, spec.Source.Table);
                if (target == null) target = CliMetadata.Columns(ctx.Connection(spec.Target.ConnectionRef), sys, spec.Target.Schema, spec.Target.Table);
            }
            return CliSuggestions.Suggest(source.Columns, target.Columns, spec.Columns);
        }
        private static object Preview(CliContext ctx, CliArguments a)
        {
            // The same exactly-one check as connection.test: either a stored schedule id or a plan
            // file.
            CliPlan.Require(!(a.Get("id") == null == (a.Get("file") == null)), "SELECTOR_REQUIRED", "idまたはfileを一方だけ指定してください。");
            var schedules = new List<ScheduleSetting>();
            if (a.Get("id") != null) schedules.Add(CliFiles.ReadXml<ScheduleSetting>(ctx.PathFor("Schedule", a.Get("id"))));
            else
            {
                var plan = JsonSupport.Read<IntegrationPlan>(a.Get("file"));
                // Each mapping key resolves to its ExistingId, or else to M_ followed by the key,
                // so that BuildSchedule can turn mapping refs into IDs. A duplicate key makes
                // ToDictionary throw.
                var ids = plan.Mappings.ToDictionary(x => x.Key, x => x.ExistingId ?? "M_" + x.Key, StringComparer.Ordinal);
                // Without --schedule-ref, every schedule in the plan is previewed.
                foreach (var spec in plan.Schedules.Where(x => a.Get("schedule-ref") == null || x.Key == a.Get("schedule-ref"))) schedules.Add(CliPlan.BuildSchedule(spec, ids));
            }
            // This can fail in file mode when the plan has no schedules or schedule-ref matches
            // none.
            CliPlan.Require(schedules.Count > 0, "SCHEDULE_NOT_FOUND", "Schedulerが見つかりません。");
            // Every schedule is validated before any times are computed.
            foreach (var schedule in schedules) CliPlan.ValidateSchedule(schedule);
            // from defaults to the current local time in the same pattern and must match
            // yyyy-MM-dd'T'HH:mm:ss exactly. It is not converted between time zones.
            DateTime start; CliPlan.Require(DateTime.TryParseExact(a.Get("from", DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)), "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out start), "INVALID_DATE", "fromはWorkerローカル日時です。");
            // count defaults to 5 and max-days to 366. The third argument of each call is passed
            // as its upper figure.
            int count = a.Number("count", 5, 1000), maxDays = a.Number("max-days", 366, 3660);
            return schedules.Select(s =>
            {
                // Walks day by day from start's date until count times are found, maxDays days are
                // searched, or the next day would pass DateTime.MaxValue. Times earlier than start
                // are dropped. For example, with a daily 02:00 schedule, from at 03:00 and count
                // 5, day 0's run is dropped and days 1 to 5 supply the five times.
                var all = new List<DateTime>(); for (var i = 0; i < maxDays && all.Count < count && i <= (DateTime.MaxValue.Date - start.Date).TotalDays; i++) all.AddRange(s.GetExecuteTime(start.Date.AddDays(i)).Where(x => x >= start).Take(count - all.Count));
                // Despite its name, nextOffset is a flag that is true when fewer than count times
                // were found within the window. wouldExecute simply mirrors IsEnable.
                return new { id = s.ScheduleID, name = s.ScheduleName, enabled = s.IsEnable, wouldExecute = s.IsEnable, worker = TimeZoneInfo.Local.Id, localTimes = all.Select(x => x.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)).ToArray(), nextOffset = all.Count < count, rrule = false };
            }).ToArray();
        }
        private static object SetSecret(CliContext ctx, CliArguments a, CliResult r)
        {
            // Needs a person at a real console. The command fails if --format is given or if
            // either standard input or standard output is redirected.
            CliPlan.Require(a.Get("format") == null && !Console.IsInputRedirected && !Console.IsOutputRedirected, "INTERACTIVE_TERMINAL_REQUIRED", "このコマンドは人が対話可能な別ターミナルで実行してください。");
            // Either an existing connection id or a plan file, never both.
            CliPlan.Require(!(a.Get("id") == null == (a.Get("plan-file") == null)), "SELECTOR_REQUIRED", "idまたはplan-fileを一方だけ指定してください。");
            using (ctx.Work(false))
            {
                Console.Error.Write("Password: ");
                var chars = new StringBuilder();
                while (true)
                {
                    // ReadKey(true) does not echo the key, so the password never appears on
                    // screen. The prompt goes to standard error.
                    var key = Console.ReadKey(true);
                    // Escape cancels with exit code 3 before anything is stored.
                    if (key.Key == ConsoleKey.Escape) throw new CliException("CANCELLED", "入力を中止しました。", 3);
                    if (key.Key == ConsoleKey.Enter) break;
                    // Backspace on an empty buffer does nothing, and other control keys are
                    // ignored.
                    if (key.Key == ConsoleKey.Backspace) { if (chars.Length > 0) chars.Length--; }
                    else if (!char.IsControl(key.KeyChar)) chars.Append(key.KeyChar);
                    // Input is rejected as soon as it exceeds 4096 characters.
                    if (chars.Length > 4096) throw new CliException("INVALID_SECRET", "資格情報が長すぎます。", 3);
                }
                Console.Error.WriteLine();
                CliPlan.Require(chars.Length > 0, "CREDENTIAL_REQUIRED", "空の資格情報は保存しません。");
                // The buffer is cleared once its text has been copied out.
                var plain = chars.ToString(); chars.Clear();
                if (a.Get("id") != null)
                {
                    // For an existing connection, the password is set through SetPassword using
                    // the system id from ctx.System(). The rewritten connection XML is then
                    // committed.
                    var item = ctx.Connection(a.Get("id")); CliMetadata.Supported(item); CliPlan.SetPassword(item, plain, ctx.System().MappingExecutionSettings.GetSystemId()); item.LastUpdateTime = DateTime.Now;
                    CliStore.Commit(ctx, new Dictionary<string, byte[]> { { CliStore.Relative(ctx, ctx.PathFor("Connection", item.ConnectionID)), CliFiles.Xml(item) } }, null);
                    return new { connectionId = item.ConnectionID, credentialSaved = true };
                }
                var plan = JsonSupport.Read<IntegrationPlan>(a.Need("plan-file"));
                // SingleOrDefault throws if two connections in the plan share the given key.
                var spec = plan.Connections.SingleOrDefault(x => x.Key == a.Need("connection-ref"));
                // Only a connection that is new in the plan, meaning one with no ExistingId, can
                // receive a secret reference.
                CliPlan.Require(spec != null && spec.ExistingId == null, "CONNECTION_NOT_FOUND", "新規Connectionの参照名を指定してください。");
                var bytes = Encoding.UTF8.GetBytes(plain);
                // The "N" format gives 32 hex digits with no hyphens, which become the file name.
                var secretId = Guid.NewGuid().ToString("N");
                var secretPath = Path.Combine(ctx.Root, "Runtime", "ai-secrets", secretId + ".bin");
                // DPAPI with CurrentUser scope means only the same Windows user can decrypt the
                // file. The plaintext bytes are zeroed in finally even if writing fails.
                try { CliFiles.Write(secretPath, System.Security.Cryptography.ProtectedData.Protect(bytes, null, System.Security.Cryptography.DataProtectionScope.CurrentUser)); CliFiles.Restrict(secretPath); }
                finally { Array.Clear(bytes, 0, bytes.Length); }
                // Only the secret's id is stored in the plan, and the plan file is rewritten in
                // place. The password never enters the plan.
                spec.SecretRef = secretId;
                JsonSupport.Write(a.Get("plan-file"), plan);
                return new { connectionKey = spec.Key, secretRef = secretId, credentialSaved = true, planOnly = true };
            }
        }

        /// <summary>
        /// Built from Options, Required and SelectorOptions, so adding a command to those tables is
        /// enough to advertise it. Dots become spaces, so plan.apply is shown as plan apply.
        /// </summary>
        private static object Capabilities()
        {
            return new
            {
                schemaVersion = "1.0", commands = Options.Select(x => new { name = x.Key.Replace('.', ' '), options = x.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), required = Required.ContainsKey(x.Key) ? Required[x.Key].Split(' ') : new string[0], selector = SelectorOptions(x.Key), resultData = x.Key == "mapping.exe", allowsInteractiveInput = new[] { "connection.set-secret", "plan.apply", "plan.recover", "schedule.set-enabled" }.Contains(x.Key) }),
                globalOptions = new[] { "format", "request-id", "settings-file", "ai" }, aiOptions = new[] { "ai" }, cancellation = "manual", cancellationDescription = "AI agents must add --ai explicitly; JSON output alone does not identify an AI caller.", databaseSupport = new[] { "Oracle (12c+)", "PostgreSQL (12+)" }, plugins = false, licensing = new { editions = new[] { "Developer", "Enterprise" }, licenseRequired = true, checkPoint = "license_terms", blocksExecution = false, inspectCommand = "system inspect" },
                excludedFeatures = new[] { "MCP", "CustomSQL", "other providers", "cluster mutation", "worker reload/start/stop", "generic dry-run", "CLI timeout cancellation", "input Mapping / external processors", "automatic data restoration" },
                executionAlias = "mapping exe (--id ID | --name NAME) [--ai]", legacyExecutionAlias = "single-argument legacy execution",
                concurrency = "One CLI write/execute at a time; --ai additionally requires Studio closed and Worker stopped", secretPolicy = "no decrypted credentials in output"
            };
        }
        /// <summary>
        /// The same one-column list is used as both the source and target metadata snapshot. The
        /// plan links its parts by key: connection refs, the mapping ref employee and the schedule
        /// daily.
        /// </summary>
        internal static IntegrationPlan Template()
        {
            var one = new List<ColumnInfo> { new ColumnInfo { Name = "EMP_CODE", Type = "varchar", Nullable = false, PrimaryKeyOrder = 1, Length = 40 } };
            return new IntegrationPlan
            {
                PlanKey = "employee-sync",
                Connections = new List<ConnectionSpec> { new ConnectionSpec { Key="source-db", DbType="PostgreSQL", Name="SOURCE_PG", Host="localhost", Database="source", UserId="gardetra", Schema="public" }, new ConnectionSpec { Key="target-db", DbType="Oracle", Name="TARGET_ORACLE", Host="localhost", ServiceName="service", UserId="GARDETRA", Schema="GARDETRA" } },
                Mappings = new List<MappingSpec> { new MappingSpec { Key="employee", Name="EMP_TO_EMPLOYEE", Source=new EndpointSpec { ConnectionRef="source-db", Schema="public", Table="emp", Retrieval=new RetrievalSpec(), Metadata=new MetadataSnapshot { Columns=one } }, Target=new EndpointSpec { ConnectionRef="target-db", Schema="GARDETRA", Table="EMPLOYEE", UpdateMode="merge", MergeKey=new MergeKeySpec { Strategy="primaryKey" }, Metadata=new MetadataSnapshot { Columns=one } }, Columns=new List<ColumnPair> { new ColumnPair { Source="EMP_CODE", Target="EMP_CODE", Confirmed=true } } } },
                Schedules = new List<ScheduleSpec> { new ScheduleSpec { Key="daily", Name="EMP_DAILY", MappingRefs=new List<string>{"employee"}, Frequency=new FrequencySpec { Type="daily", Daily=new CalendarSpec { Time="02:00:00", ActivePeriod=new PeriodSpec { From="2026-11-06T00:00:00", To="2027-11-05T23:59:59" } } } } }
            };
        }
        /// <summary>
        /// Both connection schema names describe the same ConnectionSpec type. Any other name fails
        /// with SCHEMA_NOT_FOUND and exit code 2.
        /// </summary>
        private static object Schema(string name)
        {
            Type t = name == "integration-plan" ? typeof(IntegrationPlan) : name == "mapping-draft" ? typeof(MappingSpec) : name == "connection.oracle" || name == "connection.postgresql" ? typeof(ConnectionSpec) : null;
            if (t == null) throw new CliException("SCHEMA_NOT_FOUND", "スキーマ名はintegration-plan、mapping-draft、connection.oracle、connection.postgresqlです。", 2);
            return new { schema = name, version = "1.0", definition = DescribeType(t), rules = new[] { "追加項目は拒否されます。条件付き必須はvalidateのissuesを参照してください。", "suggest-columnsの単独入力ではconnectionRefを既存Connection IDとして指定します。", "metadataは実DB照合の代わりにはならず、draft生成専用です。" } };
        }
        /// <summary>
        /// Describes a type recursively, unwrapping Nullable&lt;T&gt; first. bool is tested before
        /// the IsPrimitive check because bool is itself primitive.
        /// </summary>
        private static object DescribeType(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string) || t == typeof(DateTimeOffset)) return new { type = "string" };
            if (t == typeof(bool)) return new { type = "boolean" }; if (t == typeof(int) || t == typeof(long)) return new { type = "integer" }; if (t.IsPrimitive || t == typeof(decimal)) return new { type = "number" };
            // Only List<T> becomes an array. Other generic or collection types fall through to the
            // object case.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return new { type = "array", item = DescribeType(t.GetGenericArguments()[0]) };
            // Property names are camel-cased by lowercasing only the first character. A property
            // is required only when its JsonProperty attribute says Required.Always.
            return new { type = "object", additionalProperties = false, required = t.GetProperties().Where(p => { var a = p.GetCustomAttribute<JsonPropertyAttribute>(); return a != null && a.Required == Newtonsoft.Json.Required.Always; }).Select(p => char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1)).ToArray(), properties = t.GetProperties().ToDictionary(p => char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), p => DescribeType(p.PropertyType)) };
        }

    }
}
