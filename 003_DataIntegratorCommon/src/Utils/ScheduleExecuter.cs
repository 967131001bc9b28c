/*
 * Runs the table-mapping tasks of one schedule, either in parallel or in series, and re-runs
 * mappings that failed. An instance is built from a schedule for ExeSchedule or from a list of due
 * retries for ExeRetry. The caller must fill the public setting lists first, because mappings,
 * connections, mail templates and schedules are looked up only there. Each mapping run creates a
 * DataIntegratorWorker and claims the mapping's slot in the shared executing-task cache of
 * GardetraMemoryCaches, so a second run of the same mapping is skipped while the first holds the
 * slot. It then calls CopyData and releases the slot afterwards. Parallel runs send failures to
 * the retry cache for a later ExeRetry, while serial runs retry in place by sleeping.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Setting.TriggerFileClear;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DataIntegratorCommon.Utils
{
    public class ScheduleExecuter
    {
        /// <summary>
        /// Only the schedule constructor sets this, and ExeSchedule reads it, so ExeSchedule needs
        /// an instance built that way.
        /// </summary>
        private ScheduleSetting ScheSetting;
        /// <summary>
        /// Passed to TriggerFileCleaner.Clear when ExeSchedule finishes.
        /// </summary>
        public TriggerFileClearBatch TriggerFileClearBatch { get; set; }

        /// <summary>
        /// These public fields start empty and are filled by the caller. Each mapping run copies
        /// the connection and mail-template lists before handing them to its worker.
        /// </summary>
        public GardetraSystemSettings SystemSettings = new GardetraSystemSettings();
        public List<ConnectionTaskSetting> LstConnnectionSetting = new List<ConnectionTaskSetting>();
        public List<TableMappingSetting> LstTableMappingSetting = new List<TableMappingSetting>();
        public List<MailTemplateSetting> LstMailTemplateSetting = new List<MailTemplateSetting>();
        public List<ScheduleSetting> LstSchedulsSetting = new List<ScheduleSetting>();
        public WorkerAgentSetting CurrentWorkerAgentSetting = new WorkerAgentSetting();
        public List<TaskRetry> RetryTaskList = new List<TaskRetry>();

        public ScheduleExecuter(ScheduleSetting _schedule)
        {
            this.ScheSetting = _schedule;
        }
        /// <summary>
        /// Copies the given list, so later changes to the caller's list do not change which retries
        /// this instance runs.
        /// </summary>
        public ScheduleExecuter(List<TaskRetry> retryTaskList)
        {
            RetryTaskList = new List<TaskRetry>(retryTaskList);
        }

        /// <summary>
        /// Processes each queued retry once, in order, on the calling thread. A retry whose
        /// schedule is not in LstSchedulsSetting is logged and dropped. A retry whose mapping is
        /// still running goes back into the retry cache for RetryIntervalMinutes later, keeping its
        /// retry count unchanged.
        /// </summary>
        public void ExeRetry()
        {
            string RetryLogMessage = string.Empty;

            for (int i = 0; i < RetryTaskList.Count; i++)
            {
                var retryTask = RetryTaskList[i];
                string OperationID = "";

                var theSchedule = new ScheduleSetting();
                if (!DataIntegratorUtils.FindScheduleSettingByID(LstSchedulsSetting, retryTask.ScheduleID, ref theSchedule) )
                {
                    RetryLogMessage = string.Format("Schedule id not found.({0})", retryTask.ScheduleID);
                    Console.WriteLine(RetryLogMessage);
                    DataIntegratorUtils.log.Warn(RetryLogMessage);
                }
                else if ( !isExecutingTask(retryTask.MappingId, ref OperationID))
                {
                    // RetryNumberOfTimes is passed on so ExeMappingTaskParallel can decide whether
                    // another retry is still allowed.
                    ExeMappingTaskParallel(retryTask.MappingId
                        , retryTask.RetryNumberOfTimes
                        , theSchedule
                        , retryTask.RunId
                        );
                }
                else
                {
                    RetryLogMessage = string.Format("{0}{1} is running , Wait another {2} minutes."
                        , DateTime.Now.ToString()
                        , retryTask.MappingId
                        , theSchedule.RetryIntervalMinutes);
                    DataIntegratorUtils.log.Info(RetryLogMessage);
                    Console.WriteLine(RetryLogMessage);

                    AddRetryMapping(DateTime.Now.AddMinutes(theSchedule.RetryIntervalMinutes), retryTask);
                }
            }
        }

        /// <summary>
        /// Hands the retry and its due time to the shared cache; nothing here runs it.
        /// </summary>
        private void AddRetryMapping(DateTime retryDateTime, TaskRetry retryTask)
        {
            Common.GardetraMemoryCaches.AddRetryTaskToCache(retryDateTime, retryTask);
        }

        /// <summary>
        /// Runs every mapping listed in the schedule. The finally block then clears trigger files
        /// whether the run ended normally, stopped early or threw.
        /// </summary>
        public void ExeSchedule()
        {
            string RunId;

            try
            {
                RunId = string.Empty;

                // Only UnifiedWatermark mode gets a run id. It is created once here and shared by
                // every mapping of this run, and other modes pass the empty string.
                if (ScheSetting.IncrementalExeMode == DataIntegratorCommon.Common.CommonEnums.SchedulerIncrementalExeMode.UnifiedWatermark)
                {
                    RunId = DataIntegratorUtils.GetGuidID("SR");
                }

                if (ScheSetting.ExecuteWay == Common.CommonEnums.ScheduleExecuteWay.Parallel)
                {
                    // ScheduleParallelDegree caps how many mappings run at once: -1 means no
                    // limit, and 0 makes ParallelOptions throw. Every iteration starts at retry
                    // count 0.
                    ParallelOptions options = new ParallelOptions() { MaxDegreeOfParallelism = ScheSetting.ScheduleParallelDegree };
                    Parallel.For(0, ScheSetting.TargetMappingTasks.Count, options, iMap =>
                    {
                        var MappingId = ScheSetting.TargetMappingTasks[iMap];
                        ExeMappingTaskParallel(MappingId, 0, ScheSetting, RunId);
                        return;
                    });
                }
                else if (ScheSetting.ExecuteWay == Common.CommonEnums.ScheduleExecuteWay.Serial)
                {

                    // Runs mappings in list order. Each call may block through its own retries
                    // before the next mapping starts.
                    for (int iMap = 0; iMap < ScheSetting.TargetMappingTasks.Count; iMap++)
                    {
                        var MappingId = ScheSetting.TargetMappingTasks[iMap];
                        var WorkResult = ExeMappingTaskSerial(MappingId, ScheSetting, RunId);

                        // The remaining mappings are skipped only when the matching flag is set;
                        // otherwise an Error or NoData result moves on to the next mapping.
                        if (WorkResult == Common.CommonEnums.MappingWorkResult.Error && ScheSetting.ScheduleSerialStopOnError)
                        {
                            DataIntegratorUtils.log.Warn(string.Format("Mapping task execution failed ({0}) , Subsequent Mapping task will be skipped."
                                , MappingId));
                            break;
                        }
                        else if (WorkResult == Common.CommonEnums.MappingWorkResult.NoData && ScheSetting.ScheduleSerialStopOnNoData)
                        {
                            DataIntegratorUtils.log.Warn(string.Format("Mapping task execution results: No data. ({0}) , Subsequent Mapping task will be skipped."
                               , MappingId));
                            break;
                        }
                    }
                }
            }
            finally
            {
                // 終了処理
                TriggerFileCleaner.Clear(TriggerFileClearBatch, ScheSetting);
                        
            }
        }

        /// <summary>
        /// Runs one mapping once and, on an Error result, queues a retry instead of retrying here.
        /// If the mapping id, or its input mapping id, is not in LstTableMappingSetting, the method
        /// returns without logging.
        /// </summary>
        private void ExeMappingTaskParallel(string MappingId
            , int retryNumberOfTimes
            , ScheduleSetting scheSetting
            , string runId
            )
        {
            TableMappingSetting theMapping = new TableMappingSetting();
            TableMappingSetting thePreMapping = new TableMappingSetting();

            if (!DataIntegratorUtils.FindTableMappingSettingByID(LstTableMappingSetting, MappingId, ref theMapping))
            {
                return;
            }
            if (theMapping.HaveInputMapping)
            {
                if (!DataIntegratorUtils.FindTableMappingSettingByID(LstTableMappingSetting, theMapping.InputMappingID, ref thePreMapping))
                {
                    return;
                }
            }

            // Gives the worker its own List instances, while the setting objects inside them are
            // still shared.
            List<ConnectionTaskSetting> lstConnsTask = LstConnnectionSetting.ToList();
            List<MailTemplateSetting> lstMailTemplate = LstMailTemplateSetting.ToList();

            string OpId = string.Empty;
            bool ReleaseViewState = true;

            try
            {
                using (DataIntegratorWorker Worker = new DataIntegratorWorker(SystemSettings
                        , theMapping
                        , lstConnsTask
                        , lstMailTemplate
                        , CurrentWorkerAgentSetting
                        , scheSetting
                        , thePreMapping
                        , runId))
                {
                    OpId = Worker.OperationId;

                    // The slot counts as held only when the cache accepts the claim and the ref
                    // value still equals this worker's id. The id that comes back in OpId is the
                    // one passed to WriteSkipLog on the other branch.
                    if (AddExecutingTask(theMapping.MappingID, ref OpId) && OpId == Worker.OperationId)
                    {
                        // add next retry mapping to list if necessary
                        if (Worker.CopyData() == Common.CommonEnums.MappingWorkResult.Error)
                        {
                            // Example: with RetryCount 2, the first run (0) and retries 1 and 2
                            // can each fail. Since 2 is not below 2, no further retry is queued,
                            // which gives three runs at most.
                            if (scheSetting.NeedRetry && retryNumberOfTimes < scheSetting.RetryCount)
                            {
                                Setting.TaskRetry tr = new Setting.TaskRetry(theMapping.MappingID
                                    , retryNumberOfTimes + 1
                                    , scheSetting.ScheduleID
                                    , runId
                                )
                                { ConfigFilePath = SystemSettings.WorkerBasicSetting.ConfigFilePath };

                                DataIntegratorUtils.log.Warn(string.Format("Mapping Error ({0}) , GARDETRA Will Retry."
                                    , MappingId));
                                AddRetryMapping(DateTime.Now.AddMinutes(scheSetting.RetryIntervalMinutes), tr);
                            }
                        }
                    }
                    else
                    {
                        DataIntegratorUtils.log.Warn(string.Format("Another thread is executing same mapping ({0}) , The task will be skipped."
                            , MappingId));

                        Worker.WriteSkipLog(OpId);
                        // The slot belongs to the other operation, so the finally block must not
                        // remove it.
                        ReleaseViewState = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and mailed but never turned into a queued retry.
                DataIntegratorUtils.log.Error(ex.Message);
                DataIntegratorUtils.SendSystemMail(SystemSettings, string.Empty
                              , ex.Message
                              , Common.CommonEnums.SystemMailLevel.Error
                              , CurrentWorkerAgentSetting.WorkerAgentName
                              , scheSetting.ScheduleName
                              , theMapping.MappingName
                              , LstMailTemplateSetting);
            }
            finally
            {
                // This runs after the worker has been disposed, because the using block closes
                // before the finally block.
                if (ReleaseViewState)
                {
                    RemoveExecutingTask(theMapping.MappingID);
                }

                theMapping = null;
                lstConnsTask = null;
                lstMailTemplate = null;
            }
        }

        /// <summary>
        /// Runs one mapping with up to RetryCount + 1 attempts on this thread and returns the last
        /// result, which ExeSchedule uses for its stop rules. A mapping that cannot be found
        /// returns Error.
        /// </summary>
        private Common.CommonEnums.MappingWorkResult ExeMappingTaskSerial(string MappingId
            , ScheduleSetting scheSetting
            , string runId
            )
        {
            Common.CommonEnums.MappingWorkResult WorkResult = Common.CommonEnums.MappingWorkResult.Error;
            int executionCount = 0;
            TableMappingSetting theMapping = new TableMappingSetting();
            TableMappingSetting thePreMapping = new TableMappingSetting();

            if (!DataIntegratorUtils.FindTableMappingSettingByID(LstTableMappingSetting, MappingId, ref theMapping))
            {
                return Common.CommonEnums.MappingWorkResult.Error;
            }

            if (theMapping.HaveInputMapping)
            {
                if (!DataIntegratorUtils.FindTableMappingSettingByID(LstTableMappingSetting, theMapping.InputMappingID, ref thePreMapping))
                {
                    return Common.CommonEnums.MappingWorkResult.Error;
                }
            }

            List<ConnectionTaskSetting> lstConnsTask = LstConnnectionSetting.ToList();
            List<MailTemplateSetting> lstMailTemplate = LstMailTemplateSetting.ToList();

            string OpId = string.Empty;
            bool ReleaseViewState = true;

            try
            {
                using (DataIntegratorWorker Worker = new DataIntegratorWorker(SystemSettings
                        , theMapping
                        , lstConnsTask
                        , lstMailTemplate
                        , CurrentWorkerAgentSetting
                        , scheSetting
                        , thePreMapping
                        , runId))
                {
                    // Example: with RetryCount 2 and RetryIntervalMinutes 5, the first attempt
                    // starts after about 1 second and each later attempt starts 5 minutes after
                    // the previous one failed. The loop stops early as soon as a result other than
                    // Error comes back.
                    while ( WorkResult == Common.CommonEnums.MappingWorkResult.Error && executionCount <= scheSetting.RetryCount)
                    {
                        if(executionCount > 0)
                        {
                            // Blocks the thread for the whole interval; the minutes are converted
                            // to milliseconds, so 5 becomes 300000.
                            Thread.Sleep(scheSetting.RetryIntervalMinutes * 60 * 1000);
                        }
                        else
                        {
                            Thread.Sleep(1000);
                        }

                        // Each attempt gets a fresh operation id before it tries to claim the
                        // slot.
                        Worker.SetOperationId();
                        OpId = Worker.OperationId;

                        if ( AddExecutingTask(theMapping.MappingID, ref OpId) && OpId == Worker.OperationId)
                        {
                            // Set back to true because an earlier skipped attempt may have cleared
                            // it.
                            ReleaseViewState = true;
                            WorkResult = Worker.CopyData();

                            if(WorkResult == Common.CommonEnums.MappingWorkResult.Error)
                            {
                                // Frees the slot right after a failure so the next attempt can
                                // claim it again. After success or NoData the slot stays held
                                // until the finally block.
                                RemoveExecutingTask(theMapping.MappingID);
                            }

                            executionCount++;
                        }
                        else
                        {

                            DataIntegratorUtils.log.Warn(string.Format("Another thread is executing same mapping ({0}) , The task will be skipped."
                                , MappingId));
                            Worker.WriteSkipLog( OpId);
                            // The slot belongs to the other running operation, so it is not
                            // released in finally unless a later attempt gets the slot.
                            ReleaseViewState = false;
                            // A skipped attempt counts toward the attempt limit just like a
                            // failure.
                            WorkResult = Common.CommonEnums.MappingWorkResult.Error;
                            executionCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Error(ex.Message);
                DataIntegratorUtils.SendSystemMail(SystemSettings
                        , string.Empty
                        , ex.Message
                        , Common.CommonEnums.SystemMailLevel.Error
                        , CurrentWorkerAgentSetting.WorkerAgentName
                        , scheSetting.ScheduleName
                        , theMapping.MappingName
                        , LstMailTemplateSetting);
                // An exception, including one from the worker constructor, ends all attempts and
                // returns Error.
                WorkResult = Common.CommonEnums.MappingWorkResult.Error;
            }
            finally
            {
                if (ReleaseViewState)
                {
                    RemoveExecutingTask(theMapping.MappingID);
                }

                theMapping = null;
                lstConnsTask = null;
                lstMailTemplate = null;
            }

            return WorkResult;
        }

        /// <summary>
        /// Only queries the shared cache and claims nothing; ExeRetry calls it before re-running a
        /// mapping.
        /// </summary>
        public bool isExecutingTask(string MappingId, ref string OperationId)
        {
            return Common.GardetraMemoryCaches.isExecutingTask(MappingId, ref OperationId);
        }
        /// <summary>
        /// Tries to claim the mapping in the shared cache. When the claim is refused, it logs a
        /// warning that includes the operation id the ref parameter holds afterwards.
        /// </summary>
        private bool AddExecutingTask(string MappingId, ref string OperationId)
        {
            var result = Common.GardetraMemoryCaches.AddExecutingTask(MappingId, ref OperationId);
            if( result == false)
            {
                DataIntegratorUtils.log.Warn(string.Format("Add ExecutingTask failed. (Mapping ID:{0} , Current Operation ID:{1})"  , MappingId, OperationId));
            }
            return result;
        }

        /// <summary>
        /// Errors from the cache are logged and swallowed, so releasing a slot inside a finally
        /// block never replaces the original exception or result.
        /// </summary>
        private void RemoveExecutingTask(string MappingId)
        {
            try
            {
                Common.GardetraMemoryCaches.RemoveExecutingTask(MappingId);
            }
            catch(Exception ex)
            {
                DataIntegratorUtils.log.Error(ex.Message);
            }
        }
    }
}
