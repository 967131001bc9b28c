/*
 * Calls the copy engine's access classes directly: an Excel workbook is read through
 * DatabaseAccessExcel.SelectExcelData, and Oracle, DB2 and Cdbc settings opened through
 * ConnectionTask must each throw their own exception type.
 */
using System;
using System.Data;
using System.IO;
using Cdbc.Common;
using ClosedXML.Excel;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using IBM.Data.DB2;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace DataIntegrator.Tests {
    public class StubLibrariesTests {

        [Fact]
        public void ExcelSourceRowsAreReadThroughTheCopyEnginePath() {
            string folder = Path.Combine(Path.GetTempPath(), "stubs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try {
                using (var workbook = new XLWorkbook()) {
                    var sheet = workbook.AddWorksheet("Data");
                    sheet.Cell(1, 1).Value = "ID";
                    sheet.Cell(1, 2).Value = "Name";
                    sheet.Cell(2, 1).Value = 1;
                    sheet.Cell(2, 2).Value = "Alice";
                    sheet.Cell(3, 1).Value = 2;
                    sheet.Cell(3, 2).Value = "Bob";
                    workbook.SaveAs(Path.Combine(folder, "source.xlsx"));
                }
                // Excel access built without a connection task: file system storage on the temp
                // folder, sheet 1, and a header row at row 1, so "ID" and "Name" become the column
                // names and two data rows follow.
                var access = new DatabaseAccessExcel(null, CommonEnums.DatabaseType.Excel) {
                    FileStorageConfig = new FileStorageSetting { FileStorageType = CommonEnums.GardetraFileStorageType.FileSystem, File_FilePath = folder },
                    ExcelCsvConfig = new ExcelSetting { SheetIndex = 1, UseHeaderRow = true, StartRow = 1 }
                };
                var rows = new DataSet();
                int count = 0;

                // The number of rows read comes back through count by ref, and the rows land in
                // the first table of the DataSet.
                access.SelectExcelData("source.xlsx", null, rows, ref count);

                Assert.Equal(2, count);
                Assert.Equal("Alice", rows.Tables[0].Rows[0]["Name"]);
                Assert.Equal("Bob", rows.Tables[0].Rows[1]["Name"]);
            }
            finally {
                // The folder is deleted recursively even when an assert fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void StandInConnectionsFailWithTheirOwnExceptionThroughConnectionTask() {
            var system = new GardetraSystemSettings();
            // The settings get a system ID before any ConnectionTask is built from them.
            system.MappingExecutionSettings.SetSystemId("3F2A9C1B7D4E4A10");

            var oracle = Assert.Throws<OracleException>(() => Open(new ConnectionTaskSetting {
                DbAccessWay = CommonEnums.AccessWay.Local, DbType = CommonEnums.DatabaseType.Oracle,
                ORACLE_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic,
                ORACLE_HOST = "127.0.0.1", ORACLE_PORT = 1521, ORACLE_SID = "XE", ORACLE_UserId = "scott"
            }, system));
            // The Oracle failure must carry error Number 12541 as well as the right exception
            // type.
            Assert.Equal(12541, oracle.Number);
            Assert.Throws<DB2Exception>(() => Open(new ConnectionTaskSetting {
                DbAccessWay = CommonEnums.AccessWay.Local, DbType = CommonEnums.DatabaseType.DB2,
                DB2_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic,
                DB2_HOST = "127.0.0.1", DB2_PORT = 50000, DB2_DATABASE = "SAMPLE", DB2_UserId = "db2inst1"
            }, system));
            // Cdbc access goes to a service address on port 1, so opening must throw CdbcException
            // rather than a driver exception.
            Assert.Throws<CdbcException>(() => Open(new ConnectionTaskSetting {
                DbAccessWay = CommonEnums.AccessWay.Cdbc, DbType = CommonEnums.DatabaseType.PostgreSQL,
                CDBC_EndpointAddress = "http://127.0.0.1:1/CdbcService"
            }, system));
        }

        /// <summary>
        /// Builds a ConnectionTask and opens its DbAccess; the task is disposed whether or not the
        /// open throws, and the exception passes on to Assert.Throws.
        /// </summary>
        private static void Open(ConnectionTaskSetting setting, GardetraSystemSettings system) {
            using (var task = new ConnectionTask(setting, system)) {
                task.DbAccess.OpenConnection();
            }
        }
    }
}
