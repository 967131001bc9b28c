using System;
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

        /// <summary>Runs SQL on the test PostgreSQL database.</summary>
        public static void PostgresSql(string sql) {
            using (var connection = new Npgsql.NpgsqlConnection($"Host=127.0.0.1;Port=5432;Username=postgres;Password={PostgresPassword};Database={Database}")) {
                connection.Open();
                using (var command = new Npgsql.NpgsqlCommand(sql, connection)) command.ExecuteNonQuery();
            }
        }

        public static object PostgresScalar(string sql) {
            using (var connection = new Npgsql.NpgsqlConnection($"Host=127.0.0.1;Port=5432;Username=postgres;Password={PostgresPassword};Database={Database}")) {
                connection.Open();
                using (var command = new Npgsql.NpgsqlCommand(sql, connection)) return command.ExecuteScalar();
            }
        }

        public void Dispose() {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
