/*
 * Integration tests that copy two rows between a local file folder and a PostgreSQL table through
 * TestConfig.Run, covering CSV, Excel, JSON and XML in both directions, a raw JSON file copy, file
 * selection by mask, and empty or missing inputs. Each test builds its mapping with Run, which
 * fixes the id and name columns, puts one side on file connection F and the other on P, and lets a
 * lambda change format settings or processors before the run. The tests that touch PostgreSQL
 * reset the shared file_copy table first. Outcomes are read from the MappingWorkResult, the table
 * rows, files on disk and the execution log text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DataIntegratorCommon.Setting;
using Xunit;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegrator.Tests {
    /// <summary>Files on a local folder as source and target of DataIntegratorWorker.CopyData, with PostgreSQL at the other end.</summary>
    public class CopyEngineFileTests {
        /// <summary>
        /// Table on the PostgreSQL side; NewTable resets it before the tests that use the database.
        /// </summary>
        private const string Table = "file_copy";

        /// <summary>Runs a mapping between the file connection F on the folder files and the PostgreSQL connection P (or other).</summary>
        private static MappingWorkResult Run(TestConfig config, DatabaseType kind, bool fileIsSource, string fileName, Action<TableMappingSetting> setup = null, ConnectionTaskSetting other = null) {
            // The file side uses the file name in place of a table name, so it travels in
            // TableNameFrom or TableNameTo depending on the direction; both schema names are
            // "public" even for the file connection.
            var mapping = new TableMappingSetting { MappingID = "M1", MappingName = "m1", SelectMode = SelectTableMode.Table, UpdateMode = DataUpdateMode.Append,
                ConnectionIDFrom = fileIsSource ? "F" : "P", ConnectionIDTo = fileIsSource ? "P" : "F",
                SchemaNameFrom = "public", TableNameFrom = fileIsSource ? fileName : Table, SchemaNameTo = "public", TableNameTo = fileIsSource ? Table : fileName };
            mapping.ColumnMappings = new List<ColumnMappingSetting> {
                new ColumnMappingSetting { ColumnNameFrom = "id", ColumnNameTo = "id", XmlElementNameFrom = "id", XmlElementDepthFrom = 2 },
                new ColumnMappingSetting { ColumnNameFrom = "name", ColumnNameTo = "name", XmlElementNameFrom = "name", XmlElementDepthFrom = 2 } };
            // Runs after the defaults, so it can replace column mappings, format settings or
            // processors.
            setup?.Invoke(mapping);
            // The other side defaults to PostgreSQL P; JsonRawFileIntoFileTarget passes a second
            // local folder still named P, so the connection IDs in the mapping need no change.
            return config.Run(mapping, new List<ConnectionTaskSetting> { config.LocalFolder("F", kind), other ?? config.Postgres("P") });
        }

        /// <summary>
        /// The files subfolder of the test root is the folder the F connection reads and writes.
        /// </summary>
        private static string FilePath(TestConfig config, string name) => Path.Combine(config.Root, "files", name);

        private static void Write(TestConfig config, string name, string text, Encoding encoding = null) {
            Directory.CreateDirectory(Path.Combine(config.Root, "files"));
            // UTF-8 without a byte-order mark unless an encoding is given, so no BOM precedes the
            // first header cell.
            File.WriteAllText(FilePath(config, name), text, encoding ?? new UTF8Encoding(false));
        }

        /// <summary>
        /// With rows, the table holds 1 'アイ' and 2 'b,c': non-ASCII text tests the encoding and the
        /// embedded comma tests quoting on the file side.
        /// </summary>
        private static void NewTable(bool withRows) => TestConfig.PostgresTable(Table, withRows ? "(1,'アイ'),(2,'b,c')" : null);

        /// <summary>
        /// Rows come back as id:name joined by "|", e.g. "1:アイ|2:b,c" for the two rows.
        /// </summary>
        private static string TableRows() => TestConfig.PostgresRows(Table);

        /// <summary>
        /// All execution log files are joined so a test can look for a phrase without knowing which
        /// file holds it.
        /// </summary>
        private static string LogText(TestConfig config) => string.Concat(config.ExecutionLogFiles().Select(File.ReadAllText));

        [Fact]
        public void CsvSourceIntoPostgres() {
            using (var config = new TestConfig()) {
                NewTable(false);
                // Semicolon-separated with CRLF ends and a quoted field holding a comma, written
                // in Shift_JIS; the mapping sets the same EncodingName so the Japanese text
                // decodes.
                Write(config, "in.csv", "id;name\r\n1;アイ\r\n2;\"b,c\"\r\n", Encoding.GetEncoding("Shift_JIS"));
                var result = Run(config, DatabaseType.CSV, true, "in.csv", m => m.CsvSettingFrom.EncodingName = "Shift_JIS");
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal("1:アイ|2:b,c", TableRows());
            }
        }

        [Fact]
        public void PostgresIntoCsvTarget() {
            using (var config = new TestConfig()) {
                NewTable(true);
                var result = Run(config, DatabaseType.CSV, false, "out.csv", m => { m.CsvSettingTo.CsvDelimiter = "TAB"; m.CsvSettingTo.CsvQuote = "'"; m.CsvSettingTo.EncodingName = "Shift_JIS"; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                // Header and data fields are all wrapped in the chosen quote and separated by tabs
                // with CRLF row ends; "b,c" needs no escaping because the delimiter is a tab.
                Assert.Equal("'id'\t'name'\r\n'1'\t'アイ'\r\n'2'\t'b,c'\r\n", File.ReadAllText(FilePath(config, "out.csv"), Encoding.GetEncoding("Shift_JIS")));
            }
        }

        [Fact]
        public void ExcelSourceIntoPostgres() {
            using (var config = new TestConfig()) {
                NewTable(false);
                Directory.CreateDirectory(Path.Combine(config.Root, "files"));
                using (var book = new ClosedXML.Excel.XLWorkbook()) {
                    // The first sheet holds unrelated data so the copy must come from the second
                    // sheet, whose title row sits above the header.
                    book.AddWorksheet("first").Cell(1, 1).Value = "other";
                    var sheet = book.AddWorksheet("second");
                    sheet.Cell(1, 1).Value = "title";
                    sheet.Cell(2, 1).Value = "id"; sheet.Cell(2, 2).Value = "name";
                    sheet.Cell(3, 1).Value = 1; sheet.Cell(3, 2).Value = "アイ";
                    sheet.Cell(4, 1).Value = 2; sheet.Cell(4, 2).Value = "b,c";
                    book.SaveAs(FilePath(config, "in.xlsx"));
                }
                // SheetIndex 2 picks the second sheet "second", counting from 1, and StartRow 2
                // starts at the header row so the title in row 1 is skipped and data begins in row
                // 3.
                var result = Run(config, DatabaseType.Excel, true, "in.xlsx", m => { m.ExcelSettingFrom.SheetIndex = 2; m.ExcelSettingFrom.StartRow = 2; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal("1:アイ|2:b,c", TableRows());
            }
        }

        [Fact]
        public void PostgresIntoExcelTarget() {
            using (var config = new TestConfig()) {
                NewTable(true);
                var result = Run(config, DatabaseType.Excel, false, "out.xlsx", m => m.ExcelSettingTo.SaveSheetName = "rows");
                Assert.Equal(MappingWorkResult.HaveData, result);
                using (var book = new ClosedXML.Excel.XLWorkbook(FilePath(config, "out.xlsx"))) {
                    var sheet = book.Worksheet("rows");
                    // A1:B3 is read row by row, header first; GetString returns the numeric ids as
                    // text, giving "1" and "2".
                    Assert.Equal("id|name|1|アイ|2|b,c", string.Join("|", sheet.Range("A1:B3").Cells().Select(c => c.GetString())));
                }
            }
        }

        [Fact]
        public void JsonSourceIntoPostgres() {
            using (var config = new TestConfig()) {
                NewTable(false);
                // The head object is a sibling to be skipped; row is an array at depth 1 whose
                // objects carry id and name at depth 2, matching Run's default column depths.
                Write(config, "in.json", "{\"head\":{\"n\":2},\"row\":[{\"id\":1,\"name\":\"アイ\"},{\"id\":2,\"name\":\"b,c\"}]}");
                var result = Run(config, DatabaseType.JSON, true, "in.json", m => {
                    m.JsonSettingFrom.SelectedXmlElementName = "row"; m.JsonSettingFrom.SelectedXmlElementDepth = 1;
                    // The success processor deletes the source file, checked after the rows.
                    m.ProcessorOnSuccess = new TableMappingCustomProcessor { HaveFileOperationProcessor = true, FileOperation = FileOperationType.Delete }; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal("1:アイ|2:b,c", TableRows());
                Assert.False(File.Exists(FilePath(config, "in.json")));
            }
        }

        [Fact]
        public void PostgresIntoJsonTarget() {
            using (var config = new TestConfig()) {
                NewTable(true);
                var result = Run(config, DatabaseType.JSON, false, "out.json", m => m.JsonSettingTo.SaveRootKeyName = "rows");
                Assert.Equal(MappingWorkResult.HaveData, result);
                // SaveRootKeyName puts the records in an array under the rows key; each id is
                // joined as its JSON text.
                var rows = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(FilePath(config, "out.json")))["rows"];
                Assert.Equal("1:アイ|2:b,c", string.Join("|", rows.Select(r => r["id"] + ":" + r["name"])));
            }
        }

        [Fact]
        public void XmlSourceWithElementPathIntoPostgres() {
            using (var config = new TestConfig()) {
                NewTable(false);
                // id is an attribute of row, and name is nested one level further down inside
                // info.
                Write(config, "in.xml", "<?xml version=\"1.0\"?><data><rows><row id=\"1\"><info><name>アイ</name></info></row><row id=\"2\"><info><name>b,c</name></info></row></rows></data>");
                var result = Run(config, DatabaseType.XML, true, "in.xml", m => {
                    m.XmlSettingFrom.SelectedXmlElementName = "row"; m.XmlSettingFrom.SelectedXmlElementDepth = 2;
                    // Column 0 reads the id attribute of the row element itself; column 1 follows
                    // the dotted path info.name, and with data at 0, rows at 1 and row at 2, info
                    // is at 3 and name at 4.
                    m.ColumnMappings[0].XmlElementNameFrom = "row"; m.ColumnMappings[0].XmlElementDepthFrom = 2; m.ColumnMappings[0].XmlElementAttributeNameFrom = "id";
                    m.ColumnMappings[1].XmlElementPathFrom = "info.name"; m.ColumnMappings[1].XmlElementDepthFrom = 4; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal("1:アイ|2:b,c", TableRows());
            }
        }

        [Fact]
        public void PostgresIntoXmlTarget() {
            using (var config = new TestConfig()) {
                NewTable(true);
                // The output has root element data with one row element per record, each holding
                // id and name child elements.
                var result = Run(config, DatabaseType.XML, false, "out.xml", m => { m.XmlSettingTo.SaveRootElementName = "data"; m.XmlSettingTo.SaveTableElementName = "row"; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                var doc = System.Xml.Linq.XDocument.Load(FilePath(config, "out.xml"));
                Assert.Equal("1:アイ|2:b,c", string.Join("|", doc.Root.Elements("row").Select(r => r.Element("id").Value + ":" + r.Element("name").Value)));
            }
        }
        [Fact]
        public void JsonRawFileIntoFileTarget() {
            using (var config = new TestConfig()) {
                // Raw mode copies the file unchanged, so the output must equal this text exactly.
                const string json = "{\"row\":[{\"id\":1}]}";
                Write(config, "in.json", json);
                // No NewTable call: both sides are local folders here, the target being the out
                // subfolder, and TableNameTo gives the output file name; the output equals the
                // input even though the mapping also lists a name column the file lacks.
                var result = Run(config, DatabaseType.JSON, true, "in.json", m => { m.TableNameTo = "copy.json"; m.JsonSettingTo.SaveAsRawFile = true; }, config.LocalFolder("P", DatabaseType.JSON, "out"));
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal(json, File.ReadAllText(Path.Combine(config.Root, "out", "copy.json")));
            }
        }

        [Theory]
        [InlineData(FileNameSearchPattern.WildCard, "in_*.csv")]
        [InlineData(FileNameSearchPattern.Regex, @"^in_\d\.csv$")]
        public void CsvFilePatternWithMoveAndBackup(FileNameSearchPattern search, string mask) {
            using (var config = new TestConfig()) {
                NewTable(false);
                // Two files match both masks and other.csv matches neither; LF line ends and
                // commas here.
                Write(config, "in_1.csv", "id,name\n1,アイ\n");
                Write(config, "in_2.csv", "id,name\n2,\"b,c\"\n");
                Write(config, "other.csv", "id,name\n3,x\n");
                // With a file pattern the table name stays empty and the mask decides which files
                // are read.
                var result = Run(config, DatabaseType.CSV, true, "", m => {
                    m.ReadFileSettingFrom = new ReadFileSetting { ReadFileListType = FileListType.FilePattern, FileMask = mask, ReadFileNameSearchPattern = search };
                    // Each file read is moved to done and also backed up to bak; date subfolders
                    // are off so names can be checked at the top of each folder, and only the
                    // backup folder is created up front.
                    m.ProcessorOnSuccess = new TableMappingCustomProcessor { HaveFileOperationProcessor = true, FileOperation = FileOperationType.Move,
                        FileOperationMoveDestDir = Path.Combine(config.Root, "done"), FileOperationCreateSubfolderByDate = false,
                        FileLocalBackup = true, FileLocalBackupDir = Directory.CreateDirectory(Path.Combine(config.Root, "bak")).FullName, FileLocalBackupCreateSubfolderByDate = false }; });
                Assert.Equal(MappingWorkResult.HaveData, result);
                Assert.Equal("1:アイ|2:b,c", TableRows());
                // Only the file that matched neither mask stays in the source folder.
                Assert.Equal(new[] { "other.csv" }, Directory.GetFiles(Path.Combine(config.Root, "files")).Select(Path.GetFileName));
                foreach (var folder in new[] { "done", "bak" })
                    Assert.Equal(new[] { "in_1.csv", "in_2.csv" }, Directory.GetFiles(Path.Combine(config.Root, folder)).Select(Path.GetFileName).OrderBy(n => n));
            }
        }

        /// <summary>A missing file or an empty CSV reads no rows (NoData, as for a missing file on remote storage); an empty JSON or XML file fails to parse (Error).
        /// The file operation on no data / on failure moves the file away.</summary>
        [Theory]
        [InlineData(DatabaseType.CSV, "in.csv", "", MappingWorkResult.NoData, "Target record count : 0")]
        [InlineData(DatabaseType.XML, "in.xml", null, MappingWorkResult.NoData, "Target record count : 0")]
        [InlineData(DatabaseType.JSON, "in.json", "", MappingWorkResult.Error, "Failed")]
        [InlineData(DatabaseType.XML, "in.xml", "", MappingWorkResult.Error, "Root element is missing")]
        public void EmptyOrMissingFile(DatabaseType kind, string name, string text, MappingWorkResult expected, string logged) {
            using (var config = new TestConfig()) {
                NewTable(false);
                // A null text leaves the file uncreated, which is the missing-file case.
                if (text != null) Write(config, name, text);
                // JSON and XML reader settings are both filled so one setup serves every data row;
                // the record element is row at depth 1.
                var result = Run(config, kind, true, name, m => { m.JsonSettingFrom.SelectedXmlElementName = m.XmlSettingFrom.SelectedXmlElementName = "row"; m.JsonSettingFrom.SelectedXmlElementDepth = m.XmlSettingFrom.SelectedXmlElementDepth = 1;
                    // The same move processor handles no data and failure, so whichever result
                    // occurs an existing file ends up in error.
                    m.ProcessorOnNoData = m.ProcessorOnFailure = new TableMappingCustomProcessor { HaveFileOperationProcessor = true, FileOperation = FileOperationType.Move,
                        FileOperationMoveDestDir = Path.Combine(config.Root, "error"), FileOperationCreateSubfolderByDate = false }; });
                Assert.Equal(expected, result);
                Assert.Contains(logged, LogText(config));
                // A file is expected in error exactly when one was written; a missing file has
                // nothing to move.
                Assert.Equal(text != null, File.Exists(Path.Combine(config.Root, "error", name)));
                // No row reaches the table in any case, the failures included.
                Assert.Equal(0L, TestConfig.PostgresScalar($"SELECT count(*) FROM {Table}"));
            }
        }
    }
}
