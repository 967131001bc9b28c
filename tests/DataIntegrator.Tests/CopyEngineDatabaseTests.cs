/*
 * Integration tests that run the copy engine end to end against live PostgreSQL and MariaDB
 * servers and an ODBC DSN. Each test drops and recreates its tables with raw SQL through Sql,
 * describes a mapping with Tables or Map, and then calls Run. Run saves every connection and
 * mapping into the TestConfig folder and loads them back before the worker starts, so the
 * settings' file round trip is part of each test. Results are checked by reading rows back with
 * Dump and by the operation logs that Logs finds by mapping ID. All tests reuse the table names
 * t_src, t_dst and t_keys on the same servers, so they depend on xUnit running one class's tests
 * in sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using MySql.Data.MySqlClient;
using Xunit;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegrator.Tests {
    /// <summary>
    /// DataIntegratorWorker.CopyData on PostgreSQL, MariaDB (MySQL kind) and ODBC (DSN gardetra_pg from .ci/servers),
    /// with the worker built the way ScheduleExecuter builds it.
    /// </summary>
    public class CopyEngineDatabaseTests {
        /// <summary>
        /// Default source rows. Dump renders them as "1a10,2b20" because it runs each row's id,
        /// name and qty together.
        /// </summary>
        const string Rows = "(1,'a',10),(2,'b',20)";

        static ConnectionTaskSetting Conn(TestConfig c, string kind) {
            if (kind == "pg") return c.Postgres("pg");
            var s = new ConnectionTaskSetting { ConnectionID = kind, ConnectionName = kind, DbAccessWay = AccessWay.Local };
            if (kind == "my") {
                s.DbType = DatabaseType.MySQL; s.MySQL_connectionWay = LocalDatabaseConnectionSet.Basic;
                s.MySQL_HOST = "127.0.0.1"; s.MySQL_PORT = 3306; s.MySQL_DATABASE = TestConfig.Database; s.MySQL_UserId = "root";
                s.SetMySQLUserPassword(TestConfig.MariaDbPassword, c.SystemId);
            } else {
                s.DbType = DatabaseType.ODBC; s.ODBC_connectionWay = LocalDatabaseConnectionSet.Basic; s.ODBC_DSN = "gardetra_pg";
                s.ODBC_SCHEMA = "public"; s.ODBC_UserId = "postgres"; s.DbProductName = DataSourceProductName.PostgreSQL;
                s.SetODBCUserPassword(TestConfig.PostgresPassword, c.SystemId);
            }
            return s;
        }

        /// <summary>
        /// Only "my" goes to MariaDB, on a fresh connection. Every other value, including "odbc",
        /// goes to TestConfig.PostgresSql. Each call sends the whole string as one command, even
        /// when it holds several statements.
        /// </summary>
        static void Sql(string kind, string sql) {
            if (kind == "my") using (var cn = new MySqlConnection(MyCs)) { cn.Open(); new MySqlCommand(sql, cn).ExecuteNonQuery(); }
            else TestConfig.PostgresSql(sql);
        }

        /// <summary>The rows of a query (by default t_dst), each row's values run together, rows joined by commas.</summary>
        static string Dump(string kind, string sql = "SELECT id, name, qty FROM t_dst ORDER BY id") {
            var rows = new List<string>();
            // Any kind other than "my" is read through Npgsql, so callers pass Side(kind) or "pg"
            // and never "odbc".
            using (var cn = kind == "my" ? (System.Data.Common.DbConnection)new MySqlConnection(MyCs) : new Npgsql.NpgsqlConnection(TestConfig.PostgresConnectionString)) {
                cn.Open();
                var cmd = cn.CreateCommand(); cmd.CommandText = sql;
                // Values are joined with no separator, so the row (1,'a',10) becomes "1a10". A
                // single-value query such as count(*) yields just that value, for example "0".
                using (var r = cmd.ExecuteReader()) while (r.Read()) rows.Add(string.Concat(Enumerable.Range(0, r.FieldCount).Select(r.GetValue)));
            }
            // A query with no rows gives an empty string.
            return string.Join(",", rows);
        }

        /// <summary>
        /// Direct MariaDB connection string for test setup and checks. It does not go through the
        /// engine's connection settings.
        /// </summary>
        static string MyCs => $"Server=127.0.0.1;Uid=root;Pwd={TestConfig.MariaDbPassword};Database={TestConfig.Database}";

        /// <summary>Source table t_src and target t_dst (id primary key, name, qty) on the given kinds, and a mapping between them.</summary>
        static TableMappingSetting Tables(string src, string dst, string srcRows = Rows, string dstRows = null) {
            // Both tables are rebuilt on every call so each test starts from known rows. The
            // target gets rows only when dstRows is given, for example "(2,'x',0),(3,'c',30)" in
            // UpdateModes.
            Sql(Side(src), "DROP TABLE IF EXISTS t_src; CREATE TABLE t_src(id int primary key, name varchar(20), qty int); INSERT INTO t_src VALUES " + srcRows);
            Sql(Side(dst), "DROP TABLE IF EXISTS t_dst; CREATE TABLE t_dst(id int primary key, name varchar(20), qty int)" + (dstRows == null ? "" : "; INSERT INTO t_dst VALUES " + dstRows));
            return Map(src, dst, "t_src", "t_dst", "id", "name", "qty");
        }

        /// <summary>
        /// Each call creates a new mapping ID. The mapping reads the whole table in Append mode,
        /// and each column maps to the same name.
        /// </summary>
        static TableMappingSetting Map(string src, string dst, string from, string to, params string[] columns) {
            var m = new TableMappingSetting {
                MappingID = DataIntegratorUtils.GetNewID(SettingFileType.Mapping), MappingName = "copy", ConnectionIDFrom = src, ConnectionIDTo = dst,
                SchemaNameFrom = Schema(src), TableNameFrom = from, SchemaNameTo = Schema(dst), TableNameTo = to,
                SelectMode = SelectTableMode.Table, UpdateMode = DataUpdateMode.Append
            };
            // Only a column named "id" is marked as the target key, so a Map over "k" alone has no
            // key column.
            m.ColumnMappings = columns.Select(n => new ColumnMappingSetting { ColumnNameFrom = n, ColumnNameTo = n, ColumnPKTo = n == "id" ? 1 : 0 }).ToList();
            return m;
        }

        /// <summary>
        /// Everything except "my" counts as PostgreSQL here, so the ODBC kind uses the pg side and
        /// the public schema.
        /// </summary>
        static DatabaseType Type(string kind) => kind == "my" ? DatabaseType.MySQL : DatabaseType.PostgreSQL;
        static string Side(string kind) => kind == "my" ? "my" : "pg";
        static string Schema(string kind) => kind == "my" ? TestConfig.Database : "public";

        /// <summary>Saves the settings to the config folder, reads them back as the service does and runs the mapping.</summary>
        static MappingWorkResult Run(TestConfig c, TableMappingSetting m, TableMappingSetting input = null) {
            // Saving again on every call means changes made to m between runs, such as a new
            // TableNameFrom or ConnectionIDTo, reach the worker. The saved connection IDs are the
            // kind names that the mappings reference.
            foreach (var k in new[] { "pg", "my", "odbc" }) c.Save(Conn(c, k), SettingFileType.Connection, k);
            foreach (var x in new[] { m, input }.Where(x => x != null)) c.Save(x, SettingFileType.Mapping, x.MappingID);
            // The mappings are reloaded from disk, so the worker gets deserialized copies rather
            // than m itself. The input mapping is found through m.InputMappingID, and
            // SingleOrDefault leaves it null when that ID matches no saved mapping.
            var maps = DataIntegratorUtils.LoadMappingSettingList(c.ConfigFolder);
            return c.Run(maps.Single(x => x.MappingID == m.MappingID), DataIntegratorUtils.LoadConnectionSettingList(c.ConfigFolder),
                input: maps.SingleOrDefault(x => x.MappingID == m.InputMappingID));
        }

        /// <summary>The operation logs written under the log root for a mapping, newest last.</summary>
        static List<OperationLogs> Logs(TestConfig c, TableMappingSetting m) =>
            c.ExecutionLogFiles().Where(f => Path.GetFileName(f).Contains(m.MappingID)).OrderBy(f => f).Select(f => OperationLogs.LoadXml(f)).ToList();

        /// <summary>
        /// Covers every pairing of PostgreSQL and MariaDB, plus an ODBC source into PostgreSQL.
        /// Each case expects both rows copied and exactly one succeeded log.
        /// </summary>
        [Theory]
        [InlineData("pg", "pg")]
        [InlineData("pg", "my")]
        [InlineData("my", "pg")]
        [InlineData("my", "my")]
        [InlineData("odbc", "pg")]
        public void CopiesBetweenKinds(string src, string dst) {
            using (var c = new TestConfig()) {
                var m = Tables(src, dst);
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m));
                Assert.Equal("1a10,2b20", Dump(Side(dst)));
                var log = Logs(c, m).Single();
                Assert.Equal(OperationStatus.Succeeded, log.Status);
            }
        }

        /// <summary>overwrite is Append with delete before (the replace that the CLI offers); deleteMerge is Merge with delete before;
        /// tempMerge is Merge through a temporary staging table.</summary>
        [Theory]
        [InlineData("pg", "append")]
        [InlineData("pg", "mergePk")]
        [InlineData("pg", "mergeColumns")]
        [InlineData("pg", "overwrite")]
        [InlineData("pg", "custom")]
        [InlineData("pg", "deleteMerge")]
        [InlineData("pg", "tempMerge")]
        [InlineData("my", "append")]
        [InlineData("my", "mergePk")]
        [InlineData("my", "mergeColumns")]
        [InlineData("my", "overwrite")]
        [InlineData("my", "custom")]
        [InlineData("my", "deleteMerge")]
        [InlineData("my", "tempMerge")]
        public void UpdateModes(string kind, string mode) {
            using (var c = new TestConfig()) {
                // For append, the target starts with id 3 only, so no key collides. Every other
                // mode starts the target with a conflicting (2,'x',0) plus an extra (3,'c',30).
                var m = Tables(kind, kind, "(1,'a',10),(2,'b',20)", mode == "append" ? "(3,'c',30)" : "(2,'x',0),(3,'c',30)");
                // "erge" matches mergePk, mergeColumns, deleteMerge and tempMerge.
                if (mode.Contains("erge")) m.UpdateMode = DataUpdateMode.Merge;
                // The id column's key flag is cleared, so the merge key can only come from
                // MergeKeyColumns.
                if (mode == "mergeColumns") {
                    m.MergeKeyStrategy = MergeKeyStrategy.ByColumns;
                    m.MergeKeyColumns.Add(new DataIntegratorStudio.Common.TableColumnInfo { ColumnName = "id" });
                    m.ColumnMappings[0].ColumnPKTo = 0;
                }
                m.DeleteTargetDataBeforeUpdate = mode == "overwrite" || mode == "deleteMerge";
                m.CreateStagingTableAsTempTable = mode == "tempMerge";
                if (mode == "custom") {
                    m.UpdateMode = DataUpdateMode.Custom;
                    // The staging table holds source ids 1 and 2, and only id 2 exists in the
                    // target. So (2,'x',0) becomes "2x1", id 3 is untouched, and id 1 is not
                    // inserted.
                    m.CustomDataUpdateSqlDetail = $"UPDATE t_dst SET qty = qty + 1 WHERE id IN (SELECT id FROM {m.StagingTableNameFullName(Type(kind), DataSourceProductName.Unknown)})";
                }
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m));
                // Worked through for merge: id 2 is updated to b20, id 1 is inserted and id 3 is
                // kept, giving "1a10,2b20,3c30". When the target is deleted first, only the two
                // source rows remain.
                string expected = mode == "append" ? "1a10,2b20,3c30" : mode == "overwrite" || mode == "deleteMerge" ? "1a10,2b20" : mode == "custom" ? "2x1,3c30" : "1a10,2b20,3c30";
                Assert.Equal(expected, Dump(kind));
                // The staging table must be gone after every mode. The count query against
                // information_schema returns "0".
                Assert.Equal("0", Dump(kind, $"SELECT count(*) FROM information_schema.tables WHERE table_name = '{m.StagingTableName}'"));
                Assert.Equal(OperationStatus.Succeeded, Logs(c, m).Single().Status);
            }
        }

        [Fact]
        public void RunsPreAndPostSql() {
            using (var c = new TestConfig()) {
                var m = Tables("pg", "my");
                m.HavePreprocessorSource = true; m.PreprocessorSourceSqlDetail = "UPDATE t_src SET qty = qty * 2";
                m.HavePostprocessorSource = true; m.PostprocessorSourceSqlDetail = "DELETE FROM t_src";
                m.HavePreprocessorTarget = true; m.PreprocessorTargetSqlDetail = "INSERT INTO t_dst VALUES (9,'z',90)";
                m.HavePostprocessorTarget = true; m.PostprocessorTargetSqlDetail = "UPDATE t_dst SET name = upper(name)";
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m));
                // The source pre-step doubles qty before the read (10 to 20, 20 to 40). The target
                // pre-step adds row 9 before the load, and the target post-step upper-cases every
                // name afterwards.
                Assert.Equal("1A20,2B40,9Z90", Dump("my"));
                // The source post-step ran after the copy and emptied t_src. count(*) in
                // PostgreSQL is bigint, hence 0L.
                Assert.Equal(0L, TestConfig.PostgresScalar("SELECT count(*) FROM t_src"));
            }
        }

        [Fact]
        public void IncrementalRunsReadFromTheWatermark() {
            using (var c = new TestConfig()) {
                var m = Tables("pg", "pg");
                // Existing rows get a fixed past timestamp, so the first run reads all of them.
                TestConfig.PostgresSql("ALTER TABLE t_src ADD upd timestamp NOT NULL DEFAULT '2000-01-01'");
                m.TableRetrievalModeFrom = TableRetrievalMode.Incremental; m.TableIncrementalKeyFrom = "upd"; m.TimeZoneIdTableIncrementalKeyFrom = "UTC";
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m));
                // After the first run, a watermark for this mapping is stored in the config
                // folder, and it names the key column.
                var mark = DataIntegratorUtils.LoadWatermark(c.ConfigFolder, m.MappingID);
                Assert.Equal("upd", mark.ColumnName);
                // Row 3 gets the current UTC time, which is later than the stored watermark, so
                // the second run reads only that row.
                TestConfig.PostgresSql("INSERT INTO t_src VALUES (3,'c',30, clock_timestamp() AT TIME ZONE 'UTC')");
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m));
                m.TableFilterFrom = "qty = 10 OR qty = 30";  // the filter's OR stays inside the watermark range
                // Rows 1 and 3 match the filter but lie at or below the watermark. NoData shows
                // that the filter's OR did not widen the read past the watermark condition.
                Assert.Equal(MappingWorkResult.NoData, Run(c, m));
                // Each row arrives exactly once: rows 1 and 2 in the first run and row 3 in the
                // second.
                Assert.Equal("1a10,2b20,3c30", Dump("pg"));
            }
        }

        // An incremental input mapping keeps its watermark once the mapping that takes its rows has run.
        [Fact]
        public void IncrementalInputMappingReadsOnlyNewRowsOnTheNextRun() {
            using (var c = new TestConfig()) {
                var m = Tables("pg", "pg", "(1,'a',10),(2,'b',20),(3,'c',30)");
                // The keys table carries its own timestamp column, so the input mapping can read
                // it incrementally.
                TestConfig.PostgresSql("DROP TABLE IF EXISTS t_keys; CREATE TABLE t_keys(k int, upd timestamp NOT NULL DEFAULT '2000-01-01'); INSERT INTO t_keys VALUES (1)");
                var input = Map("pg", "pg", "t_keys", "t_keys", "k");
                input.TableRetrievalModeFrom = TableRetrievalMode.Incremental; input.TableIncrementalKeyFrom = "upd"; input.TimeZoneIdTableIncrementalKeyFrom = "UTC";
                // The main mapping reads one source row for each key that the input mapping
                // delivers, bound to @k from column k.
                m.InputMappingID = input.MappingID; m.SelectMode = SelectTableMode.CustomeSql; m.CustomSqlFrom = "SELECT id, name, qty FROM t_src WHERE id = @k";
                m.ParameterMappings.Add(new BindParameterSetting { SourceColumnName = "k", ParameterName = "@k", ParameterType = "NpgsqlDbType.Integer" });
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m, input));
                // With no new keys past the input mapping's watermark, the second run finds no
                // data.
                Assert.Equal(MappingWorkResult.NoData, Run(c, m, input));
                TestConfig.PostgresSql("INSERT INTO t_keys VALUES (3, clock_timestamp() AT TIME ZONE 'UTC')");
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m, input));
                // Row 2 is never copied because its id never appears in t_keys.
                Assert.Equal("1a10,3c30", Dump("pg"));
            }
        }

        /// <summary>
        /// Covers PerRow and Batch on PostgreSQL, Batch on MariaDB, and PerRow over ODBC with a
        /// positional "?" placeholder, whose parameter is named "?1".
        /// </summary>
        [Theory]
        [InlineData("pg", "PerRow", "@k", "NpgsqlDbType.Integer")]
        [InlineData("pg", "Batch", "@k", "NpgsqlDbType.Integer")]
        [InlineData("my", "Batch", "@k", "MySqlDbType.Int32")]
        [InlineData("odbc", "PerRow", "?", "OdbcType.Int")]
        public void CustomSelectBindsInputMappingRows(string kind, string mode, string parameter, string type) {
            using (var c = new TestConfig()) {
                var m = Tables(kind, "pg", "(1,'a',10),(2,'b',20),(3,'c',30)");
                Sql(Side(kind), "DROP TABLE IF EXISTS t_keys; CREATE TABLE t_keys(k int); INSERT INTO t_keys VALUES (1),(3)");
                var input = Map(kind, kind, "t_keys", "t_keys", "k");
                m.InputMappingID = input.MappingID; m.BindParameterProcessingMode = mode;
                m.SelectMode = SelectTableMode.CustomeSql; m.CustomSqlFrom = "SELECT id, name, qty FROM t_src WHERE id = " + parameter;
                m.ParameterMappings.Add(new BindParameterSetting { SourceColumnName = "k", ParameterName = parameter == "?" ? "?1" : parameter, ParameterType = type });
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m, input));
                Assert.Equal("1a10,3c30", Dump("pg"));
                var logs = Logs(c, m);  // the input mapping's operation, then one per row (PerRow) or one for all rows
                // There are two keys (1 and 3). PerRow gives the input operation plus one log per
                // key, which is 3. Batch gives the input operation plus one, which is 2.
                Assert.Equal(mode == "PerRow" ? 3 : 2, logs.Count);
                Assert.All(logs, l => Assert.Equal(OperationStatus.Succeeded, l.Status));
            }
        }

        [Fact]
        public void RunsProcessorsAndWritesTheOperationLog() {
            using (var c = new TestConfig()) {
                TestConfig.PostgresSql("DROP TABLE IF EXISTS t_done; CREATE TABLE t_done(what varchar(10))");
                // Each processor inserts its label into t_done on PostgreSQL, so t_done records
                // which outcome handlers ran.
                TableMappingCustomProcessor Processor(string what) => new TableMappingCustomProcessor { HaveSqlExecutionProcessor = true, ConnectionID = "pg", ProcessorSqlDetail = $"INSERT INTO t_done VALUES ('{what}')" };
                var m = Tables("pg", "my");
                m.ProcessorOnSuccess = Processor("success"); m.ProcessorOnFailure = Processor("failure"); m.ProcessorOnNoData = Processor("nodata");
                // Three runs in turn: a normal copy, an empty source that gives NoData, and a
                // missing source table that gives Error.
                Assert.Equal(MappingWorkResult.HaveData, Run(c, m));
                TestConfig.PostgresSql("DELETE FROM t_src");
                Assert.Equal(MappingWorkResult.NoData, Run(c, m));
                m.TableNameFrom = "t_missing";
                Assert.Equal(MappingWorkResult.Error, Run(c, m));
                // One row per outcome, in the order of the runs.
                Assert.Equal("success,nodata,failure", string.Join(",", Enumerable.Range(0, 3).Select(i => TestConfig.PostgresScalar($"SELECT what FROM t_done OFFSET {i} LIMIT 1"))));
                var logs = Logs(c, m);
                // The first run's last operation records the path of its execution log file. The
                // file name is the mapping name "copy", the mapping ID and a digit stamp, under
                // four-, eight- and two-digit folders.
                Assert.Matches($@"ExecutionLog/\d{{4}}/\d{{8}}/\d{{2}}/copy_{m.MappingID}_0_\d{{14}}\.\d{{3}}_0\.xml$", logs[0].OperationList.Last().DetailMessage);
                Assert.Equal(new[] { OperationStatus.Succeeded, OperationStatus.Succeeded, OperationStatus.Failed }, logs.Select(l => l.Status).ToArray());
                Assert.Contains(logs[2].OperationList, d => d.Operation == OperationFlag.MappingTask && d.ErrorMessage.Contains("t_missing"));
                m.ConnectionIDTo = "deleted";  // the target fails before its connection exists: still an error run, not a crash
                // The ID "deleted" matches no saved connection, and the worker must still return
                // Error rather than throw.
                Assert.Equal(MappingWorkResult.Error, Run(c, m));
            }
        }

        [Theory]
        [InlineData("pg", "t_missing", "id", "t_dst")]
        [InlineData("my", "t_missing", "id", "t_dst")]
        [InlineData("pg", "t_src", "no_such", "t_dst")]
        [InlineData("my", "t_src", "no_such", "t_dst")]
        [InlineData("pg", "t_src", "id", "t_missing")]
        [InlineData("my", "t_src", "id", "t_missing")]
        public void WrongInputEndsInError(string kind, string from, string column, string to) {
            using (var c = new TestConfig()) {
                // The target starts with (5,'e',50). The last check shows that a failed run leaves
                // this row as the target's only content.
                var m = Tables(kind, kind, dstRows: "(5,'e',50)");
                // Each case breaks exactly one thing: the source table, the source column of the
                // id mapping, or the target table.
                m.TableNameFrom = from; m.ColumnMappings[0].ColumnNameFrom = column; m.TableNameTo = to;
                Assert.Equal(MappingWorkResult.Error, Run(c, m));
                var log = Logs(c, m).Single();
                Assert.Equal(OperationStatus.Failed, log.Status);
                // The error message must name whatever is missing: the table when column is "id",
                // otherwise the column.
                Assert.Contains(log.OperationList, d => d.Operation == OperationFlag.MappingTask && d.ErrorMessage.Contains(column == "id" ? "t_missing" : column));
                Assert.Equal("5e50", Dump(kind));
            }
        }
    }
}
