/*
 * Drives the worker service end to end against the local PostgreSQL test database and checks its
 * copies, status file and logs. ScheduleCopy writes every setting file a run needs into a
 * TestConfig folder: two connections, a mapping, a daily schedule due a few seconds ahead, a
 * worker agent and a start instruction. The first test builds ScheduleTask in process and polls
 * the target table. The second starts the real service under mono-service in its own mount
 * namespace, stops it mid-copy and checks that the target stays empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using Xunit;

namespace DataIntegrator.Tests {
    public class ServiceTests {
        /// <summary>
        /// The PostgreSQL tables `table`_src and `table`_dst copied by a mapping that a daily schedule runs `seconds` from now,
        /// on agent localhost, which a start instruction starts.
        /// </summary>
        private static void ScheduleCopy(TestConfig config, string table, int seconds) {
            config.Save(config.Postgres("SRC"), CommonEnums.SettingFileType.Connection, "SRC");
            config.Save(config.Postgres("DST"), CommonEnums.SettingFileType.Connection, "DST");
            // The mapping ID is freshly generated, while the schedule (S1) and the agent
            // (localhost) use fixed IDs; the schedule lists the mapping by this ID.
            string mappingId = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Mapping);
            var mapping = new TableMappingSetting { MappingID = mappingId, MappingName = table, ConnectionIDFrom = "SRC", ConnectionIDTo = "DST",
                SchemaNameFrom = "public", TableNameFrom = table + "_src", SchemaNameTo = "public", TableNameTo = table + "_dst",
                SelectMode = CommonEnums.SelectTableMode.Table, UpdateMode = CommonEnums.DataUpdateMode.Append,
                ColumnMappings = new List<ColumnMappingSetting> {
                    new ColumnMappingSetting { ColumnNameFrom = "id", ColumnNameTo = "id" },
                    new ColumnMappingSetting { ColumnNameFrom = "name", ColumnNameTo = "name" } } };
            config.Save(mapping, CommonEnums.SettingFileType.Mapping, mappingId);
            // The start time is now plus `seconds`, and the period spans a day either side of it,
            // so today falls inside the period whenever the test runs.
            DateTime due = DateTime.Now.AddSeconds(seconds);
            config.Save(new ScheduleSetting { ScheduleID = "S1", ScheduleName = "daily", IsEnable = true, ScheduleStartType = CommonEnums.ScheduleType.Daily,
                StartTime = due, PeriodFrom = due.AddDays(-1), PeriodTo = due.AddDays(1), TargetMappingTasks = new List<string> { mappingId } },
                CommonEnums.SettingFileType.Schedule, "S1");
            config.Save(new WorkerAgentSetting { WorkerAgentID = "localhost", WorkerAgentName = "localhost" }, CommonEnums.SettingFileType.WorkerAgent, "localhost");
            config.Save(new WorkerAgentInstruction { WorkerAgentID = "localhost", InstructionType = CommonEnums.WorkerAgentInstructionType.RunTaskScheduleInstruction,
                RunTaskScheduleInstruction = true, LastUpdateTime = DateTime.Now }, CommonEnums.SettingFileType.WorkerAgentInstruction, "localhost");
        }

        /// <summary>
        /// ScheduleTask built from the basic setting file, as the service's OnStart does, started by the
        /// instruction file, runs a daily schedule due 10 seconds later: the rows reach the target
        /// and the status and execution log are written.
        /// </summary>
        [Fact]
        public void DueScheduleRunsItsMapping() {
            // Disposing the config deletes its temporary root, with the settings and logs the run
            // wrote there.
            using (var config = new TestConfig()) {
                TestConfig.PostgresSql("DROP TABLE IF EXISTS svc_src; DROP TABLE IF EXISTS svc_dst; CREATE TABLE svc_src(id int primary key, name varchar(20)); CREATE TABLE svc_dst(id int primary key, name varchar(20)); INSERT INTO svc_src VALUES (1,'a'),(2,'b'),(3,'c');");
                ScheduleCopy(config, "svc", 10);

                var task = new ScheduleTask(config.BasicSettingPath);
                task.StartTimer();
                var clock = Stopwatch.StartNew();
                while (Convert.ToInt64(TestConfig.PostgresScalar("SELECT count(*) FROM svc_dst")) < 3 && clock.Elapsed.TotalSeconds < 60) Thread.Sleep(500);
                // The timer is stopped before the asserts, so no later run adds rows or rewrites
                // the status file while they are read.
                task.StopTimer();

                Assert.Equal(3L, TestConfig.PostgresScalar("SELECT count(*) FROM svc_dst"));
                // The agent status is read back from the settings file stored under the ID
                // localhost, the same agent ID the instruction used.
                var status = (WorkerAgentStatus)GardetraSettings.LoadFromXml(DataIntegratorUtils.GetSettingFileName(config.ConfigFolder, CommonEnums.SettingFileType.WorkerAgentStatus, "localhost"), typeof(WorkerAgentStatus));
                Assert.Equal(CommonEnums.ServiceAgentStatus.Running, status.CurrentServiceAgentStatus);
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(config.Basic.LogFileRootPath, "ExecutionLog"), "*.xml", SearchOption.AllDirectories));
            }
        }

        /// <summary>
        /// The service under mono-service, stopped while its schedule copies into the staging table (Parallel.For): the
        /// process ends within seconds and the target holds no rows. mono-service reads the basic setting
        /// file from /usr/share/IxreRen/Gardetra, which a private mount namespace points at the test's own.
        /// </summary>
        [Fact]
        public void StopDuringACopyEndsTheProcess() {
            using (var config = new TestConfig()) {
                // 300000 source rows keep the copy busy long enough to stop the service in the
                // middle of it.
                TestConfig.PostgresSql("DROP TABLE IF EXISTS stop_src; DROP TABLE IF EXISTS stop_dst; CREATE TABLE stop_src(id int primary key, name varchar(20)); CREATE TABLE stop_dst(id int primary key, name varchar(20)); INSERT INTO stop_src SELECT g, 'name' || g FROM generate_series(1, 300000) g;");
                ScheduleCopy(config, "stop", 8);
                // `shared` is Root/share; it gets a Gardetra subfolder holding a copy of the basic
                // setting file.
                string shared = Directory.CreateDirectory(Path.Combine(config.Root, "share", "Gardetra")).Parent.FullName;
                File.Copy(config.BasicSettingPath, Path.Combine(shared, "Gardetra", "GardetraWorkerBasic.config"));
                string exe = typeof(DataIntegratorService.GardetraService).Assembly.Location;
                // The bind mount below needs this directory to exist as its mount point.
                Directory.CreateDirectory("/usr/share/IxreRen");
                // `unshare -m` runs bash in a private mount namespace, so the bind mount is seen
                // only by this process. `exec` then replaces bash with mono-service, so service.Id
                // is the pid of the service itself. --no-daemon keeps it in the foreground, the
                // lock file lives under Root, and -d sets its working directory to the folder of
                // the service assembly.
                using (var service = Process.Start(new ProcessStartInfo("unshare", $"-m bash -c \"mount --bind '{shared}' /usr/share/IxreRen && exec mono-service --no-daemon -l:'{config.Root}/service.lock' -d:'{Path.GetDirectoryName(exe)}' DataIntegratorService.exe\"") { UseShellExecute = false })) {
                    try {
                        var clock = Stopwatch.StartNew();
                        while (Convert.ToInt64(TestConfig.PostgresScalar("SELECT count(*) FROM pg_stat_activity WHERE state = 'active' AND query LIKE 'INSERT INTO %W_stop_dst%'")) == 0 && clock.Elapsed.TotalSeconds < 60) Thread.Sleep(200);
                        // a few seconds into the staging inserts, while Parallel.For's tasks run
                        Thread.Sleep(5000);
                        // Had the service already exited, the stop below would prove nothing.
                        Assert.False(service.HasExited);
                        // kill with no signal option sends SIGTERM, the stop request mono-service
                        // handles.
                        Process.Start("kill", service.Id.ToString()).WaitForExit();
                        Assert.True(service.WaitForExit(15000), "the service process still runs after its stop");
                        // The rows that were already staged must never reach the target.
                        Assert.Equal(0L, TestConfig.PostgresScalar("SELECT count(*) FROM stop_dst"));
                    }
                    finally {
                        // Runs even when an assertion failed, so no service process or test table
                        // outlives the test.
                        if (!service.HasExited) service.Kill();
                        TestConfig.PostgresSql("DROP TABLE stop_src; DROP TABLE stop_dst");
                    }
                }
            }
        }
    }
}
