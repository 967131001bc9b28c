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
        /// ScheduleTask built from the basic setting file, as the service's OnStart does, started by the
        /// instruction file, runs a daily schedule due 10 seconds later: the rows reach the target
        /// and the status and execution log are written.
        /// </summary>
        [Fact]
        public void DueScheduleRunsItsMapping() {
            using (var config = new TestConfig()) {
                TestConfig.PostgresSql("DROP TABLE IF EXISTS svc_src; DROP TABLE IF EXISTS svc_dst; CREATE TABLE svc_src(id int primary key, name varchar(20)); CREATE TABLE svc_dst(id int primary key, name varchar(20)); INSERT INTO svc_src VALUES (1,'a'),(2,'b'),(3,'c');");
                config.Save(config.Postgres("SRC"), CommonEnums.SettingFileType.Connection, "SRC");
                config.Save(config.Postgres("DST"), CommonEnums.SettingFileType.Connection, "DST");
                string mappingId = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Mapping);
                var mapping = new TableMappingSetting { MappingID = mappingId, MappingName = "svc", ConnectionIDFrom = "SRC", ConnectionIDTo = "DST",
                    SchemaNameFrom = "public", TableNameFrom = "svc_src", SchemaNameTo = "public", TableNameTo = "svc_dst",
                    SelectMode = CommonEnums.SelectTableMode.Table, UpdateMode = CommonEnums.DataUpdateMode.Append,
                    ColumnMappings = new List<ColumnMappingSetting> {
                        new ColumnMappingSetting { ColumnNameFrom = "id", ColumnNameTo = "id" },
                        new ColumnMappingSetting { ColumnNameFrom = "name", ColumnNameTo = "name" } } };
                config.Save(mapping, CommonEnums.SettingFileType.Mapping, mappingId);
                DateTime due = DateTime.Now.AddSeconds(10);
                config.Save(new ScheduleSetting { ScheduleID = "S1", ScheduleName = "daily", IsEnable = true, ScheduleStartType = CommonEnums.ScheduleType.Daily,
                    StartTime = due, PeriodFrom = due.AddDays(-1), PeriodTo = due.AddDays(1), TargetMappingTasks = new List<string> { mappingId } },
                    CommonEnums.SettingFileType.Schedule, "S1");
                config.Save(new WorkerAgentSetting { WorkerAgentID = "localhost", WorkerAgentName = "localhost" }, CommonEnums.SettingFileType.WorkerAgent, "localhost");
                config.Save(new WorkerAgentInstruction { WorkerAgentID = "localhost", InstructionType = CommonEnums.WorkerAgentInstructionType.RunTaskScheduleInstruction,
                    RunTaskScheduleInstruction = true, LastUpdateTime = DateTime.Now }, CommonEnums.SettingFileType.WorkerAgentInstruction, "localhost");

                var task = new ScheduleTask(config.BasicSettingPath);
                task.StartTimer();
                var clock = Stopwatch.StartNew();
                while (Convert.ToInt64(TestConfig.PostgresScalar("SELECT count(*) FROM svc_dst")) < 3 && clock.Elapsed.TotalSeconds < 60) Thread.Sleep(500);
                task.StopTimer();

                Assert.Equal(3L, TestConfig.PostgresScalar("SELECT count(*) FROM svc_dst"));
                var status = (WorkerAgentStatus)GardetraSettings.LoadFromXml(DataIntegratorUtils.GetSettingFileName(config.ConfigFolder, CommonEnums.SettingFileType.WorkerAgentStatus, "localhost"), typeof(WorkerAgentStatus));
                Assert.Equal(CommonEnums.ServiceAgentStatus.Running, status.CurrentServiceAgentStatus);
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(config.Basic.LogFileRootPath, "ExecutionLog"), "*.xml", SearchOption.AllDirectories));
            }
        }
    }
}
