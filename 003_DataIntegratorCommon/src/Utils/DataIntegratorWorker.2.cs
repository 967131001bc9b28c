/*
 * Runs one table mapping from a source connection to a target and records each step in an XML
 * operation log. Sources can be databases, SaaS, OData, CDBC, files or Web APIs. Targets can be
 * CSV, Excel, JSON or XML files, Salesforce, or a database loaded through a staging table.
 * CopyData chooses the path: per file for file patterns, or first through a nested worker that
 * runs the input mapping into a shared DataSet, which CopyDataWorkWithInput then feeds per row or
 * per batch into CopyDataWork. Incremental and Web API watermarks are written after a successful
 * operation. For an input mapping they are held pending on the nested worker until
 * CompleteInputWebApiWatermark or Dispose settles them. OperationId, OperationLogFileName,
 * OutputFile and allWorkSucceeded are instance state that each call overwrites or folds into, so
 * one worker runs its operations one after another.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Datasets;
using DataIntegratorCommon.Datasets.DataSetLogTableAdapters;
using DataIntegratorCommon.Properties;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Holds copies of one mapping's configuration plus per-run state such as the current operation
    /// id, log file, output file and pending watermark. It is IDisposable because Dispose settles a
    /// pending input watermark and releases its lock, so a nested input worker must be used inside
    /// a using block.
    /// </summary>
    public class DataIntegratorWorker : IDisposable
    {

        /// <summary>
        /// Rebuilt by SetOperationId at the start of every CopyDataWork. It keys the shared
        /// error-message cache, prefixes every console and log line, and is embedded in the log
        /// file name. Because the nested input worker copies it out after each call, it must be
        /// read right after the operation that produced it.
        /// </summary>
        public string OperationId;
        /// <summary>
        /// Non-empty only when this worker runs as another mapping's input mapping. It is copied
        /// into every OperationLogs record and, when set, appended to the log file name so the
        /// input run's logs point at the mapping that consumes them.
        /// </summary>
        public string TargetMappingID { get; set; } = "";
        public string TargetMappingName { get; set; } = "";

        /// <summary>
        /// Marker message for rethrown load failures. The catch block in CopyDataWork compares
        /// ex.Message against it and, on a match, reports the messages collected in the error cache
        /// for this OperationId instead of the marker text.
        /// </summary>
        const string ErrorMessageTransfer = "gardetra transfer error";
        /// <summary>
        /// Shared format for step results. For example, 42 affected rows are logged as "Target
        /// record count : 42".
        /// </summary>
        const string RecordMessageFormat = "Target record count : {0}";

        /// <summary>
        /// Used for schedule fields in every log record and in mail parameters. CopyData overwrites
        /// a nested worker's value so that the input run logs the parent's schedule.
        /// </summary>
        private Setting.ScheduleSetting SchedulerSetting;
        private List<Setting.ConnectionTaskSetting> LstConnnectionSetting;
        private List<Setting.MailTemplateSetting> LstMailTemplateSetting;
        /// <summary>
        /// The inline instance is replaced by the constructor argument, so any null passed in
        /// reaches every log record and mail that reads WorkerAgentName.
        /// </summary>
        private Setting.WorkerAgentSetting ExeAgent = new Setting.WorkerAgentSetting();
        private Setting.TableMappingSetting TableMappingSettingTask;
        private string OperationLogPath;
        private string OperationLogFileName;
        private Setting.GardetraSystemSettings SystemSetting;

        /// <summary>
        /// Tracks a hash of the exported output file. The write paths set it from OutputFile, the
        /// no-data path saves it, and SendMailOnFinish asks it whether the output changed so a mail
        /// can be skipped.
        /// </summary>
        private FileHashUtils FileHashTool;

        /// <summary>
        /// Configuration of the input mapping. Unlike the main mapping it is stored as passed,
        /// without Clone, and it is only read when TableMappingSettingTask.HaveInputMapping is
        /// true.
        /// </summary>
        private Setting.TableMappingSetting TableMappingSettingTaskInput;
        /// <summary>
        /// When non-empty, the source incremental watermark is read through a cache keyed by this
        /// run id and the connection id. When empty, it is read straight from the source just
        /// before extraction.
        /// </summary>
        private string RunId = string.Empty;
        /// <summary>
        /// Path of the last file written or downloaded for a file target. It persists across
        /// operations and feeds the hash tool, the OutputFile mail parameter and the mail
        /// attachment.
        /// </summary>
        private string OutputFile;
        /// <summary>
        /// Reset to true by CopyData and AND-ed with "status == Succeeded" in every CopyDataWork
        /// finally block. One warning or failure anywhere keeps it false, and
        /// CompleteInputWebApiWatermark then refuses to write the pending watermark.
        /// </summary>
        private bool allWorkSucceeded = true;
        /// <summary>
        /// Operation ids of the input-mapping run(s), logged in the consuming mapping's MappingTask
        /// entry. A single input keeps one id. A file-pattern input appends each id followed by
        /// CRLF, so three files give three lines.
        /// </summary>
        private string IuputOperationId = "";
        /// <summary>
        /// Keeps its own objects for the mapping and both lists by taking them through Clone(); a
        /// null list stays null. The clone of the mapping must exist before FileHashUtils is built,
        /// because the hash tool is keyed by its MappingID. SetOperationId runs last so OperationId
        /// is usable before any operation, for example by WriteSkipLog.
        /// </summary>
        public DataIntegratorWorker(Setting.GardetraSystemSettings systemSetting, Setting.TableMappingSetting tableMappingSettingTask, List<Setting.ConnectionTaskSetting> lstConnnectionSetting, List<Setting.MailTemplateSetting> lstMailTemplateSetting, Setting.WorkerAgentSetting CurrentAgent, Setting.ScheduleSetting scheduleSetting, Setting.TableMappingSetting tableMappingSettingTaskInput, string runId)
        {
            TableMappingSettingTask = tableMappingSettingTask.Clone();
            LstConnnectionSetting = (lstConnnectionSetting != null) ? lstConnnectionSetting.Select(col => { return col.Clone(); }).ToList() : null;
            LstMailTemplateSetting = (lstMailTemplateSetting != null) ? lstMailTemplateSetting.Select(col => { return col.Clone(); }).ToList() : null;
            // Root folder for operation logs; GetOperatioLogFileName adds an hour-based subfolder
            // beneath it.
            OperationLogPath = DataIntegratorUtils.GetLogRootPath(systemSetting, CommonEnums.GardetraLogType.ExecutionLog);
            FileHashTool = new FileHashUtils(DataIntegratorUtils.GetLogRootPath(systemSetting, CommonEnums.GardetraLogType.ExportedFileHashCode)
                                            , TableMappingSettingTask.MappingID);
            SystemSetting = systemSetting;
            ExeAgent = CurrentAgent;
            SchedulerSetting = scheduleSetting;
            TableMappingSettingTaskInput = tableMappingSettingTaskInput;
            RunId = runId;
            SetOperationId();
        }

        /// <summary>
        /// Resets OperationId with sequence 0, as the constructor does before any operation has
        /// run.
        /// </summary>
        public void SetOperationId()
        {
            SetOperationId(0);
        }
        /// <summary>
        /// Builds the id from the mapping id, the sequence and the local time with milliseconds.
        /// For mapping "M1" and sequence 2 it is "M1_2_" followed by the yyyyMMddHHmmss.fff time.
        /// The sequence keeps ids from one file-pattern or per-row loop apart even within the same
        /// millisecond.
        /// </summary>
        public void SetOperationId(int operationSeq)
        {
            OperationId = TableMappingSettingTask.MappingID + "_" + operationSeq.ToString() + DateTime.Now.ToString("_yyyyMMddHHmmss.fff");
        }

        /// <summary>
        /// Writes a complete log for a run that did not execute because another thread holds the
        /// same mapping. It produces an operation start, a Skip start naming the running operation
        /// id, a Skip success and a final operation entry, all in one file with sequence 0. The
        /// final status is Ended_With_Warnning so skipped runs do not count as successes.
        /// </summary>
        public void WriteSkipLog(string RunningOperationId)
        {
            // Uses the current OperationId, which is whatever the constructor or the last
            // operation set; WriteSkipLog does not refresh it.
            OperationLogFileName = GetOperatioLogFileName(0);
            Setting.OperationLogs OperationLog = new Setting.OperationLogs
            {
                OperationId = OperationId,
                MappingId = TableMappingSettingTask.MappingID,
                MappingName = TableMappingSettingTask.MappingName,
                MappingGroupID = TableMappingSettingTask.GroupID,
                Status = Setting.OperationStatus.Started,
                StartTime = DateTime.Now,
                AgentId = ExeAgent.WorkerAgentID,
                AgentName = ExeAgent.WorkerAgentName,
                ScheduleId = SchedulerSetting.ScheduleID,
                ScheduleName = SchedulerSetting.ScheduleName,
                ScheduleGroupID = SchedulerSetting.GroupID,
                InputMappingID = TableMappingSettingTask.InputMappingID,
                TargetMappingID = TargetMappingID,
                TargetMappingName = TargetMappingName
            };



            AddLogDetail(ref OperationLog, Setting.OperationFlag.Operation, Setting.OperationStatus.Started.ToString(), "OperationId : " + OperationId, "", OperationLogFileName);


            AddLogDetail(ref OperationLog, Setting.OperationFlag.Skip, Setting.OperationStatus.Started.ToString(), string.Format("Another thread is executing same mapping (Mapping Name:{0}) , This task will be skipped. The running operation ID is {1}", TableMappingSettingTask.MappingName, RunningOperationId), "", OperationLogFileName);


            AddLogDetail(ref OperationLog, Setting.OperationFlag.Skip, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);

            OperationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
            OperationLog.EndTime = DateTime.Now;
            AddLogDetail(ref OperationLog, Setting.OperationFlag.Operation, OperationLog.Status.ToString(), "Operation Log FileName:" + OperationLogFileName, "", OperationLogFileName);

        }

        /// <summary>
        /// Entry point for one scheduled run of the mapping. It returns Error as soon as any part
        /// returns Error, HaveData if at least one part loaded data, otherwise NoData. Unknown
        /// file-list types and anything thrown before CopyDataWork's own try block (the readiness
        /// check, connection lookup, file listing) propagate to the caller as exceptions rather
        /// than as Error.
        /// </summary>
        public CommonEnums.MappingWorkResult CopyData()
        {
            // Cleared here so that a failure in an earlier CopyData call on the same worker does
            // not block this run's pending watermark.
            allWorkSucceeded = true;
            ManagementKeySettings.RequireReady(SystemSetting);
            // One DataSet shared by the whole run. In the input-mapping path the nested worker
            // adds the extracted table(s) to it, and the output side then reads them as bind
            // parameters or per-row inputs.
            var dsTemp = new DataSet();
            ConnectionTask connTaskFrom = null;
            // This ConnectionTask only decides the path: its DbAccess reports the database type
            // and lists pattern files. Each CopyDataWork builds its own connections.
            connTaskFrom = new ConnectionTask(LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTask.ConnectionIDFrom), SystemSetting);
            if (DataIntegratorUtils.IsDatabaseTypeFile(connTaskFrom.DbAccess.DbType))
            {
                if (TableMappingSettingTask.ReadFileSettingFrom.ReadFileListType == CommonEnums.FileListType.SingleFile)
                {
                    // For a single file, TableNameFrom holds the file name itself, and it runs as
                    // operation sequence 0.
                    return CopyDataWork(0, TableMappingSettingTask.TableNameFrom, false, dsTemp);
                }
                else if (TableMappingSettingTask.ReadFileSettingFrom.ReadFileListType == CommonEnums.FileListType.FilePattern)
                {
                    // Each listed file becomes its own operation with an increasing sequence, so
                    // each gets its own OperationId and log file.
                    var fileInfoList = connTaskFrom.DbAccess.GetFileInfoList(TableMappingSettingTask.ReadFileSettingFrom);

                    int currentOperationSeq = 0;
                    var finalResult = CommonEnums.MappingWorkResult.NoData;
                    // Results fold like this: NoData, HaveData, NoData gives HaveData. If the
                    // second file returns Error, the method returns Error at once and the third
                    // file is never processed, although the first file's load is already done.
                    foreach (var fileInfo in fileInfoList)
                    {
                        var result = CopyDataWork(currentOperationSeq, Path.GetFileName(fileInfo.FileName), false, dsTemp);
                        if (result == CommonEnums.MappingWorkResult.Error)
                        {
                            return result;
                        }
                        currentOperationSeq++;
                        if (result == CommonEnums.MappingWorkResult.HaveData)
                        {
                            finalResult = result;
                        }
                        // Waits one second after every file, including the last, before the loop
                        // ends.
                        Thread.Sleep(1000);
                    }
                    return finalResult;
                }
                else
                {
                    // Any list type other than SingleFile or FilePattern throws out of CopyData
                    // uncaught.
                    throw new Exception("Unknown File Pattern type.");
                }


            }
            else //Database type is not file
            {
                // The input mapping runs first in a nested worker with bIsOutputMapping = true, so
                // its extracted rows land in dsTemp instead of being loaded anywhere. This mapping
                // then consumes dsTemp.
                if (TableMappingSettingTask.HaveInputMapping)
                {
                    //Input
                    Setting.ScheduleSetting scheduleSetting = new Setting.ScheduleSetting();
                    scheduleSetting.ScheduleName = "";
                    // The nested run reports a fixed agent id and name. Its placeholder schedule
                    // is replaced by this worker's schedule before any operation runs.
                    Setting.WorkerAgentSetting currentAgent = new Setting.WorkerAgentSetting();
                    currentAgent.WorkerAgentID = "GardetraStudio";
                    currentAgent.WorkerAgentName = "GardetraStudio";
                    // Passing null as the nested worker's own input mapping stops the chain at one
                    // level. Leaving the using block disposes it, and Dispose calls
                    // CompleteInputWebApiWatermark(false), which drops any watermark not already
                    // written on every return path below.
                    using (DataIntegratorWorker copyStagingDataTableWorker = new DataIntegratorWorker(SystemSetting, TableMappingSettingTaskInput,
                        LstConnnectionSetting, LstMailTemplateSetting, currentAgent, scheduleSetting, null, RunId))
                    {
                        // Makes the nested worker's logs and log file names carry this mapping's
                        // id and name as the subsequent mapping.
                        copyStagingDataTableWorker.TargetMappingID = TableMappingSettingTask.MappingID;
                        copyStagingDataTableWorker.TargetMappingName = TableMappingSettingTask.MappingName;
                        copyStagingDataTableWorker.SchedulerSetting = SchedulerSetting;
                        var retInput = CommonEnums.MappingWorkResult.NoData;
                        ConnectionTask connTaskFromInput = null;
                        // Separate ConnectionTask for the input mapping's source, used only to
                        // pick the file or non-file path and to list pattern files.
                        connTaskFromInput = new ConnectionTask(LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTaskInput.ConnectionIDFrom), SystemSetting);
                        if (DataIntegratorUtils.IsDatabaseTypeFile(connTaskFromInput.DbAccess.DbType)) //Input is a file data . It may be multiple file by file pattern.
                        {
                            if (TableMappingSettingTaskInput.ReadFileSettingFrom.ReadFileListType == CommonEnums.FileListType.SingleFile)
                            {
                                // The nested worker adds its extracted table straight into dsTemp,
                                // and its OperationId is captured immediately because the next
                                // CopyDataWork would overwrite it.
                                retInput = copyStagingDataTableWorker.CopyDataWork(0, TableMappingSettingTaskInput.TableNameFrom, true, dsTemp);
                                IuputOperationId = copyStagingDataTableWorker.OperationId;
                            }
                            else if (TableMappingSettingTaskInput.ReadFileSettingFrom.ReadFileListType == CommonEnums.FileListType.FilePattern)
                            {
                                // Each matched input file is extracted into its own DataSet and
                                // merged into dsTemp only when it produced rows, so empty files
                                // add nothing. An Error from any file ends CopyData with Error
                                // before the output side runs.
                                var fileInfoList = connTaskFromInput.DbAccess.GetFileInfoList(TableMappingSettingTaskInput.ReadFileSettingFrom);
                                int currentOperationSeq = 0;
                                retInput = CommonEnums.MappingWorkResult.NoData;
                                foreach (var fileInfo in fileInfoList)
                                {
                                    var currentRet = CommonEnums.MappingWorkResult.NoData;
                                    var currentDataSet = new DataSet();
                                    currentRet = copyStagingDataTableWorker.CopyDataWork(currentOperationSeq, Path.GetFileName(fileInfo.FileName), true, currentDataSet);

                                    // Collected before the error check so a failing file's
                                    // operation id is also recorded.
                                    IuputOperationId = IuputOperationId + copyStagingDataTableWorker.OperationId + "\r\n";
                                    if (currentRet == CommonEnums.MappingWorkResult.Error)
                                    {
                                        return currentRet;
                                    }
                                    currentOperationSeq++;
                                    if (currentRet == CommonEnums.MappingWorkResult.HaveData)
                                    {
                                        // AppendDataSet merges this file's rows into dsTemp.
                                        // retInput becomes HaveData if any file had rows, so with
                                        // files giving NoData, HaveData, NoData the output side
                                        // still runs.
                                        DatabaseAccess.AppendDataSet(currentDataSet, dsTemp);
                                        retInput = currentRet;
                                    }
                                    Thread.Sleep(1000);
                                }
                            }
                            else
                            {
                                throw new Exception("Unknown File type.");
                            }
                        }
                        else
                        {
                            // A non-file input source runs once with an empty file name; its
                            // extraction uses the input mapping's generated SELECT.
                            retInput = copyStagingDataTableWorker.CopyDataWork(0, "", true, dsTemp);
                            IuputOperationId = copyStagingDataTableWorker.OperationId;
                        }
                        // On input error the output mapping is skipped; disposal of the nested
                        // worker then discards its pending watermark.
                        if (retInput == CommonEnums.MappingWorkResult.Error)
                        {
                            return retInput;
                        }
                        else if (retInput == CommonEnums.MappingWorkResult.NoData)
                        {
                            // With no input rows there is nothing to load, but a Web API request
                            // may still have been sent. Passing true lets the nested worker write
                            // the watermark it deferred, provided all its own operations ended
                            // Succeeded.
                            copyStagingDataTableWorker.CompleteInputWebApiWatermark(true);
                            return retInput;
                        }

                        //Output
                        var result = CopyDataWorkWithInput(dsTemp);
                        // The deferred input watermark is written only if the output run did not
                        // return Error and every operation on this worker ended Succeeded. Inside
                        // the call, the nested worker's own allWorkSucceeded is checked as well.
                        copyStagingDataTableWorker.CompleteInputWebApiWatermark(result != CommonEnums.MappingWorkResult.Error && allWorkSucceeded);
                        return result;
                        
                    }
                }
                else
                {
                    // Without an input mapping dsTemp is still empty here, so only the batch mode
                    // runs a plain extraction.
                    return CopyDataWorkWithInput(dsTemp);
                }

            }


        }

        /// <summary>
        /// Runs the output side with the rows in dsTemp. In "PerRow" mode every input row becomes
        /// its own operation with a one-row DataSet, so bind parameters apply row by row. Any other
        /// mode runs one operation over the whole DataSet.
        /// </summary>
        public CommonEnums.MappingWorkResult CopyDataWorkWithInput(DataSet dsTemp)
        {
            CommonEnums.MappingWorkResult ret = CommonEnums.MappingWorkResult.NoData;
            // Exact, case-sensitive comparison: "perrow" or null takes the batch path.
            if (TableMappingSettingTask.BindParameterProcessingMode == "PerRow")
            {
                // Requires dsTemp to hold at least one table; only the first table is used.
                var sourceTable = dsTemp.Tables[0];
                if (sourceTable.Rows.Count == 0)
                {
                    return CommonEnums.MappingWorkResult.NoData;
                }

                int currentOperationSeq = 0;
                foreach (DataRow sourceTableRow in sourceTable.Rows)
                {
                    // Clone copies the columns without rows, and ImportRow adds this one row, so
                    // each operation sees the same column names as the full input.
                    var newTable = sourceTable.Clone();
                    newTable.ImportRow(sourceTableRow);
                    DataSet ds = new DataSet();
                    ds.Tables.Add(newTable);

                    // All rows are processed even after an Error. The fold keeps Error once set
                    // and upgrades NoData to HaveData. For example, results HaveData, Error,
                    // NoData end as Error, and NoData, HaveData end as HaveData.
                    var result = CopyDataWork(currentOperationSeq, "", false, ds);
                    currentOperationSeq++;
                    if (result == CommonEnums.MappingWorkResult.Error)
                    {
                        ret = CommonEnums.MappingWorkResult.Error;
                    }
                    else if (result == CommonEnums.MappingWorkResult.HaveData)
                    {
                        if (ret == CommonEnums.MappingWorkResult.NoData)
                        {
                            ret = CommonEnums.MappingWorkResult.HaveData;
                        }
                    }
                }
            }
            else  //PerBatch
            {
                ret = CopyDataWork(0, "", false, dsTemp);
            }

            return ret;
        }

        /// <summary>
        /// Runs one complete operation. In order it opens and prepares the source, runs source
        /// preprocessors, extracts, runs source postprocessors and commits. It then either hands
        /// the rows to the caller (bIsOutputMapping), writes a file, updates Salesforce, or loads a
        /// staging table and applies the update SQL, and finally runs the success or no-data
        /// processors and advances watermarks. Exceptions are turned into Error after rollback,
        /// failure processors and a system mail. Every step is appended to the XML log as it
        /// happens.
        /// </summary>
        public CommonEnums.MappingWorkResult CopyDataWork(int operationSeq, string fromfileName, bool bIsOutputMapping, DataSet dsInput)
        {
            CommonEnums.MappingWorkResult ret = CommonEnums.MappingWorkResult.NoData;
            // Built from OperationId as it stands before SetOperationId below refreshes it, so the
            // id in the file name comes from the previous operation or the constructor.
            OperationLogFileName = GetOperatioLogFileName(operationSeq);
            var sql = string.Empty;
            bool bNeedDropStagingTable = false;
            int recordCount = 0;
            // For CDBC connections the statements are queued and run in one batch later. This list
            // records each queued step's flag in the same order, so the returned affected counts
            // can be matched to log entries by index.
            List<Setting.OperationFlag> multiOperationFlags = new List<Setting.OperationFlag>();

            // Paths of the Salesforce result CSV files, filled by UpdateSalesForceTable and then
            // counted, logged and optionally saved.
            var upsertResultSuccessFile = string.Empty;
            var upsertResultErrorFile = string.Empty;
            var upsertInsertResultSuccessFile = string.Empty;
            var upsertInsertResultFailedFile = string.Empty;
            var upsertUpdateResultSuccessFile = string.Empty;
            var upsertUpdateResultFaildFile = string.Empty;

            // Watermark read from the source before extraction. It is written back at the end, or
            // held as pending for an input mapping. creatingIncrementlkey is only passed by ref to
            // SelectIncrementalData.
            Watermark currentIncrementlkey = null;
            Watermark creatingIncrementlkey = null;
            // Held from acquisition until the finally block, unless DeferInputWebApiWatermark
            // moves it into the pending field, in which case it stays held until
            // CompleteInputWebApiWatermark.
            IDisposable inputWebApiWatermarkLock = null;

            // Non-null only when the source is a Web API that uses a watermark. Later it decides
            // whether a watermark is written, deferred or left alone.
            WebApiWatermarkContext webApiContext = null;

            SetOperationId(operationSeq);
            // The log object for this operation. Every AddLogDetail call appends to it and
            // rewrites the whole file, so Status and EndTime changes appear in the file with the
            // next entry.
            Setting.OperationLogs OperationLog = new Setting.OperationLogs
            {
                OperationId = OperationId,
                MappingId = TableMappingSettingTask.MappingID,
                MappingName = TableMappingSettingTask.MappingName,
                MappingGroupID = TableMappingSettingTask.GroupID,
                Status = Setting.OperationStatus.Started,
                StartTime = DateTime.Now,
                AgentId = ExeAgent.WorkerAgentID,
                AgentName = ExeAgent.WorkerAgentName,
                ScheduleId = SchedulerSetting.ScheduleID,
                ScheduleName = SchedulerSetting.ScheduleName,
                ScheduleGroupID = SchedulerSetting.GroupID,
                InputMappingID = TableMappingSettingTask.InputMappingID,
                TargetMappingID = TargetMappingID,
                TargetMappingName = TargetMappingName
            };


            ConnectionTask connTaskFrom = null;
            ConnectionTask connTaskTo = null;
            Setting.ConnectionTaskSetting ConnectionSettingFrom = null;
            Setting.ConnectionTaskSetting ConnectionSettingTo = null;
            try
            {
                // List.Find returns the first connection with a matching id, or null when none
                // matches.
                ConnectionSettingFrom = LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTask.ConnectionIDFrom);
                connTaskFrom = new ConnectionTask(ConnectionSettingFrom, SystemSetting);
                // Both DbAccess objects get the mapping, so their operations can read mapping
                // settings.
                connTaskFrom.DbAccess.ParentTableMapping = TableMappingSettingTask;
                ConnectionSettingTo = LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTask.ConnectionIDTo);
                connTaskTo = new ConnectionTask(ConnectionSettingTo, SystemSetting);
                connTaskTo.DbAccess.ParentTableMapping = TableMappingSettingTask;

                if (WebApiWatermarkHelper.IsWebApi(ConnectionSettingFrom))
                {
                    // Later changes (validation, POST body text) are made on this Clone() result
                    // or a default instance, and it is assigned to the source DbAccess below.
                    var webRequestSettingFrom = TableMappingSettingTask.WebRequestSettingFrom?.Clone()
                                                ?? new Setting.WebRequestSetting();
                    // Throws for an invalid combination; the catch block below turns that into
                    // Error before anything is extracted.
                    WebApiWatermarkHelper.Validate(fromfileName, webRequestSettingFrom);
                    
                    if (WebApiWatermarkHelper.UsesWatermark(fromfileName, webRequestSettingFrom))
                    {
                        // The lock is taken per config path and mapping id before the context is
                        // created, and it is kept until the watermark is written, deferred or
                        // abandoned.
                        inputWebApiWatermarkLock = WebApiWatermarkHelper.AcquireLock(
                            SystemSetting.WorkerBasicSetting.ConfigFilePath, TableMappingSettingTask.MappingID);
                        webApiContext = WebApiWatermarkHelper.CreateContext(
                            SystemSetting.WorkerBasicSetting.ConfigFilePath, TableMappingSettingTask,
                            ConnectionSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                    }
                    // Assigned even when null, so a Web API source without a watermark runs with
                    // no context.
                    connTaskFrom.DbAccess.WebApiWatermarkContext = webApiContext;

                    // Only POST requests get their body text built, case-insensitively, with
                    // access to the connection list, system settings and the possibly null
                    // context.
                    if (string.Equals(webRequestSettingFrom.Method, "POST",
                                      StringComparison.OrdinalIgnoreCase))
                    {
                        webRequestSettingFrom.SetTextForSent(LstConnnectionSetting, SystemSetting, webApiContext);
                    }
                    connTaskFrom.DbAccess.WebRequestConfig = webRequestSettingFrom;
                }

                var saveAsRawFile = false;
                var rawFilePath = string.Empty;
                // Raw-file mode applies only to CSV, Excel, JSON or XML targets whose own setting
                // asks for it. The source file is then downloaded and copied unchanged, and
                // ExtractedRecordCount becomes a 1/0 flag for "file exists" rather than a row
                // count.
                if ((connTaskTo.DbType == CommonEnums.DatabaseType.CSV && TableMappingSettingTask.CsvSettingTo.SaveAsRawFile) || (connTaskTo.DbType == CommonEnums.DatabaseType.Excel && TableMappingSettingTask.ExcelSettingTo.SaveAsRawFile)
                    || (connTaskTo.DbType == CommonEnums.DatabaseType.JSON && TableMappingSettingTask.JsonSettingTo.SaveAsRawFile) || (connTaskTo.DbType == CommonEnums.DatabaseType.XML && TableMappingSettingTask.XmlSettingTo.SaveAsRawFile))
                {
                    saveAsRawFile = true;
                }
                #region Log
                AddLogDetail(ref OperationLog, Setting.OperationFlag.Operation, Setting.OperationStatus.Started.ToString(), "OperationId : " + OperationId, "", OperationLogFileName);


                var LogMessage = "";
                // MappingTask start detail: input runs say so, output runs name the input
                // operation id(s), and plain mappings log an empty detail.
                if (bIsOutputMapping)
                {
                    LogMessage = "Executing input mapping";
                }
                else
                {
                    if (TableMappingSettingTask.HaveInputMapping)
                    {
                        LogMessage = "This mapping uses the output of a previous mapping as its input. \r\n" +
                                    "Input Mapping Operation ID:" + IuputOperationId;
                    }
                }
                AddLogDetail(ref OperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Started.ToString(), LogMessage, "", OperationLogFileName);

                #endregion
                //device open connection
                if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local)
                {
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Started.ToString(), ConnectionSettingFrom.ConnectionName, "", OperationLogFileName);
                    connTaskFrom.DbAccess.OpenConnection();
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);

                    if (connTaskFrom.DbAccess.UseTransaction)
                    {
                        if (TableMappingSettingTask.HavePreprocessorSource || TableMappingSettingTask.HavePostprocessorSource)
                        {
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Started.ToString(), ConnectionSettingFrom.ConnectionName, "", OperationLogFileName);
                            connTaskFrom.DbAccess.BeginTransaction();
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                    }

                }
                // With a RunId, the incremental watermark comes from a cache keyed by RunId and
                // connection id, with a factory that reads it from the source. Without a RunId it
                // is read later, just before the incremental select. CDBC sources are not covered
                // here.
                if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local || connTaskFrom.DbAccessWay == CommonEnums.AccessWay.SaaS || connTaskFrom.DbType == CommonEnums.DatabaseType.OData)
                {
                    if (TableMappingSettingTask.IsFromIncrementalMode)
                    {
                        if (!string.IsNullOrEmpty(RunId))
                        {
                            currentIncrementlkey = GardetraMemoryCaches.GetOrAddWatermark(RunId, connTaskFrom.ConnTaskSetting.ConnectionID, 
                                () => connTaskFrom.DbAccess.GetCurrentWatermark(TableMappingSettingTask.TimeZoneIdTableIncrementalKeyFrom));
                        }
                    }
                }


                //Do preprocessors for extract
                if (TableMappingSettingTask.HavePreprocessorSource)
                {
                    sql = TableMappingSettingTask.PreprocessorSourceSqlDetail;
                    recordCount = 0;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.PreprocessorOfExtract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local)
                    {

                        connTaskFrom.DbAccess.ExecuteQuery(sql, ref recordCount, false);   //preprocess
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.PreprocessorOfExtract, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);

                    }
                    else if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                    {
                        ((DatabaseAccessCdbc)connTaskFrom.DbAccess).AddQueryToMultiQuery(sql, true);
                        multiOperationFlags.Add(Setting.OperationFlag.PreprocessorOfExtract);
                    }

                    // Waits one second after the preprocessor, whichever access way ran or queued
                    // it.
                    Thread.Sleep(1000);
                }

                //start work
                int ExtractedRecordCount = 0;
                DataSet dsSelect = new DataSet();
                sql = string.Empty;


                // File-type sources are checked before access ways, so a CSV, Excel, JSON or XML
                // source is always read from fromfileName even if its access way is Local or SaaS.
                if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.CSV)
                {

                    sql = fromfileName;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    connTaskFrom.DbAccess.ExcelCsvConfig = TableMappingSettingTask.CsvSettingFrom;
                    if (saveAsRawFile)
                    {
                        // Raw mode downloads the file and counts 1 only if the local copy exists,
                        // so a missing download ends in the no-data branch.
                        rawFilePath = connTaskFrom.DbAccess.GetDownloadRemoteFile(sql);
                        if (File.Exists(rawFilePath))
                        {
                            ExtractedRecordCount = 1;
                        }
                    }
                    else
                    {
                        ((DatabaseAccessCsv)connTaskFrom.DbAccess).SelectCsvData(sql, TableMappingSettingTask.ColumnMappings, dsSelect, ref ExtractedRecordCount);
                    }
                }
                else if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.Excel)
                {

                    sql = fromfileName;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    ((DatabaseAccessExcel)connTaskFrom.DbAccess).ExcelCsvConfig = TableMappingSettingTask.ExcelSettingFrom;
                    if (saveAsRawFile)
                    {
                        rawFilePath = connTaskFrom.DbAccess.GetDownloadRemoteFile(sql);
                        if (File.Exists(rawFilePath))
                        {
                            ExtractedRecordCount = 1;
                        }
                    }
                    else
                    {
                        ((DatabaseAccessExcel)connTaskFrom.DbAccess).SelectExcelData(sql, TableMappingSettingTask.ColumnMappings, dsSelect, ref ExtractedRecordCount);
                    }
                }
                else if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.JSON)
                {
                    sql = fromfileName;

                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    connTaskFrom.DbAccess.JsonConfig = TableMappingSettingTask.JsonSettingFrom;
                    // Non-Web API JSON sources with request settings have them prepared on the
                    // mapping's own WebRequestSettingFrom. Web API sources were configured on a
                    // cloned copy earlier, so this is skipped for them.
                    if (TableMappingSettingTask.WebRequestSettingFrom != null && !WebApiWatermarkHelper.IsWebApi(ConnectionSettingFrom))
                    {
                        TableMappingSettingTask.WebRequestSettingFrom.SetTextForSent(LstConnnectionSetting, SystemSetting);
                        connTaskFrom.DbAccess.WebRequestConfig = TableMappingSettingTask.WebRequestSettingFrom;
                    }

                    if (saveAsRawFile)
                    {
                        rawFilePath = connTaskFrom.DbAccess.GetDownloadRemoteFile(sql);
                        if (File.Exists(rawFilePath))
                        {
                            ExtractedRecordCount = 1;
                        }
                    }
                    else
                    {
                        var exportedFileName = string.Empty;
                        ((DatabaseAccessJson)connTaskFrom.DbAccess).SelectJsonData(sql, TableMappingSettingTask.ColumnMappings, dsSelect, ref exportedFileName, ref ExtractedRecordCount);
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, string.Empty, exportedFileName, "", OperationLogFileName);
                        connTaskFrom.DbAccess.SelectData(string.Empty, dsSelect, ref ExtractedRecordCount);
                    }


                }
                else if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.XML)
                {
                    sql = fromfileName;

                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    connTaskFrom.DbAccess.XmlConfig = TableMappingSettingTask.XmlSettingFrom;
                    if (TableMappingSettingTask.WebRequestSettingFrom != null && !WebApiWatermarkHelper.IsWebApi(ConnectionSettingFrom))
                    {
                        TableMappingSettingTask.WebRequestSettingFrom.SetTextForSent(LstConnnectionSetting, SystemSetting);
                        connTaskFrom.DbAccess.WebRequestConfig = TableMappingSettingTask.WebRequestSettingFrom;
                    }

                    if (saveAsRawFile)
                    {
                        rawFilePath = connTaskFrom.DbAccess.GetDownloadRemoteFile(sql);
                        if (File.Exists(rawFilePath))
                        {
                            ExtractedRecordCount = 1;
                        }
                    }
                    else
                    {
                        var exportedFileName = string.Empty;
                        ((DatabaseAccessXml)connTaskFrom.DbAccess).SelectXmlData(sql, TableMappingSettingTask.ColumnMappings, dsSelect, ref exportedFileName, ref ExtractedRecordCount);

                        AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, string.Empty, exportedFileName, "", OperationLogFileName);
                        connTaskFrom.DbAccess.SelectData(string.Empty, dsSelect, ref ExtractedRecordCount);
                    }

                }
                else if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local || connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.OData)
                {
                    // Local databases and OData run the mapping's generated SELECT. Bound input
                    // wins over incremental mode, and incremental wins over a full select.
                    string extractWarnningMessage = string.Empty;
                    sql = TableMappingSettingTask.GetCopySelectSqlFrom(connTaskFrom.DbType);

                    LogMessage = sql;
                    // The input row count is added only to the log text. The bound select runs
                    // whenever the mapping has an input mapping, even if dsInput holds no table.
                    if (TableMappingSettingTask.HaveInputMapping && dsInput.Tables.Count > 0)
                    {
                        LogMessage = LogMessage + "\r\nInput record count:" + dsInput.Tables[0].Rows.Count.ToString();
                    }

                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), LogMessage, "", OperationLogFileName);
                    if (TableMappingSettingTask.HaveInputMapping)
                    {
                        connTaskFrom.DbAccess.SelectDataWithBind(sql, dsSelect, ref ExtractedRecordCount, dsInput, TableMappingSettingTask.ParameterMappings);
                    }
                    else if (TableMappingSettingTask.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.Incremental)
                    {
                        if (string.IsNullOrEmpty(RunId))
                        {
                            // Without a RunId, the watermark is read directly from the source
                            // right before the incremental select uses it.
                            currentIncrementlkey = connTaskFrom.DbAccess.GetCurrentWatermark(TableMappingSettingTask.TimeZoneIdTableIncrementalKeyFrom);
                        }
                        // The finally logs any warning text from the incremental select even when
                        // it throws; the exception still goes on to the outer catch.
                        try
                        {
                            connTaskFrom.DbAccess.SelectIncrementalData(TableMappingSettingTask, SystemSetting, sql, 
                                ref creatingIncrementlkey, ref currentIncrementlkey, dsSelect, ref ExtractedRecordCount, ref extractWarnningMessage);
                        }
                        finally
                        {
                            AddLogDetail(ref OperationLog,Setting.OperationFlag.Extract, "", extractWarnningMessage, "", OperationLogFileName);
                        }
                    }
                    else
                    {
                        
                        connTaskFrom.DbAccess.SelectData(sql, dsSelect, ref ExtractedRecordCount);
                    }

                }
                else if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.SaaS)
                {
                    string extractWarnningMessage = string.Empty;
                    sql = TableMappingSettingTask.GetCopySelectSqlFrom(connTaskFrom.DbType);
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    if (TableMappingSettingTask.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.Incremental)
                    {
                        if (string.IsNullOrEmpty(RunId))
                        {
                            currentIncrementlkey = connTaskFrom.DbAccess.GetCurrentWatermark(TableMappingSettingTask.TimeZoneIdTableIncrementalKeyFrom);
                        }
                        try
                        {
                            connTaskFrom.DbAccess.SelectIncrementalData(TableMappingSettingTask, SystemSetting, sql, 
                                ref creatingIncrementlkey, ref currentIncrementlkey, dsSelect, ref ExtractedRecordCount, ref extractWarnningMessage);
                        }
                        finally
                        {
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, "", extractWarnningMessage, "", OperationLogFileName);
                        }
                    }
                    else
                    {
                        // Non-incremental SaaS reads use the Salesforce bulk path when the mapping
                        // asks for it; otherwise they use the generic select.
                        if (TableMappingSettingTask.SalesforceSource.IsUseBulkAPI)
                        {
                            ((DatabaseAccessSalesforce)connTaskFrom.DbAccess).SelectBigData(sql, dsSelect, ref ExtractedRecordCount);
                        }
                        else
                        {
                            connTaskFrom.DbAccess.SelectData(sql, dsSelect, ref ExtractedRecordCount);
                        }
                    }

                }


                // CDBC extraction is only queued here, with flag false where the processor
                // statements use true. It runs together with the queued pre- and postprocessors in
                // ExecuteMultiQuery below.
                if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                {
                    sql = TableMappingSettingTask.GetCopySelectSqlFrom(connTaskFrom.DbType);
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    ((DatabaseAccessCdbc)connTaskFrom.DbAccess).AddQueryToMultiQuery(sql, false);
                    multiOperationFlags.Add(Setting.OperationFlag.Extract);
                }
                else
                {
                    LogMessage = string.Format(RecordMessageFormat, ExtractedRecordCount);
                    // In raw-file mode the count is only a presence flag, so the success entry
                    // carries no record count.
                    if (saveAsRawFile) { LogMessage = string.Empty; }
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Succeeded.ToString(), LogMessage, "", OperationLogFileName);
                }
                

                // Do postprocessors for extract 
                sql = string.Empty;
                if (TableMappingSettingTask.HavePostprocessorSource)
                {
                    sql = TableMappingSettingTask.PostprocessorSourceSqlDetail;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.PostprocessorOfExtract, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                    recordCount = 0;
                    if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local)
                    {

                        connTaskFrom.DbAccess.ExecuteQuery(sql, ref recordCount, false); //postprocess
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.PostprocessorOfExtract, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);

                    }
                    else if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                    {
                        ((DatabaseAccessCdbc)connTaskFrom.DbAccess).AddQueryToMultiQuery(sql, true);
                        multiOperationFlags.Add(Setting.OperationFlag.PostprocessorOfExtract);
                    }

                }

                //Commit For local transaction
                if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local)
                {
                    if (connTaskFrom.DbAccess.UseTransaction && connTaskFrom.DbAccess.IsInTransaction)
                    {
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Started.ToString(), ConnectionSettingFrom.ConnectionName, "", OperationLogFileName);
                        connTaskFrom.DbAccess.CommitTransaction();
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                    //Close connection
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Started.ToString(), ConnectionSettingFrom.ConnectionName, "", OperationLogFileName);
                    connTaskFrom.DbAccess.CloseConnection();
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                }
                else if (connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                {
                    // Runs every queued statement at once and logs the counts against the recorded
                    // flags by index. For example, flags PreprocessorOfExtract, Extract,
                    // PostprocessorOfExtract with counts 5, 120, 0 give three success entries in
                    // that order. The flag list is then reset so the target side starts with an
                    // empty queue.
                    var affectedCounts = ((DatabaseAccessCdbc)connTaskFrom.DbAccess).ExecuteMultiQuery(dsSelect);

                    for (int i = 0; i < affectedCounts.Length; i++)
                    {
                        AddLogDetail(ref OperationLog, multiOperationFlags[i], Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, affectedCounts[i]), "", OperationLogFileName);
                    }

                    if (dsSelect.Tables.Count > 0)
                    {
                        // For CDBC the extracted count comes from the first result table's rows,
                        // not from a ref parameter.
                        ExtractedRecordCount = dsSelect.Tables[0].Rows.Count;
                    }
                    multiOperationFlags = new List<Setting.OperationFlag>();
                }



                sql = string.Empty;

                if (ExtractedRecordCount > 0)
                {

                    // An input mapping stops here. Its first table is copied into the caller's
                    // DataSet, the operation is marked Succeeded, watermarks are deferred rather
                    // than written, and HaveData is returned. The finally block still runs cleanup
                    // and the final log entry.
                    if (bIsOutputMapping)
                    {
                        dsInput.Tables.Add(dsSelect.Tables[0].Copy());
                        OperationLog.Status = Setting.OperationStatus.Succeeded;
                        OperationLog.EndTime = DateTime.Now;
 
                        // If a request was sent, this builds the Web API watermark and moves the
                        // lock into the pending fields, so leaving this method does not release
                        // it.
                        DeferInputWebApiWatermark(webApiContext, ConnectionSettingFrom.FileStorageConfig?.File_WebServiceApiSetting,
                            ref inputWebApiWatermarkLock);
                        // An incremental source's watermark waits the same way for the downstream
                        // mapping, so the next run starts after these rows.
                        if (TableMappingSettingTask.IsFromIncrementalMode && currentIncrementlkey != null)
                        {
                            // This replaces any Web API watermark deferred just above, so only one
                            // pending watermark survives. Because the method returns below, the
                            // incremental write at the end of the try block does not run for an
                            // input mapping.
                            currentIncrementlkey.MappingID = TableMappingSettingTask.MappingID;
                            currentIncrementlkey.ConnectionID = TableMappingSettingTask.ConnectionIDFrom;
                            currentIncrementlkey.SchemaName = TableMappingSettingTask.SchemaNameFrom;
                            currentIncrementlkey.TableName = TableMappingSettingTask.TableNameFrom;
                            currentIncrementlkey.ColumnName = TableMappingSettingTask.TableIncrementalKeyFrom;
                            currentIncrementlkey.LastUpdateTime = DateTime.Now;
                            pendingInputWebApiWatermark = currentIncrementlkey;
                        }
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Succeeded.ToString(), string.Format("Input mapping execution completed. The result will be used as input for the next mapping.\r\n(Subsequent Mapping ID:{0} Mapping Name:{1}) ", TargetMappingID, TargetMappingName), "", OperationLogFileName);
                        return CommonEnums.MappingWorkResult.HaveData;
                    }

                    // File targets build a target name, write either the downloaded raw file or
                    // the extracted table, log, and record a hash of OutputFile for the
                    // unchanged-output mail check.
                    if (connTaskTo.DbAccess.DbType == CommonEnums.DatabaseType.CSV)
                    {
                        // The name comes from TableNameTo and the operation start time, or from
                        // the source file name when FilenameSameAsSource is set. The source and
                        // target types are passed in as well.
                        string TargetFileName = DataIntegratorUtils.GetTargetFileName(TableMappingSettingTask.TableNameTo, OperationLog.StartTime, fromfileName, TableMappingSettingTask.CsvSettingTo.FilenameSameAsSource,
                                                                                    connTaskFrom.DbAccess.DbType, connTaskTo.DbAccess.DbType);


                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_CSV, Setting.OperationStatus.Started.ToString(), TargetFileName, "", OperationLogFileName);

                        connTaskTo.DbAccess.ExcelCsvConfig = TableMappingSettingTask.CsvSettingTo;
                        if (saveAsRawFile)
                        {
                            // In raw mode OutputFile is set to the local downloaded file rather
                            // than the copied target, so hashing and mail attachments use the
                            // downloaded copy.
                            connTaskTo.DbAccess.CopyRawFile(rawFilePath, TargetFileName);
                            OutputFile = rawFilePath;
                        }
                        else
                        {
                            ((DatabaseAccessCsv)connTaskTo.DbAccess).SaveCsvData(TargetFileName, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_CSV, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == CommonEnums.DatabaseType.Excel)
                    {
                        string TargetFileName = DataIntegratorUtils.GetTargetFileName(TableMappingSettingTask.TableNameTo, OperationLog.StartTime, fromfileName, TableMappingSettingTask.ExcelSettingTo.FilenameSameAsSource,
                                                                                    connTaskFrom.DbAccess.DbType, connTaskTo.DbAccess.DbType);

                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Excel, Setting.OperationStatus.Started.ToString(), TargetFileName, "", OperationLogFileName);

                        connTaskTo.DbAccess.ExcelCsvConfig = TableMappingSettingTask.ExcelSettingTo;
                        if (saveAsRawFile)
                        {
                            connTaskTo.DbAccess.CopyRawFile(rawFilePath, TargetFileName);
                            OutputFile = rawFilePath;
                        }
                        else
                        {
                            ((DatabaseAccessExcel)connTaskTo.DbAccess).SaveExcelData(TargetFileName, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Excel, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == CommonEnums.DatabaseType.JSON)
                    {
                        string TargetFileName = DataIntegratorUtils.GetTargetFileName(TableMappingSettingTask.TableNameTo, OperationLog.StartTime, fromfileName, TableMappingSettingTask.JsonSettingTo.FilenameSameAsSource,
                                                                                    connTaskFrom.DbAccess.DbType, connTaskTo.DbAccess.DbType);
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_JSON, Setting.OperationStatus.Started.ToString(), TargetFileName, "", OperationLogFileName);
                        if (saveAsRawFile)
                        {
                            connTaskTo.DbAccess.CopyRawFile(rawFilePath, TargetFileName);
                            OutputFile = rawFilePath;
                        }
                        else
                        {
                            ((DatabaseAccessJson)connTaskTo.DbAccess).SaveJsonData(TargetFileName, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_JSON, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == CommonEnums.DatabaseType.XML)
                    {
                        string TargetFileName = DataIntegratorUtils.GetTargetFileName(TableMappingSettingTask.TableNameTo, OperationLog.StartTime, fromfileName, TableMappingSettingTask.XmlSettingTo.FilenameSameAsSource,
                                                                                    connTaskFrom.DbAccess.DbType, connTaskTo.DbAccess.DbType);
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_XML, Setting.OperationStatus.Started.ToString(), TargetFileName, "", OperationLogFileName);
                        if (saveAsRawFile)
                        {
                            connTaskTo.DbAccess.CopyRawFile(rawFilePath, TargetFileName);
                            OutputFile = rawFilePath;
                        }
                        else
                        {
                            ((DatabaseAccessXml)connTaskTo.DbAccess).SaveXmlData(TargetFileName, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_XML, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == CommonEnums.DatabaseType.Salesforce)
                    {
                        // UpdateSalesForceTable fills six result-file paths: insert, update and
                        // upsert results, each as success and failure. The data rows in each CSV
                        // then give the six counts that drive logging, result saving and ID sync.
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Upsert, Setting.OperationStatus.Started.ToString(), "", "", OperationLogFileName);
                        ((DatabaseAccessSalesforce)connTaskTo.DbAccess).UpdateSalesForceTable(dsSelect.Tables[0], TableMappingSettingTask, ref upsertInsertResultSuccessFile,
                                                                    ref upsertUpdateResultSuccessFile, ref upsertResultSuccessFile, ref upsertInsertResultFailedFile, ref upsertUpdateResultFaildFile, ref upsertResultErrorFile);
                        var insertSuccessCount = Helper.SalesforceBulkResultHelper.CountCsvDataRows(upsertInsertResultSuccessFile);
                        var insertFailedCount = Helper.SalesforceBulkResultHelper.CountCsvDataRows(upsertInsertResultFailedFile);
                        var updateSuccessCount = Helper.SalesforceBulkResultHelper.CountCsvDataRows(upsertUpdateResultSuccessFile);
                        var updateFailedCount = Helper.SalesforceBulkResultHelper.CountCsvDataRows(upsertUpdateResultFaildFile);
                        var upsertSuccessCount = Helper.SalesforceBulkResultHelper.CountCsvDataRows(upsertResultSuccessFile);
                        var upsertFailedCount = Helper.SalesforceBulkResultHelper.CountCsvDataRows(upsertResultErrorFile);
                        var resultLog = string.Empty;
                        var errorLog = string.Empty;

                        Setting.OperationStatus currlogStaus = Setting.OperationStatus.Succeeded;

                        // Failed rows do not throw. They mark this step and the whole operation
                        // Failed, name the failed-result files in the error text, and the method
                        // still returns HaveData. For example, 10 inserted and 2 failed logs
                        // "Insert: Success=10, Fail=2", and the error text is "Insert error:", a
                        // new line and the failed-insert file path.
                        if (insertFailedCount > 0 || updateFailedCount > 0 || upsertFailedCount > 0)
                        {
                            currlogStaus = Setting.OperationStatus.Failed;
                            if (insertFailedCount > 0)
                            {
                                errorLog = errorLog + "Insert error:" + Environment.NewLine + upsertInsertResultFailedFile;
                            }
                            if (updateFailedCount > 0)
                            {
                                errorLog = errorLog + "Update error:" + Environment.NewLine + upsertUpdateResultFaildFile;
                            }
                            if (upsertFailedCount > 0)
                            {
                                errorLog = errorLog + "Upsert error:" + Environment.NewLine + upsertResultErrorFile;
                            }
                            OperationLog.Status = Setting.OperationStatus.Failed;
                        }
                        if (insertSuccessCount > 0 || insertFailedCount > 0)
                        {
                            resultLog = resultLog + string.Format("Insert: Success={0}, Fail={1} ", insertSuccessCount, insertFailedCount) + Environment.NewLine;
                        }
                        if (updateSuccessCount > 0 || updateFailedCount > 0)
                        {
                            resultLog = resultLog + string.Format(" Update: Success={0}, Fail={1}", updateSuccessCount, updateFailedCount) + Environment.NewLine;
                        }
                        if (upsertSuccessCount > 0 || upsertFailedCount > 0)
                        {
                            resultLog = resultLog + string.Format(" Upsert: Success={0}, Fail={1}", upsertSuccessCount, upsertFailedCount) + Environment.NewLine;
                        }

                        AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Upsert, currlogStaus.ToString(), resultLog, errorLog, OperationLogFileName);

                        // Only result files that contain rows are passed on; the others are sent
                        // as empty strings.
                        if (TableMappingSettingTask.SaveSaaSResultFile)
                        {
                            resultLog = string.Empty;
                            errorLog = string.Empty;
                            currlogStaus = Setting.OperationStatus.Succeeded;
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.SaveSalesforceResultFile, Setting.OperationStatus.Started.ToString(), "", "", OperationLogFileName);
                            ((DatabaseAccessSalesforce)connTaskTo.DbAccess).SaveReultFile(TableMappingSettingTask.SalesforceTarget?.ResultFileSaveSetting,
                                                                insertSuccessCount > 0 ? upsertInsertResultSuccessFile : string.Empty,
                                                                updateSuccessCount > 0 ? upsertUpdateResultSuccessFile : string.Empty,
                                                                upsertSuccessCount > 0 ? upsertResultSuccessFile : string.Empty,
                                                               insertFailedCount > 0 ? upsertInsertResultFailedFile : string.Empty,
                                                               updateFailedCount > 0 ? upsertUpdateResultFaildFile : string.Empty,
                                                               upsertFailedCount > 0 ? upsertResultErrorFile : string.Empty, ref resultLog, ref errorLog, SystemSetting);

                            AddLogDetail(ref OperationLog, Setting.OperationFlag.SaveSalesforceResultFile, currlogStaus.ToString(), resultLog, errorLog, OperationLogFileName);
                        }

                        // ID sync runs only if something was inserted or upserted.
                        // UpsertBySalesforceID reads the insert-success file, UpsertByExternalID
                        // the upsert-success file, and any other mode passes an empty path.
                        // Failure or an exception sets the operation to Ended_With_Warnning
                        // instead of aborting.
                        if ((insertSuccessCount > 0 || upsertSuccessCount > 0) && TableMappingSettingTask.IsSalesforceIdSyncEnabled)
                        {
                            errorLog = string.Empty;
                            resultLog = string.Empty;
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.SalesforceIdSync, Setting.OperationStatus.Started.ToString(), "", "", OperationLogFileName);
                            currlogStaus = Setting.OperationStatus.Succeeded;
                            try
                            {
                                var saasResultFile = string.Empty;
                                if (TableMappingSettingTask.UpdateMode == CommonEnums.DataUpdateMode.UpsertBySalesforceID)
                                {
                                    saasResultFile = upsertInsertResultSuccessFile;
                                }
                                else if (TableMappingSettingTask.UpdateMode == CommonEnums.DataUpdateMode.UpsertByExternalID)
                                {
                                    saasResultFile = upsertResultSuccessFile;
                                }

                                if (connTaskFrom.DbAccess.UpdateSourceDbWithSalesforceIdFromFile(saasResultFile, TableMappingSettingTask, ref resultLog, ref errorLog, DataIntegratorUtils.log))
                                {
                                    currlogStaus = Setting.OperationStatus.Succeeded;
                                }
                                else
                                {
                                    currlogStaus = Setting.OperationStatus.Failed;
                                    OperationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                                }
                            }
                            catch (Exception ex)
                            {
                                errorLog = ex.Message;
                                currlogStaus = Setting.OperationStatus.Failed;
                                OperationLog.Status = Setting.OperationStatus.Ended_With_Warnning;

                            }
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.SalesforceIdSync, currlogStaus.ToString(), resultLog, errorLog, OperationLogFileName);
                        }
                    }
                    else  //bulk insert to database
                    {
                        // Database targets: the connection is opened (Local only), the staging
                        // table is prepared, the rows are bulk-loaded into it, and then the update
                        // SQL moves the data into the target table.
                        if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                        {
                            //open connection
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Started.ToString(), ConnectionSettingTo.ConnectionName, "", OperationLogFileName);
                            connTaskTo.DbAccess.OpenConnection();
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                        var schemaName = string.Empty;
                        var tableName = string.Empty;
                        // A schema in StagingTableName is used when present; otherwise the target
                        // schema from the mapping is used.
                        DataIntegratorUtils.GetSchemaNameTableName(TableMappingSettingTask.StagingTableName, ref schemaName, ref tableName);
                        if (string.IsNullOrEmpty(schemaName))
                        {
                            schemaName = TableMappingSettingTask.SchemaNameTo;
                        }

                        bool bTargetTableExists = false;

                        // An existing staging table is truncated, or left as is when
                        // KeepStagingTableDataBeforeLoadingData is set. A missing one is created.
                        // An empty statement skips the step.
                        if (connTaskTo.DbAccess.IsTableExists(schemaName, tableName))
                        {
                            sql = TableMappingSettingTask.GeTruncateTableSql(TableMappingSettingTask.StagingTableNameFullName(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName));
                            if (TableMappingSettingTask.KeepStagingTableDataBeforeLoadingData)
                            {
                                sql = string.Empty;
                            }
                            bTargetTableExists = true;

                        }
                        else
                        {
                            sql = TableMappingSettingTask.GetCreateStagingTableSql(connTaskTo.DbType, connTaskTo.DbAccess.DbProductName);

                        }
                        if (!string.IsNullOrEmpty(sql))
                        {
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.PrepareStagingTable, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            recordCount = 0;
                            connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);  //prepare staging data: create or
                            if (!bTargetTableExists)
                            {
                                // Marks the table for dropping in finally only when this operation
                                // created it, so a table that existed beforehand is never dropped.
                                bNeedDropStagingTable = true;  //only if table not exists before last step
                            }
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.PrepareStagingTable, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                        //Do with processors for prepare staging table 
                        if (TableMappingSettingTask.HaveSqlExecutionProcessorBeforeLoadingData)
                        {
                            sql = TableMappingSettingTask.ProcessorSqlDetailBeforeLoadingData;
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.ProcessorBeforeLoadIntoStagingTable, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.ProcessorBeforeLoadIntoStagingTable, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                        //Bulk insert data from dataTable or datareader to a special table
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.LoadIntoStagingTable, Setting.OperationStatus.Started.ToString(), TableMappingSettingTask.StagingTableNameFullName(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName), "", OperationLogFileName);

                        // Resource message naming the staging table; it is put into the error
                        // cache ahead of the underlying error when loading fails.
                        string errorMessage = string.Format(Resources.ErrLoadIntoStagingTable,
                                        TableMappingSettingTask.StagingTableName);

                        // The load runs on one thread if any of these hold: temp staging table,
                        // parallel degree below 2, rows at or below the per-thread count, a
                        // processor before loading, or an ODBC target. For example, with degree 4,
                        // 10000 rows per thread and 25000 rows, and none of the other conditions,
                        // the load runs in parallel in three pages.
                        if (TableMappingSettingTask.CreateStagingTableAsTempTable || SystemSetting.MappingExecutionSettings.ParallelDegreeExe<2
                            || ExtractedRecordCount <= SystemSetting.MappingExecutionSettings.RecordsCountPerThreadExe || TableMappingSettingTask.HaveSqlExecutionProcessorBeforeLoadingData || connTaskTo.DbType == CommonEnums.DatabaseType.ODBC)
                        {
                            try
                            {
                                connTaskTo.DbAccess.IsParallelUpdateTable = false;
                                connTaskTo.DbAccess.UpdateTable(TableMappingSettingTask.GetCopySelectSqlTempTable(false, connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName), dsSelect.Tables[0],
                                                                SystemSetting.MappingExecutionSettings.BatchUpdateSizeExe, TableMappingSettingTask);
                            }
                            catch (Exception ex)
                            {
                                AddErrorMessageToCache(errorMessage);
                                AddErrorMessageToCache(ex.Message);
                                // Both messages go into the cache and the marker exception is
                                // thrown, so the catch block reports the cached text instead of
                                // the marker.
                                throw new Exception(ErrorMessageTransfer);
                            }

                        }
                        else
                        {
                            ParallelOptions parallelOptions = new ParallelOptions
                            {
                                MaxDegreeOfParallelism = SystemSetting.MappingExecutionSettings.ParallelDegreeExe
                            };

                            Int32 updateRowsPerTask = SystemSetting.MappingExecutionSettings.RecordsCountPerThreadExe;
                            Int32 updataBatchSize = SystemSetting.MappingExecutionSettings.BatchUpdateSizeExe;
                            var ToatlRowCount = dsSelect.Tables[0].Rows.Count;
                            // Pages = ceiling(rows / rowsPerTask). With 25000 rows and 10000 per
                            // task that is 3 pages: index 0 covers rows 0 to 9999, index 1 covers
                            // 10000 to 19999, and index 2 covers 20000 to 24999, clamped by the
                            // Math.Min below.
                            var iPageCount = (int)Math.Ceiling((decimal)ToatlRowCount / (decimal)updateRowsPerTask);
                            ParallelLoopResult result = Parallel.For(0, iPageCount, parallelOptions, (paraIndex, state) =>
                            {
                                Int32 currentStartRow = paraIndex * updateRowsPerTask; //Starting Row
                                Int32 currentEndRow = Math.Min((paraIndex + 1) * updateRowsPerTask - 1, ToatlRowCount - 1); //Ending Row
                                try
                                {
                                    connTaskTo.DbAccess.UpdateTable(TableMappingSettingTask.GetCopySelectSqlTempTable(false, connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName),
                                                        dsSelect.Tables[0], currentStartRow, currentEndRow, updataBatchSize, TableMappingSettingTask);
                                }
                                catch (Exception ex)
                                {
                                    ErrorLog(ex.Message);
                                    AddErrorMessageToCache(ex.Message);
                                    // Break stops later iterations from starting, so IsCompleted
                                    // is false afterwards and the marker exception is thrown with
                                    // the cached messages.
                                    state.Break();
                                }
                            });

                            // Rows are released once the parallel load finishes; dsSelect is not
                            // read again on the staging path.
                            dsSelect.Tables[0].Clear();
                            dsSelect = null;

                            if (!result.IsCompleted)
                            {
                                AddErrorMessageToCache(errorMessage);
                                throw new Exception(ErrorMessageTransfer);
                            }
                        }

                        AddLogDetail(ref OperationLog, Setting.OperationFlag.LoadIntoStagingTable, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);


                        // The target transaction begins after the staging load, so the load itself
                        // is outside it. The preprocessor, delete, update and postprocessor
                        // statements run inside it.
                        if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                        {
                            //Begin transaction                        
                            if (connTaskTo.DbAccess.UseTransaction)
                            {
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Started.ToString(), ConnectionSettingTo.ConnectionName, "", OperationLogFileName);
                                connTaskTo.DbAccess.BeginTransaction();
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                            }

                        }


                        //Do preprocessors for  data update

                        sql = string.Empty;
                        // The same pattern holds for each target step: Local executes now and logs
                        // its count, CDBC queues the statement and records its flag for the batch
                        // run after the steps.
                        if (TableMappingSettingTask.HavePreprocessorTarget)
                        {
                            sql = TableMappingSettingTask.PreprocessorTargetSqlDetail;
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.PreprocessorOfDataUpdate, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                            {
                                recordCount = 0;
                                connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.PreprocessorOfDataUpdate, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(sql, true);
                                multiOperationFlags.Add(Setting.OperationFlag.PreprocessorOfDataUpdate);
                            }
                        }

                        sql = string.Empty;
                        // The delete uses the target's full name and product, and runs before the
                        // update SQL so Merge, Append or Custom load into an emptied table.
                        if (TableMappingSettingTask.DeleteTargetDataBeforeUpdate)
                        {
                            sql = TableMappingSettingTask.GetDeleteTableSql(TableMappingSettingTask.TableNameToFullName(connTaskTo.DbType), connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.DeleteTargetTableBeforeUpdate, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                            {
                                recordCount = 0;
                                connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.DeleteTargetTableBeforeUpdate, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(sql, true);
                                multiOperationFlags.Add(Setting.OperationFlag.DeleteTargetTableBeforeUpdate);
                            }
                        }


                        sql = string.Empty;
                        // Exactly one update statement is built from UpdateMode: Merge, Append, or
                        // a Custom SQL that is skipped when it is blank. Other modes build nothing
                        // here.
                        if (TableMappingSettingTask.UpdateMode == CommonEnums.DataUpdateMode.Merge)
                        {
                            sql = TableMappingSettingTask.GetCopyMergeSql(connTaskTo.DbAccess.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Merge, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                            {
                                recordCount = 0;
                                connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Merge, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(sql, true);
                                multiOperationFlags.Add(Setting.OperationFlag.DataUpdate_Merge);
                            }
                        }
                        else if (TableMappingSettingTask.UpdateMode == CommonEnums.DataUpdateMode.Append)
                        {
                            sql = TableMappingSettingTask.GetAppendSql(connTaskTo.DbAccess.DbType, connTaskTo.DbAccess.DbProductName);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Append, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                            {
                                recordCount = 0;
                                connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Append, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(sql, true);
                                multiOperationFlags.Add(Setting.OperationFlag.DataUpdate_Append);
                            }
                        }
                        else if (TableMappingSettingTask.UpdateMode == CommonEnums.DataUpdateMode.Custom)
                        {
                            sql = TableMappingSettingTask.CustomDataUpdateSqlDetail;
                            if (!string.IsNullOrEmpty(sql.Trim()))
                            {
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Custom, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                                if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                                {
                                    recordCount = 0;
                                    connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                                    AddLogDetail(ref OperationLog, Setting.OperationFlag.DataUpdate_Custom, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);
                                }
                                else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                                {
                                    ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(sql, true);
                                    multiOperationFlags.Add(Setting.OperationFlag.DataUpdate_Custom);
                                }
                            }

                        }


                        sql = string.Empty;
                        if (TableMappingSettingTask.HavePostprocessorTarget)
                        {
                            sql = TableMappingSettingTask.PostprocessorTargetSqlDetail;
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.PostprocessorOfDataUpdate, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                            {
                                recordCount = 0;
                                connTaskTo.DbAccess.ExecuteQuery(sql, ref recordCount, false);
                                AddLogDetail(ref OperationLog, Setting.OperationFlag.PostprocessorOfDataUpdate, Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, recordCount), "", OperationLogFileName);
                            }

                            else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(sql, true);
                                multiOperationFlags.Add(Setting.OperationFlag.PostprocessorOfDataUpdate);
                            }
                        }
                    }

                    // Runs after every target type, not only the staging path. A Local target
                    // commits when UseTransaction is set and is always closed with log entries.
                    if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local)
                    {
                        //Commit For local transaction                        
                        if (connTaskTo.DbAccess.UseTransaction)
                        {
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Started.ToString(), ConnectionSettingTo.ConnectionName, "", OperationLogFileName);
                            connTaskTo.DbAccess.CommitTransaction();
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }
                        //Close connection
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Started.ToString(), ConnectionSettingTo.ConnectionName, "", OperationLogFileName);
                        connTaskTo.DbAccess.CloseConnection();
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                    else if (connTaskTo.DbAccessWay == CommonEnums.AccessWay.Cdbc)
                    {
                        // A fresh DataSet receives any result of the queued target statements; the
                        // counts are matched to the recorded flags by index, as on the source
                        // side.
                        dsSelect = new DataSet();
                        var affectedCounts = ((DatabaseAccessCdbc)connTaskTo.DbAccess).ExecuteMultiQuery(dsSelect);

                        for (int i = 0; i < affectedCounts.Length; i++)
                        {
                            AddLogDetail(ref OperationLog, multiOperationFlags[i], Setting.OperationStatus.Succeeded.ToString(), string.Format(RecordMessageFormat, affectedCounts[i]), "", OperationLogFileName);
                        }

                        multiOperationFlags = new List<Setting.OperationFlag>();
                    }

                    // Keeps a Failed or Ended_With_Warnning status set by the Salesforce steps;
                    // only an otherwise clean run becomes Succeeded.
                    if (OperationLog.Status != Setting.OperationStatus.Failed && OperationLog.Status != Setting.OperationStatus.Ended_With_Warnning)
                    {
                        OperationLog.Status = Setting.OperationStatus.Succeeded;
                    }
                    OperationLog.EndTime = DateTime.Now;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    ret = CommonEnums.MappingWorkResult.HaveData;


                    //START DO with process on success
                    if (TableMappingSettingTask.HaveProcessorOnSuccess)
                    {
                        if (TableMappingSettingTask.ProcessorOnSuccess.HaveSqlExecutionProcessor)
                        {
                            ExecuteProcessorOnFinish(TableMappingSettingTask.ProcessorOnSuccess, Setting.OperationFlag.ProcessorOnSuccess, ref OperationLog);
                        }

                        if (TableMappingSettingTask.ProcessorOnSuccess.HaveFileOperationProcessor)
                        {
                            // The file operation goes through the source DbAccess, so delete and
                            // move act on the source file that was just read.
                            FileOperationOnFinish(TableMappingSettingTask.ProcessorOnSuccess, connTaskFrom.DbAccess, Setting.OperationFlag.FileOperationOnSuccess, fromfileName, ref OperationLog);
                        }

                        if (TableMappingSettingTask.ProcessorOnSuccess.HaveMailSendProcessor)
                        {
                            SendMailOnFinish(TableMappingSettingTask.ProcessorOnSuccess, Setting.OperationFlag.SendMailOnSuccess, string.Empty, SchedulerSetting.ScheduleName, ExeAgent, ref OperationLog);


                        }
                    }

                }
                else if (ExtractedRecordCount == 0)            //Extract 0 record
                {
                    // With no rows and a file target, the current hash is saved. A negative count
                    // matches neither branch and leaves ret as NoData without a final MappingTask
                    // entry.
                    if (DataIntegratorUtils.IsDatabaseTypeFile(connTaskTo.DbAccess.DbType))
                    {
                        FileHashTool.SaveCurentHashCode();
                    }
                    OperationLog.Status = Setting.OperationStatus.Succeeded;
                    OperationLog.EndTime = DateTime.Now;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    ret = CommonEnums.MappingWorkResult.NoData;
                    //START DO with process on no data
                    if (TableMappingSettingTask.HaveProcessorOnNoData)
                    {
                        if (TableMappingSettingTask.ProcessorOnNoData.HaveSqlExecutionProcessor)
                        {
                            ExecuteProcessorOnFinish(TableMappingSettingTask.ProcessorOnNoData, Setting.OperationFlag.ProcessorOnNoData, ref OperationLog);
                        }

                        if (TableMappingSettingTask.ProcessorOnNoData.HaveFileOperationProcessor)
                        {

                            FileOperationOnFinish(TableMappingSettingTask.ProcessorOnNoData, connTaskFrom.DbAccess, Setting.OperationFlag.FileOperationOnNoData, fromfileName, ref OperationLog);
                        }

                        if (TableMappingSettingTask.ProcessorOnNoData.HaveMailSendProcessor)
                        {
                            SendMailOnFinish(TableMappingSettingTask.ProcessorOnNoData, Setting.OperationFlag.SendMailOnNoData, string.Empty, SchedulerSetting.ScheduleName, ExeAgent, ref OperationLog);

                        }
                    }
                }


                // Web API watermark: advance from the downstream result. A non-successful mapping returns an error;
                // an input mapping defers its advance to the successful downstream copy.
                if (webApiContext != null)
                {
                    // RequestStartedUtc is set only when a request actually went out.
                    if (webApiContext.RequestStartedUtc.HasValue)
                    {
                        // Anything other than Succeeded, including Ended_With_Warnning or a
                        // Salesforce Failed, turns the result into Error even though data may
                        // already be loaded, and no watermark is written.
                        if (OperationLog.Status == Setting.OperationStatus.Succeeded)
                        {
                            if (bIsOutputMapping)
                            {
                                // Reached for an input mapping only when it extracted no rows,
                                // since one with rows returned earlier; the watermark is deferred
                                // to the caller.
                                DeferInputWebApiWatermark(webApiContext, ConnectionSettingFrom.FileStorageConfig.File_WebServiceApiSetting,
                                                          ref inputWebApiWatermarkLock);
                            }
                            else
                            {
                                // The saved position is the request start time, so the next run
                                // resumes from when this request began.
                                var saved = WebApiWatermarkHelper.CreateWatermark(TableMappingSettingTask,
                                    webApiContext.RequestStartedUtc.Value,
                                    ConnectionSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                                DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath, TableMappingSettingTask.MappingID, saved);
                            }
                        }
                        else
                        {
                            ret = CommonEnums.MappingWorkResult.Error;
                        }
                    }
                    //else: nothing was sent - leave the watermark untouched.
                }

                //If incremenal load, save last incremental value
                if (TableMappingSettingTask.IsFromIncrementalMode)
                {
                    if (currentIncrementlkey != null)
                    {
                        currentIncrementlkey.MappingID = TableMappingSettingTask.MappingID;
                        currentIncrementlkey.ConnectionID = TableMappingSettingTask.ConnectionIDFrom;
                        currentIncrementlkey.SchemaName = TableMappingSettingTask.SchemaNameFrom;
                        currentIncrementlkey.TableName = TableMappingSettingTask.TableNameFrom;
                        currentIncrementlkey.ColumnName = TableMappingSettingTask.TableIncrementalKeyFrom;
                        currentIncrementlkey.LastUpdateTime = DateTime.Now;
                        DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath, TableMappingSettingTask.MappingID, currentIncrementlkey);
                    }

                }


            }
            catch (Exception ex)
            {
                // Any exception becomes Error. Open Local transactions on the source and then the
                // target are rolled back, and a failed rollback is logged without rethrowing, so
                // the failure processors and system mail still run.
                ret = CommonEnums.MappingWorkResult.Error;
                if (connTaskFrom != null && connTaskFrom.DbAccessWay == CommonEnums.AccessWay.Local && connTaskFrom.DbAccess.IsInTransaction)
                {
                    var rollbackOK = true;
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Started.ToString(), ConnectionSettingFrom.ConnectionName, "", OperationLogFileName);

                    try
                    {
                        connTaskFrom.DbAccess.RollbackTransaction();
                    }
                    catch (Exception eRollbackFrom)
                    {
                        rollbackOK = false;
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Failed.ToString(), eRollbackFrom.Message, "", OperationLogFileName);
                    }
                    if (rollbackOK)
                    {
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }

                }
                if (connTaskTo != null && connTaskTo.DbAccessWay == CommonEnums.AccessWay.Local && connTaskTo.DbAccess.IsInTransaction)
                {
                    var rollbackOK = true;

                    AddLogDetail(ref OperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Started.ToString(), ConnectionSettingTo.ConnectionName, "", OperationLogFileName);

                    try
                    {
                        connTaskTo.DbAccess.RollbackTransaction();
                    }
                    catch (Exception eRollbackTo)
                    {
                        rollbackOK = false;
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Failed.ToString(), eRollbackTo.Message, "", OperationLogFileName);
                    }
                    if (rollbackOK)
                    {
                        AddLogDetail(ref OperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                }

                // Marker exceptions report the cached messages for this OperationId. Others report
                // their own message, plus the inner exception as "(InnerException:...)" on a new
                // line when one exists.
                string errorLog = ex.Message;
                if (ex.Message == ErrorMessageTransfer)
                {
                    errorLog = GetErrorMessageFromCache();
                }
                else if (ex.InnerException != null)
                {
                    errorLog = errorLog + Environment.NewLine + "(InnerException:" + ex.InnerException.Message + ")";
                }

                ErrorLog(errorLog);
                OperationLog.Status = Setting.OperationStatus.Failed;
                OperationLog.EndTime = DateTime.Now;
                AddLogDetail(ref OperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Failed.ToString(), "", errorLog, OperationLogFileName);

                //START DO with process on failure
                if (TableMappingSettingTask.HaveProcessorOnFailure)
                {
                    if (TableMappingSettingTask.ProcessorOnFailure.HaveSqlExecutionProcessor)
                    {
                        ExecuteProcessorOnFinish(TableMappingSettingTask.ProcessorOnFailure, Setting.OperationFlag.ProcessorOnFailure, ref OperationLog);
                    }

                    if (TableMappingSettingTask.ProcessorOnFailure.HaveFileOperationProcessor)
                    {

                        // connTaskFrom may still be null if the failure came before it was built;
                        // the null-conditional passes null to the file operation, whose own
                        // catches then log a warning.
                        FileOperationOnFinish(TableMappingSettingTask.ProcessorOnFailure, connTaskFrom?.DbAccess, Setting.OperationFlag.FileOperationOnFailure, fromfileName, ref OperationLog);
                    }

                    if (TableMappingSettingTask.ProcessorOnFailure.HaveMailSendProcessor)
                    {
                        SendMailOnFinish(TableMappingSettingTask.ProcessorOnFailure, Setting.OperationFlag.SendMailOnFailure, errorLog, SchedulerSetting.ScheduleName, ExeAgent, ref OperationLog);
                    }
                }

                // A system error mail with mapping, agent, schedule, operation id and error text
                // is sent on every failure, independent of any failure mail processor.
                var sbMessage = new StringBuilder();
                sbMessage.AppendLine("An error occurred when executing mapping task. ");
                sbMessage.AppendLine(string.Format("MappingID:{0}", TableMappingSettingTask.MappingID));
                sbMessage.AppendLine(string.Format("MappingName:{0}", TableMappingSettingTask.MappingName));
                sbMessage.AppendLine(string.Format("AgentName:{0}", ExeAgent.WorkerAgentName));
                sbMessage.AppendLine(string.Format("ScheduleName:{0}", SchedulerSetting.ScheduleName));
                sbMessage.AppendLine(string.Format("OperationId:{0}", OperationId));
                sbMessage.AppendLine(string.Format("Error:{0}", errorLog));
                DataIntegratorUtils.SendSystemMail(SystemSetting, string.Empty, sbMessage.ToString(), CommonEnums.SystemMailLevel.Error, ExeAgent.WorkerAgentName, SchedulerSetting.ScheduleName, TableMappingSettingTask.MappingName, LstMailTemplateSetting);

            }
            finally
            {
                // Released only if DeferInputWebApiWatermark did not take ownership. In that case
                // the local is null and the lock stays held until CompleteInputWebApiWatermark.
                if (inputWebApiWatermarkLock != null)
                {
                    inputWebApiWatermarkLock.Dispose();
                }
                // The source connection is closed and disposed before temp-file cleanup.
                CloseDisposeConnection(ref connTaskFrom, ref OperationLog, ConnectionSettingFrom);
                try
                {
                    connTaskFrom.DbAccess.ClearTempFiles();
                    connTaskTo.DbAccess.ClearTempFiles();

                    // The non-short-circuit & evaluates both operands; the staging table is
                    // removed only when it was created by this operation and the mapping does not
                    // keep it.
                    if (!TableMappingSettingTask.KeepStagingTable & bNeedDropStagingTable)
                    {
                        connTaskTo.DbAccess.CloseConnection();

                        // Cleanup by case: an Oracle temp staging table is truncated and then
                        // dropped, a SQL Server temp table gets no statement, and any non-temp
                        // table is dropped.
                        if (TableMappingSettingTask.CreateStagingTableAsTempTable && connTaskTo.DbType == CommonEnums.DatabaseType.Oracle)
                        {
                            sql = TableMappingSettingTask.GeTruncateTableSql(TableMappingSettingTask.StagingTableNameFullName(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName));
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.TruncateStagingTable, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            connTaskTo.DbAccess.ExecuteQuery(sql);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.TruncateStagingTable, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                        if (!TableMappingSettingTask.CreateStagingTableAsTempTable || connTaskTo.DbType != CommonEnums.DatabaseType.SQLServer)
                        {
                            sql = TableMappingSettingTask.GetDropTempTableSql(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);
                            connTaskTo.DbAccess.ExecuteQuery(sql);
                            AddLogDetail(ref OperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                    }
                }
                catch (Exception ex)
                {
                    ErrorLog(ex.Message);
                    if (OperationLog.Status != Setting.OperationStatus.Failed)
                    {
                        OperationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                    }
                    AddLogDetail(ref OperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Failed.ToString(), "", ex.Message, OperationLogFileName);
                }

                //Clear error message in dictionary
                try
                {
                    // Clears this OperationId's cached messages so a later operation cannot report
                    // them; errors are only logged.
                    ClearErrorMessageCache();
                }
                catch (Exception ex)
                {
                    ErrorLog(ex.Message);
                }
                CloseDisposeConnection(ref connTaskTo, ref OperationLog, ConnectionSettingTo);

                OperationLog.EndTime = DateTime.Now;
                // Folded after all cleanup so a warning raised in cleanup also counts. Once false
                // it stays false until CopyData resets it.
                allWorkSucceeded &= OperationLog.Status == Setting.OperationStatus.Succeeded;
                // The final entry is written on every path, including errors and input-mapping
                // returns, with the closing status and the log file path.
                AddLogDetail(ref OperationLog, Setting.OperationFlag.Operation, OperationLog.Status.ToString(), "Operation Log FileName:" + OperationLogFileName, "", OperationLogFileName);


            }

            return ret;
        }

        /// <summary>
        /// Does nothing unless a request was sent. Otherwise it builds the watermark from the
        /// request start time and moves lock ownership into the pending field. Nulling the caller's
        /// reference stops its finally block from releasing the lock.
        /// </summary>
        private void DeferInputWebApiWatermark(WebApiWatermarkContext context, Setting.WebServiceApiSetting api,
            ref IDisposable watermarkLock)
        {
            if (context is null || !context.RequestStartedUtc.HasValue)
            {
                return;
            }
            pendingInputWebApiWatermark = WebApiWatermarkHelper.CreateWatermark(TableMappingSettingTask,
                context.RequestStartedUtc.Value, api);
            pendingInputWebApiWatermarkLock = watermarkLock;
            watermarkLock = null;
        }

        /// <summary>
        /// Settles the deferred input-mapping watermark exactly once: it is written only
        /// when the downstream mapping succeeded, every CopyDataWork on this worker ended
        /// Succeeded, and a watermark is pending. The pending state and its lock are always cleared
        /// in finally, so a second call, including the one from Dispose, writes nothing.
        /// </summary>
        private void CompleteInputWebApiWatermark(bool downstreamSucceeded)
        {
            try
            {
                // allWorkSucceeded is the field of the worker this is called on. When the parent
                // calls it on the nested worker, it checks the nested worker's own operations.
                if (downstreamSucceeded && allWorkSucceeded && pendingInputWebApiWatermark != null)
                {
                    DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath,
                        TableMappingSettingTask.MappingID, pendingInputWebApiWatermark);
                }
            }
            finally
            {
                pendingInputWebApiWatermark = null;
                // The lock is released and cleared even if the write throws, so a pending
                // watermark is never settled twice.
                pendingInputWebApiWatermarkLock?.Dispose();
                pendingInputWebApiWatermarkLock = null;
            }
        }


        /// <summary>
        /// Closes an open Local connection with log entries, then disposes the task. A null task is
        /// skipped, and any exception is only logged so cleanup in the finally block continues.
        /// </summary>
        private void CloseDisposeConnection(ref ConnectionTask connTask,ref Setting.OperationLogs operationLog, Setting.ConnectionTaskSetting connTaskSetting)
        {
            try
            {
                if(connTask != null)
                {
                    if (connTask.DbAccessWay == CommonEnums.AccessWay.Local && connTask.DbAccess.IsConnectionOpen)
                    {
                        AddLogDetail(ref operationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Started.ToString(), connTaskSetting.ConnectionName, "", OperationLogFileName);
                        connTask.DbAccess.CloseConnection();
                        AddLogDetail(ref operationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                    connTask.Dispose();
                }
                

            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }
        }

        /// <summary>
        /// Runs a processor's SQL on the connection named by the processor, separate from the
        /// source and target. On failure it logs, downgrades Succeeded to Ended_With_Warnning while
        /// leaving Failed as is, and sends a system mail. It never rethrows, so a finish processor
        /// cannot change the result.
        /// </summary>
        private void ExecuteProcessorOnFinish(Setting.TableMappingCustomProcessor CustomProcessor, Setting.OperationFlag operationFlag, ref Setting.OperationLogs operationLog)
        {
            var sql = string.Empty;
            var DbRowCount = 0;
            var connTask = new ConnectionTask(LstConnnectionSetting.Find(n => n.ConnectionID == CustomProcessor.ConnectionID), SystemSetting);
            try
            {
                sql = CustomProcessor.ProcessorSqlDetail;
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString(), sql, "", OperationLogFileName);

                // Opened for this one statement and closed in the finally below, whether or not
                // the SQL succeeded.
                connTask.DbAccess.OpenConnection();
                connTask.DbAccess.ExecuteQuery(sql, ref DbRowCount, false);

                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString(), DbRowCount.ToString() + " records Updated", "", OperationLogFileName);

            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
                if (operationLog.Status == Setting.OperationStatus.Succeeded)
                {
                    operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                }
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), "", ex.Message, OperationLogFileName);
                DataIntegratorUtils.SendSystemMail(SystemSetting, string.Empty, ex.Message, CommonEnums.SystemMailLevel.Error, ExeAgent.WorkerAgentName, SchedulerSetting.ScheduleName, TableMappingSettingTask.MappingName, LstMailTemplateSetting);

            }
            finally
            {
                try
                {
                    connTask.DbAccess.CloseConnection();
                }
                catch (Exception ex)
                {
                    ErrorLog(ex.Message);
                }

            }

        }

        /// <summary>
        /// Fills the processor's mail template with mapping, schedule, agent, error text, extra
        /// information and OutputFile. It attaches the log and/or the output, then either skips
        /// (unchanged output), logs a missing SMTP host, or sends. A send failure downgrades
        /// Succeeded to Ended_With_Warnning.
        /// </summary>
        private void SendMailOnFinish(Setting.TableMappingCustomProcessor CustomProcessor, Setting.OperationFlag operationFlag, string ErrorMessage, string scheduleName, Setting.WorkerAgentSetting exeAgent, ref Setting.OperationLogs operationLog)
        {
            var LogMessage = "";
            Setting.MailMessageInfo mailMessageInfo = CustomProcessor.GetMailMessage(LstMailTemplateSetting);

            var sMailSubject = mailMessageInfo.MailSubject;
            var sMailBody = mailMessageInfo.MailBody;
            Dictionary<CommonEnums.MailMessageParameter, string> dicMessageParameter = new Dictionary<CommonEnums.MailMessageParameter, string>{
                {CommonEnums.MailMessageParameter.ErrorMessage,ErrorMessage },
                {CommonEnums.MailMessageParameter.MappingId,TableMappingSettingTask.MappingID },
                {CommonEnums.MailMessageParameter.MappingName,TableMappingSettingTask.MappingName},
                {CommonEnums.MailMessageParameter.SchedulerName,scheduleName},
                {CommonEnums.MailMessageParameter.WorkerAgentName,exeAgent.WorkerAgentName},
                {CommonEnums.MailMessageParameter.AddInformation1,CustomProcessor.MailAddInformation1},
                {CommonEnums.MailMessageParameter.AddInformation2,CustomProcessor.MailAddInformation2},
                {CommonEnums.MailMessageParameter.AddInformation3,CustomProcessor.MailAddInformation3},
                {CommonEnums.MailMessageParameter.OutputFile,OutputFile}
             };
            DataIntegratorUtils.MakeMailMessage(SystemSetting, ref sMailSubject, ref sMailBody, dicMessageParameter);
            mailMessageInfo.MailSubject = sMailSubject;
            mailMessageInfo.MailBody = sMailBody;
            if (CustomProcessor.MailAttachLog)
            {
                // Attaches the current operation's XML log; entries added after this point are not
                // in the attached state.
                mailMessageInfo.AttachmentFiles.Add(OperationLogFileName);
            }
            if (CustomProcessor.MailAttachOutputFile)
            {
                // Yields a zip, the original path, or an empty string; an empty or missing path is
                // not attached.
                var outputZipFile = ZipAttachmentFile(OutputFile, CustomProcessor);
                if (File.Exists(outputZipFile))
                {
                    mailMessageInfo.AttachmentFiles.Add(outputZipFile);
                }
            }

            // Skipping applies only when the processor opts in and the hash tool reports the
            // output unchanged, and it happens after the subject is built so the log shows it.
            if (CustomProcessor.DoNotSendMailWhileHaveSameOutputFile && !(FileHashTool.IsFileChanged()))
            {
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString(), "Sending mail will be skipped because you have the same output file. (Mail subject:" + mailMessageInfo.MailSubject + ")", "", OperationLogFileName);
                return;
            }
            else
            {
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString(), "Mail subject:" + mailMessageInfo.MailSubject, "", OperationLogFileName);
            }

            // Without an SMTP host the mail is not sent, yet the step is still logged Succeeded
            // with the message in its error field and the status unchanged.
            if (string.IsNullOrEmpty(SystemSetting.SmtpServer.SmtpHost))
            {
                LogMessage = "There is no SMTP defined. Email sent will be skipped.";
                ErrorLog(LogMessage);
            }
            else
            {
                if (!MailUtils.SendMail(SystemSetting, mailMessageInfo, false, ref LogMessage))
                {
                    ErrorLog(LogMessage);
                    if (operationLog.Status == Setting.OperationStatus.Succeeded)
                    {
                        operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                    }
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), "", LogMessage, OperationLogFileName);
                    return;
                }
            }

            AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString(), "", LogMessage, OperationLogFileName);

        }

        /// <summary>
        /// Returns an empty string when the file does not exist or zipping fails. With compression
        /// on, it writes a password-protected zip holding one stored entry into the temp folder.
        /// For example, a report.csv output becomes report.csv.zip there, replacing any earlier zip
        /// of that name. Without compression it returns the original path.
        /// </summary>
        private string ZipAttachmentFile(string fileName, Setting.TableMappingCustomProcessor CustomProcessor)
        {
            if (!File.Exists(fileName))
            {
                return string.Empty;
            }
            try
            {
                if (CustomProcessor.MailAttachOutputFileCompress)
                {
                    var tmpDir = DataIntegratorUtils.GetTempDir();

                    var zipFile = Path.GetFileName(fileName) + ".zip";
                    zipFile = Path.Combine(tmpDir, zipFile);
                    if (File.Exists(zipFile))
                    {
                        File.Delete(zipFile);
                    }

                    using (FileStream fs = File.Create(zipFile))
                    {
                        using (ZipOutputStream s = new ZipOutputStream(fs))
                        {
                            // The password comes from the processor, which receives the system id.
                            s.Password = CustomProcessor.GetMailAttachOutputFileCompressPassword(SystemSetting.MappingExecutionSettings.GetSystemId());

                            FileInfo fi = new FileInfo(fileName);
                            ZipEntry entry = new ZipEntry(Path.GetFileName(fileName));
                            entry.Size = fi.Length;
                            entry.DateTime = fi.LastWriteTime;
                            // Stored adds no compression; Size and DateTime are taken from the
                            // source file before the entry is opened.
                            entry.CompressionMethod = CompressionMethod.Stored;
                            s.PutNextEntry(entry);

                            using (FileStream fsInput = new FileStream(fileName, FileMode.Open))
                            {
                                byte[] buffer = new byte[4096];
                                int sourceBytes;
                                do
                                {
                                    // Copies in 4096-byte chunks until Read returns 0.
                                    sourceBytes = fsInput.Read(buffer, 0, buffer.Length);
                                    s.Write(buffer, 0, sourceBytes);
                                } while (sourceBytes > 0);
                            }
                            s.CloseEntry();

                        }

                    }
                    return zipFile;
                }
                else
                {
                    return fileName;
                }
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
                return string.Empty;
            }
            return fileName;
        }

        /// <summary>
        /// An optional local backup runs first, then a delete or move through the source DbAccess.
        /// They sit in separate try blocks, so a failed backup still lets the delete or move run.
        /// Errors downgrade a Succeeded status to Ended_With_Warnning and are logged, never
        /// rethrown. A null DbAccess therefore ends as a logged warning.
        /// </summary>
        private void FileOperationOnFinish(Setting.TableMappingCustomProcessor customProcessor, Database.DatabaseAccess databaseAccessFrom,
            Setting.OperationFlag operationFlag, string fromFileName, ref Setting.OperationLogs operationLog)
        {
            var LogMessage = "";
            if (customProcessor.FileLocalBackup)
            {
                try
                {
                    LogMessage = "Backup File";
                    var backupDirRoot = string.Empty;
                    var srcfile = string.Empty;



                    // Backups of file-system sources read the configured folder plus the file
                    // name. Other storage types copy the local temp file of the last download.
                    if (databaseAccessFrom.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
                    {
                        srcfile = Path.Combine(databaseAccessFrom.FileStorageConfig.File_FilePath, fromFileName);
                    }
                    else
                    {
                        srcfile = databaseAccessFrom.LastTempFileName;
                    }

                    var destFileName = DataIntegratorUtils.GetBakcupFileName(fromFileName, customProcessor.FileLocalBackupRenameType);

                    // The destination root is either the system backup log folder or the
                    // processor's folder, in both cases with an optional date subfolder.
                    if (customProcessor.FileLocalBackupIsUseSystemDir)
                    {
                        backupDirRoot = DataIntegratorUtils.GetLogRootPath(SystemSetting, CommonEnums.GardetraLogType.FileBackup);
                        if (customProcessor.FileLocalBackupCreateSubfolderByDate)
                        {
                            backupDirRoot = Setting.OperationLogs.GetOperatioLogPathDay(backupDirRoot, DateTime.Now, CommonEnums.GardetraFileStorageType.FileSystem);
                        }
                    }
                    else
                    {
                        backupDirRoot = customProcessor.FileLocalBackupDir;
                        if (customProcessor.FileLocalBackupCreateSubfolderByDate)
                        {
                            backupDirRoot = Setting.OperationLogs.GetOperatioLogPathDay(backupDirRoot, DateTime.Now, CommonEnums.GardetraFileStorageType.FileSystem);
                        }
                    }
                    destFileName = Path.Combine(backupDirRoot, destFileName);
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString(), LogMessage + Environment.NewLine + $" Backup To  {destFileName}", "", OperationLogFileName);
                    if (File.Exists(srcfile))
                    {
                        // File.Copy does not overwrite, so an existing backup of the same name
                        // throws and is logged as a warning.
                        File.Copy(srcfile, destFileName);
                        AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString(), LogMessage + Environment.NewLine + fromFileName, "", OperationLogFileName);

                    }
                    else
                    {
                        // A missing source is logged as a Failed step without changing the
                        // operation status.
                        var ErrorMessageFileNotExists = string.Format(Resources.MsgFileNotExists, fromFileName);
                        AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), LogMessage + Environment.NewLine + fromFileName, ErrorMessageFileNotExists, OperationLogFileName);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog(ex.Message);
                    if (operationLog.Status == Setting.OperationStatus.Succeeded)
                    {
                        operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                    }
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), LogMessage, ex.Message, OperationLogFileName);

                }
            }

            try
            {
                if (customProcessor.FileOperation == CommonEnums.FileOperationType.Delete)
                {
                    LogMessage = "Delete File ";
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString(), LogMessage + Environment.NewLine + fromFileName, "", OperationLogFileName);

                    databaseAccessFrom.DeleteFile(fromFileName);
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString(), LogMessage + Environment.NewLine + fromFileName, "", OperationLogFileName);

                }
                else if (customProcessor.FileOperation == CommonEnums.FileOperationType.Move)
                {

                    LogMessage = "Move File ";

                    var srcFileName = fromFileName;

                    var destFileName = DataIntegratorUtils.GetBakcupFileName(srcFileName, customProcessor.FileOperationRenameType);

                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString(), LogMessage + Environment.NewLine + $" From {srcFileName} to {destFileName}", "", OperationLogFileName);

                    // An empty destination folder keeps the file in its current folder under the
                    // new name from the rename type.
                    databaseAccessFrom.RenameFile(srcFileName, customProcessor.FileOperationIsMoveSameDir ? string.Empty : customProcessor.FileOperationMoveDestDir, destFileName, customProcessor.FileOperationCreateSubfolderByDate);
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString(), LogMessage + Environment.NewLine + fromFileName, "", OperationLogFileName);

                }
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
                if (operationLog.Status == Setting.OperationStatus.Succeeded)
                {
                    operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                }
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), LogMessage, ex.Message, OperationLogFileName);

            }
        }

        /// <summary>
        /// Returns the cached messages for the current OperationId, or an empty string if the cache
        /// lookup throws.
        /// </summary>
        private string GetErrorMessageFromCache()
        {
            try
            {
                return GardetraMemoryCaches.GetErrorMessageFromCache(OperationId);
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }
            return string.Empty;
        }
        private void ClearErrorMessageCache()
        {
            try
            {
                GardetraMemoryCaches.ClearErrorMessageCache(OperationId);
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }
        }
        /// <summary>
        /// Unlike its neighbours, this lets cache exceptions propagate to the caller.
        /// </summary>
        private void AddErrorMessageToCache(string message)
        {
            GardetraMemoryCaches.AddErrorMessageToCache(OperationId, message);
        }

        /// <summary>
        /// The path is the hour folder under the log root, then the mapping name without invalid
        /// characters, an optional _TargetMappingID, _OperationId, _seq and .xml. For mapping
        /// "Sales/Daily" with no target, sequence 0 and OperationId "M1_0_…", the name is
        /// "SalesDaily_M1_0_…_0.xml", so the sequence appears both inside the id and at the end.
        /// </summary>
        private string GetOperatioLogFileName(int operationSeq)
        {
            var dtNow = DateTime.Now;
            var operationLogFileNameFull = Path.Combine(Setting.OperationLogs.GetOperatioLogPathHour(OperationLogPath, dtNow), GetFileName(TableMappingSettingTask.MappingName)
                                                    + (string.IsNullOrEmpty(TargetMappingID) ? "" : "_" + TargetMappingID)
                                                    + "_" + OperationId
                                                    + "_" + operationSeq.ToString()
                                                    + ".xml");
            return operationLogFileNameFull;
        }

        /// <summary>
        /// Keeps each character that is not in the platform's invalid file-name set, so "a:b?c"
        /// becomes "abc" where ':' and '?' are invalid. An empty name yields an empty string.
        /// </summary>
        private string GetFileName(string MappingName)
        {
            var sbFileName = string.Empty;
            var arrInvalidChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < MappingName.Length; i++)
            {
                var currentChar = MappingName.Substring(i, 1);
                if (currentChar.IndexOfAny(arrInvalidChars) < 0)
                {
                    sbFileName = sbFileName + currentChar;
                }
            }

            return sbFileName;
        }

        /// <summary>
        /// Appends one entry and rewrites the whole XML file each time, so the file always holds
        /// every step so far and the latest Status and EndTime. Any exception is logged and
        /// swallowed, so a logging failure never aborts the mapping.
        /// </summary>
        private void AddLogDetail(ref Setting.OperationLogs log, Setting.OperationFlag Operation, string Message, string DetailMessage, string ErrorMessage, string operationLogFileName)
        {
            try
            {
                var operateLog = new Setting.LogsDetail { Operation = Operation, OperationTime = DateTime.Now, Message = Message, DetailMessage = DetailMessage, ErrorMessage = ErrorMessage };
                log.OperationList.Add(operateLog);
                log.WriteXml(operationLogFileName);
                // The console and debug line carry only the status text, not the detail or error
                // text.
                var LogMessage = string.Format("OperationId:{0} Operation: {1} {2}", OperationId, Operation.ToString(), Message);
                Console.WriteLine(LogMessage);
                DataIntegratorUtils.log.Debug(LogMessage);
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }

        }
        /// <summary>
        /// Writes to the console and the error log with the current OperationId, which inside a
        /// parallel load is the operation that owns the load.
        /// </summary>
        private void ErrorLog(string ErrorMessage)
        {
            var LogMessage = string.Format("OperationId:{0} Message: {1} ", OperationId, ErrorMessage);
            Console.WriteLine(LogMessage);
            DataIntegratorUtils.log.Error(LogMessage);
        }

        /// <summary>
        /// Appends a CopyLog row for the current operation and mapping, then rewrites the whole
        /// table to the current log file. Errors are logged, not thrown.
        /// </summary>
        private void AddOperationLog(DataSetLog.CopyLogDataTable operationLogTable, string OperationFlag, string Operation, string OperationMessage)
        {
            try
            {
                DataSetLog.CopyLogRow operationLogRow = (DataSetLog.CopyLogRow)operationLogTable.NewRow();
                operationLogRow.OperationId = OperationId;
                operationLogRow.Flag = OperationFlag;
                operationLogRow.MappingId = TableMappingSettingTask.MappingID;
                operationLogRow.MappingName = TableMappingSettingTask.MappingName;
                operationLogRow.Operation = Operation;
                operationLogRow.OperationTime = DateTime.Now;
                operationLogRow.Message = OperationMessage;
                operationLogTable.Rows.Add(operationLogRow);
                operationLogTable.WriteXml(OperationLogFileName);
                Console.WriteLine(OperationMessage);
                DataIntegratorUtils.log.Info(OperationMessage);
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Guards Dispose so the pending watermark is settled only once.
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// Set when an input mapping defers its Web API or incremental watermark.
        /// CompleteInputWebApiWatermark writes or drops it and clears it.
        /// </summary>
        private Watermark pendingInputWebApiWatermark;
        /// <summary>
        /// Lock moved here by DeferInputWebApiWatermark; it keeps the mapping's watermark locked
        /// until CompleteInputWebApiWatermark disposes it.
        /// </summary>
        private IDisposable pendingInputWebApiWatermarkLock;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Completes with false, so disposing a worker whose pending watermark was not
                    // already written drops it and releases its lock.
                    CompleteInputWebApiWatermark(false);
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
