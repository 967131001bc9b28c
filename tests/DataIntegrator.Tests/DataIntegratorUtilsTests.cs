/*
 * Tests for the DataIntegratorUtils helpers. They cover writing settings into a config folder and
 * loading and finding them again, building XML and JSON structure trees, deriving storage paths,
 * file names and table names, and listing, filtering and sorting source files. The two tests that
 * touch the disk work in a new temporary folder and delete it in finally, even when an assertion
 * fails.
 */
using System;
using System.IO;
using System.Linq;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using Xunit;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegrator.Tests {
    public class DataIntegratorUtilsTests {

        [Fact]
        public void ConfigFolderWrittenBySettingsIsLoadedAndFound() {
            // A random GUID in the folder name keeps concurrent runs from sharing a folder.
            string root = Path.Combine(Path.GetTempPath(), "gardetra-" + Guid.NewGuid().ToString("N"));
            try {
                var connection = new ConnectionTaskSetting { ConnectionID = "C1", ConnectionName = "Orders DB" };
                // Each setting is written to the path GetSettingFileName gives for its kind and
                // ID, which is where the Load methods below look for it.
                connection.WriteToXml(DataIntegratorUtils.GetSettingFileName(root, SettingFileType.Connection, "C1"), typeof(ConnectionTaskSetting), "agent1");
                string mappingId = DataIntegratorUtils.GetNewID(SettingFileType.Mapping);
                var mapping = new TableMappingSetting { MappingID = mappingId, MappingName = "Copy orders" };
                mapping.WriteToXml(DataIntegratorUtils.GetSettingFileName(root, SettingFileType.Mapping, mappingId), typeof(TableMappingSetting), "agent1");
                var schedule = new ScheduleSetting { ScheduleID = "S1", ScheduleName = "Nightly" };
                schedule.WriteToXml(DataIntegratorUtils.GetSettingFileName(root, SettingFileType.Schedule, "S1"), typeof(ScheduleSetting), "agent1");
                var template = new MailTemplateSetting { MailTemplateId = "T1", MailTemplateName = "Errors" };
                template.WriteToXml(DataIntegratorUtils.GetSettingFileName(root, SettingFileType.MailTemplate, "T1"), typeof(MailTemplateSetting), "agent1");
                var agent = new WorkerAgentSetting { WorkerAgentID = "localhost", WorkerAgentName = "host" };
                agent.WriteToXml(DataIntegratorUtils.GetSettingFileName(root, SettingFileType.WorkerAgent, "localhost"), typeof(WorkerAgentSetting), "agent1");

                // One folder per kind, named as the CLI reads them, and the CLI's version file.
                Assert.True(File.Exists(Path.Combine(root, "Connection", "C1.config")));
                // No test code writes this version file, so it is a side effect of the writes
                // above.
                Assert.True(File.Exists(Path.Combine(root, "Runtime", "GardetraConfigVersion.config")));

                // The Find methods return whether a match exists and hand the setting back through
                // the ref argument.
                ConnectionTaskSetting c = null; TableMappingSetting m = null, byName = null;
                ScheduleSetting s = null; MailTemplateSetting t = null; WorkerAgentSetting w = null;
                Assert.True(DataIntegratorUtils.FindConnectionSettingByID(DataIntegratorUtils.LoadConnectionSettingList(root), "C1", ref c));
                Assert.True(DataIntegratorUtils.FindTableMappingSettingByID(DataIntegratorUtils.LoadMappingSettingList(root), mappingId, ref m));
                Assert.True(DataIntegratorUtils.FindTableMappingSettingByName(DataIntegratorUtils.LoadMappingSettingList(root), "Copy orders", ref byName));
                Assert.True(DataIntegratorUtils.FindScheduleSettingByID(DataIntegratorUtils.LoadScheduleSettingList(root), "S1", ref s));
                Assert.True(DataIntegratorUtils.FindMailTemplateSettingByID(DataIntegratorUtils.LoadMailTemplateSettingList(root), "T1", ref t));
                Assert.True(DataIntegratorUtils.FindWorkerAgentSettingByID(DataIntegratorUtils.LoadWorkerAgentSettingList(root), "localhost", ref w));
                Assert.Equal("Orders DB", c.ConnectionName);
                Assert.Equal(mappingId, byName.MappingID);
                Assert.Equal("Nightly", s.ScheduleName);
                // An unknown ID returns false.
                Assert.False(DataIntegratorUtils.FindConnectionSettingByID(DataIntegratorUtils.LoadConnectionSettingList(root), "C2", ref c));
                // No group settings were written, so loading them gives an empty list instead of
                // throwing.
                Assert.Empty(DataIntegratorUtils.LoadGroupSettingList(root));
            } finally {
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Fact]
        public void StructureTreesStartAtTheDocumentElementAsTheCopyReadsThem() {
            var xml = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString("<?xml version=\"1.0\"?><rows><row id=\"1\"><a/></row></rows>");
            var json = DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString("{\"row\":[{\"a\":1}]}");
            // The XML tree's root is the document element "rows", with the declaration skipped.
            // The JSON tree's root is named "Root".
            Assert.Equal(new[] { "rows", "Root" }, new[] { xml.Name, json.Name });
            Assert.NotNull(xml.FindSingleTreeNodeDataByName(xml, "row", 1));
            Assert.Equal("Root", new XmlToTreeNodeConverter().ConvertJsonNodeToTreeNodeStructure("{\"a\":1}").Name);
            // Studio keeps the tree written back as XML as the saved structure, and reads it again.
            var saved = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(new XmlToTreeNodeConverter().CreateXmlStringFromTreeNodeData(json));
            Assert.NotNull(saved.FindSingleTreeNodeDataByName(saved, "a", 2));
            // Comments and CDATA have no element name and are left out of the written structure.
            Assert.DoesNotContain("#", new XmlToTreeNodeConverter().CreateXmlStringFromTreeNodeData(
                DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString("<rows><!-- export --><row><![CDATA[x]]></row></rows>")));
        }

        [Fact]
        public void FileNamesAndRemotePathsForTheCopy() {
            var start = new DateTime(2024, 1, 2, 3, 4, 5);
            // The leading slash is removed, the backslash becomes a forward slash, and exactly one
            // trailing slash remains.
            Assert.Equal("data/in/", DataIntegratorUtils.GetCloudStorageFolderName("/data/in\\"));
            Assert.Equal("data/in/a.csv", DataIntegratorUtils.GetCloudStorageFileFullName("data/in", "a.csv"));
            // A file name that already starts with the folder is not prefixed a second time.
            Assert.Equal("data/in/a.csv", DataIntegratorUtils.GetCloudStorageFileFullName("/data/in/", "data/in/a.csv"));
            // With an empty folder, the result is just the file name without its leading slash.
            Assert.Equal("a.csv", DataIntegratorUtils.GetCloudStorageFileFullName("", "/a.csv"));
            // The slashes at the join collapse into one, so the result has no "//".
            Assert.Equal("/upload/a.csv", DataIntegratorUtils.CombineUri("/upload/", "/a.csv"));
            Assert.Equal("https://api.example.com/v1/items?x=1", DataIntegratorUtils.CombineUri("https://api.example.com/v1/", "items?x=1"));
            // The braces hold a date format that is filled from start.
            Assert.Equal("Results_20240102_030405.csv", DataIntegratorUtils.GetRegexFileName("Results_{yyyyMMdd_HHmmss}.csv", start));
            Assert.Equal("out_20240102.csv", DataIntegratorUtils.GetTargetFileName("out_{yyyyMMdd}.csv", start, "in/a.txt", false, DatabaseType.CSV, DatabaseType.CSV));
            // With the fourth argument true, the name comes from the source file with the JSON
            // target's extension: "in/a.txt" gives "a.json" instead of "out.json".
            Assert.Equal("a.json", DataIntegratorUtils.GetTargetFileName("out.json", start, "in/a.txt", true, DatabaseType.CSV, DatabaseType.JSON));
            // The text goes before the extension, joined with the separator.
            Assert.Equal("Results_insert_error.csv", DataIntegratorUtils.InsertIntoNormalFileName("Results.csv", "insert_error", "_"));
            Assert.Equal("[dbo].[Order Items]", DataIntegratorUtils.GetTableFullName("dbo", "Order Items", DatabaseType.SQLServer));
            string schema = null, table = null;
            // The dot inside the quoted schema is not a split point, and the quotes are kept.
            DataIntegratorUtils.GetSchemaNameTableName("\"my.schema\".orders", ref schema, ref table);
            Assert.Equal(new[] { "\"my.schema\"", "orders" }, new[] { schema, table });
        }

        [Fact]
        public void SourceFilesAreListedFilteredAndSorted() {
            string dir = Path.Combine(Path.GetTempPath(), "gardetra-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try {
                foreach (var name in new[] { "order_01.csv", "order_02.csv", "notes.txt", "x.json" })
                    File.WriteAllText(Path.Combine(dir, name), name);
                // order_01 gets the later write time, so sorting by update time reverses the name
                // order.
                File.SetLastWriteTime(Path.Combine(dir, "order_01.csv"), new DateTime(2024, 1, 2));
                File.SetLastWriteTime(Path.Combine(dir, "order_02.csv"), new DateTime(2024, 1, 1));

                // '|' separates several masks. x.json matches neither mask, so it is left out.
                var listed = DataIntegratorUtils.GetAllFilesWithDatetime(dir, "*.csv|*.txt");
                // The names are sorted because the listing order is not part of the check.
                Assert.Equal(new[] { "notes.txt", "order_01.csv", "order_02.csv" }, listed.Select(f => f.FileName).OrderBy(n => n));

                // The upper-case mask still matches the lower-case names, so matching ignores
                // case. notes.txt does not match, so it is excluded.
                var setting = new ReadFileSetting { ReadFileListType = FileListType.FilePattern, FileMask = "ORDER_*.csv",
                    ReadFileSortBy = FileSortBy.UpdateDatetime, ReadFileSortAction = FileSortAction.ASC };
                Assert.Equal(new[] { "order_02.csv", "order_01.csv" },
                    DataIntegratorUtils.GetFileListByReadFileSeting(listed, setting).Select(f => f.FileName));

                string errMsg = null;
                // The anchored pattern matches "in/order_07.csv", so the folder part is stripped
                // before matching.
                Assert.True(DataIntegratorUtils.isFileNameTarget("in/order_07.csv", FileNameSearchPattern.Regex, @"^order_\d+\.csv$", ref errMsg));
                // An invalid pattern returns false and fills errMsg with a non-empty message.
                Assert.False(DataIntegratorUtils.isFileNameTarget("test.txt", FileNameSearchPattern.Regex, "(", ref errMsg));
                Assert.NotEqual(string.Empty, errMsg);
            } finally {
                Directory.Delete(dir, true);
            }
        }
    }
}
