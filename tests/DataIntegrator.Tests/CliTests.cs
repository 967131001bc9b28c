/*
 * Runs the GardetraCli executable as a separate process with --format json and checks its exit
 * code and the JSON result it prints. The constructor gives each test a temporary folder holding a
 * basic settings file, and WithSettings points the CLI at that file. Database tests call Db first;
 * it creates a TestConfig with a PostgreSQL connection and a merge mapping between two new tables.
 * OnDb, Copied and Plan depend on the config and table that Db sets, so they fail if Db has not
 * run. Dispose drops those tables when they exist and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DataIntegrator.Tests {
    /// <summary>
    /// Each test runs GardetraCli with --format json and reads the one result document it writes to
    /// stdout. Settings live in a fresh folder per test.
    /// </summary>
    public class CliTests : IDisposable {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so the random name gives every
        /// test its own folder, for example gardetra-cli-&lt;32 hex digits&gt; under the temp path.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gardetra-cli-" + Guid.NewGuid().ToString("N"));
        private readonly string settingsFile;

        public CliTests() {
            Directory.CreateDirectory(folder);
            settingsFile = Path.Combine(folder, "GardetraWorkerBasic.config");
            // ConfigFilePath and LogFileRootPath both point inside the folder, so the config files
            // and logs the CLI writes through this file stay in the test folder and are removed
            // with it.
            var basic = new GardetraWorkerBasicSetting { ConfigFilePath = Path.Combine(folder, "config"), LogFileRootPath = Path.Combine(folder, "log") };
            using (var stream = File.Create(settingsFile)) new XmlSerializer(typeof(GardetraWorkerBasicSetting)).Serialize(stream, basic);
        }

        public void Dispose() {
            // table is null unless Db ran, so only database tests drop anything; one statement
            // drops both the _src and _dst tables. The folder is deleted last, after config is
            // disposed.
            if (table != null) TestConfig.PostgresSql($"DROP TABLE {table}_src, {table}_dst");
            config?.Dispose();
            Directory.Delete(folder, true);
        }

        private static (int exitCode, string output) Run(params string[] args) {
            // GardetraCli.exe runs as its own process (under mono where the tests run on Mono), as
            // a user starts it.
            string exe = typeof(DataIntegratorCli.IntegrationPlan).Assembly.Location;
            // Each argument is wrapped in double quotes and the results are joined with spaces.
            // For example, plan and template become "plan" "template". Under Mono, the quoted exe
            // path goes first and mono is the program started.
            string line = string.Join(" ", args.Select(x => "\"" + x + "\""));
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + line : line) { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = new UTF8Encoding(false) };
            using (var process = Process.Start(start)) {
                // All of stdout is read before WaitForExit. Waiting first could block if the CLI
                // filled the output pipe. Stderr is not redirected.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        /// <summary>Its stdout is the result document.</summary>
        private static (int exitCode, JObject result) Cli(params string[] args) {
            // --format json is placed after the caller's arguments, and the whole output must
            // parse as one JSON object.
            var (exitCode, output) = Run(args.Concat(new[] { "--format", "json" }).ToArray());
            // DateParseHandling.None keeps date strings as the exact text the CLI printed.
            // SchedulePreviewListsTheDailyRunTimes depends on this, because it compares strings
            // like 2026-12-02T02:00:00 instead of reparsed DateTime values.
            return (exitCode, JsonConvert.DeserializeObject<JObject>(output, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
        }

        /// <summary>
        /// Gives the CLI this test's settings file. Commands that ignore settings, such as system
        /// version or schema get, run through Cli directly.
        /// </summary>
        private (int exitCode, JObject result) WithSettings(params string[] args) { return Cli(args.Concat(new[] { "--settings-file", settingsFile }).ToArray()); }

        private string Template() {
            string plan = Path.Combine(folder, "plan.json");
            // The exit code is checked here, so a failing template stops the calling test before
            // it uses the file. The template is written to plan.json in the test folder.
            Assert.Equal(0, Cli("plan", "template", "--type", "table-merge", "--output", plan).exitCode);
            return plan;
        }

        [Fact]
        public void SystemVersionAnswersTheCliVersion() {
            var (exitCode, result) = Cli("system", "version");
            Assert.Equal(0, exitCode);
            Assert.Equal("ok", (string)result["status"]);
            // The version at the top level of the result must equal the one in data.
            Assert.Equal((string)result["cliVersion"], (string)result["data"]["cliVersion"]);
        }

        [Fact]
        public void WorkerStatusAnswersWithNoWorkerInstalled() {
            var (exitCode, result) = WithSettings("worker", "status");
            Assert.Equal(0, exitCode);
            // The fresh settings folder holds no worker definitions, so the list is empty and the
            // command still exits 0.
            Assert.Empty((JArray)result["data"]["definitions"]);
        }

        [Fact]
        public void UnknownCommandIsRefused() {
            var (exitCode, result) = Cli("mapping", "delete");
            // An unknown verb exits with 3, the same code as a missing required argument in
            // ShowWithoutIdNeedsInput, and the two are told apart only by the issue code.
            Assert.Equal(3, exitCode);
            Assert.Equal("UNKNOWN_COMMAND", (string)result["issues"][0]["code"]);
        }

        [Fact]
        public void ShowWithoutIdNeedsInput() {
            var (exitCode, result) = WithSettings("connection", "show");
            Assert.Equal(3, exitCode);
            Assert.Equal("ARGUMENT_REQUIRED", (string)result["issues"][0]["code"]);
        }

        [Fact]
        public void MappingThatDoesNotExistIsNotFound() {
            var (exitCode, result) = WithSettings("mapping", "exe", "--id", "NO_SUCH_MAPPING");
            // A lookup that finds nothing exits with 2.
            Assert.Equal(2, exitCode);
            Assert.Equal("MAPPING_NOT_FOUND", (string)result["issues"][0]["code"]);
        }

        [Fact]
        public void SchemaGetDescribesTheIntegrationPlan() {
            var (exitCode, result) = Cli("schema", "get", "--name", "integration-plan");
            Assert.Equal(0, exitCode);
            // The names are sorted before comparing, so the order of required properties in the
            // schema does not matter.
            Assert.Equal(new[] { "planKey", "schemaVersion" }, result["data"]["definition"]["required"].Select(x => (string)x).OrderBy(x => x));
        }

        [Fact]
        public void ConnectionSpecIsValidatedOffline() {
            string spec = Path.Combine(folder, "connection.json");
            File.WriteAllText(spec, "{\"name\":\"PG\",\"dbType\":\"PostgreSQL\",\"host\":\"127.0.0.1\",\"database\":\"gardetra\",\"userId\":\"gardetra\"}");
            Assert.Equal(0, Cli("connection", "validate", "--file", spec).exitCode);
            // The same file is rewritten and differs only in name and dbType. PostgreSQL passes
            // with exit 0, while SQLServer gives exit 9.
            File.WriteAllText(spec, "{\"name\":\"SS\",\"dbType\":\"SQLServer\",\"host\":\"127.0.0.1\",\"database\":\"gardetra\",\"userId\":\"gardetra\"}");
            Assert.Equal(9, Cli("connection", "validate", "--file", spec).exitCode);
        }

        [Fact]
        public void SuggestColumnsPairsInlineMetadata() {
            string spec = Path.Combine(folder, "mapping.json");
            // Emp_No and EMPNO differ in case and underscore only, and the CLI pairs them by the
            // normalized match method, with no settings file involved.
            File.WriteAllText(spec, "{\"source\":{\"metadata\":{\"columns\":[{\"name\":\"Emp_No\",\"type\":\"integer\"}]}},\"target\":{\"metadata\":{\"columns\":[{\"name\":\"EMPNO\",\"type\":\"NUMBER\"}]}}}");
            var (exitCode, result) = Cli("mapping", "suggest-columns", "--file", spec);
            Assert.Equal(0, exitCode);
            Assert.Equal("EMPNO", (string)result["data"]["proposals"][0]["targetColumn"]);
            Assert.Equal("normalized", (string)result["data"]["proposals"][0]["matchMethod"]);
        }

        [Fact]
        public void TemplatePlanValidatesStatically() {
            var (exitCode, result) = WithSettings("plan", "validate", "--file", Template());
            Assert.Equal(0, exitCode);
            Assert.True((bool)result["data"]["valid"]);
            // The table-merge template produces two connections, one mapping and one schedule, in
            // that order.
            Assert.Equal(new[] { "Connection", "Connection", "Mapping", "Schedule" }, result["data"]["plan"].Select(x => (string)x["kind"]));
        }

        [Fact]
        public void SchedulePreviewListsTheDailyRunTimes() {
            var (exitCode, result) = WithSettings("schedule", "preview", "--file", Template(), "--from", "2026-12-01T03:00:00", "--count", "2");
            Assert.Equal(0, exitCode);
            // Starting at 03:00 on 2026-12-01, 02:00 that day has already passed, so the first two
            // daily runs fall at 02:00 on 12-02 and 12-03.
            Assert.Equal(new[] { "2026-12-02T02:00:00", "2026-12-03T02:00:00" }, result["data"][0]["localTimes"].Select(x => (string)x));
        }

        [Fact]
        public void ScheduleSetEnabledRewritesTheGeneratedSchedule() {
            string output = Path.Combine(folder, "out");
            Assert.Equal(0, WithSettings("plan", "generate", "--file", Template(), "--output-dir", output).exitCode);
            // Single fails unless plan generate wrote exactly one file into the Schedule output
            // folder.
            string generated = Directory.GetFiles(Path.Combine(output, "Schedule")).Single();
            Directory.CreateDirectory(Path.Combine(folder, "config", "Schedule"));
            // The copy goes into config/Schedule under the test folder, the folder the settings
            // file names, so schedule list finds the generated schedule.
            File.Copy(generated, Path.Combine(folder, "config", "Schedule", Path.GetFileName(generated)));
            var listed = WithSettings("schedule", "list").result["data"]["items"].Single();
            // The generated schedule starts disabled.
            Assert.False((bool)listed["enabled"]);

            // --expected-hash carries the configHash from the listing. The change succeeds only
            // while that hash is current and returns the new hash, which show must then report.
            var (exitCode, result) = WithSettings("schedule", "set-enabled", "--id", (string)listed["id"], "--enabled", "true", "--expected-hash", (string)listed["configHash"]);
            Assert.Equal(0, exitCode);
            var shown = WithSettings("schedule", "show", "--id", (string)listed["id"]).result["data"];
            Assert.True((bool)shown["enabled"]);
            Assert.Equal((string)result["data"]["configHash"], (string)shown["configHash"]);
            // The hash listed before the change is stale now, so a second change is refused.
            Assert.Equal("CONFIG_CONFLICT", (string)WithSettings("schedule", "set-enabled", "--id", (string)listed["id"], "--enabled", "false", "--expected-hash", (string)listed["configHash"]).result["issues"][0]["code"]);
        }

        /// <summary>While another CLI holds the work lock, a write answers CLI_BUSY (5) and changes nothing.</summary>
        [Fact]
        public void WriteWhileAnotherCliWorksIsBusy() {
            // The CLI's work lock lives in config/Runtime/ai-control inside the test's settings
            // folder.
            string lockFile = Path.Combine(folder, "config", "Runtime", "ai-control", "cli-work.lck");
            Directory.CreateDirectory(Path.GetDirectoryName(lockFile));
            // FileShare.None plus a lock on the first byte holds the file for the whole using
            // block. The block ends, releasing the lock, before Dispose deletes the folder.
            using (var held = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None)) {
                held.Lock(0, 1);
                // The id S1 and hash x match nothing, so CLI_BUSY shows the lock check answers
                // before any lookup.
                var (exitCode, result) = WithSettings("schedule", "set-enabled", "--id", "S1", "--enabled", "true", "--expected-hash", "x");
                Assert.Equal(5, exitCode);
                Assert.Equal("CLI_BUSY", (string)result["issues"][0]["code"]);
            }
        }

        // Jobs on the real settings and database: a config folder made by TestConfig (management key through
        // ManagementKeySettings) with a PostgreSQL connection and a mapping saved by the settings classes.
        private TestConfig config;
        /// <summary>
        /// Random table prefix set by Db, for example cli_3f9a0b12, and null until then.
        /// </summary>
        private string table;

        private string Db() {
            // Saves a connection with id PG, which the mapping below and the OnDb commands refer
            // to.
            config = new TestConfig();
            config.Save(config.Postgres("PG"), CommonEnums.SettingFileType.Connection, "PG");
            table = "cli_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The target is created LIKE the source INCLUDING ALL, so it copies the primary key on
            // code. Only the source gets the two rows, E1 Sato and E2 Suzuki.
            TestConfig.PostgresSql($"CREATE TABLE {table}_src (code varchar(10) PRIMARY KEY, name varchar(20) NOT NULL); CREATE TABLE {table}_dst (LIKE {table}_src INCLUDING ALL); INSERT INTO {table}_src VALUES ('E1','Sato'),('E2','Suzuki')");
            // This is a merge on the target's primary key: code is target key column 1, and both
            // columns have MappingTarget 1. MappingName is the table prefix, so a test can run it
            // with --name.
            var mapping = new TableMappingSetting {
                MappingID = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Mapping), MappingName = table, ConnectionIDFrom = "PG", ConnectionIDTo = "PG",
                SchemaNameFrom = "public", TableNameFrom = table + "_src", SchemaNameTo = "public", TableNameTo = table + "_dst",
                SelectMode = CommonEnums.SelectTableMode.Table, UpdateMode = CommonEnums.DataUpdateMode.Merge, MergeKeyStrategy = CommonEnums.MergeKeyStrategy.ByPrimaryKey,
                ColumnMappings = new List<ColumnMappingSetting> { new ColumnMappingSetting { ColumnNameFrom = "code", ColumnNameTo = "code", ColumnPKTo = 1, MappingTarget = 1 }, new ColumnMappingSetting { ColumnNameFrom = "name", ColumnNameTo = "name", MappingTarget = 1 } }
            };
            config.Save(mapping, CommonEnums.SettingFileType.Mapping, mapping.MappingID);
            return mapping.MappingID;
        }

        /// <summary>
        /// This uses the settings file from Db's TestConfig and throws if Db has not run.
        /// </summary>
        private (int exitCode, JObject result) OnDb(params string[] args) { return Cli(args.Concat(new[] { "--settings-file", config.BasicSettingPath }).ToArray()); }

        /// <summary>
        /// After a successful copy of both source rows, the result is 2.
        /// </summary>
        private long Copied() { return Convert.ToInt64(TestConfig.PostgresScalar($"SELECT count(*) FROM {table}_dst WHERE name IN ('Sato','Suzuki')")); }

        /// <summary>A plan that maps the two tables through the existing connection.</summary>
        private string Plan() {
            string plan = Path.Combine(folder, "db-plan.json");
            // planKey is the table prefix, and the plan reuses the saved PG connection through
            // existingId. It has no schedules and one merge mapping with key m and name M. Each
            // call rewrites the same db-plan.json.
            File.WriteAllText(plan, "{\"schemaVersion\":\"1.0\",\"planKey\":\"" + table + "\",\"connections\":[{\"key\":\"pg\",\"existingId\":\"PG\"}],\"schedules\":[],\"mappings\":[{\"key\":\"m\",\"name\":\"M\","
                + "\"source\":{\"connectionRef\":\"pg\",\"schema\":\"public\",\"table\":\"" + table + "_src\"},\"target\":{\"connectionRef\":\"pg\",\"schema\":\"public\",\"table\":\"" + table + "_dst\",\"updateMode\":\"merge\",\"mergeKey\":{\"strategy\":\"primaryKey\"}},"
                + "\"columns\":[{\"source\":\"code\",\"target\":\"code\"},{\"source\":\"name\",\"target\":\"name\"}]}]}");
            return plan;
        }

        [Fact]
        public void MappingExeCopiesTheRowsAndTheRunIsInHistory() {
            string id = Db();
            // The request id run-1 becomes the execution id that execution show looks up below.
            var (exitCode, result) = OnDb("mapping", "exe", "--name", table, "--request-id", "run-1");
            Assert.Equal(0, exitCode);
            Assert.Equal("succeeded", (string)result["data"]["execution"]["state"]);
            Assert.Equal(2, Copied());
            Assert.Equal(id, (string)OnDb("execution", "list", "--mapping-id", id).result["data"]["executions"].Single()["mappingId"]);
            var shown = OnDb("execution", "show", "--id", "run-1").result["data"];
            Assert.Equal("Succeeded", (string)shown["logs"].Single()["status"]);
            // No run used the id run-2, so it is not found.
            Assert.Equal("EXECUTION_NOT_FOUND", (string)OnDb("execution", "show", "--id", "run-2").result["issues"][0]["code"]);
            // A local settings file without the management key stops the run before it is recorded.
            string keyless = Path.Combine(folder, "keyless.config");
            // This settings file has only ConfigFilePath, pointing at the same config folder, and
            // no management key.
            using (var stream = File.Create(keyless)) new XmlSerializer(typeof(GardetraWorkerBasicSetting)).Serialize(stream, new GardetraWorkerBasicSetting { ConfigFilePath = config.ConfigFolder });
            Assert.Equal("MANAGEMENT_KEY_UNAVAILABLE", (string)Cli("mapping", "exe", "--id", id, "--settings-file", keyless).result["issues"][0]["code"]);
            // The refused run left no record, so the history still holds only run-1.
            Assert.Single(OnDb("execution", "list").result["data"]["executions"]);
        }

        [Fact]
        public void LegacyModeRunsTheMappingItNames() {
            string id = Db();
            // The one-argument mode reads the local settings file from its default place only.
            string local = DataIntegratorUtils.GetWorkerBasicSettingFileName();
            byte[] saved = File.Exists(local) ? File.ReadAllBytes(local) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.Copy(config.BasicSettingPath, local, true);
            try {
                // Called with a mapping id as its only argument and without --format json, so only
                // exit codes are checked. The second call, with an unknown id, exits 2.
                Assert.Equal(0, Run(id).exitCode);
                Assert.Equal(2, Copied());
                Assert.Equal(2, Run("NO_SUCH_MAPPING").exitCode);
            } finally { if (saved == null) File.Delete(local); else File.WriteAllBytes(local, saved); }
        }

        [Fact]
        public void HealthReadsTheManagementKeyAndTheWorkerHeartbeat() {
            Db();
            var data = OnDb("system", "inspect").result["data"];
            Assert.True((bool)data["gardetraSettingsValid"]);
            Assert.Empty((JArray)data["invalidConfigurations"]);
            // Writing a WorkerAgentStatus file for W1 into the config folder is enough for worker
            // status to list W1 as a heartbeat.
            new WorkerAgentStatus { WorkerAgentID = "W1" }.WriteToXml(DataIntegratorUtils.GetSettingFileName(config.ConfigFolder, CommonEnums.SettingFileType.WorkerAgentStatus, "W1"), typeof(WorkerAgentStatus), "W1");
            Assert.Equal("W1", (string)OnDb("worker", "status").result["data"]["heartbeats"].Single()["id"]);
            // system help runs without a settings file.
            Assert.Contains("mapping exe", Cli("system", "help").result["data"]["commands"].Select(x => (string)x["name"]));
        }

        [Fact]
        public void BrowseListsAndShowsTheSavedSettings() {
            string id = Db();
            Assert.Equal("PG", (string)OnDb("connection", "list").result["data"]["items"].Single()["id"]);
            // Only one connection was saved, so Single holds. show returns the saved dbType as
            // text.
            Assert.Equal("PostgreSQL", (string)OnDb("connection", "show", "--id", "PG").result["data"]["dbType"]);
            Assert.Equal(id, (string)OnDb("mapping", "list").result["data"]["items"].Single()["id"]);
            Assert.Equal(table + "_dst", (string)OnDb("mapping", "show", "--id", id).result["data"]["target"]["table"]);
            Assert.Equal("CONNECTION_NOT_FOUND", (string)OnDb("connection", "show", "--id", "NO_SUCH").result["issues"][0]["code"]);
        }

        [Fact]
        public void ConnectionTestOpensPostgreSqlAndOracleFails() {
            Db();
            var oracle = new ConnectionTaskSetting { ConnectionID = "ORA", ConnectionName = "ORA", DbType = CommonEnums.DatabaseType.Oracle, DbAccessWay = CommonEnums.AccessWay.Local, ORACLE_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic, ORACLE_HOST = "127.0.0.1", ORACLE_PORT = 1521, ORACLE_SERVICENAME = "XE", ORACLE_UserId = "SCOTT" };
            oracle.SetORACLEUserPassword("tiger", config.SystemId);
            config.Save(oracle, CommonEnums.SettingFileType.Connection, "ORA");
            Assert.True((bool)OnDb("connection", "test", "--id", "PG").result["data"]["connected"]);
            var (exitCode, result) = OnDb("connection", "test", "--id", "ORA");
            // A failed connection exits with 4.
            Assert.Equal(4, exitCode);
            Assert.Equal("CONNECTION_FAILED", (string)result["issues"][0]["code"]);
            // A password is typed at a terminal only.
            Assert.Equal("INTERACTIVE_TERMINAL_REQUIRED", (string)OnDb("connection", "set-secret", "--id", "PG").result["issues"][0]["code"]);
        }

        [Fact]
        public void MetadataAndSuggestionsReadTheLiveTables() {
            Db();
            // The limit of 10000 keeps the new table in the listing even when the public schema
            // holds many other tables.
            Assert.Contains(table + "_src", OnDb("metadata", "tables", "--connection-id", "PG", "--schema", "public", "--limit", "10000").result["data"]["items"].Select(x => (string)x["table_name"]));
            var columns = OnDb("metadata", "columns", "--connection-id", "PG", "--schema", "public", "--table", table + "_dst").result["data"]["columns"];
            // The target's columns come back in order code, name, with key orders 1 and 0. This
            // shows that LIKE INCLUDING ALL copied the primary key.
            Assert.Equal(new[] { 1, 0 }, columns.Select(x => (int)x["primaryKeyOrder"]));
            Assert.Equal("TABLE_NOT_FOUND", (string)OnDb("metadata", "columns", "--connection-id", "PG", "--schema", "public", "--table", "no_such").result["issues"][0]["code"]);
            string spec = Path.Combine(folder, "suggest.json");
            File.WriteAllText(spec, "{\"source\":{\"connectionRef\":\"PG\",\"schema\":\"public\",\"table\":\"" + table + "_src\"},\"target\":{\"connectionRef\":\"PG\",\"schema\":\"public\",\"table\":\"" + table + "_dst\"}}");
            // Both tables have identical column names, so each proposal is an exact match.
            Assert.Equal(new[] { "exact", "exact" }, OnDb("mapping", "suggest-columns", "--file", spec).result["data"]["proposals"].Select(x => (string)x["matchMethod"]));
        }

        [Fact]
        public void ConnectedPlanIsValidatedAndDiffedAgainstTheDatabase() {
            Db();
            var validated = OnDb("plan", "validate", "--file", Plan(), "--level", "connected").result["data"];
            Assert.True((bool)validated["connected"]);
            // At connected level, the metadata for mapping m's target is read from the database,
            // and its key combines the mapping key and the side.
            Assert.Equal("live", (string)validated["metadata"]["m/target"]["origin"]);
            // The plan's mapping has not been saved yet, so the diff holds one item with the
            // action create.
            Assert.Equal("create", (string)OnDb("plan", "diff", "--file", Plan(), "--level", "connected").result["data"]["items"].Single()["action"]);
            // examples list returns exactly one name, and getting that example yields the plan
            // with key employee-sync.
            Assert.Equal("employee-sync", (string)Cli("examples", "get", "--name", (string)Cli("examples", "list").result["data"]["examples"].Single()).result["data"]["planKey"]);
        }

        [Fact]
        public void DeployablePlanIsAppliedReportedAndInspected() {
            Db();
            // Deployable mode writes the generated files and a manifest to out, and plan apply
            // takes that manifest.
            var generated = OnDb("plan", "generate", "--file", Plan(), "--mode", "deployable", "--output-dir", Path.Combine(folder, "out")).result["data"];
            Assert.True((bool)generated["deployable"]);
            string manifest = (string)generated["manifest"];
            var applied = OnDb("plan", "apply", "--manifest", manifest).result["data"];
            Assert.Equal("saved", (string)applied["status"]);
            Assert.Contains("M", OnDb("mapping", "list").result["data"]["items"].Select(x => (string)x["name"]));
            // Applying the same manifest again finds nothing to change.
            Assert.Equal("no_change", (string)OnDb("plan", "apply", "--manifest", manifest).result["data"]["status"]);
            Assert.Equal("committed", (string)OnDb("plan", "recover", "--apply-id", (string)applied["applyId"], "--action", "inspect").result["data"]["state"]);
            // Once an apply has committed, recover refuses to roll it back.
            Assert.Equal("ALREADY_COMMITTED", (string)OnDb("plan", "recover", "--apply-id", (string)applied["applyId"], "--action", "rollback").result["issues"][0]["code"]);
            var report = OnDb("report", "generate", "--manifest", manifest, "--output-dir", Path.Combine(folder, "report")).result["data"];
            // The report is read from the file whose path the result gives, and it must contain a
            // table row for mapping M.
            Assert.Contains("| Mapping | M |", File.ReadAllText((string)report["report"]));
        }
    }
}
