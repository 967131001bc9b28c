using System;
using System.Collections.Generic;
using System.IO;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;

namespace DataIntegrator.Tests {
    /// <summary>
    /// A config folder in a temporary directory with its management key made by ManagementKeySettings,
    /// and the servers that .ci/servers starts on 127.0.0.1.
    /// </summary>
    internal sealed class TestConfig : IDisposable {
        public const string PostgresPassword = "postgres";
        public const string MariaDbPassword = "mariadb";
        public const string Database = "gardetra_test";
        public const string PostgresConnectionString = "Host=127.0.0.1;Port=5432;Username=postgres;Password=" + PostgresPassword + ";Database=" + Database;

        public string Root { get; }
        public string BasicSettingPath { get; }
        public GardetraWorkerBasicSetting Basic { get; }
        public GardetraSystemSettings System { get; }
        public string SystemId => System.MappingExecutionSettings.RequireSystemId();
        public string ConfigFolder => Basic.ConfigFilePath;

        public TestConfig() {
            Root = Path.Combine(Path.GetTempPath(), "gardetra-test-" + Guid.NewGuid().ToString("N"));
            Basic = new GardetraWorkerBasicSetting {
                ConfigFilePath = Path.Combine(Root, "config"),
                LogFileRootPath = Path.Combine(Root, "log")
            };
            Directory.CreateDirectory(Basic.ConfigFilePath);
            BasicSettingPath = Path.Combine(Root, "GardetraWorkerBasic.config");
            System = ManagementKeySettings.InitializeNew(Basic, BasicSettingPath);
            Basic = DataIntegratorUtils.LoadWorkerBasicSetting(BasicSettingPath);
        }

        public ConnectionTaskSetting Postgres(string id) {
            var setting = new ConnectionTaskSetting {
                ConnectionID = id, ConnectionName = id,
                DbType = CommonEnums.DatabaseType.PostgreSQL, DbAccessWay = CommonEnums.AccessWay.Local,
                PostgreSQL_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic,
                PostgreSQL_HOST = "127.0.0.1", PostgreSQL_PORT = 5432, PostgreSQL_DATABASE = Database,
                PostgreSQL_SCHEMA = "public", PostgreSQL_UserId = "postgres"
            };
            setting.SetPostgreSQLUserPassword(PostgresPassword, SystemId);
            return setting;
        }

        /// <summary>Writes a setting as `kind/ID.config` through the settings class's own writer.</summary>
        public string Save(GardetraSettings setting, CommonEnums.SettingFileType kind, string id) {
            string path = DataIntegratorUtils.GetSettingFileName(ConfigFolder, kind, id);
            DataIntegratorUtils.CreateDirectoryOfFile(path);
            setting.WriteToXml(path, setting.GetType(), "test");
            return path;
        }

        /// <summary>A file connection on the given storage.</summary>
        public static ConnectionTaskSetting FileConnection(string id, CommonEnums.DatabaseType kind, FileStorageSetting storage) =>
            new ConnectionTaskSetting { ConnectionID = id, ConnectionName = id, DbType = kind, DbAccessWay = CommonEnums.AccessWay.File, FileStorageConfig = storage };

        /// <summary>A file connection on the local folder `folder` under Root, which it creates.</summary>
        public ConnectionTaskSetting LocalFolder(string id, CommonEnums.DatabaseType kind, string folder = "files") =>
            FileConnection(id, kind, new FileStorageSetting { FileStorageType = CommonEnums.GardetraFileStorageType.FileSystem,
                File_FilePath = Directory.CreateDirectory(Path.Combine(Root, folder)).FullName });

        /// <summary>Runs a mapping through DataIntegratorWorker.CopyData, with the worker built the way ScheduleExecuter builds it.</summary>
        public CommonEnums.MappingWorkResult Run(TableMappingSetting mapping, List<ConnectionTaskSetting> connections, List<MailTemplateSetting> templates = null,
            TableMappingSetting input = null) {
            using (var worker = new DataIntegratorWorker(System, mapping, connections, templates ?? new List<MailTemplateSetting>(),
                new WorkerAgentSetting { WorkerAgentID = "localhost", WorkerAgentName = "localhost" }, new ScheduleSetting { ScheduleName = "" }, input ?? new TableMappingSetting(), ""))
                return worker.CopyData();
        }

        /// <summary>The execution log files written under the log root.</summary>
        public string[] ExecutionLogFiles() =>
            Directory.GetFiles(Path.Combine(Basic.LogFileRootPath, CommonEnums.GardetraLogType.ExecutionLog.ToString()), "*.xml", SearchOption.AllDirectories);

        /// <summary>Runs SQL on the test PostgreSQL database.</summary>
        public static void PostgresSql(string sql) => PostgresCommand(sql, command => command.ExecuteNonQuery());

        public static object PostgresScalar(string sql) => PostgresCommand(sql, command => command.ExecuteScalar());

        private static T PostgresCommand<T>(string sql, Func<Npgsql.NpgsqlCommand, T> run) {
            using (var connection = new Npgsql.NpgsqlConnection(PostgresConnectionString)) {
                connection.Open();
                using (var command = new Npgsql.NpgsqlCommand(sql, connection)) return run(command);
            }
        }

        /// <summary>Creates the PostgreSQL table `table`(id, name) anew, with the given rows if any.</summary>
        public static void PostgresTable(string table, string rows = null) =>
            PostgresSql($"DROP TABLE IF EXISTS {table}; CREATE TABLE {table}(id int primary key, name varchar(20));" + (rows == null ? "" : $" INSERT INTO {table} VALUES {rows};"));

        /// <summary>The rows of a PostgreSQL table (id, name) as id:name, by id, joined by '|'.</summary>
        public static string PostgresRows(string table) => (string)PostgresScalar($"SELECT string_agg(id || ':' || name, '|' ORDER BY id) FROM {table}");

        public void Dispose() {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
