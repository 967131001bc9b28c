using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DataIntegratorCommon.Setting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DataIntegrator.Tests {
    /// <summary>
    /// Each test runs GardetraCli with --format json and reads the one result document it writes to
    /// stdout. Settings live in a fresh folder per test.
    /// </summary>
    public class CliTests : IDisposable {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gardetra-cli-" + Guid.NewGuid().ToString("N"));
        private readonly string settingsFile;

        public CliTests() {
            Directory.CreateDirectory(folder);
            settingsFile = Path.Combine(folder, "GardetraWorkerBasic.config");
            var basic = new GardetraWorkerBasicSetting { ConfigFilePath = Path.Combine(folder, "config"), LogFileRootPath = Path.Combine(folder, "log") };
            using (var stream = File.Create(settingsFile)) new XmlSerializer(typeof(GardetraWorkerBasicSetting)).Serialize(stream, basic);
        }

        public void Dispose() { Directory.Delete(folder, true); }

        private static (int exitCode, JObject result) Cli(params string[] args) {
            // GardetraCli.exe runs as its own process (under mono where the tests run on Mono), as
            // a user starts it, and its stdout is the result document.
            string exe = typeof(DataIntegratorCli.IntegrationPlan).Assembly.Location;
            string line = string.Join(" ", args.Concat(new[] { "--format", "json" }).Select(x => "\"" + x + "\""));
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + line : line) { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = new UTF8Encoding(false) };
            using (var process = Process.Start(start)) {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, JsonConvert.DeserializeObject<JObject>(output, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
            }
        }

        private (int exitCode, JObject result) WithSettings(params string[] args) { return Cli(args.Concat(new[] { "--settings-file", settingsFile }).ToArray()); }

        private string Template() {
            string plan = Path.Combine(folder, "plan.json");
            Assert.Equal(0, Cli("plan", "template", "--type", "table-merge", "--output", plan).exitCode);
            return plan;
        }

        [Fact]
        public void SystemVersionAnswersTheCliVersion() {
            var (exitCode, result) = Cli("system", "version");
            Assert.Equal(0, exitCode);
            Assert.Equal("ok", (string)result["status"]);
            Assert.Equal((string)result["cliVersion"], (string)result["data"]["cliVersion"]);
        }

        [Fact]
        public void WorkerStatusAnswersWithNoWorkerInstalled() {
            var (exitCode, result) = WithSettings("worker", "status");
            Assert.Equal(0, exitCode);
            Assert.Empty((JArray)result["data"]["definitions"]);
        }

        [Fact]
        public void UnknownCommandIsRefused() {
            var (exitCode, result) = Cli("mapping", "delete");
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
            Assert.Equal(2, exitCode);
            Assert.Equal("MAPPING_NOT_FOUND", (string)result["issues"][0]["code"]);
        }

        [Fact]
        public void SchemaGetDescribesTheIntegrationPlan() {
            var (exitCode, result) = Cli("schema", "get", "--name", "integration-plan");
            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "planKey", "schemaVersion" }, result["data"]["definition"]["required"].Select(x => (string)x).OrderBy(x => x));
        }

        [Fact]
        public void ConnectionSpecIsValidatedOffline() {
            string spec = Path.Combine(folder, "connection.json");
            File.WriteAllText(spec, "{\"name\":\"PG\",\"dbType\":\"PostgreSQL\",\"host\":\"127.0.0.1\",\"database\":\"gardetra\",\"userId\":\"gardetra\"}");
            Assert.Equal(0, Cli("connection", "validate", "--file", spec).exitCode);
            File.WriteAllText(spec, "{\"name\":\"SS\",\"dbType\":\"SQLServer\",\"host\":\"127.0.0.1\",\"database\":\"gardetra\",\"userId\":\"gardetra\"}");
            Assert.Equal(9, Cli("connection", "validate", "--file", spec).exitCode);
        }

        [Fact]
        public void SuggestColumnsPairsInlineMetadata() {
            string spec = Path.Combine(folder, "mapping.json");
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
            Assert.Equal(new[] { "Connection", "Connection", "Mapping", "Schedule" }, result["data"]["plan"].Select(x => (string)x["kind"]));
        }

        [Fact]
        public void SchedulePreviewListsTheDailyRunTimes() {
            var (exitCode, result) = WithSettings("schedule", "preview", "--file", Template(), "--from", "2026-12-01T03:00:00", "--count", "2");
            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "2026-12-02T02:00:00", "2026-12-03T02:00:00" }, result["data"][0]["localTimes"].Select(x => (string)x));
        }

        [Fact]
        public void ScheduleSetEnabledRewritesTheGeneratedSchedule() {
            string output = Path.Combine(folder, "out");
            Assert.Equal(0, WithSettings("plan", "generate", "--file", Template(), "--output-dir", output).exitCode);
            string generated = Directory.GetFiles(Path.Combine(output, "Schedule")).Single();
            Directory.CreateDirectory(Path.Combine(folder, "config", "Schedule"));
            File.Copy(generated, Path.Combine(folder, "config", "Schedule", Path.GetFileName(generated)));
            var listed = WithSettings("schedule", "list").result["data"]["items"].Single();
            Assert.False((bool)listed["enabled"]);

            var (exitCode, result) = WithSettings("schedule", "set-enabled", "--id", (string)listed["id"], "--enabled", "true", "--expected-hash", (string)listed["configHash"]);
            Assert.Equal(0, exitCode);
            var shown = WithSettings("schedule", "show", "--id", (string)listed["id"]).result["data"];
            Assert.True((bool)shown["enabled"]);
            Assert.Equal((string)result["data"]["configHash"], (string)shown["configHash"]);
            // The hash listed before the change is stale now, so a second change is refused.
            Assert.Equal("CONFIG_CONFLICT", (string)WithSettings("schedule", "set-enabled", "--id", (string)listed["id"], "--enabled", "false", "--expected-hash", (string)listed["configHash"]).result["issues"][0]["code"]);
        }
    }
}
