using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using Xunit;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegrator.Tests {
    /// <summary>Files on a local folder as source and target of DataIntegratorWorker.CopyData, with PostgreSQL at the other end.</summary>
    public class CopyEngineFileTests {
        private const string Table = "file_copy";

        /// <summary>Builds the worker the way ScheduleExecuter does for a file connection F and the PostgreSQL connection P, and runs CopyData.</summary>
        private static MappingWorkResult Run(TestConfig config, DatabaseType kind, bool fileIsSource, string fileName, Action<TableMappingSetting> setup = null) {
            Directory.CreateDirectory(Path.Combine(config.Root, "files"));
            var file = new ConnectionTaskSetting { ConnectionID = "F", ConnectionName = "F", DbType = kind, DbAccessWay = AccessWay.File,
                FileStorageConfig = new FileStorageSetting { FileStorageType = GardetraFileStorageType.FileSystem, File_FilePath = Path.Combine(config.Root, "files") } };
            var mapping = new TableMappingSetting { MappingID = "M1", MappingName = "m1", SelectMode = SelectTableMode.Table, UpdateMode = DataUpdateMode.Append,
                ConnectionIDFrom = fileIsSource ? "F" : "P", ConnectionIDTo = fileIsSource ? "P" : "F",
                SchemaNameFrom = "public", TableNameFrom = fileIsSource ? fileName : Table, SchemaNameTo = "public", TableNameTo = fileIsSource ? Table : fileName };
            mapping.ColumnMappings = new List<ColumnMappingSetting> {
                new ColumnMappingSetting { ColumnNameFrom = "id", ColumnNameTo = "id", XmlElementNameFrom = "id", XmlElementDepthFrom = 3 },
                new ColumnMappingSetting { ColumnNameFrom = "name", ColumnNameTo = "name", XmlElementNameFrom = "name", XmlElementDepthFrom = 3 } };
            setup?.Invoke(mapping);
            using (var worker = new DataIntegratorWorker(config.System, mapping, new List<ConnectionTaskSetting> { file, config.Postgres("P") }, new List<MailTemplateSetting>(),
                new WorkerAgentSetting { WorkerAgentID = "localhost" }, new ScheduleSetting { ScheduleName = "" }, null, ""))
                return worker.CopyData();
        }

        private static string FilePath(TestConfig config, string name) => Path.Combine(config.Root, "files", name);

        private static void Write(TestConfig config, string name, string text, Encoding encoding = null) {
            Directory.CreateDirectory(Path.Combine(config.Root, "files"));
            File.WriteAllText(FilePath(config, name), text, encoding ?? new UTF8Encoding(false));
        }

        private static void NewTable(bool withRows) =>
            TestConfig.PostgresSql($"DROP TABLE IF EXISTS {Table}; CREATE TABLE {Table}(id int primary key, name varchar(20));"
                + (withRows ? $" INSERT INTO {Table} VALUES (1,'アイ'),(2,'b,c');" : ""));

        private static string TableRows() => (string)TestConfig.PostgresScalar($"SELECT string_agg(id || ':' || name, '|' ORDER BY id) FROM {Table}");

        [Fact]
        public void CsvSourceIntoPostgres() {
            using (var config = new TestConfig()) {
                NewTable(false);
                Write(config, "in.csv", "id;name\r\n1;アイ\r\n2;\"b,c\"\r\n", Encoding.GetEncoding("Shift_JIS"));
                var result = Run(config, DatabaseType.CSV, true, "in.csv", m => { m.CsvSettingFrom.CsvDelimiter = ";"; m.CsvSettingFrom.EncodingName = "Shift_JIS"; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal("1:アイ|2:b,c", TableRows());
            }
        }
    }
}
