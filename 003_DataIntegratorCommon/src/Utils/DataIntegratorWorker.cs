using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using System.IO;

using DataIntegratorCommon.Database;
using DataIntegratorCommon.Datasets;

using DataIntegratorCommon.Utils;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using static DataIntegratorCommon.Common.CommonEnums;
using DataIntegratorCommon.Common;
using ICSharpCode.SharpZipLib.Zip;
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Helper;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// One worker serves one mapping; it keeps the results of Clone for the mapping and connection
    /// lists, so the rewrites it makes to ColumnMappings and request text during a run stay inside
    /// this worker. Dispose it when done, because it may still hold a web API watermark lock.
    /// </summary>
    public class DataIntegratorWorker : IDisposable
    {
        /// <summary>
        /// Reassigned by SetOperationId at construction and at the start of every CopyDataWork, so
        /// after a call it names the latest operation; CopyData reads a nested worker's value
        /// straight after each call. It also keys the error message cache used by
        /// AddErrorMessageToCache, GetErrorMessageFromCache and ClearErrorMessageCache.
        /// </summary>
        public string OperationId;

        /// <summary>
        /// Working copy of the mapping. CopyDataWork filters its ColumnMappings to MappingTarget 1
        /// and may swap them for extraction or destination columns, so a second operation on the
        /// same worker relies on columnValueDefinition to restore them.
        /// </summary>
        private Setting.TableMappingSetting TableMappingSettingTask;
        /// <summary>
        /// Set only when some column mapping has ValueSettings or RequiresValueSettings; it is
        /// never modified and serves as the template from which CopyDataWork re-copies
        /// ColumnMappings and ColumnsListFrom at the start of every operation. When null, no
        /// restore happens.
        /// </summary>
        private Setting.TableMappingSetting columnValueDefinition;
        /// <summary>
        /// Created anew by CopyData, which disposes the previous one, and shared with
        /// ColumnValuePrivacy.Prepare and ColumnValueRuntime.Apply. A null HashKey tells
        /// CopyDataWork that Prepare has not yet run on this context.
        /// </summary>
        private ColumnValueContext columnValueContext;
        /// <summary>
        /// Used for log header fields and mail text; CopyData overwrites a nested worker's value
        /// with its own schedule after construction.
        /// </summary>
        private Setting.ScheduleSetting SchedulerSetting;

        /// <summary>
        /// Connection settings looked up by ConnectionID for the source, the target, the input
        /// mapping's source and each SQL processor.
        /// </summary>
        private List<Setting.ConnectionTaskSetting> LstConnnectionSetting;
        private List<Setting.MailTemplateSetting> LstMailTemplateSetting;

        /// <summary>
        /// The initializer is replaced in the constructor by the agent passed in.
        /// </summary>
        private WorkerAgentSetting ExeAgent = new WorkerAgentSetting();

        /// <summary>
        /// Root folder for execution logs; each log file goes into an hourly subfolder chosen by
        /// GetOperatioLogFileName.
        /// </summary>
        private string OperationLogPath;
        /// <summary>
        /// Recomputed at the start of every operation and in WriteSkipLog; AddLogDetail rewrites
        /// this file, and SendMailOnFinish can attach it.
        /// </summary>
        private string OperationLogFileName;
        private GardetraSystemSettings SystemSetting;
        /// <summary>
        /// Keyed by MappingID under the exported-file hash log root; each written output file is
        /// hashed so SendMailOnFinish can skip a mail when the output did not change, and a no-data
        /// run on a file target saves the current hash.
        /// </summary>
        private FileHashUtils FileHashTool;
        /// <summary>
        /// The input mapping run by a nested worker in CopyData; the nested worker's constructor
        /// clones it. Null is passed when that nested worker is built, so input mappings do not
        /// chain.
        /// </summary>
        private TableMappingSetting TableMappingSettingTaskInput;
        /// <summary>
        /// Path of the last written output file, or of the downloaded source file on a raw copy. It
        /// feeds the hash tool, the OutputFile mail parameter and the mail attachment, and keeps
        /// its old value when an operation writes no file.
        /// </summary>
        private string OutputFile;
        /// <summary>
        /// Set on an input (nested) worker instead of writing the watermark at once, so
        /// CompleteInputWebApiWatermark can write it only after the mapping that consumes the rows
        /// finishes.
        /// </summary>
        private Watermark pendingInputWebApiWatermark;
        /// <summary>
        /// Lock handed over by DeferInputWebApiWatermark and held until
        /// CompleteInputWebApiWatermark or Dispose releases it.
        /// </summary>
        private IDisposable pendingInputWebApiWatermarkLock;
        /// <summary>
        /// Shared by every per-row operation of a bound web API mapping, so all requests of one
        /// batch share one watermark context; created on first need in CopyDataWork and cleared by
        /// CopyDataWorkWithInput.
        /// </summary>
        private WebApiWatermarkContext boundApiWatermarkContext;
        /// <summary>
        /// Lock taken together with boundApiWatermarkContext and released in the finally block of
        /// CopyDataWorkWithInput.
        /// </summary>
        private IDisposable boundApiWatermarkLock;
        /// <summary>
        /// Marker exception text: when a caught exception carries exactly this message,
        /// CopyDataWork logs the messages cached under OperationId instead of the exception text.
        /// </summary>
        private const string ErrorMessageTransfer = "gardetra transfer error";
        private const string RecordMessageFormat = "Target record count : {0}";
        /// <summary>
        /// When non-empty, incremental watermarks come from the shared memory cache keyed by this
        /// value and the connection ID, so every operation of the run gets the same one; when
        /// empty, each operation reads its own.
        /// </summary>
        string RunId = string.Empty;
        /// <summary>
        /// Reset to true by CopyData and ANDed with each operation's final status being Succeeded,
        /// so one Ended_With_Warnning or Failed operation makes it false and blocks the later
        /// watermark writes that check it.
        /// </summary>
        bool allWorkSucceeded = true;
        /// <summary>
        /// Operation ID of the input mapping run, written into this mapping's MappingTask log
        /// detail; with a file pattern it collects one ID per file, each followed by a CRLF.
        /// </summary>
        string IuputOperationId = "";
        /// <summary>
        /// Set only on a nested input worker to name the mapping that consumes its rows; a
        /// non-empty value also adds "_" and the ID to the log file name.
        /// </summary>
        public string TargetMappingID { get; set; } = "";
        public string TargetMappingName { get; set; } = "";

        /// <summary>
        /// True only when the source table name contains endpoint bindings and the source
        /// connection is a web API. It reads the current settings on each call, so it reflects any
        /// change made to TableMappingSettingTask.
        /// </summary>
        bool IsBoundWebApi()
        {
            return WebApiEndpointTemplate.HasBindings(TableMappingSettingTask.TableNameFrom)
                && WebApiWatermarkHelper.IsWebApi(LstConnnectionSetting.Find(c => c.ConnectionID == TableMappingSettingTask.ConnectionIDFrom));
        }

        /// <summary>
        /// Stores the settings, builds the log and hash paths and assigns an initial OperationId
        /// with sequence 0. The mapping and both setting lists are cloned, while the input mapping,
        /// schedule and agent are stored as given.
        /// </summary>
        public DataIntegratorWorker(Setting.GardetraSystemSettings systemSetting, Setting.TableMappingSetting tableMappingSettingTask, List<Setting.ConnectionTaskSetting> lstConnnectionSetting, List<MailTemplateSetting> lstMailTemplateSetting, WorkerAgentSetting CurrentAgent, Setting.ScheduleSetting scheduleSetting, Setting.TableMappingSetting tableMappingSettingTaskInput, string runId)
        {
            TableMappingSettingTask = tableMappingSettingTask.Clone();
            // The "== true" comparison treats a null ColumnMappings list as having no value
            // settings, so no template is kept.
            if (TableMappingSettingTask.ColumnMappings?.Any(c => c.ValueSettings != null || c.RequiresValueSettings) == true)
            {
                // A second clone, separate from the working copy, so that later rewrites of
                // TableMappingSettingTask cannot alter the template.
                columnValueDefinition = TableMappingSettingTask.Clone();
            }

            // A null list stays null rather than becoming empty.
            LstConnnectionSetting = lstConnnectionSetting != null ? lstConnnectionSetting.Select(col => col.Clone()).ToList() : null;
            LstMailTemplateSetting = lstMailTemplateSetting != null ? lstMailTemplateSetting.Select(col => col.Clone()).ToList() : null;

            OperationLogPath = DataIntegratorUtils.GetLogRootPath(systemSetting, GardetraLogType.ExecutionLog);
            // Hash state is kept per MappingID, so operations of one mapping compare against each
            // other's output.
            FileHashTool = new FileHashUtils(DataIntegratorUtils.GetLogRootPath(systemSetting, GardetraLogType.ExportedFileHashCode), TableMappingSettingTask.MappingID);
            SystemSetting = systemSetting;
            ExeAgent = CurrentAgent;
            SchedulerSetting = scheduleSetting;
            TableMappingSettingTaskInput = tableMappingSettingTaskInput;

            RunId = runId;
            // Gives the worker an ID before any operation runs, which WriteSkipLog relies on
            // because it does not set one itself.
            SetOperationId();
        }

        /// <summary>
        /// Same as SetOperationId(0).
        /// </summary>
        public void SetOperationId()
        {
            SetOperationId(0);
        }
        /// <summary>
        /// int operationSeq
        /// </summary>
        public void SetOperationId(int operationSeq)
        {
            // Example: MappingID "M1" with sequence 2 gives "M1_2_" followed by the local time
            // formatted as yyyyMMddHHmmss.fff. Two calls with the same sequence within the same
            // millisecond yield the same ID.
            OperationId = TableMappingSettingTask.MappingID + "_" + operationSeq.ToString() + DateTime.Now.ToString("_yyyyMMddHHmmss.fff");

        }

        /// <summary>
        /// Writes a complete log for an operation that did not run because another thread is
        /// executing the same mapping: Operation started, Skip started with the running operation's
        /// ID, Skip succeeded, then a final Operation entry. It uses the OperationId already set
        /// and does not reset it.
        /// </summary>
        public void WriteSkipLog(string RunningOperationId)
        {
            // Sequence 0 is used every time, and the name embeds the current OperationId.
            OperationLogFileName = GetOperatioLogFileName(0);

            Setting.OperationLogs newOperationLog = new Setting.OperationLogs();

            newOperationLog.OperationId = OperationId;
            newOperationLog.MappingId = TableMappingSettingTask.MappingID;
            newOperationLog.MappingName = TableMappingSettingTask.MappingName;
            newOperationLog.MappingGroupID = TableMappingSettingTask.GroupID;
            newOperationLog.Status = Setting.OperationStatus.Started;
            newOperationLog.StartTime = DateTime.Now;
            newOperationLog.AgentId = ExeAgent.WorkerAgentID;
            newOperationLog.AgentName = ExeAgent.WorkerAgentName;
            newOperationLog.ScheduleId = SchedulerSetting.ScheduleID;
            newOperationLog.ScheduleName = SchedulerSetting.ScheduleName;
            newOperationLog.ScheduleGroupID = SchedulerSetting.GroupID;
            newOperationLog.InputMappingID = TableMappingSettingTask.InputMappingID;
            newOperationLog.TargetMappingID = TargetMappingID;
            newOperationLog.TargetMappingName = TargetMappingName;

            AddLogDetail(ref newOperationLog, Setting.OperationFlag.Operation, OperationStatus.Started.ToString(), "OperationId : " + OperationId, "", OperationLogFileName);
            AddLogDetail(ref newOperationLog, Setting.OperationFlag.Skip, OperationStatus.Started.ToString(), string.Format("Another thread is executing same mapping (Mapping Name:{0}) , This task will be skipped. The running operation ID is {1}",
                                                                                                      TableMappingSettingTask.MappingName,
                                                                                                      RunningOperationId), "", OperationLogFileName);
            AddLogDetail(ref newOperationLog, Setting.OperationFlag.Skip, OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);


            // The status is set before the last entry is added, because AddLogDetail writes the
            // whole log, so the file ends with Ended_With_Warnning.
            newOperationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
            newOperationLog.EndTime = DateTime.Now;
            AddLogDetail(ref newOperationLog, Setting.OperationFlag.Operation, newOperationLog.Status.ToString(), "Operation Log FileName:" + OperationLogFileName, "", OperationLogFileName);
        }

        /// <summary>
        /// Entry point for one run. File sources give one operation per file; other sources run
        /// either directly or after a nested worker has produced input rows. It returns Error at
        /// the first failing operation where the loops stop, HaveData when any operation moved
        /// data, and NoData otherwise.
        /// </summary>
        public MappingWorkResult CopyData()
        {
            // Each run starts with a fresh context so nothing prepared for a previous run is
            // reused.
            columnValueContext?.Dispose();
            columnValueContext = new ColumnValueContext();
            // Reset here so the flag reflects only this run's operations.
            allWorkSucceeded = true;
            // Runs before any connection is created, so a management key that is not ready stops
            // the run before any source is touched.
            ManagementKeySettings.RequireReady(SystemSetting);
            // Prepares privacy handling from the template columns when one exists, restricted to
            // MappingTarget 1. CopyDataWork later repeats Prepare only while HashKey is still null
            // and the operation is not an input run.
            ColumnValuePrivacy.Prepare((columnValueDefinition ?? TableMappingSettingTask).ColumnMappings.Where(c => c.MappingTarget == 1)
                .Select(c => c.ValueSettings), columnValueContext, SystemSetting);
            DataSet dsTemp = new DataSet();
            ConnectionTask connectionTask = null;

            // This connection is used only to decide below whether the source is file based and to
            // list pattern files; CopyDataWork opens its own connections.
            connectionTask = new ConnectionTask(LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTask.ConnectionIDFrom), SystemSetting);
            // File sources run one operation per file with an empty input DataSet. A file-type
            // connection that is a bound web API goes to the else branch instead, because its
            // requests are driven by input rows.
            if (DataIntegratorUtils.IsDatabaseTypeFile(connectionTask.DbAccess.DbType) && !IsBoundWebApi())
            {
                if (TableMappingSettingTask.ReadFileSettingFrom.ReadFileListType == FileListType.SingleFile)
                {
                    // For a single file the configured source table name is the file name, and the
                    // result of that one operation is returned as is.
                    return (CopyDataWork(0, TableMappingSettingTask.TableNameFrom, false, dsTemp));

                }
                else if (TableMappingSettingTask.ReadFileSettingFrom.ReadFileListType == FileListType.FilePattern)
                {
                    // Each matching file becomes its own operation with sequence i, so each gets
                    // its own OperationId and log file. Example: three files returning NoData,
                    // HaveData and NoData give HaveData; an empty list gives NoData; an Error on
                    // the second file returns Error without reading the third.
                    GardetraFileInfo[] gardetraFiles = connectionTask.DbAccess.GetFileInfoList(TableMappingSettingTask.ReadFileSettingFrom);
                    int i = 0;
                    MappingWorkResult returnMappingWorkResult = MappingWorkResult.NoData;
                    foreach (var gardetraFile in gardetraFiles)
                    {
                        // Only the file name part is passed; the connection's storage settings
                        // supply the location.
                        MappingWorkResult mappingWorkResult = CopyDataWork(i, Path.GetFileName(gardetraFile.FileName), false, dsTemp);
                        if (mappingWorkResult == MappingWorkResult.Error)
                        {
                            return mappingWorkResult;
                        }
                        i++;
                        if (mappingWorkResult == MappingWorkResult.HaveData)
                        {
                            returnMappingWorkResult = mappingWorkResult;
                        }
                        // Pauses one second after every file, including the last, so N files add
                        // about N seconds to the run.
                        Thread.Sleep(1000);

                    }

                    return returnMappingWorkResult;

                }
                else
                {
                    // Thrown outside any catch in this method, so it reaches the caller of
                    // CopyData.
                    throw new Exception("Unknown File Pattern type.");
                }

            }
            else
            {
                // With an input mapping, a nested worker first extracts rows into dsTemp and this
                // mapping then runs with those rows as bind input; without one, dsTemp stays
                // empty.
                if (TableMappingSettingTask.HaveInputMapping)
                {
                    // Placeholder schedule and fixed agent identity for the nested worker's
                    // constructor.
                    ScheduleSetting tmpScheduleSetting = new ScheduleSetting();
                    tmpScheduleSetting.ScheduleName = "";
                    WorkerAgentSetting tmpExeAgent = new WorkerAgentSetting();
                    tmpExeAgent.WorkerAgentID = "GardetraStudio";
                    tmpExeAgent.WorkerAgentName = "GardetraStudio";

                    // The nested worker gets a null input mapping and is driven through
                    // CopyDataWork directly, so the input mapping's own input is not chained. Its
                    // placeholder schedule is replaced below with this worker's schedule; the
                    // agent stays GardetraStudio.
                    using (DataIntegratorWorker dataIntegratorWorker =
                new DataIntegratorWorker(this.SystemSetting, TableMappingSettingTaskInput, this.LstConnnectionSetting, this.LstMailTemplateSetting, tmpExeAgent, tmpScheduleSetting, null, RunId))
                    {

                        // These values go into the nested worker's log headers and log file names,
                        // linking the input run to this mapping.
                        dataIntegratorWorker.TargetMappingID = TableMappingSettingTask.MappingID;
                        dataIntegratorWorker.TargetMappingName = TableMappingSettingTask.MappingName;
                        dataIntegratorWorker.SchedulerSetting = SchedulerSetting;

                        MappingWorkResult tmpResult = MappingWorkResult.NoData;
                        ConnectionTask connectionTaskFrom = null;
                        // Decides from the input mapping's own source whether the input is read
                        // file by file.
                        connectionTaskFrom = new ConnectionTask(LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTaskInput.ConnectionIDFrom), SystemSetting);

                        if (DataIntegratorUtils.IsDatabaseTypeFile(connectionTaskFrom.DbAccess.DbType))
                        {

                            if (TableMappingSettingTaskInput.ReadFileSettingFrom.ReadFileListType == FileListType.SingleFile)
                            {
                                // Passing true makes the nested CopyDataWork stop after extraction
                                // and add the extracted table to dsTemp instead of loading a
                                // target.
                                tmpResult = dataIntegratorWorker.CopyDataWork(0, TableMappingSettingTaskInput.TableNameFrom, true, dsTemp);
                                IuputOperationId = dataIntegratorWorker.OperationId;
                            }
                            else if (TableMappingSettingTaskInput.ReadFileSettingFrom.ReadFileListType == FileListType.FilePattern)
                            {
                                // Each file is extracted into its own DataSet and merged into
                                // dsTemp only when it had data, so dsTemp ends up holding the rows
                                // of every non-empty file.
                                GardetraFileInfo[] gardetraFiles = connectionTaskFrom.DbAccess.GetFileInfoList(TableMappingSettingTaskInput.ReadFileSettingFrom);
                                int i = 0;
                                tmpResult = MappingWorkResult.NoData;
                                foreach (var gardetraFile in gardetraFiles)
                                {
                                    MappingWorkResult mappingWorkResult;
                                    DataSet dsFile = new DataSet();
                                    mappingWorkResult = dataIntegratorWorker.CopyDataWork(i, Path.GetFileName(gardetraFile.FileName), true, dsFile);
                                    // Appends the ID of each file's operation, so the log later
                                    // lists one input operation per line.
                                    IuputOperationId = IuputOperationId + dataIntegratorWorker.OperationId + "\r\n";
                                    if (mappingWorkResult == MappingWorkResult.Error)
                                    {
                                        // Returns at the first failing file; the using block then
                                        // releases any pending input watermark without writing it.
                                        return mappingWorkResult;
                                    }
                                    i++;
                                    if (mappingWorkResult == MappingWorkResult.HaveData)
                                    {
                                        DatabaseAccess.AppendDataSet(dsFile, dsTemp);
                                        tmpResult = mappingWorkResult;
                                    }
                                    // Same one-second pause per file as in the direct file loop.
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
                            // A non-file input source runs once with an empty file name.
                            tmpResult = dataIntegratorWorker.CopyDataWork(0, "", true, dsTemp);
                            IuputOperationId = dataIntegratorWorker.OperationId;
                        }
                        if (tmpResult == MappingWorkResult.Error)
                        {
                            return tmpResult;
                        }

                        // No input rows means this mapping does not run at all; the nested worker
                        // still writes its deferred watermark, subject to its own
                        // allWorkSucceeded, because the input was read without error.
                        if (tmpResult == MappingWorkResult.NoData)
                        {
                            dataIntegratorWorker.CompleteInputWebApiWatermark(true);
                            return tmpResult;
                        }

                        // The deferred input watermark is written only when this mapping did not
                        // return Error and every one of its operations ended Succeeded, so a
                        // warning downstream leaves the input watermark where it was and the next
                        // run reads the same input again.
                        var result = CopyDataWorkWithInput(dsTemp);
                        dataIntegratorWorker.CompleteInputWebApiWatermark(
                            result != MappingWorkResult.Error && allWorkSucceeded);
                        return result;

                    }
                }
                else
                {
                    return CopyDataWorkWithInput(dsTemp);
                }
            }
        }

        /// <summary>
        /// Non-bound mappings go straight to the core. For a bound web API mapping it validates the
        /// mapping, returns NoData before any request when there are no input rows, runs the core,
        /// and writes one watermark for the whole batch only on full success; any exception becomes
        /// Error, and the shared lock and context are always released.
        /// </summary>
        public MappingWorkResult CopyDataWorkWithInput(DataSet dsTemp)
        {
            if (!IsBoundWebApi())
                return CopyDataWorkWithInputCore(dsTemp);

            try
            {
                WebApiEndpointTemplate.ValidateMapping(TableMappingSettingTask);
                // Checked before the core runs, so an empty input creates no operation and no log
                // file.
                if (dsTemp.Tables.Count == 0 || dsTemp.Tables[0].Rows.Count == 0)
                    return MappingWorkResult.NoData;
                var result = CopyDataWorkWithInputCore(dsTemp);
                // RequestStartedUtc is set only when a watermark context was created, so mappings
                // that do not use a watermark skip the write.
                if (result != MappingWorkResult.Error && allWorkSucceeded
                    && boundApiWatermarkContext?.RequestStartedUtc != null)
                {
                    var connection = LstConnnectionSetting.Find(c =>
                        c.ConnectionID == TableMappingSettingTask.ConnectionIDFrom);
                    // The watermark is built from the time the batch's requests started, taken
                    // from the shared context.
                    var watermark = WebApiWatermarkHelper.CreateWatermark(
                        TableMappingSettingTask,
                        boundApiWatermarkContext.RequestStartedUtc.Value,
                        connection.FileStorageConfig.File_WebServiceApiSetting);
                    // Written under the same config path and MappingID that the lock was taken on.
                    DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath,
                        TableMappingSettingTask.MappingID, watermark);
                }
                return result;
            }
            catch (Exception ex)
            {
                allWorkSucceeded = false;
                ErrorLog(ex.Message);
                return MappingWorkResult.Error;
            }
            finally
            {
                // Released even after a failure, so the next call of this method acquires a new
                // lock and context.
                boundApiWatermarkLock?.Dispose();
                boundApiWatermarkLock = null;
                boundApiWatermarkContext = null;
            }
        }

        /// <summary>
        /// With BindParameterProcessingMode exactly "PerRow" (case-sensitive), each input row runs
        /// as its own operation; with any other value the whole input table runs as one operation
        /// with sequence 0.
        /// </summary>
        MappingWorkResult CopyDataWorkWithInputCore(DataSet dsTemp)
        {
            MappingWorkResult returnMappingWorkResult = MappingWorkResult.NoData;

            if (TableMappingSettingTask.BindParameterProcessingMode == "PerRow")
            {
                DataTable inputTable = dsTemp.Tables[0];
                // An input table without rows gives NoData without running any operation.
                if (inputTable.Rows.Count == 0)
                    return MappingWorkResult.NoData;

                int i = 0;

                // Table row process
                foreach (DataRow row in inputTable.Rows)
                {
                    // DataTable.Clone copies only the schema, and ImportRow then copies the one
                    // row with its values, so each operation sees a one-row table with the same
                    // columns.
                    DataTable tempTable = inputTable.Clone();
                    tempTable.ImportRow(row);
                    DataSet singleRowDataSet = new DataSet();
                    singleRowDataSet.Tables.Add(tempTable);

                    // Row i runs with sequence i, so each row gets its own OperationId and log
                    // file.
                    MappingWorkResult mappingWorkResult = CopyDataWork(i, "", false, singleRowDataSet);

                    i++;
                    // All rows run even after a failure. Example: rows giving HaveData, Error and
                    // NoData return Error, because once set Error is never replaced, and HaveData
                    // only replaces NoData.
                    if (mappingWorkResult == MappingWorkResult.Error)
                    {
                        returnMappingWorkResult = MappingWorkResult.Error;
                    }
                    else if (mappingWorkResult == MappingWorkResult.HaveData && returnMappingWorkResult == MappingWorkResult.NoData)
                    {
                        returnMappingWorkResult = MappingWorkResult.HaveData;
                    }
                }

            }
            else
            {
                returnMappingWorkResult = CopyDataWork(0, "", false, dsTemp);

            }

            return returnMappingWorkResult;
        }


        /// <summary>
        /// One logged operation: it rebuilds the column mappings, prepares web API requests, opens
        /// the source, runs the source pre-processor SQL, extracts, runs the source post-processor
        /// SQL, then either returns the rows to the caller (bIsOutputMapping) or loads the target
        /// and runs the finish processors. Failures are caught, rolled back and logged as Failed
        /// with Error returned; the finally block cleans staging, closes both connections and
        /// updates allWorkSucceeded.
        /// </summary>
        public MappingWorkResult CopyDataWork(int operationSeq, string fromfileName, bool bIsOutputMapping, DataSet dsInput)
        {
            MappingWorkResult returnMappingWorkResult = MappingWorkResult.NoData;

            // Built before SetOperationId runs below, so the file name carries the OperationId
            // left by the previous SetOperationId call, followed by operationSeq.
            OperationLogFileName = GetOperatioLogFileName(operationSeq);

            String queryString = string.Empty;
            // The flags below record which staging cleanup applies, so the finally block can drop
            // or truncate staging even when the operation failed partway.
            bool bigQueryTempTableCreated = false;
            bool useOracleConnectionPooling = false;
            bool useOracleGlobalTemporaryStaging = false;
            // Despite its name, this becomes true whenever this operation created a staging table
            // that did not exist before, whatever the database; every drop path in the finally
            // block requires it.
            bool oracleStagingCleanupRequired = false;
            bool oracleStagingRebaselineAttempted = false;
            bool oracleStagingRebaselined = false;
            // Oracle session identity recorded when a GLOBAL temporary staging table is created,
            // later compared before truncating it.
            string oracleStagingOriginalSession = null;
            // Shared count variable for ExecuteQuery calls; several steps reset it before use and
            // one does not.
            int recordUpdated = 0;
            // For Cdbc access, queries are queued and run together; the flag of each queued query
            // is added in the same order, so the i-th count returned by ExecuteMultiQuery is
            // logged under the i-th flag.
            List<Setting.OperationFlag> operationFlags = new List<Setting.OperationFlag>();

            string outFilenameFrom = string.Empty;
            string outFilenameTo = string.Empty;
            string outIdFilenameData = string.Empty;
            string outInsertSkipReason = string.Empty;
            string outUpdateSkipReason = string.Empty;
            string outUpsertSkipReason = string.Empty;
            // Passed by reference to SelectIncrementalData along with watermark; it is not read
            // again in this method.
            Watermark customwatermark = null;
            Watermark watermark = null;
            // Per-operation lock for an unbound web API watermark; the finally block disposes it
            // unless DeferInputWebApiWatermark has taken it over and set this variable to null.
            IDisposable apiWatermarkLock = null;
            WebApiWatermarkContext apiWatermarkContext = null;

            SetOperationId(operationSeq);

            Setting.OperationLogs newOperationLog = new Setting.OperationLogs();

            // Same header fields as WriteSkipLog, with this operation's new OperationId.
            newOperationLog.OperationId = OperationId;
            newOperationLog.MappingId = TableMappingSettingTask.MappingID;
            newOperationLog.MappingName = TableMappingSettingTask.MappingName;
            newOperationLog.MappingGroupID = TableMappingSettingTask.GroupID;
            newOperationLog.Status = Setting.OperationStatus.Started;
            newOperationLog.StartTime = DateTime.Now;
            newOperationLog.AgentId = ExeAgent.WorkerAgentID;
            newOperationLog.AgentName = ExeAgent.WorkerAgentName;
            newOperationLog.ScheduleId = SchedulerSetting.ScheduleID;
            newOperationLog.ScheduleName = SchedulerSetting.ScheduleName;
            newOperationLog.ScheduleGroupID = SchedulerSetting.GroupID;
            newOperationLog.InputMappingID = TableMappingSettingTask.InputMappingID;
            newOperationLog.TargetMappingID = TargetMappingID;
            newOperationLog.TargetMappingName = TargetMappingName;

            ConnectionTask connTaskFrom = null;
            ConnectionTask connTaskTo = null;
            Setting.ConnectionTaskSetting connTaskSettingFrom = null;
            Setting.ConnectionTaskSetting connTaskSettingTo = null;
            // Stays null when no remaining column has value settings, which disables value
            // conversion.
            ColumnValueRuntime columnValueRuntime = null;

            try
            {

                // do some validation check

                connTaskSettingFrom = LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTask.ConnectionIDFrom);


                #region value settings runtime expansion
                // Restores the full column list from the template, because an earlier operation on
                // this worker may have left only the filtered, extraction or destination columns
                // in place.
                if (columnValueDefinition != null)
                {
                    TableMappingSettingTask.ColumnMappings =
                        columnValueDefinition.ColumnMappings.Select(c => c.Clone()).ToList();
                    TableMappingSettingTask.ColumnsListFrom = columnValueDefinition.ColumnsListFrom
                        ?.Select(c => c.Clone()).ToList();
                    // The mapping is validated again after every restore, before the columns are
                    // filtered.
                    ColumnValueRuntime.ValidateMapping(TableMappingSettingTask, true);
                }

                // CopyDataWork can run without CopyData (a nested worker is driven this way), in
                // which case no context exists yet.
                if (columnValueContext == null)
                    columnValueContext = new ColumnValueContext();
                // Input runs skip privacy preparation, and a context already prepared by CopyData
                // is not prepared again.
                if (!bIsOutputMapping && columnValueContext.HashKey == null)
                {
                    ColumnValuePrivacy.Prepare(TableMappingSettingTask.ColumnMappings
                        .Where(c => c.MappingTarget == 1).Select(c => c.ValueSettings), columnValueContext,
                        SystemSetting);
                }
                // From here on only columns with MappingTarget 1 take part in extraction and
                // loading.
                TableMappingSettingTask.ColumnMappings =
                    TableMappingSettingTask.ColumnMappings.Where(c => c.MappingTarget == 1).ToList();
                // Adjusts the runtime columns according to whether the source connection is a web
                // API.
                WebApiEndpointTemplate.PrepareRuntimeColumns(TableMappingSettingTask,
                    WebApiWatermarkHelper.IsWebApi(connTaskSettingFrom));
                if (TableMappingSettingTask.ColumnMappings.Any(c => c.ValueSettings != null))
                {
                    // The runtime decides which columns to read; its ExtractionColumns replace the
                    // mapping's columns until Apply later swaps in the destination columns.
                    columnValueRuntime = new ColumnValueRuntime(TableMappingSettingTask,
                        connTaskSettingFrom.DbType, bIsOutputMapping);
                    TableMappingSettingTask.ColumnMappings = columnValueRuntime.ExtractionColumns;
                    if (columnValueContext == null)
                        columnValueContext = new ColumnValueContext();
                }
                // For a bound web API source the endpoint template in TableNameFrom becomes the
                // name used for reading, whatever file name was passed in
                // (CopyDataWorkWithInputCore passes an empty one).
                if (IsBoundWebApi())
                    fromfileName = TableMappingSettingTask.TableNameFrom;
                #endregion

                // Both access objects get the working mapping, which at this point already holds
                // the filtered or extraction columns.
                connTaskFrom = new ConnectionTask(connTaskSettingFrom, SystemSetting);
                connTaskFrom.DbAccess.ParentTableMapping = TableMappingSettingTask;
                connTaskSettingTo = LstConnnectionSetting.Find(n => n.ConnectionID == TableMappingSettingTask.ConnectionIDTo);
                connTaskTo = new ConnectionTask(connTaskSettingTo, SystemSetting);
                connTaskTo.DbAccess.ParentTableMapping = TableMappingSettingTask;

                #region initiate connections


                // Web API sources are validated here, a watermark context is set up when the
                // request uses one, and the request settings are given to the source access
                // object.
                if (WebApiWatermarkHelper.IsWebApi(connTaskSettingFrom))
                {
                    if (IsBoundWebApi())
                    {
                        WebApiEndpointTemplate.ValidateMapping(TableMappingSettingTask);
                        // Bound endpoints accept only JSON or XML responses; other source types
                        // stop the operation with NotSupportedException.
                        if (connTaskSettingFrom.DbType != DatabaseType.JSON
                            && connTaskSettingFrom.DbType != DatabaseType.XML)
                            throw new NotSupportedException(WebApiEndpointTemplate.GetMessage(
                                "ApiBindResponseTypeUnsupported"));
                    }
                    // A clone of the request setting (or a default one) is used, so filling in the
                    // POST body below leaves the mapping's own setting as it is.
                    var request = TableMappingSettingTask.WebRequestSettingFrom?.Clone()
                        ?? new WebRequestSetting();
                    WebApiWatermarkHelper.Validate(fromfileName, request);
                    // The lock is taken before the context is created from the stored watermark
                    // and is held until the watermark is written or abandoned.
                    if (WebApiWatermarkHelper.UsesWatermark(fromfileName, request))
                    {
                        if (IsBoundWebApi())
                        {
                            // Only the first operation of a bound batch creates the lock and
                            // context; later per-row operations reuse them, so all rows share one
                            // request start time.
                            if (boundApiWatermarkContext == null)
                            {
                                boundApiWatermarkLock = WebApiWatermarkHelper.AcquireLock(
                                    SystemSetting.WorkerBasicSetting.ConfigFilePath,
                                    TableMappingSettingTask.MappingID);
                                boundApiWatermarkContext = WebApiWatermarkHelper.CreateContext(
                                    SystemSetting.WorkerBasicSetting.ConfigFilePath,
                                    TableMappingSettingTask,
                                    connTaskSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                            }
                            apiWatermarkContext = boundApiWatermarkContext;
                        }
                        else
                        {
                            // An unbound web API gets its own lock and context for this single
                            // operation.
                            apiWatermarkLock = WebApiWatermarkHelper.AcquireLock(
                                SystemSetting.WorkerBasicSetting.ConfigFilePath,
                                TableMappingSettingTask.MappingID);
                            apiWatermarkContext = WebApiWatermarkHelper.CreateContext(
                                SystemSetting.WorkerBasicSetting.ConfigFilePath,
                                TableMappingSettingTask,
                                connTaskSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                        }
                    }
                    connTaskFrom.DbAccess.WebApiWatermarkContext = apiWatermarkContext;
                    // Only POST requests have their body text built, using the watermark context,
                    // which may be null.
                    if (String.Equals(request.Method, "POST", StringComparison.OrdinalIgnoreCase))
                    {
                        request.SetTextForSent(LstConnnectionSetting, SystemSetting, apiWatermarkContext);
                    }
                    connTaskFrom.DbAccess.WebRequestConfig = request;
                }

                //Set up which file type of file to write to outputpath/workdir

                bool RawCopy = false;
                string RawFile = String.Empty;

                // Each check reads only the setting that matches the target's own type, so
                // SaveAsRawFile on the setting of another type has no effect.
                if (connTaskTo.DbType == Common.CommonEnums.DatabaseType.CSV && TableMappingSettingTask.CsvSettingTo.SaveAsRawFile)
                {
                    RawCopy = true;
                }
                if (connTaskTo.DbType == Common.CommonEnums.DatabaseType.Excel && TableMappingSettingTask.ExcelSettingTo.SaveAsRawFile)
                {
                    RawCopy = true;
                }
                if (connTaskTo.DbType == Common.CommonEnums.DatabaseType.JSON && TableMappingSettingTask.JsonSettingTo.SaveAsRawFile)
                {
                    RawCopy = true;
                }
                if (connTaskTo.DbType == Common.CommonEnums.DatabaseType.XML && TableMappingSettingTask.XmlSettingTo.SaveAsRawFile)
                {
                    RawCopy = true;
                }



                #endregion
                // First log entry of the operation; AddLogDetail creates or rewrites the log file
                // with each entry from here on.
                AddLogDetail(ref newOperationLog, Setting.OperationFlag.Operation, Setting.OperationStatus.Started.ToString(), "OperationId : " + OperationId, "", OperationLogFileName);

                // The MappingTask entry says whether this is an input run or a run that consumes
                // an input mapping's rows; for other runs it is empty.
                string inputMappingMessage = string.Empty;
                if (bIsOutputMapping)
                {
                    inputMappingMessage = "Executing input mapping";
                }
                else if (TableMappingSettingTask.HaveInputMapping)
                {
                    inputMappingMessage = "This mapping uses the output of a previous mapping as its input. \r\n" + "Input Mapping Operation ID:" + IuputOperationId;
                }

                AddLogDetail(ref newOperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Started.ToString(), inputMappingMessage, "", OperationLogFileName);




                #region open connection
                // Only local connections are opened explicitly here; other access ways manage
                // their own connections.
                if (connTaskFrom.DbAccessWay == AccessWay.Local)
                {
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Started.ToString(), connTaskSettingFrom.ConnectionName, "", OperationLogFileName);
                    connTaskFrom.DbAccess.OpenConnection();
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);

                    // A source transaction starts only when source pre- or post-processor SQL
                    // exists, so that SQL and the extraction are committed together below or
                    // rolled back in the catch block.
                    if (connTaskFrom.DbAccess.UseTransaction)
                    {
                        if (TableMappingSettingTask.HavePreprocessorSource || TableMappingSettingTask.HavePostprocessorSource)
                        {
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Started.ToString(), connTaskSettingFrom.ConnectionName, "", OperationLogFileName);
                            connTaskFrom.DbAccess.BeginTransaction();
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }
                    }

                }


                // Incremental sources with a RunId take their watermark from the shared memory
                // cache keyed by RunId and connection ID, with GetCurrentWatermark supplying the
                // value; without a RunId the extraction branches read it themselves.
                if (connTaskFrom.DbAccessWay == AccessWay.Local || connTaskFrom.DbAccessWay == AccessWay.SaaS || connTaskFrom.DbType == DatabaseType.OData)
                {
                    if (TableMappingSettingTask.IsFromIncrementalMode && !string.IsNullOrEmpty(RunId))
                    {
                        watermark = GardetraMemoryCaches.GetOrAddWatermark(
                            RunId,
                            connTaskFrom.ConnTaskSetting.ConnectionID,
                            () => connTaskFrom.DbAccess.GetCurrentWatermark(TableMappingSettingTask.TimeZoneIdTableIncrementalKeyFrom));
                    }
                }
                #endregion

                #region Exeute PreprocessorSource

                // Source pre-processor SQL: local connections run it now and log the affected
                // count; Cdbc queues it to run with the extraction; other access ways only log the
                // Started entry.
                if (TableMappingSettingTask.HavePreprocessorSource)
                {
                    queryString = TableMappingSettingTask.PreprocessorSourceSqlDetail;
                    recordUpdated = 0;

                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.PreprocessorOfExtract, Setting.OperationStatus.Started.ToString(),
                                 queryString, "", OperationLogFileName);

                    if (connTaskFrom.DbAccessWay == AccessWay.Local)
                    {
                        connTaskFrom.DbAccess.ExecuteQuery(queryString, ref recordUpdated);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.PreprocessorOfExtract, Setting.OperationStatus.Succeeded.ToString(),
                                     "Target record count : " + recordUpdated, "", OperationLogFileName);
                    }
                    else if (connTaskFrom.DbAccessWay == AccessWay.Cdbc)
                    {
                        ((DatabaseAccessCdbc)connTaskFrom.DbAccess).AddQueryToMultiQuery(queryString, true);
                        operationFlags.Add(Setting.OperationFlag.PreprocessorOfExtract);
                    }

                    // One-second pause after the pre-processor, whatever the access way.
                    Thread.Sleep(1000);

                }



                #endregion
                // Tells the source access object whether the raw downloaded file is wanted.
                connTaskFrom.DbAccess.WebApiRawFileOutput = RawCopy;
                // A raw copy cannot convert values, so a mapping that has both stops here with the
                // message looked up under "Raw".
                if (RawCopy && columnValueRuntime != null)
                    throw new InvalidOperationException(ColumnValueText.Get("Raw"));
                #region Extract
                // Extraction is chosen in order: bound web API, then CSV, Excel, JSON and XML
                // sources, then local or OData databases, then SaaS. Cdbc sources match none of
                // these and are queued after the region; any other case leaves recordsCountFrom at
                // 0.
                int recordsCountFrom = 0;
                DataSet dsSelect = new DataSet();
                queryString = string.Empty;

                if (IsBoundWebApi())
                {
                    // Bound endpoints cannot produce a raw file.
                    if (RawCopy)
                        throw new NotSupportedException(WebApiEndpointTemplate.GetMessage("ApiBindRawOutputUnsupported"));
                    connTaskFrom.DbAccess.JsonConfig = TableMappingSettingTask.JsonSettingFrom;
                    connTaskFrom.DbAccess.XmlConfig = TableMappingSettingTask.XmlSettingFrom;
                    // One request per input row: its bound values come from the row, the response
                    // is read into a new DataSet with only the Column-kind source columns, the
                    // bound values are added as columns, and the result is appended to dsSelect.
                    // No input table means no request.
                    if (dsInput.Tables.Count > 0)
                    {
                        foreach (DataRow sourceRow in dsInput.Tables[0].Rows)
                        {
                            connTaskFrom.DbAccess.WebApiBindValues =
                                WebApiEndpointTemplate.FromRow(TableMappingSettingTask, sourceRow);
                            DataSet downloadedRows = new DataSet();
                            var bindSourceColumns = TableMappingSettingTask.ColumnMappings
                                .Where(c => c.SourceKind == SourceColumnKind.Column).ToList();
                            int downloadedCount = 0;
                            string downloadedQuery = "";
                            if (connTaskFrom.DbType == DatabaseType.JSON)
                                ((DatabaseAccessJson)connTaskFrom.DbAccess).SelectJsonData(fromfileName,
                                    bindSourceColumns, downloadedRows, ref downloadedQuery, ref downloadedCount);
                            else
                                ((DatabaseAccessXml)connTaskFrom.DbAccess).SelectXmlData(fromfileName,
                                    bindSourceColumns, downloadedRows, ref downloadedQuery, ref downloadedCount);
                            WebApiEndpointTemplate.AddBindColumns(downloadedRows, TableMappingSettingTask,
                                connTaskFrom.DbAccess.WebApiBindValues);
                            WebApiEndpointTemplate.AppendResult(downloadedRows, dsSelect);
                        }
                    }
                    // The count comes from the rows gathered in dsSelect, not from the per-request
                    // counts.
                    recordsCountFrom = dsSelect.Tables.Count == 0 ? 0 : dsSelect.Tables[0].Rows.Count;
                }
                else if (connTaskFrom.DbAccess.DbType == Common.CommonEnums.DatabaseType.CSV)
                {
                    string sCsvFilename = fromfileName;

                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), sCsvFilename, "", OperationLogFileName);

                    connTaskFrom.DbAccess.ExcelCsvConfig = TableMappingSettingTask.CsvSettingFrom;

                    // On a raw copy the count is 1 when the downloaded file exists and 0
                    // otherwise, so it only tells the next steps whether a file was obtained.
                    if (RawCopy)
                    {
                        RawFile = connTaskFrom.DbAccess.GetDownloadRemoteFile(sCsvFilename);
                        if (File.Exists(RawFile))
                        {
                            recordsCountFrom = 1;
                        }
                    }
                    else
                    {
                        ((DatabaseAccessCsv)connTaskFrom.DbAccess).SelectCsvData(sCsvFilename, TableMappingSettingTask.ColumnMappings, dsSelect, ref recordsCountFrom);
                    }
                }
                else if (connTaskFrom.DbAccess.DbType == Common.CommonEnums.DatabaseType.Excel)
                {
                    string sExcelFilename = fromfileName;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(),
                                sExcelFilename, "", OperationLogFileName);
                    ((DatabaseAccessExcel)connTaskFrom.DbAccess).ExcelCsvConfig = TableMappingSettingTask.ExcelSettingFrom;
                    if (RawCopy)
                    {
                        RawFile = connTaskFrom.DbAccess.GetDownloadRemoteFile(sExcelFilename);
                        if (File.Exists(RawFile))
                        {
                            recordsCountFrom = 1;
                        }
                    }
                    else
                    {
                        ((DatabaseAccessExcel)connTaskFrom.DbAccess).SelectExcelData(sExcelFilename, TableMappingSettingTask.ColumnMappings, dsSelect, ref recordsCountFrom);
                    }

                }
                else if (connTaskFrom.DbAccess.DbType == Common.CommonEnums.DatabaseType.JSON)
                {
                    string sJsonFilename = fromfileName;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(),
                                sJsonFilename, "", OperationLogFileName);

                    connTaskFrom.DbAccess.JsonConfig = TableMappingSettingTask.JsonSettingFrom;
                    // A request setting on a JSON source that is not a web API connection gets its
                    // text built here without a watermark context, on the mapping's own setting
                    // object.
                    if (TableMappingSettingTask.WebRequestSettingFrom != null && !WebApiWatermarkHelper.IsWebApi(connTaskSettingFrom))  //Dynamically parse Http protocol and set url
                    {
                        TableMappingSettingTask.WebRequestSettingFrom.SetTextForSent(LstConnnectionSetting, SystemSetting);
                        connTaskFrom.DbAccess.WebRequestConfig = TableMappingSettingTask.WebRequestSettingFrom;
                    }


                    if (RawCopy)
                    {
                        RawFile = connTaskFrom.DbAccess.GetDownloadRemoteFile(sJsonFilename);
                        if (File.Exists(RawFile))
                        {
                            recordsCountFrom = 1;
                        }
                    }
                    else
                    {
                        string tempStr = string.Empty;
                        ((DatabaseAccessJson)connTaskFrom.DbAccess).SelectJsonData(sJsonFilename, TableMappingSettingTask.ColumnMappings, dsSelect, ref tempStr, ref recordsCountFrom);
                        // Logs the text returned by SelectJsonData as an extra Extract entry.
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, string.Empty, tempStr, "", OperationLogFileName);
                        // Called with queryString, which is still empty at this point, on the same
                        // DataSet and counter that SelectJsonData just filled.
                        connTaskFrom.DbAccess.SelectData(queryString, dsSelect, ref recordsCountFrom);
                    }

                }
                else if (connTaskFrom.DbAccess.DbType == Common.CommonEnums.DatabaseType.XML)
                {
                    string sXmlFilename = fromfileName;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(),
                                sXmlFilename, "", OperationLogFileName);

                    // Same flow as the JSON branch: reading settings, optional request text, then
                    // raw or parsed extraction.
                    connTaskFrom.DbAccess.XmlConfig = TableMappingSettingTask.XmlSettingFrom;
                    if (TableMappingSettingTask.WebRequestSettingFrom != null && !WebApiWatermarkHelper.IsWebApi(connTaskSettingFrom))  //Dynamically parse Http protocol and set url
                    {
                        TableMappingSettingTask.WebRequestSettingFrom.SetTextForSent(LstConnnectionSetting, SystemSetting);
                        connTaskFrom.DbAccess.WebRequestConfig = TableMappingSettingTask.WebRequestSettingFrom;
                    }

                    if (RawCopy)
                    {
                        RawFile = connTaskFrom.DbAccess.GetDownloadRemoteFile(sXmlFilename);
                        if (File.Exists(RawFile))
                        {
                            recordsCountFrom = 1;
                        }
                    }
                    else
                    {
                        string tempStr = string.Empty;
                        ((DatabaseAccessXml)connTaskFrom.DbAccess).SelectXmlData(sXmlFilename, TableMappingSettingTask.ColumnMappings, dsSelect, ref tempStr, ref recordsCountFrom);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, string.Empty, tempStr, "", OperationLogFileName);

                        connTaskFrom.DbAccess.SelectData(queryString, dsSelect, ref recordsCountFrom);
                    }

                }
                else if (connTaskFrom.DbAccessWay == AccessWay.Local || connTaskFrom.DbAccess.DbType == DatabaseType.OData)
                {

                    string tmpMessage = string.Empty;

                    // The select statement is generated for the source database type.
                    queryString = TableMappingSettingTask.GetCopySelectSqlFrom(connTaskFrom.DbType);
                    // for Log
                    string queryStringForLog = queryString;
                    // When the mapping consumes input rows, the logged query also shows how many
                    // input rows were bound.
                    if (TableMappingSettingTask.HaveInputMapping && dsInput.Tables.Count > 0)
                    {
                        queryStringForLog = queryString + "\r\nInput record count:" + dsInput.Tables[0].Rows.Count.ToString();

                    }
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), queryStringForLog, "", OperationLogFileName);
                    if (TableMappingSettingTask.HaveInputMapping)
                    {
                        // The input rows are bound to the query through ParameterMappings instead
                        // of running the query once.
                        connTaskFrom.DbAccess.SelectDataWithBind(queryString, dsSelect, ref recordsCountFrom, dsInput, TableMappingSettingTask.ParameterMappings);
                    }
                    else if (TableMappingSettingTask.TableRetrievalModeFrom == Common.CommonEnums.TableRetrievalMode.Incremental)
                    {
                        // Without a RunId the watermark is read now; with one it was already taken
                        // from the cache when the connection was opened.
                        if (string.IsNullOrEmpty(RunId))
                            watermark = connTaskFrom.DbAccess.GetCurrentWatermark(
                                TableMappingSettingTask.TimeZoneIdTableIncrementalKeyFrom);
                        try
                        {
                            // Both watermarks are passed by reference, so the values kept for the
                            // write at the end of the operation are those left by
                            // SelectIncrementalData.
                            connTaskFrom.DbAccess.SelectIncrementalData(TableMappingSettingTask, SystemSetting, queryString, ref customwatermark, ref watermark, dsSelect, ref recordsCountFrom, ref tmpMessage);
                        }
                        finally
                        {
                            // The message from the incremental select is logged in a finally
                            // block, so it is recorded even when the select throws.
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, "", tmpMessage, "", OperationLogFileName);
                        }
                    }
                    else
                    {
                        connTaskFrom.DbAccess.SelectData(queryString, dsSelect, ref recordsCountFrom);
                    }


                }
                else if (connTaskFrom.DbAccessWay == AccessWay.SaaS)
                {
                    string tmpMessage = string.Empty;

                    // SaaS sources build their select the same way and support incremental mode,
                    // but not bound input rows.
                    queryString = TableMappingSettingTask.GetCopySelectSqlFrom(connTaskFrom.DbType);
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(),
                                queryString, "", OperationLogFileName);

                    if (TableMappingSettingTask.TableRetrievalModeFrom == Common.CommonEnums.TableRetrievalMode.Incremental)
                    {
                        if (string.IsNullOrEmpty(RunId))
                            watermark = connTaskFrom.DbAccess.GetCurrentWatermark(
                                TableMappingSettingTask.TimeZoneIdTableIncrementalKeyFrom);
                        try
                        {
                            connTaskFrom.DbAccess.SelectIncrementalData(TableMappingSettingTask, SystemSetting, queryString, ref customwatermark, ref watermark, dsSelect, ref recordsCountFrom, ref tmpMessage);
                        }
                        finally
                        {
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, "", tmpMessage, "", OperationLogFileName);
                        }
                    }
                    else
                    {
                        // A Salesforce source with IsUseBulkAPI set is read through SelectBigData;
                        // otherwise through the generic SelectData.
                        if (TableMappingSettingTask.SalesforceSource.IsUseBulkAPI)
                        {
                            ((DatabaseAccessSalesforce)connTaskFrom.DbAccess).SelectBigData(queryString, dsSelect, ref recordsCountFrom);
                        }
                        else
                        {
                            connTaskFrom.DbAccess.SelectData(queryString, dsSelect, ref recordsCountFrom);
                        }
                    }

                }
                #endregion

                // Cdbc extraction is only queued here; the rows arrive when ExecuteMultiQuery runs
                // after the post-processor is queued.
                if (connTaskFrom.DbAccessWay == AccessWay.Cdbc)
                {
                    queryString = TableMappingSettingTask.GetCopySelectSqlFrom(connTaskFrom.DbType);

                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Started.ToString(), queryString, "", OperationLogFileName);

                    ((DatabaseAccessCdbc)connTaskFrom.DbAccess).AddQueryToMultiQuery(queryString, false);
                    operationFlags.Add(Setting.OperationFlag.Extract);
                }
                else
                {
                    // For a raw copy the count is a file marker, so the Succeeded entry carries no
                    // count.
                    string operationMessage = "Target record count : " + recordsCountFrom;
                    if (RawCopy)
                        operationMessage = string.Empty;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.Extract, Setting.OperationStatus.Succeeded.ToString(),
                                 operationMessage, "", OperationLogFileName);
                }

                #region  Exeute PostprocessorSource
                queryString = string.Empty;
                // Source post-processor SQL behaves like the pre-processor, but without the pause.
                if (TableMappingSettingTask.HavePostprocessorSource)
                {
                    queryString = TableMappingSettingTask.PostprocessorSourceSqlDetail;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.PostprocessorOfExtract, Setting.OperationStatus.Started.ToString(),
                                 queryString, "", OperationLogFileName);
                    recordUpdated = 0;
                    if (connTaskFrom.DbAccessWay == AccessWay.Local)
                    {
                        connTaskFrom.DbAccess.ExecuteQuery(queryString, ref recordUpdated);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.PostprocessorOfExtract, Setting.OperationStatus.Succeeded.ToString(),
                                     "Target record count : " + recordUpdated, "", OperationLogFileName);
                    }
                    else if (connTaskFrom.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                    {
                        ((DatabaseAccessCdbc)connTaskFrom.DbAccess).AddQueryToMultiQuery(queryString, true);
                        operationFlags.Add(Setting.OperationFlag.PostprocessorOfExtract);
                    }


                }

                // The source transaction is committed and the source connection closed before any
                // target work, so a later failure in the target steps cannot roll back the source
                // SQL.
                if (connTaskFrom.DbAccessWay == AccessWay.Local)
                {
                    if (connTaskFrom.DbAccess.UseTransaction && connTaskFrom.DbAccess.IsInTransaction)
                    {
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Started.ToString(),
                                connTaskSettingFrom.ConnectionName, "", OperationLogFileName);
                        connTaskFrom.DbAccess.CommitTransaction();
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Started.ToString(),
                                 connTaskSettingFrom.ConnectionName, "", OperationLogFileName);
                    connTaskFrom.DbAccess.CloseConnection();
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                }
                else if (connTaskFrom.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                {
                    // Runs every queued source query in order; res has one count per queued query,
                    // matching operationFlags by index, and the selected rows fill dsSelect.
                    int[] res = ((DatabaseAccessCdbc)connTaskFrom.DbAccess).ExecuteMultiQuery(dsSelect);
                    for (int i = 0; i < res.Length; i++)
                    {
                        AddLogDetail(ref newOperationLog, operationFlags[i], Setting.OperationStatus.Succeeded.ToString(), "Target record count : " + res[i], "", OperationLogFileName);
                    }
                    if (dsSelect.Tables.Count > 0)
                    {
                        recordsCountFrom = dsSelect.Tables[0].Rows.Count;
                    }
                    // Cleared so target-side Cdbc queries start a new list of flags.
                    operationFlags = new List<OperationFlag>();
                }
                queryString = string.Empty;
                #endregion

                #region  import to 2nd db

                // Rows (or a raw file) were obtained, so either return them to the calling worker
                // or load them into the target.
                if (recordsCountFrom > 0)
                {

                    // Input run: the first extracted table is copied into the caller's DataSet,
                    // and the operation ends as Succeeded without touching any target or running
                    // the success processors.
                    if (bIsOutputMapping)
                    {
                        dsInput.Tables.Add(dsSelect.Tables[0].Copy());

                        newOperationLog.Status = Setting.OperationStatus.Succeeded;
                        newOperationLog.EndTime = DateTime.Now;
                        // Takes over the per-operation lock, so the web API watermark is written
                        // later by CompleteInputWebApiWatermark instead of here.
                        DeferInputWebApiWatermark(apiWatermarkContext,
                            connTaskSettingFrom.FileStorageConfig?.File_WebServiceApiSetting,
                            ref apiWatermarkLock);
                        // An incremental source's marker waits the same way for the downstream
                        // mapping, so the next run starts after these rows.
                        if (TableMappingSettingTask.IsFromIncrementalMode && watermark != null)
                        {
                            // When both apply, this incremental watermark replaces the web API
                            // watermark deferred just above.
                            SetIncrementalWatermarkSource(watermark);
                            pendingInputWebApiWatermark = watermark;
                        }
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Succeeded.ToString(),
                            string.Format("Input mapping execution completed. The result will be used as input for the next mapping.\r\n(Subsequent Mapping ID:{0} Mapping Name:{1}) ", TargetMappingID, TargetMappingName)
                            , "", OperationLogFileName);

                        // Returning here skips the watermark writes at the end of the try block;
                        // the finally block still closes connections and updates allWorkSucceeded.
                        return MappingWorkResult.HaveData;
                    }
                    // Converted values replace the extracted table, and the mapping's columns
                    // become the destination columns that the target writers read.
                    if (columnValueRuntime != null && dsSelect.Tables.Count > 0)
                    {
                        List<Setting.ColumnMappingSetting> destinationColumns;
                        var convertedTable = columnValueRuntime.Apply(dsSelect.Tables[0], columnValueContext,
                            out destinationColumns);
                        dsSelect.Tables.Clear();
                        dsSelect.Tables.Add(convertedTable);
                        TableMappingSettingTask.ColumnMappings = destinationColumns;
                    }

                    // File targets: the target name comes from TableNameTo, the operation start
                    // time and the source file name when FilenameSameAsSource is set; a raw copy
                    // copies the downloaded file, otherwise the rows are written, and the output
                    // is hashed afterwards.
                    if (connTaskTo.DbAccess.DbType == Common.CommonEnums.DatabaseType.CSV)
                    {
                        outFilenameTo = DataIntegratorUtils.GetTargetFileName(
                            TableMappingSettingTask.TableNameTo,
                            newOperationLog.StartTime,
                            fromfileName,
                            TableMappingSettingTask.CsvSettingTo.FilenameSameAsSource,
                            connTaskFrom.DbAccess.DbType,
                            connTaskTo.DbAccess.DbType);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_CSV, Setting.OperationStatus.Started.ToString(),
                                     outFilenameTo, "", OperationLogFileName);
                        connTaskTo.DbAccess.ExcelCsvConfig = TableMappingSettingTask.CsvSettingTo;
                        if (RawCopy)
                        {
                            connTaskTo.DbAccess.CopyRawFile(RawFile, outFilenameTo);
                            // On a raw copy OutputFile is the downloaded source file, which is
                            // what gets hashed and attached to mail.
                            OutputFile = RawFile;
                        }
                        else
                        {
                            // must be csv db
                            ((DatabaseAccessCsv)connTaskTo.DbAccess).SaveCsvData(outFilenameTo, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_CSV, Setting.OperationStatus.Succeeded.ToString(),
                                     "", "", OperationLogFileName);
                        // The hash is taken from the file named in OutputFile, as set by the
                        // branch above.
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == Common.CommonEnums.DatabaseType.Excel)
                    {
                        outFilenameTo = DataIntegratorUtils.GetTargetFileName(
                            TableMappingSettingTask.TableNameTo,
                            newOperationLog.StartTime,
                            fromfileName,
                            TableMappingSettingTask.ExcelSettingTo.FilenameSameAsSource,
                            connTaskFrom.DbAccess.DbType,
                            connTaskTo.DbAccess.DbType);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Excel, Setting.OperationStatus.Started.ToString(),
                                     outFilenameTo, "", OperationLogFileName);

                        connTaskTo.DbAccess.ExcelCsvConfig = TableMappingSettingTask.ExcelSettingTo;
                        if (RawCopy)
                        {
                            connTaskTo.DbAccess.CopyRawFile(RawFile, outFilenameTo);
                            OutputFile = RawFile;
                        }
                        else
                        {
                            ((DatabaseAccessExcel)connTaskTo.DbAccess).SaveExcelData(outFilenameTo, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Excel, Setting.OperationStatus.Succeeded.ToString(),
                                     "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == Common.CommonEnums.DatabaseType.JSON)
                    {
                        outFilenameTo = DataIntegratorUtils.GetTargetFileName(
                            TableMappingSettingTask.TableNameTo,
                            newOperationLog.StartTime,
                            fromfileName,
                            TableMappingSettingTask.JsonSettingTo.FilenameSameAsSource,
                            connTaskFrom.DbAccess.DbType,
                            connTaskTo.DbAccess.DbType);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_JSON, Setting.OperationStatus.Started.ToString(),
                                     outFilenameTo, "", OperationLogFileName);
                        if (RawCopy)
                        {
                            connTaskTo.DbAccess.CopyRawFile(RawFile, outFilenameTo);
                            OutputFile = RawFile;
                        }
                        else
                        {
                            ((DatabaseAccessJson)connTaskTo.DbAccess).SaveJsonData(outFilenameTo, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_JSON, Setting.OperationStatus.Succeeded.ToString(),
                                     "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }
                    else if (connTaskTo.DbAccess.DbType == Common.CommonEnums.DatabaseType.XML)
                    {
                        outFilenameTo = DataIntegratorUtils.GetTargetFileName(
                                    TableMappingSettingTask.TableNameTo,
                                    newOperationLog.StartTime,
                                    fromfileName,
                                    TableMappingSettingTask.XmlSettingTo.FilenameSameAsSource,
                                    connTaskFrom.DbAccess.DbType,
                                    connTaskTo.DbAccess.DbType);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_XML, Setting.OperationStatus.Started.ToString(),
                                     outFilenameTo, "", OperationLogFileName);
                        if (RawCopy)
                        {
                            connTaskTo.DbAccess.CopyRawFile(RawFile, outFilenameTo);
                            OutputFile = RawFile;
                        }
                        else
                        {
                            ((DatabaseAccessXml)connTaskTo.DbAccess).SaveXmlData(outFilenameTo, dsSelect.Tables[0], TableMappingSettingTask, ref OutputFile);
                        }
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_XML, Setting.OperationStatus.Succeeded.ToString(),
                                     "", "", OperationLogFileName);
                        FileHashTool.SetCurentHashCodeFromContentFile(OutputFile);
                    }

                    else if (connTaskTo.DbAccess.DbType == Common.CommonEnums.DatabaseType.Salesforce)
                    {
                        // Salesforce target: UpdateSalesForceTable returns six values by
                        // reference: success files for insert, update and upsert, and the matching
                        // failure outputs; the counts below are data-row counts read from each
                        // one.
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Upsert, Setting.OperationStatus.Started.ToString(), "", "", OperationLogFileName);
                        ((DatabaseAccessSalesforce)connTaskTo.DbAccess).UpdateSalesForceTable(dsSelect.Tables[0], TableMappingSettingTask
                            , ref outFilenameFrom //inser filessucc
                            , ref outFilenameTo  //update filessucc
                            , ref outIdFilenameData //upsert idfile
                            , ref outInsertSkipReason
                            , ref outUpdateSkipReason
                            , ref outUpsertSkipReason);

                        int nInsertSuccessCount = SalesforceBulkResultHelper.CountCsvDataRows(outFilenameFrom);
                        int nInsertFailCount = SalesforceBulkResultHelper.CountCsvDataRows(outInsertSkipReason);
                        int nUpdateSuccessCount = SalesforceBulkResultHelper.CountCsvDataRows(outFilenameTo);
                        int nUpdateFailCount = SalesforceBulkResultHelper.CountCsvDataRows(outUpdateSkipReason);
                        int nUpsertSuccessCount = SalesforceBulkResultHelper.CountCsvDataRows(outIdFilenameData);
                        int nUpsertFailCount = SalesforceBulkResultHelper.CountCsvDataRows(outUpsertSkipReason);
                        string operationMessage = string.Empty;
                        string operationDetailMessage = string.Empty;
                        OperationStatus operationStatusResult = OperationStatus.Succeeded;
                        // Any failed row marks the whole operation Failed without throwing, so the
                        // steps below still run. Example: an insert success file of 8 rows and a
                        // failure output of 2 rows give the detail "Insert: Success=8, Fail=2" and
                        // an error entry starting "Insert error:".
                        if (nInsertFailCount > 0 || nUpdateFailCount > 0 || nUpsertFailCount > 0)
                        {
                            operationStatusResult = OperationStatus.Failed;
                            if (nInsertFailCount > 0)
                            {
                                operationMessage += ("Insert error:" + Environment.NewLine + outInsertSkipReason);
                            }
                            if (nUpdateFailCount > 0)
                            {
                                operationMessage += ("Update error:" + Environment.NewLine + outUpdateSkipReason);
                            }
                            if (nUpsertFailCount > 0)
                            {
                                operationMessage += ("Upsert error:" + Environment.NewLine + outUpsertSkipReason);
                            }
                            newOperationLog.Status = OperationStatus.Failed;
                        }

                        // Each line appears only for an action that had at least one success or
                        // failure row.
                        if (nInsertSuccessCount > 0 || nInsertFailCount > 0)
                        {
                            operationDetailMessage += (string.Format("Insert: Success={0}, Fail={1} ", nInsertSuccessCount, nInsertFailCount) + Environment.NewLine);
                        }

                        if (nUpdateSuccessCount > 0 || nUpdateFailCount > 0)
                        {
                            operationDetailMessage += (string.Format(" Update: Success={0}, Fail={1}", nUpdateSuccessCount, nUpdateFailCount) + Environment.NewLine);
                        }

                        if (nUpsertSuccessCount > 0 || nUpsertFailCount > 0)
                        {
                            operationDetailMessage += (string.Format(" Upsert: Success={0}, Fail={1}", nUpsertSuccessCount, nUpsertFailCount) + Environment.NewLine);
                        }


                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Upsert, operationStatusResult.ToString(),
                                     operationDetailMessage, operationMessage, OperationLogFileName);

                        // Save salesforce result file
                        if (TableMappingSettingTask.SaveSaaSResultFile)
                        {
                            operationDetailMessage = string.Empty;
                            operationMessage = string.Empty;
                            operationStatusResult = OperationStatus.Succeeded;
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.SaveSalesforceResultFile, Setting.OperationStatus.Started.ToString(), "", "", OperationLogFileName);

                            ((DatabaseAccessSalesforce)connTaskTo.DbAccess).SaveReultFile(TableMappingSettingTask.SalesforceTarget?.ResultFileSaveSetting,
                                nInsertSuccessCount > 0 ? outFilenameFrom : string.Empty,
                                nUpdateSuccessCount > 0 ? outFilenameTo : string.Empty,
                                nUpsertSuccessCount > 0 ? outIdFilenameData : string.Empty,
                                nInsertFailCount > 0 ? outInsertSkipReason : string.Empty,
                                nUpdateFailCount > 0 ? outUpdateSkipReason : string.Empty,
                                nUpsertFailCount > 0 ? outUpsertSkipReason : string.Empty,
                                ref operationDetailMessage, ref operationMessage, SystemSetting);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.SaveSalesforceResultFile, operationStatusResult.ToString(),
                                     operationDetailMessage, operationMessage, OperationLogFileName);
                        }

                        // Salesforce IDs are written back to the source only when some insert or
                        // upsert succeeded and ID sync is enabled.
                        if ((nInsertSuccessCount > 0 || nUpsertSuccessCount > 0)
                            && TableMappingSettingTask.IsSalesforceIdSyncEnabled)
                        {
                            operationMessage = string.Empty;
                            operationDetailMessage = string.Empty;
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.SalesforceIdSync,
                                Setting.OperationStatus.Started.ToString(), string.Empty, string.Empty,
                                OperationLogFileName);
                            operationStatusResult = OperationStatus.Succeeded;
                            try
                            {
                                var idResultPath = string.Empty;
                                // UpsertBySalesforceID reads IDs from the insert success file,
                                // UpsertByExternalID from the upsert ID file; any other mode
                                // passes an empty path.
                                if (TableMappingSettingTask.UpdateMode == DataUpdateMode.UpsertBySalesforceID)
                                    idResultPath = outFilenameFrom;
                                else if (TableMappingSettingTask.UpdateMode == DataUpdateMode.UpsertByExternalID)
                                    idResultPath = outIdFilenameData;
                                // A false return or an exception marks only this step Failed and
                                // the operation Ended_With_Warnning; the operation itself
                                // continues.
                                if (connTaskFrom.DbAccess.UpdateSourceDbWithSalesforceIdFromFile(
                                    idResultPath, TableMappingSettingTask,
                                    ref operationDetailMessage, ref operationMessage, DataIntegratorUtils.log))
                                    operationStatusResult = OperationStatus.Succeeded;
                                else
                                {
                                    operationStatusResult = OperationStatus.Failed;
                                    newOperationLog.Status = OperationStatus.Ended_With_Warnning;
                                }
                            }
                            catch (Exception sourceSyncException)
                            {
                                operationMessage = sourceSyncException.Message;
                                operationStatusResult = OperationStatus.Failed;
                                newOperationLog.Status = OperationStatus.Ended_With_Warnning;
                            }
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.SalesforceIdSync,
                                operationStatusResult.ToString(), operationDetailMessage, operationMessage,
                                OperationLogFileName);
                        }
                    }
                    else
                    {
                        // Database target: rows are first loaded into a staging table, then SQL
                        // moves them into the target table.
                        if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                        {
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Started.ToString(), connTaskSettingTo.ConnectionName, "", OperationLogFileName);
                            connTaskTo.DbAccess.OpenConnection();
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.OpenConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);

                        }

                        // check custom table name
                        string schemaName = string.Empty;
                        string tableName = string.Empty;
                        DataIntegratorUtils.GetSchemaNameTableName(TableMappingSettingTask.StagingTableName,
                            ref schemaName, ref tableName);
                        if (string.IsNullOrEmpty(schemaName))
                        {
                            schemaName = TableMappingSettingTask.SchemaNameTo;
                        }

                        // Oracle private staging, BigQuery temp staging and Oracle GLOBAL
                        // temporary staging each have their own cleanup in the finally block, so
                        // they are recognised here.
                        bool customTempTableCreated = TableMappingSettingTask
                            .IsOraclePrivateStagingTable(connTaskTo.DbType);
                        bigQueryTempTableCreated = connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local
                            && connTaskTo.DbType == Common.CommonEnums.DatabaseType.ODBC
                            && connTaskTo.ConnTaskSetting.DbProductName ==
                                Common.CommonEnums.DataSourceProductName.BigQuery
                            && TableMappingSettingTask.CreateStagingTableAsTempTable;
                        useOracleGlobalTemporaryStaging = connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local
                            && connTaskTo.DbType == Common.CommonEnums.DatabaseType.Oracle
                            && TableMappingSettingTask.CreateStagingTableAsTempTable
                            && TableMappingSettingTask.OracleTemporaryTableType ==
                                Common.CommonEnums.OracleTemporaryTableType.Global;
                        // Oracle private staging: checks its columns, rejects keeping the table or
                        // its data, requires a local Oracle access object and takes the table name
                        // prefix from it.
                        if (customTempTableCreated)
                        {
                            TableMappingSettingTask.ValidateOraclePrivateStagingColumns();
                            if (TableMappingSettingTask.KeepStagingTable ||
                                TableMappingSettingTask.KeepStagingTableDataBeforeLoadingData)
                                throw new InvalidOperationException(ColumnValueText.Japanese
                                    ? "PRIVATE一時テーブルでは、テーブルまたは既存データの保持は指定できません。"
                                    : "Private temporary tables cannot retain the table or existing data between executions.");
                            var oracleTarget = connTaskTo.DbAccess as DatabaseAccessLocalOracle;
                            if (oracleTarget == null)
                                throw new InvalidOperationException(ColumnValueText.Japanese
                                    ? "PRIVATE一時テーブルはローカル方式のOracle接続で使用してください。"
                                    : "Private temporary tables require a local Oracle connection.");
                            TableMappingSettingTask.OraclePrivateTemporaryTablePrefix =
                                oracleTarget.GetPrivateTemporaryTablePrefix();
                            // With pooling enabled, the target connection is not closed after
                            // loading, so the finally block can still drop the private table on
                            // the connection that created it.
                            useOracleConnectionPooling = oracleTarget.IsConnectionPoolingEnabled;
                        }
                        string tempTableQueryString;
                        bool stagingAlreadyExists = false;
                        // Ordinary staging that already exists is truncated (or left as is when
                        // data is kept) and flagged as existing, so it is never dropped at the
                        // end; private and BigQuery temp staging always get the create SQL.
                        if (!customTempTableCreated && !bigQueryTempTableCreated &&
                            connTaskTo.DbAccess.IsTableExists(schemaName, tableName))
                        {
                            tempTableQueryString = TableMappingSettingTask.GeTruncateTableSql(
                                TableMappingSettingTask.StagingTableNameFullName(
                                    connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName));
                            if (TableMappingSettingTask.KeepStagingTableDataBeforeLoadingData)
                            {
                                tempTableQueryString = String.Empty; // just create if notExist
                            }
                            stagingAlreadyExists = true;
                        }
                        else
                        {
                            tempTableQueryString = TableMappingSettingTask.GetCreateStagingTableSql(connTaskTo.DbType, connTaskTo.DbAccess.DbProductName);
                        }

                        if (!string.IsNullOrEmpty(tempTableQueryString))
                        {
                            // For a new, not-kept GLOBAL temporary table, the session is recorded
                            // before creation so the truncate later runs only on that same
                            // session.
                            if (useOracleGlobalTemporaryStaging && !stagingAlreadyExists && !TableMappingSettingTask.KeepStagingTable)
                                oracleStagingOriginalSession =
                                    ((DatabaseAccessLocalOracle)connTaskTo.DbAccess).GetSessionIdentity();
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.PrepareStagingTable, Setting.OperationStatus.Started.ToString(),
                                                tempTableQueryString, "", OperationLogFileName);
                            recordUpdated = 0;
                            // On Local, Cdbc and other access ways alike, this SQL runs
                            // immediately rather than being queued.
                            connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                            // Set only after the SQL succeeded and only for a table this operation
                            // created, so the finally block drops nothing it did not create.
                            if (!stagingAlreadyExists)
                                oracleStagingCleanupRequired = true;
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.PrepareStagingTable, Setting.OperationStatus.Succeeded.ToString(),
                                                "", "", OperationLogFileName);
                        }

                        // Runs after the staging table is ready and before rows are loaded; its
                        // presence also forces the single-threaded load below.
                        if (TableMappingSettingTask.HaveSqlExecutionProcessorBeforeLoadingData)
                        {
                            tempTableQueryString = TableMappingSettingTask.ProcessorSqlDetailBeforeLoadingData;
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.ProcessorBeforeLoadIntoStagingTable, Setting.OperationStatus.Started.ToString()
                            , tempTableQueryString, "", OperationLogFileName);
                            connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.ProcessorBeforeLoadIntoStagingTable, Setting.OperationStatus.Succeeded.ToString()
                            , "", "", OperationLogFileName);

                        }

                        string tempTableFullname = TableMappingSettingTask
                            .StagingTableNameFullName(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                        // Logs the recorded Oracle session next to the staging table name.
                        if (oracleStagingOriginalSession != null)
                            tempTableFullname += System.Environment.NewLine + "OracleSession=" +
                                                 oracleStagingOriginalSession;
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.LoadIntoStagingTable, Setting.OperationStatus.Started.ToString(),
                                     tempTableFullname, "", OperationLogFileName);
                        // Prepared before loading so it can be cached with the underlying error.
                        string error_message = string.Format(Properties.Resources.ErrLoadIntoStagingTable, TableMappingSettingTask.StagingTableName);

                        // Loads in one call when any of these holds: temp-table staging, a
                        // parallel degree below 2, no more rows than one thread handles, a
                        // pre-load processor, or an ODBC target. Example: degree 4 and 1000 rows
                        // per thread with 2500 rows and none of the other conditions takes the
                        // parallel path.
                        if (TableMappingSettingTask.CreateStagingTableAsTempTable
                            || SystemSetting.MappingExecutionSettings.ParallelDegreeExe < 2
                            || (recordsCountFrom <= SystemSetting.MappingExecutionSettings.RecordsCountPerThreadExe)
                            || TableMappingSettingTask.HaveSqlExecutionProcessorBeforeLoadingData
                            || connTaskTo.DbType == Common.CommonEnums.DatabaseType.ODBC)
                        {
                            // normal
                            try
                            {
                                connTaskTo.DbAccess.IsParallelUpdateTable = false;
                                connTaskTo.DbAccess.UpdateTable(TableMappingSettingTask.GetCopySelectSqlTempTable(false, connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName),
                                    dsSelect.Tables[0],
                                    SystemSetting.MappingExecutionSettings.BatchUpdateSizeExe,
                                    TableMappingSettingTask);
                            }
                            catch(Exception ex)
                            {
                                AddErrorMessageToCache(error_message);
                                AddErrorMessageToCache(ex.Message);
                                throw new Exception(ErrorMessageTransfer);

                            }

                        }
                        else
                        {
                            // parallel

                            ParallelOptions po = new ParallelOptions();

                            po.MaxDegreeOfParallelism = SystemSetting.MappingExecutionSettings.ParallelDegreeExe;
                            int updateRowsPerTask = SystemSetting.MappingExecutionSettings.RecordsCountPerThreadExe;
                            int updataBatchSize = SystemSetting.MappingExecutionSettings.BatchUpdateSizeExe;

                            int ToatlRowCount = dsSelect.Tables[0].Rows.Count;

                            // The decimal cast keeps the fraction before rounding up. Example:
                            // 2500 rows at 1000 per task give 3 tasks covering rows 0-999,
                            // 1000-1999 and 2000-2499.
                            int loopCount = (int)Math.Ceiling(((decimal)ToatlRowCount / updateRowsPerTask));


                            ParallelLoopResult restUlt = Parallel.For(0, loopCount, po, (paraIndex, state) =>
                            {
                                int startIndex = paraIndex * updateRowsPerTask;

                                // The end index is inclusive and capped at the last row.
                                int endIndex = Math.Min((paraIndex + 1) * updateRowsPerTask - 1, ToatlRowCount - 1);
                                try
                                {
                                    connTaskTo.DbAccess.UpdateTable(TableMappingSettingTask.GetCopySelectSqlTempTable(false, connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName),
                                        dsSelect.Tables[0], startIndex, endIndex, updataBatchSize, TableMappingSettingTask);
                                }
                                catch (Exception ex)
                                {
                                    // A failing chunk logs and caches its error and calls Break,
                                    // which stops higher-index chunks from starting; chunks
                                    // already running continue.
                                    ErrorLog(ex.Message);
                                    AddErrorMessageToCache(ex.Message);
                                    state.Break();
                                }
                            });

                            // The extracted rows are released once loading is done.
                            dsSelect.Tables[0].Clear();
                            dsSelect = null;


                            // Any Break leaves IsCompleted false, which turns into the marker
                            // exception so the cached chunk errors are reported.
                            if (restUlt.IsCompleted == false)
                            {
                                // throw the exception
                                AddErrorMessageToCache(error_message);
                                throw new Exception(ErrorMessageTransfer);
                            }

                        }

                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.LoadIntoStagingTable, Setting.OperationStatus.Succeeded.ToString(),
                                             "", "", OperationLogFileName);


                        // The target transaction starts after the staging load, so the
                        // pre-processor, delete, copy and post-processor SQL below commit or roll
                        // back together while the staging load stays outside it.
                        if (connTaskTo.DbAccessWay == AccessWay.Local && connTaskTo.DbAccess.UseTransaction)
                        {
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Started.ToString(), connTaskSettingTo.ConnectionName, "", OperationLogFileName);
                            connTaskTo.DbAccess.BeginTransaction();
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.BeginTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                        #region Execute PreprocessorTarget
                        tempTableQueryString = string.Empty;
                        // Target pre-processor SQL: run now on local connections, queued for Cdbc.
                        if (TableMappingSettingTask.HavePreprocessorTarget)
                        {
                            tempTableQueryString = TableMappingSettingTask.PreprocessorTargetSqlDetail;
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.PreprocessorOfDataUpdate, Setting.OperationStatus.Started.ToString(),
                                tempTableQueryString, "", OperationLogFileName);

                            if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                            {
                                recordUpdated = 0;
                                connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                                AddLogDetail(ref newOperationLog, Setting.OperationFlag.PreprocessorOfDataUpdate, Setting.OperationStatus.Succeeded.ToString(),
                                             "Target record count : " + recordUpdated, "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(tempTableQueryString, true);

                                operationFlags.Add(Setting.OperationFlag.PreprocessorOfDataUpdate);
                            }

                        }
                        #endregion

                        #region Delete target table data first
                        tempTableQueryString = string.Empty;
                        // Deletes the target table's data before the copy, inside the same
                        // transaction.
                        if (TableMappingSettingTask.DeleteTargetDataBeforeUpdate)
                        {
                            tempTableQueryString = TableMappingSettingTask.GetDeleteTableSql(TableMappingSettingTask.TableNameToFullName(connTaskTo.DbType),
                            connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.DeleteTargetTableBeforeUpdate, Setting.OperationStatus.Started.ToString(),
                                tempTableQueryString, "", OperationLogFileName);
                            if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                            {
                                recordUpdated = 0;
                                connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                                AddLogDetail(ref newOperationLog, Setting.OperationFlag.DeleteTargetTableBeforeUpdate, Setting.OperationStatus.Succeeded.ToString(),
                                             "Target record count : " + recordUpdated, "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(tempTableQueryString, true);

                                operationFlags.Add(Setting.OperationFlag.DeleteTargetTableBeforeUpdate);
                            }
                        }



                        #endregion
                        #region  Copy Data From Temp Table To Output
                        tempTableQueryString = string.Empty;

                        // Merge, Append and Custom each generate or take their copy SQL; other
                        // update modes run no copy SQL here.
                        if (TableMappingSettingTask.UpdateMode == Common.CommonEnums.DataUpdateMode.Merge)
                        {
                            tempTableQueryString = TableMappingSettingTask.GetCopyMergeSql(connTaskTo.DbAccess.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Merge, Setting.OperationStatus.Started.ToString(),
                                         tempTableQueryString, "", OperationLogFileName);

                            if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                            {
                                recordUpdated = 0;
                                connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                                AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Merge, Setting.OperationStatus.Succeeded.ToString(),
                                             "Target record count : " + recordUpdated, "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(tempTableQueryString, true);

                                operationFlags.Add(Setting.OperationFlag.DataUpdate_Merge);
                            }

                        }
                        else if (TableMappingSettingTask.UpdateMode == Common.CommonEnums.DataUpdateMode.Append)
                        {
                            tempTableQueryString = TableMappingSettingTask.GetAppendSql(connTaskTo.DbAccess.DbType, connTaskTo.DbAccess.DbProductName);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Append, Setting.OperationStatus.Started.ToString(), tempTableQueryString, "", OperationLogFileName);

                            if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                            {
                                recordUpdated = 0;
                                connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                                AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Append, Setting.OperationStatus.Succeeded.ToString(),
                                             "Target record count : " + recordUpdated, "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(tempTableQueryString, true);

                                operationFlags.Add(Setting.OperationFlag.DataUpdate_Append);
                            }

                        }
                        else if (TableMappingSettingTask.UpdateMode == Common.CommonEnums.DataUpdateMode.Custom)
                        {
                            tempTableQueryString = TableMappingSettingTask.CustomDataUpdateSqlDetail;
                            // Custom SQL that is only whitespace is skipped without a log entry.
                            if (!string.IsNullOrEmpty(tempTableQueryString.Trim()))
                            {
                                AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Custom, Setting.OperationStatus.Started.ToString(),
                                             tempTableQueryString, "", OperationLogFileName);

                                if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                                {
                                    recordUpdated = 0;
                                    connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.DataUpdate_Custom, Setting.OperationStatus.Succeeded.ToString(),
                                                 "Target record count : " + recordUpdated, "", OperationLogFileName);
                                }
                                else if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                                {
                                    ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(tempTableQueryString, true);

                                    operationFlags.Add(Setting.OperationFlag.DataUpdate_Custom);
                                }

                            }
                        }



                        #endregion
                        #region  Exeute PostprocessorTarget
                        tempTableQueryString = string.Empty;
                        // Target post-processor SQL, last step inside the target transaction.
                        if (TableMappingSettingTask.HavePostprocessorTarget)
                        {
                            tempTableQueryString = TableMappingSettingTask.PostprocessorTargetSqlDetail;
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.PostprocessorOfDataUpdate, Setting.OperationStatus.Started.ToString(),
                                tempTableQueryString, "", OperationLogFileName);

                            if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Local)
                            {
                                recordUpdated = 0;
                                connTaskTo.DbAccess.ExecuteQuery(tempTableQueryString, ref recordUpdated);
                                AddLogDetail(ref newOperationLog, Setting.OperationFlag.PostprocessorOfDataUpdate, Setting.OperationStatus.Succeeded.ToString(),
                                             "Target record count : " + recordUpdated, "", OperationLogFileName);
                            }
                            else if (connTaskTo.DbAccessWay == Common.CommonEnums.AccessWay.Cdbc)
                            {
                                ((DatabaseAccessCdbc)connTaskTo.DbAccess).AddQueryToMultiQuery(tempTableQueryString, true);

                                operationFlags.Add(Setting.OperationFlag.PostprocessorOfDataUpdate);
                            }

                        }
                        #endregion

                    }
                    // Local targets commit and release the GLOBAL staging session before the
                    // connection is closed.
                    if (connTaskTo.DbAccessWay == AccessWay.Local)
                    {

                        if (connTaskTo.DbAccess.UseTransaction)
                        {
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Started.ToString(),
                                    connTaskSettingTo.ConnectionName, "", OperationLogFileName);
                            connTaskTo.DbAccess.CommitTransaction();
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.CommitTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }

                        // Done while the creating connection is still open; the finally block
                        // retries only when this was never attempted.
                        if (useOracleGlobalTemporaryStaging && oracleStagingCleanupRequired
                            && !TableMappingSettingTask.KeepStagingTable)
                            ReleaseOracleGlobalStagingSession(connTaskTo, oracleStagingOriginalSession,
                                ref oracleStagingRebaselineAttempted, ref oracleStagingRebaselined, ref newOperationLog);

                        // Pooled Oracle private staging and BigQuery temp staging keep the
                        // connection open, because their drops in the finally block require the
                        // creating connection.
                        if (!useOracleConnectionPooling && !bigQueryTempTableCreated)
                        {
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Started.ToString(),
                                         connTaskSettingTo.ConnectionName, "", OperationLogFileName);

                            connTaskTo.DbAccess.CloseConnection();
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.CloseConnection, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                        }
                    }
                    else if (connTaskTo.DbAccessWay == AccessWay.Cdbc)
                    {
                        // Runs every queued target query in order, logging each count under the
                        // flag queued with it.
                        dsSelect = new DataSet();
                        int[] res = ((DatabaseAccessCdbc)connTaskTo.DbAccess).ExecuteMultiQuery(dsSelect);
                        for (int i = 0; i < res.Length; i++)
                        {
                            AddLogDetail(ref newOperationLog, operationFlags[i], Setting.OperationStatus.Succeeded.ToString(), "Target record count : " + res[i], "", OperationLogFileName);
                        }
                        operationFlags = new List<OperationFlag>();
                    }
                    // A Failed or warning status set by an earlier step is kept; otherwise the
                    // operation is Succeeded.
                    if (newOperationLog.Status != OperationStatus.Failed && newOperationLog.Status != OperationStatus.Ended_With_Warnning)
                    {
                        newOperationLog.Status = Setting.OperationStatus.Succeeded;
                    }

                    newOperationLog.EndTime = DateTime.Now;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    returnMappingWorkResult = MappingWorkResult.HaveData;
                    // Success processors run in order: SQL, file operation, mail. Their failures
                    // downgrade Succeeded to Ended_With_Warnning and do not raise.
                    if (TableMappingSettingTask.HaveProcessorOnSuccess)
                    {
                        if (TableMappingSettingTask.ProcessorOnSuccess.HaveSqlExecutionProcessor)
                        {
                            ExecuteProcessorOnFinish(TableMappingSettingTask.ProcessorOnSuccess, Setting.OperationFlag.ProcessorOnSuccess, ref newOperationLog);
                        }
                        if (TableMappingSettingTask.ProcessorOnSuccess.HaveFileOperationProcessor)
                        {
                            FileOperationOnFinish(TableMappingSettingTask.ProcessorOnSuccess
                            , connTaskFrom.DbAccess, Setting.OperationFlag.FileOperationOnSuccess
                            , fromfileName, ref newOperationLog);
                        }
                        if (TableMappingSettingTask.ProcessorOnSuccess.HaveMailSendProcessor)
                        {
                            SendMailOnFinish(TableMappingSettingTask.ProcessorOnSuccess
                            , Setting.OperationFlag.SendMailOnSuccess, string.Empty, SchedulerSetting.ScheduleName, ExeAgent, ref newOperationLog);
                        }
                    }

                }
                else if (recordsCountFrom == 0)
                {

                    // File targets with no data save the current hash state, so a later mail check
                    // compares against it.
                    if (DataIntegratorUtils.IsDatabaseTypeFile(connTaskTo.DbAccess.DbType))
                    {
                        FileHashTool.SaveCurentHashCode();
                    }

                    newOperationLog.Status = Setting.OperationStatus.Succeeded;
                    newOperationLog.EndTime = DateTime.Now;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    returnMappingWorkResult = MappingWorkResult.NoData;

                    // No-data processors run in the same order as the success processors.
                    if (TableMappingSettingTask.HaveProcessorOnNoData)
                    {
                        if (TableMappingSettingTask.ProcessorOnNoData.HaveSqlExecutionProcessor)
                        {
                            ExecuteProcessorOnFinish(TableMappingSettingTask.ProcessorOnNoData, Setting.OperationFlag.ProcessorOnNoData, ref newOperationLog);
                        }
                        if (TableMappingSettingTask.ProcessorOnNoData.HaveFileOperationProcessor)
                        {
                            FileOperationOnFinish(TableMappingSettingTask.ProcessorOnNoData
                            , connTaskFrom.DbAccess, Setting.OperationFlag.FileOperationOnNoData
                            , fromfileName, ref newOperationLog);
                        }
                        if (TableMappingSettingTask.ProcessorOnNoData.HaveMailSendProcessor)
                        {
                            SendMailOnFinish(TableMappingSettingTask.ProcessorOnNoData
                            , Setting.OperationFlag.SendMailOnNoData, string.Empty, SchedulerSetting.ScheduleName, ExeAgent, ref newOperationLog);
                        }
                    }

                }

                // Unbound web API with a recorded request start: on Succeeded the watermark is
                // deferred for an input run or written now, while any other status turns the
                // result into Error without an exception.
                if (!IsBoundWebApi() && apiWatermarkContext != null
                    && apiWatermarkContext.RequestStartedUtc != null)
                {
                    if (newOperationLog.Status == Setting.OperationStatus.Succeeded)
                    {
                        if (bIsOutputMapping)
                        {
                            DeferInputWebApiWatermark(apiWatermarkContext,
                                connTaskSettingFrom.FileStorageConfig.File_WebServiceApiSetting, ref apiWatermarkLock);
                        }
                        else
                        {
                            var apiWatermark = WebApiWatermarkHelper.CreateWatermark(
                                TableMappingSettingTask, apiWatermarkContext.RequestStartedUtc.Value,
                                connTaskSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                            DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath,
                                TableMappingSettingTask.MappingID, apiWatermark);
                        }
                    }
                    else
                        returnMappingWorkResult = MappingWorkResult.Error;
                }

                // The incremental watermark is stamped with this mapping's source and written
                // here; there is no status check at this point, and input runs that had data have
                // already returned.
                if (TableMappingSettingTask.IsFromIncrementalMode)
                {
                    if (watermark != null)
                    {
                        SetIncrementalWatermarkSource(watermark);
                        DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath, 
                            TableMappingSettingTask.MappingID, watermark);

                    }
                }
                #endregion
            }
            catch (Exception ex)
            {

                // Any exception from the steps above ends here; the finally block still runs
                // cleanup and writes the final log entry.
                returnMappingWorkResult = MappingWorkResult.Error;

                // The source is rolled back only while its transaction is still open, that is when
                // the failure happened before the commit after extraction.
                if (connTaskFrom != null && connTaskFrom.DbAccessWay == AccessWay.Local && connTaskFrom.DbAccess.IsInTransaction)
                {
                    bool rollbackSucceeded = true;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Started.ToString(), connTaskSettingFrom.ConnectionName, "", OperationLogFileName);
                    try
                    {
                        connTaskFrom.DbAccess.RollbackTransaction();
                    }
                    catch (Exception rollbackEx)
                    {
                        // A failed rollback is logged and not rethrown, so the error handling
                        // continues.
                        rollbackSucceeded = false;
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Failed.ToString(), rollbackEx.Message, "", OperationLogFileName);
                    }
                    if (rollbackSucceeded)
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                }

                // The target transaction is rolled back only when the failure happened between its
                // begin and its commit.
                if (connTaskTo != null && connTaskTo.DbAccessWay == AccessWay.Local && connTaskTo.DbAccess.IsInTransaction)
                {
                    bool rollbackSucceeded = true;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Started.ToString(), connTaskSettingTo.ConnectionName, "", OperationLogFileName);
                    try
                    {
                        connTaskTo.DbAccess.RollbackTransaction();
                    }
                    catch (Exception rollbackEx)
                    {
                        rollbackSucceeded = false;
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Failed.ToString(), rollbackEx.Message, "", OperationLogFileName);
                    }
                    if (rollbackSucceeded)
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.RollbackTransaction, Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);

                }

                // Example: a staging load failure throws the marker text, so the cached staging
                // message and the underlying error are logged; any other exception logs its
                // message plus "(InnerException:...)" when it has one.
                string errorMessage = ex.Message;
                if (ex.Message == ErrorMessageTransfer)
                {
                    errorMessage = GetErrorMessageFromCache();

                }
                else if (ex.InnerException != null)
                {
                    errorMessage += ("\r\n" + "(InnerException:" + ex.InnerException.Message + ")");
                }
                ErrorLog(errorMessage);

                // Failure processors run after the Failed status is set, so their own failures
                // leave it Failed.
                newOperationLog.Status = Setting.OperationStatus.Failed;
                newOperationLog.EndTime = DateTime.Now;
                AddLogDetail(ref newOperationLog, Setting.OperationFlag.MappingTask, Setting.OperationStatus.Failed.ToString(), "", errorMessage, OperationLogFileName);
                if (TableMappingSettingTask.HaveProcessorOnFailure)
                {
                    if (TableMappingSettingTask.ProcessorOnFailure.HaveSqlExecutionProcessor)
                    {
                        ExecuteProcessorOnFinish(TableMappingSettingTask.ProcessorOnFailure, Setting.OperationFlag.ProcessorOnFailure, ref newOperationLog);
                    }
                    if (TableMappingSettingTask.ProcessorOnFailure.HaveFileOperationProcessor)
                    {
                        FileOperationOnFinish(TableMappingSettingTask.ProcessorOnFailure
                        , connTaskFrom?.DbAccess, Setting.OperationFlag.FileOperationOnFailure
                        , fromfileName, ref newOperationLog);
                    }
                    if (TableMappingSettingTask.ProcessorOnFailure.HaveMailSendProcessor)
                    {
                        SendMailOnFinish(TableMappingSettingTask.ProcessorOnFailure
                        , Setting.OperationFlag.SendMailOnFailure, errorMessage, SchedulerSetting.ScheduleName, ExeAgent, ref newOperationLog);
                    }
                }

                StringBuilder builder = new StringBuilder();
                builder.AppendLine("An error occurred when executing mapping task. ");
                builder.AppendLine(string.Format("MappingID:{0}", TableMappingSettingTask.MappingID));
                builder.AppendLine(string.Format("MappingName:{0}", TableMappingSettingTask.MappingName));
                builder.AppendLine(string.Format("AgentName:{0}", ExeAgent.WorkerAgentName));
                builder.AppendLine(string.Format("ScheduleName:{0}", SchedulerSetting.ScheduleName));
                builder.AppendLine(string.Format("OperationId:{0}", OperationId));
                builder.AppendLine(string.Format("Error:{0}", errorMessage));

                // A system error mail goes out for every failed operation, whether or not a
                // failure processor is configured.
                DataIntegratorUtils.SendSystemMail(SystemSetting, string.Empty, builder.ToString(), SystemMailLevel.Error, ExeAgent.WorkerAgentName, SchedulerSetting.ScheduleName, TableMappingSettingTask.MappingName, LstMailTemplateSetting);
            }
            finally
            {
                // Null when the lock was never taken or was handed over to the pending watermark.
                apiWatermarkLock?.Dispose();
                // The source is closed and disposed first; the target stays open for the staging
                // cleanup below.
                CloseDisposeConnection(ref connTaskFrom, ref newOperationLog, connTaskSettingFrom);
                // Pooled Oracle private staging is dropped on the same open connection; an open
                // transaction is rolled back first.
                if (useOracleConnectionPooling && oracleStagingCleanupRequired)
                {
                    try
                    {
                        if (!connTaskTo.DbAccess.IsConnectionOpen)
                            throw new InvalidOperationException(
                                ColumnValueText.Japanese
                                    ? "PRIVATE一時テーブルの作成元接続が閉じているため、削除を実行できません。"
                                    : "The private temporary table cannot be dropped because its original connection is closed.");
                        if (connTaskTo.DbAccess.IsInTransaction)
                            connTaskTo.DbAccess.RollbackTransaction();
                        var oracleDropQuery = TableMappingSettingTask.GetDropTempTableSql(
                            connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                            Setting.OperationStatus.Started.ToString(), oracleDropQuery, "", OperationLogFileName);
                        try
                        {
                            // Error 942 is ignored here, as the comment below states.
                            connTaskTo.DbAccess.ExecuteQuery(oracleDropQuery, ref recordUpdated);
                        }
                        catch (Oracle.ManagedDataAccess.Client.OracleException dropEx) when (dropEx.Number == 942)
                        {
                            // The private table is already absent.
                        }
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                            Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                    catch (Exception cleanupEx)
                    {
                        ErrorLog(cleanupEx.Message);
                        if (newOperationLog.Status != Setting.OperationStatus.Failed)
                            newOperationLog.Status = OperationStatus.Ended_With_Warnning;
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                            Setting.OperationStatus.Failed.ToString(), "", cleanupEx.Message, OperationLogFileName);
                    }
                }
                // Oracle GLOBAL staging: release the session if that did not happen after loading,
                // then drop only when the truncate on the original session succeeded.
                if (useOracleGlobalTemporaryStaging && oracleStagingCleanupRequired
                    && !TableMappingSettingTask.KeepStagingTable)
                {
                    if (!oracleStagingRebaselineAttempted)
                        ReleaseOracleGlobalStagingSession(connTaskTo, oracleStagingOriginalSession,
                            ref oracleStagingRebaselineAttempted, ref oracleStagingRebaselined, ref newOperationLog);
                    try
                    {
                        if (!oracleStagingRebaselined)
                            throw new InvalidOperationException(
                                ColumnValueText.Japanese
                                    ? "元の接続でGLOBAL一時テーブルをTRUNCATEできなかったため、DROPを中止しました。"
                                    : "DROP was skipped because the GLOBAL temporary table could not be truncated on its original connection.");
                        // The drop may run on a reopened connection; its session is logged with
                        // the DROP statement.
                        if (!connTaskTo.DbAccess.IsConnectionOpen)
                            connTaskTo.DbAccess.OpenConnection();
                        var oracleSession = ((DatabaseAccessLocalOracle)
                            connTaskTo.DbAccess).GetSessionIdentity();
                        var oracleDropQuery = TableMappingSettingTask.GetDropTempTableSql(
                            connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                            Setting.OperationStatus.Started.ToString(), oracleDropQuery + System.Environment.NewLine +
                            "OracleSession=" + oracleSession, "", OperationLogFileName);
                        connTaskTo.DbAccess.ExecuteQuery(oracleDropQuery, ref recordUpdated);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                            Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
                    }
                    catch (Exception cleanupEx)
                    {
                        string cleanupMessage = cleanupEx.Message;
                        // For Oracle error 14452 the message is prefixed with the explanation
                        // shown, so the log says why the drop failed.
                        if (cleanupEx is Oracle.ManagedDataAccess.Client.OracleException oracleEx
                            && oracleEx.Number == 14452)
                            cleanupMessage = (ColumnValueText.Japanese
                                ? "他の実行または残存セッションがGLOBAL一時テーブルを使用しています。"
                                : "Another execution or remaining session is using the GLOBAL temporary table.") +
                                Environment.NewLine + cleanupMessage;
                        ErrorLog(cleanupMessage);
                        if (newOperationLog.Status != Setting.OperationStatus.Failed)
                            newOperationLog.Status = OperationStatus.Ended_With_Warnning;
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                            Setting.OperationStatus.Failed.ToString(), "", cleanupMessage, OperationLogFileName);
                    }
                }
                #region Try close connection

                //delete temp file 
                try
                {
                    // Temporary files of both access objects are removed on every outcome.
                    connTaskFrom.DbAccess.ClearTempFiles();
                    connTaskTo.DbAccess.ClearTempFiles();

                    // BigQuery temp staging is dropped only when this operation created it and it
                    // is not kept, and only on the connection that created it.
                    if (bigQueryTempTableCreated && !TableMappingSettingTask.KeepStagingTable && oracleStagingCleanupRequired)
                    {
                        queryString = TableMappingSettingTask.GetDropTempTableSql(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);

                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Started.ToString()
                        , queryString, "", OperationLogFileName);

                        if (connTaskTo.DatabaseConnection.State != ConnectionState.Open)
                            throw new InvalidOperationException(
                                ColumnValueText.Japanese
                                    ? "BigQuery一時テーブルの作成元接続が閉じているため、削除を中止しました。"
                                    : "BigQuery temporary table cleanup was skipped because the creating connection is closed.");
                        if (connTaskTo.DbAccess.IsInTransaction)
                        {
                            // If the rollback fails, the connection is closed and the error
                            // rethrown, so the drop is not attempted.
                            try { connTaskTo.DbAccess.RollbackTransaction(); }
                            catch
                            {
                                // A broken BigQuery connection can leave ownership unknown.
                                try { connTaskTo.DatabaseConnection.Close(); } catch { }
                                throw;
                            }
                        }
                        recordUpdated = 0;
                        connTaskTo.DbAccess.ExecuteQuery(queryString, ref recordUpdated);
                        AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Succeeded.ToString()
                            , "", "", OperationLogFileName);
                    }
                    // For ordinary staging tables the connection is closed first, then the
                    // truncate and the drop run through the ExecuteQuery overload that takes no
                    // count. The truncate applies only to Oracle temporary staging. SQL Server
                    // and PostgreSQL temporary staging, gone with the session, is not dropped here. BigQuery, Oracle GLOBAL and Oracle
                    // private staging are excluded because the blocks above handle them.
                    if ((!bigQueryTempTableCreated && !useOracleGlobalTemporaryStaging && !TableMappingSettingTask.IsOraclePrivateStagingTable(connTaskTo.DbType)
                        && !TableMappingSettingTask.KeepStagingTable) && oracleStagingCleanupRequired)
                    {

                        connTaskTo.DbAccess.CloseConnection();

                        // Only Oracle temporary staging is truncated before the drop.
                        if (TableMappingSettingTask.CreateStagingTableAsTempTable && connTaskTo.DbType == Common.CommonEnums.DatabaseType.Oracle)
                        {
                            string clearTableSql = TableMappingSettingTask.GeTruncateTableSql(
                                TableMappingSettingTask.StagingTableNameFullName(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName));
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.TruncateStagingTable, Setting.OperationStatus.Started.ToString()
                                , clearTableSql, "", OperationLogFileName);

                            connTaskTo.DbAccess.ExecuteQuery(clearTableSql);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.TruncateStagingTable, Setting.OperationStatus.Succeeded.ToString()
                                , "", "", OperationLogFileName);
                        }

                        if (!TableMappingSettingTask.CreateStagingTableAsTempTable || (connTaskTo.DbType != Common.CommonEnums.DatabaseType.SQLServer && connTaskTo.DbType != Common.CommonEnums.DatabaseType.PostgreSQL))
                        {

                            queryString = TableMappingSettingTask.GetDropTempTableSql(connTaskTo.DbType, connTaskTo.ConnTaskSetting.DbProductName);

                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Started.ToString()
                            , queryString, "", OperationLogFileName);
                            connTaskTo.DbAccess.ExecuteQuery(queryString);
                            AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable, Setting.OperationStatus.Succeeded.ToString()
                                , "", "", OperationLogFileName);
                        }

                    }

                }
                catch (Exception ex)
                {
                    // Any failure in this cleanup is logged as a failed DropStagingTable step and
                    // downgrades a non-Failed status to Ended_With_Warnning.
                    ErrorLog(ex.Message);
                    if (newOperationLog.Status != Setting.OperationStatus.Failed)
                        newOperationLog.Status = OperationStatus.Ended_With_Warnning;
                    AddLogDetail(ref newOperationLog, Setting.OperationFlag.DropStagingTable,
                        Setting.OperationStatus.Failed.ToString(), "", ex.Message, OperationLogFileName);
                }

                try
                {
                    // Cached messages for this OperationId are cleared after the catch block has
                    // read them.
                    ClearErrorMessageCache();
                }
                catch (Exception ex)
                {
                    ErrorLog(ex.Message);
                }


                // Closed after the staging cleanup because that cleanup uses the target
                // connection.
                CloseDisposeConnection(ref connTaskTo, ref newOperationLog, connTaskSettingTo);

                #endregion
                newOperationLog.EndTime = DateTime.Now;
                // Only a Succeeded status keeps the flag true; a warning makes it false as well.
                allWorkSucceeded &= (newOperationLog.Status == Setting.OperationStatus.Succeeded);

                // Final log entry with the resolved status, written on every path.
                AddLogDetail(ref newOperationLog, Setting.OperationFlag.Operation, newOperationLog.Status.ToString(),
                    "Operation Log FileName:" + OperationLogFileName, "", OperationLogFileName);


            }

            return returnMappingWorkResult;
        }

        /// <summary>
        /// Explicitly releases the manual global temporary staging transaction and
        /// verifies that the Oracle session identity is unchanged before TRUNCATE.
        /// </summary>
        void ReleaseOracleGlobalStagingSession(
            ConnectionTask target, string originalSession,
            ref bool attempted, ref bool released, ref Setting.OperationLogs operationLog)
        {
            // Set before anything else, so the finally block does not call this again even when
            // this call fails.
            attempted = true;
            try
            {
                var oracleTarget = (DatabaseAccessLocalOracle)target.DbAccess;
                if (!oracleTarget.IsConnectionOpen)
                    throw new InvalidOperationException(ColumnValueText.Japanese
                        ? "GLOBAL一時テーブルを使用した元の接続が閉じています。"
                        : "The original connection that used the GLOBAL temporary table is closed.");
                // The target transaction must end before the truncate; when rollback fails or the
                // transaction is still open, the connection is closed without commit and the error
                // reaches the catch below.
                if (oracleTarget.IsInTransaction)
                {
                    // Finish the update transaction if one is still open.
                    try
                    {
                        oracleTarget.RollbackTransaction();
                        if (oracleTarget.IsInTransaction)
                            throw new InvalidOperationException(
                                ColumnValueText.Japanese
                                    ? "更新トランザクションを終了できませんでした。"
                                    : "The update transaction could not be completed.");
                    }
                    catch
                    {
                        try { oracleTarget.CloseWithoutCommit(); }
                        catch (Exception closeEx) { ErrorLog(closeEx.Message); }
                        throw;
                    }
                }
                string session = oracleTarget.GetSessionIdentity();
                // A null original session (none was recorded) or a different session stops the
                // truncate, so it only runs on the session that created the table.
                if (originalSession == null || session != originalSession)
                    throw new InvalidOperationException(ColumnValueText.Japanese
                        ? "GLOBAL一時テーブルの元のDBセッションを確認できないため、TRUNCATEを中止しました。"
                        : "TRUNCATE was skipped because the original GLOBAL temporary table session could not be verified.");
                var sql = TableMappingSettingTask.GeTruncateTableSql(
                    TableMappingSettingTask.StagingTableNameFullName(target.DbType, target.ConnTaskSetting.DbProductName));
                AddLogDetail(ref operationLog, Setting.OperationFlag.TruncateStagingTable,
                    Setting.OperationStatus.Started.ToString(), sql + System.Environment.NewLine + "OracleSession=" +
                    session, "", OperationLogFileName);
                int count = 0;
                oracleTarget.ExecuteQuery(sql, ref count);
                // Set only after the truncate succeeded; the finally block drops the table only
                // when this is true.
                released = true;
                AddLogDetail(ref operationLog, Setting.OperationFlag.TruncateStagingTable,
                    Setting.OperationStatus.Succeeded.ToString(), "", "", OperationLogFileName);
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
                if (operationLog.Status != Setting.OperationStatus.Failed)
                    operationLog.Status = OperationStatus.Ended_With_Warnning;
                AddLogDetail(ref operationLog, Setting.OperationFlag.TruncateStagingTable,
                    Setting.OperationStatus.Failed.ToString(), "", ex.Message, OperationLogFileName);
            }
        }

        /// <summary>
        /// Marks an incremental watermark with this mapping's source (mapping, connection, schema,
        /// table and key column) and the time it was taken, as IsWatermarkValidForMapping reads it.
        /// </summary>
        void SetIncrementalWatermarkSource(Watermark watermark)
        {
            watermark.MappingID = TableMappingSettingTask.MappingID;
            watermark.ConnectionID = TableMappingSettingTask.ConnectionIDFrom;
            watermark.SchemaName = TableMappingSettingTask.SchemaNameFrom;
            watermark.TableName = TableMappingSettingTask.TableNameFrom;
            watermark.ColumnName = TableMappingSettingTask.TableIncrementalKeyFrom;
            // Local time, unlike the UTC request start used for web API watermarks.
            watermark.LastUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Builds the pending watermark from the request start time and takes over the caller's
        /// lock, setting the caller's variable to null so CopyDataWork's finally block does not
        /// release it. Without a recorded start time nothing changes and the lock stays with the
        /// caller.
        /// </summary>
        void DeferInputWebApiWatermark(WebApiWatermarkContext context, Setting.WebServiceApiSetting api,
            ref IDisposable watermarkLock)
        {
            if (context?.RequestStartedUtc == null)
                return;
            pendingInputWebApiWatermark = WebApiWatermarkHelper.CreateWatermark(
                TableMappingSettingTask, context.RequestStartedUtc.Value, api);
            pendingInputWebApiWatermarkLock = watermarkLock;
            watermarkLock = null;
        }

        /// <summary>
        /// Writes the pending watermark only when the downstream mapping succeeded, this worker's
        /// own operations all ended Succeeded and a watermark is pending; the pending state is
        /// cleared and the lock released in every case, even if the write throws.
        /// </summary>
        void CompleteInputWebApiWatermark(bool downstreamSucceeded)
        {
            try
            {
                if (downstreamSucceeded && allWorkSucceeded && pendingInputWebApiWatermark != null)
                    DataIntegratorUtils.WriteWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath,
                        TableMappingSettingTask.MappingID, pendingInputWebApiWatermark);
            }
            finally
            {
                pendingInputWebApiWatermark = null;
                pendingInputWebApiWatermarkLock?.Dispose();
                pendingInputWebApiWatermarkLock = null;
            }
        }

        /// <summary>
        /// Closes a local connection that is still open, with log entries, then disposes the task;
        /// errors are only logged, so cleanup continues.
        /// </summary>
        void CloseDisposeConnection(ref ConnectionTask connTask, ref OperationLogs operationLog, ConnectionTaskSetting connTaskSetting)
        {
            try
            {
                if (connTask != null)
                {
                    if (connTask.DbAccessWay == AccessWay.Local && connTask.DbAccess.IsConnectionOpen)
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
        /// Opens a separate connection to the processor's connection, runs its SQL and logs the
        /// affected count. A failure downgrades Succeeded to Ended_With_Warnning (a Failed status
        /// stays), logs the error and sends a system error mail; the connection is closed in every
        /// case.
        /// </summary>
        void ExecuteProcessorOnFinish(TableMappingCustomProcessor CustomProcessor, OperationFlag operationFlag, ref OperationLogs operationLog)
        {
            string processSql = string.Empty;
            int recordUpdated = 0;
            ConnectionTask connTaskCustom = new ConnectionTask(LstConnnectionSetting.Find(n => n.ConnectionID == CustomProcessor.ConnectionID), SystemSetting);
            try
            {
                processSql = CustomProcessor.ProcessorSqlDetail;
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString()
                                                 , processSql, "", OperationLogFileName);
                connTaskCustom.DbAccess.OpenConnection();
                connTaskCustom.DbAccess.ExecuteQuery(processSql, ref recordUpdated);
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString()
                             , (recordUpdated.ToString() + " records Updated"), "", OperationLogFileName);

            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
                if (operationLog.Status == Setting.OperationStatus.Succeeded)
                {
                    operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                }

                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), "", ex.Message, OperationLogFileName);
                DataIntegratorUtils.SendSystemMail(SystemSetting, string.Empty, ex.Message, SystemMailLevel.Error, ExeAgent.WorkerAgentName, SchedulerSetting.ScheduleName, TableMappingSettingTask.MappingName, LstMailTemplateSetting);

            }
            finally
            {
                try
                {
                    connTaskCustom.DbAccess.CloseConnection();
                }
                catch (Exception closeEx)
                {
                    ErrorLog(closeEx.Message);
                }
            }

        }
        /// <summary>
        /// Builds the mail from the processor's template, fills in mapping, schedule, agent, error
        /// and output file values, and attaches the log file and output file when configured. It is
        /// skipped when unchanged output should not be mailed and the hash shows no change.
        /// </summary>
        void SendMailOnFinish(TableMappingCustomProcessor CustomProcessor, OperationFlag operationFlag
        , string ErrorMessage, string scheduleName, WorkerAgentSetting exeAgent, ref OperationLogs operationLog)
        {
            string strResult = "";
            MailMessageInfo mailMessageInfo = CustomProcessor.GetMailMessage(LstMailTemplateSetting);
            string mailSubject = mailMessageInfo.MailSubject;
            string mailBody = mailMessageInfo.MailBody;

            Dictionary<MailMessageParameter, string> dicParams = new Dictionary<MailMessageParameter, string>
            {
                {MailMessageParameter.ErrorMessage, ErrorMessage},
                {MailMessageParameter.MappingId, TableMappingSettingTask.MappingID},
                {MailMessageParameter.MappingName, TableMappingSettingTask.MappingName},
                {MailMessageParameter.SchedulerName, scheduleName},
                {MailMessageParameter.WorkerAgentName, exeAgent.WorkerAgentName},
                {MailMessageParameter.AddInformation1, CustomProcessor.MailAddInformation1},
                {MailMessageParameter.AddInformation2, CustomProcessor.MailAddInformation2},
                {MailMessageParameter.AddInformation3, CustomProcessor.MailAddInformation3},
                {MailMessageParameter.OutputFile, OutputFile}
            };
            DataIntegratorUtils.MakeMailMessage(SystemSetting, ref mailSubject, ref mailBody, dicParams);
            mailMessageInfo.MailSubject = mailSubject;
            mailMessageInfo.MailBody = mailBody;
            // Attaches the log file path as it stands; the entries written below are added after
            // this point.
            if (CustomProcessor.MailAttachLog)
            {
                mailMessageInfo.AttachmentFiles.Add(OperationLogFileName);
            }
            if (CustomProcessor.MailAttachOutputFile)
            {
                // An empty path is returned when the output file is missing or zipping failed, so
                // nothing is attached.
                string outputZipFile = ZipAttachmentFile(OutputFile, CustomProcessor);
                if (File.Exists(outputZipFile))
                {
                    mailMessageInfo.AttachmentFiles.Add(outputZipFile);
                }
            }

            // A skipped send is logged only as a Started entry with the reason.
            if (CustomProcessor.DoNotSendMailWhileHaveSameOutputFile
            && !FileHashTool.IsFileChanged())
            {
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString()
                                                                 , "Sending mail will be skipped because you have the same output file. (Mail subject:" + mailMessageInfo.MailSubject + ")", "", OperationLogFileName);

            }
            else
            {
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString()
                                                                 , "Mail subject:" + mailMessageInfo.MailSubject, "", OperationLogFileName);
                // Without an SMTP host the skip message is logged as an error, then recorded in
                // the Succeeded entry below, and the status is left unchanged.
                if (string.IsNullOrEmpty(SystemSetting.SmtpServer.SmtpHost))
                {
                    strResult = "There is no SMTP defined. Email sent will be skipped.";
                    ErrorLog(strResult);
                }
                else if (!MailUtils.SendMail(SystemSetting, mailMessageInfo, false, ref strResult))
                {
                    ErrorLog(strResult);
                    if (operationLog.Status == Setting.OperationStatus.Succeeded)
                    {
                        operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                    }

                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), ""
                        , strResult, OperationLogFileName);
                    return;
                }
                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString(), ""
                    , strResult, OperationLogFileName);

            }

        }

        /// <summary>
        /// called by SendMail 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="CustomProcessor"></param>
        /// <returns></returns>
        string ZipAttachmentFile(string fileName, TableMappingCustomProcessor CustomProcessor)
        {
            // Returns an empty string for a missing file, the original path when compression is
            // off, or the path of a new zip in the temp folder.
            if (!File.Exists(fileName))
            {
                return string.Empty;
            }
            try
            {
                if (CustomProcessor.MailAttachOutputFileCompress)
                {
                    string tempDir = DataIntegratorUtils.GetTempDir();
                    // Example: "out.csv" becomes "out.csv.zip" in the temp folder, replacing any
                    // earlier file of that name.
                    string zipFileName = Path.GetFileName(fileName) + ".zip";
                    zipFileName = Path.Combine(tempDir, zipFileName);
                    if (File.Exists(zipFileName))
                    {
                        File.Delete(zipFileName);
                    }
                    using (FileStream fileInput = File.Create(zipFileName))
                    {
                        using (ZipOutputStream stream = new ZipOutputStream(fileInput))
                        {
                            // The password comes from the processor setting combined with the
                            // system ID.
                            stream.Password = CustomProcessor.GetMailAttachOutputFileCompressPassword(SystemSetting.MappingExecutionSettings.GetSystemId());


                            FileInfo inInfo = new FileInfo(fileName);
                            // One entry named after the file, stored without compression, carrying
                            // the file's size and last write time.
                            ZipEntry entry = new ZipEntry(Path.GetFileName(fileName))
                            {
                                Size = inInfo.Length,
                                DateTime = inInfo.LastWriteTime,
                                CompressionMethod = CompressionMethod.Stored
                            };
                            stream.PutNextEntry(entry);
                            // zip stream write data
                            using (FileStream fileRead = new FileStream(fileName, FileMode.Open))
                            {
                                int len;
                                byte[] dataCopyToZipStreamBuffer = new byte[4096];
                                // Copies the file into the entry in 4096-byte blocks until Read
                                // returns 0.
                                while ((len = fileRead.Read(dataCopyToZipStreamBuffer, 0, 4096)) > 0)
                                {
                                    stream.Write(dataCopyToZipStreamBuffer, 0, len);
                                }
                            }
                            stream.CloseEntry();
                        }
                    }
                    return zipFileName;

                }
                else
                {
                    return fileName;
                }
            }
            catch (Exception ex)
            {
                // On failure an empty string is returned, so nothing is attached.
                ErrorLog(ex.Message);
                return string.Empty;
            }


            return fileName;
        }
        /// <summary>
        /// Runs the optional local backup, then the configured delete or move on the source file.
        /// Each part has its own try block, so a failed backup does not stop the delete or move;
        /// failures downgrade Succeeded to Ended_With_Warnning.
        /// </summary>
        void FileOperationOnFinish(TableMappingCustomProcessor customProcessor
            , DatabaseAccess databaseAccessFrom, OperationFlag operationFlag
            , string fromFileName, ref OperationLogs operationLog)
        {
            string msg = "";
            if (customProcessor.FileLocalBackup)
            {
                try
                {
                    msg = "Backup File";
                    string sourceFullFileName = string.Empty;
                    string targetDir = string.Empty;
                    // A file-system source is backed up from its folder; any other storage type
                    // uses the last temporary copy the access object downloaded.
                    if (databaseAccessFrom.FileStorageConfig.FileStorageType == Common.CommonEnums.GardetraFileStorageType.FileSystem)
                    {
                        sourceFullFileName = Path.Combine(databaseAccessFrom.FileStorageConfig.File_FilePath, fromFileName);
                    }
                    else
                    {
                        sourceFullFileName = databaseAccessFrom.LastTempFileName;
                    }

                    // The backup name follows FileLocalBackupRenameType.
                    string destFileName = DataIntegratorUtils.GetBakcupFileName(fromFileName, customProcessor.FileLocalBackupRenameType);
                    // The target folder is the system backup root or the configured folder,
                    // optionally with a dated subfolder.
                    if (customProcessor.FileLocalBackupIsUseSystemDir)
                    {

                        targetDir = DataIntegratorUtils.GetLogRootPath(SystemSetting, GardetraLogType.FileBackup);
                        if (customProcessor.FileLocalBackupCreateSubfolderByDate)
                        {
                            targetDir = OperationLogs.GetOperatioLogPathDay(targetDir, DateTime.Now, Common.CommonEnums.GardetraFileStorageType.FileSystem);
                        }
                    }
                    else
                    {
                        targetDir = customProcessor.FileLocalBackupDir;
                        if (customProcessor.FileLocalBackupCreateSubfolderByDate)
                        {
                            targetDir = OperationLogs.GetOperatioLogPathDay(targetDir, DateTime.Now, Common.CommonEnums.GardetraFileStorageType.FileSystem);
                        }
                    }
                    destFileName = Path.Combine(targetDir, destFileName);

                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString()
                                                 , msg + Environment.NewLine + string.Format(" Backup To  {0}", destFileName), "", OperationLogFileName);
                    // backup file
                    if (File.Exists(sourceFullFileName))
                    {
                        // File.Copy without overwrite throws when the backup file already exists,
                        // which the catch below reports as a warning.
                        File.Copy(sourceFullFileName, destFileName);
                        AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString()
                                                , msg + Environment.NewLine + fromFileName, "", OperationLogFileName);
                    }
                    else
                    {
                        // A missing source file is logged as a Failed step, but the operation
                        // status is not changed.
                        string message = string.Format(Properties.Resources.MsgFileNotExists, fromFileName);
                        AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString()
                                                , msg + Environment.NewLine + fromFileName, message, OperationLogFileName);
                    }

                }
                catch (Exception ex)
                {
                    ErrorLog(ex.Message);
                    if (operationLog.Status == Setting.OperationStatus.Succeeded)
                    {
                        operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                    }

                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), msg, ex.Message, OperationLogFileName);
                }

            }
            try
            {
                // Any file operation other than Delete or Move does nothing here.
                if (customProcessor.FileOperation == FileOperationType.Delete)
                {
                    msg = "Delete File ";
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString()
                    , msg + Environment.NewLine + fromFileName, "", OperationLogFileName);
                    databaseAccessFrom.DeleteFile(fromFileName);


                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString()
                                            , msg + Environment.NewLine + fromFileName, "", OperationLogFileName);


                }
                else if (customProcessor.FileOperation == FileOperationType.Move)
                {
                    msg = "Move File ";
                    // Here destFileName holds the current source file name and sourceFileName the
                    // renamed name, as logged in the "From ... to ..." message.
                    string destFileName = fromFileName;
                    string sourceFileName = DataIntegratorUtils.GetBakcupFileName(destFileName, customProcessor.FileOperationRenameType);
                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Started.ToString()
                    , msg + Environment.NewLine + string.Format(" From {0} to {1}", destFileName, sourceFileName), "", OperationLogFileName);
                    databaseAccessFrom.RenameFile(destFileName

                        , customProcessor.FileOperationIsMoveSameDir ? string.Empty : customProcessor.FileOperationMoveDestDir
                        , sourceFileName, customProcessor.FileOperationCreateSubfolderByDate);

                    AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Succeeded.ToString()
                                                         , msg + Environment.NewLine + fromFileName, "", OperationLogFileName);





                }
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
                if (operationLog.Status == Setting.OperationStatus.Succeeded)
                {
                    operationLog.Status = Setting.OperationStatus.Ended_With_Warnning;
                }

                AddLogDetail(ref operationLog, operationFlag, Setting.OperationStatus.Failed.ToString(), msg, ex.Message, OperationLogFileName);

            }


        }

        /// <summary>
        /// Returns the messages cached under OperationId, or an empty string when the cache lookup
        /// fails.
        /// </summary>
        string GetErrorMessageFromCache()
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

        /// <summary>
        /// Errors are only logged, so this never disrupts the finally block that calls it.
        /// </summary>
        void ClearErrorMessageCache()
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
        /// Not wrapped in a try block; a cache failure propagates to the caller's catch.
        /// </summary>
        void AddErrorMessageToCache(string message)
        {
            GardetraMemoryCaches.AddErrorMessageToCache(OperationId, message);

        }

        /// <summary>
        /// Example: MappingName "Sales/Daily", no target, MappingID "M1" and sequence 0 give
        /// "SalesDaily_M1_0_" followed by the timestamp and "_0.xml", in the hourly folder for the
        /// current time; the sequence appears twice because OperationId already contains it.
        /// </summary>
        string GetOperatioLogFileName(int operationSeq)
        {
            DateTime operationLogFileDatetime = DateTime.Now;
            return Path.Combine(OperationLogs.GetOperatioLogPathHour(OperationLogPath, operationLogFileDatetime),
            GetFileName(TableMappingSettingTask.MappingName)
            + (string.IsNullOrEmpty(TargetMappingID) ? "" : "_" + TargetMappingID) //for output mapping
            + "_" + OperationId + "_" + operationSeq.ToString() + ".xml");
        }

        /// <summary>
        /// Drops every character that Path.GetInvalidFileNameChars reports, one character at a
        /// time; an empty name yields an empty string.
        /// </summary>
        string GetFileName(string MappingName)
        {
            string fileName = string.Empty;
            Char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < MappingName.Length; i++)
            {
                string tmpStr = MappingName.Substring(i, 1);
                if (tmpStr.IndexOfAny(invalidFileNameChars) < 0)
                {
                    fileName = fileName + tmpStr;
                }
            }

            return fileName;
        }
        /// <summary>
        /// Appends one timed detail to the operation log and rewrites the whole XML file, so the
        /// file always shows every entry so far; it also writes to the console and the debug log.
        /// Errors are logged and swallowed, so a logging failure never stops an operation.
        /// </summary>
        void AddLogDetail(ref Setting.OperationLogs log, Setting.OperationFlag Operation, string Message, string DetailMessage, string ErrorMessage, string operationLogFileName)
        {
            try
            {
                Setting.LogsDetail logsDetail = new Setting.LogsDetail();
                logsDetail.Operation = Operation;
                logsDetail.OperationTime = DateTime.Now;
                logsDetail.Message = Message;
                logsDetail.DetailMessage = DetailMessage;
                logsDetail.ErrorMessage = ErrorMessage;
                log.OperationList.Add(logsDetail);
                log.WriteXml(operationLogFileName);

                string logMsg = string.Format("OperationId:{0} Operation: {1} {2}",
                OperationId,
                Operation.ToString(),
                Message);

                Console.WriteLine(logMsg);
                DataIntegratorUtils.log.Debug( logMsg);
            }
            catch (Exception ex)
            {
                ErrorLog(ex.Message);
            }

        }
        /// <summary>
        /// Prefixes the message with the current OperationId, then writes it to the console and the
        /// error log.
        /// </summary>
        void ErrorLog(string ErrorMessage)
        {
            string logMsg = string.Format("OperationId:{0} Message: {1} ",
              OperationId,
               ErrorMessage
               );
            Console.WriteLine(logMsg);
            DataIntegratorUtils.log.Error(logMsg);
        }
        /// <summary>
        /// Adds a row to the given copy-log table and rewrites the whole table to the current log
        /// file; errors are logged and swallowed.
        /// </summary>
        void AddOperationLog(DataSetLog.CopyLogDataTable operationLogTable, string OperationFlag, string Operation, string OperationMessage)
        {
            try
            {
                Datasets.DataSetLog.CopyLogRow newRowLog = (Datasets.DataSetLog.CopyLogRow)operationLogTable.NewRow();
                newRowLog.OperationId = OperationId;
                newRowLog.Flag = OperationFlag;
                newRowLog.MappingId = TableMappingSettingTask.MappingID;
                newRowLog.MappingName = TableMappingSettingTask.MappingName;
                newRowLog.Operation = Operation;
                newRowLog.OperationTime = DateTime.Now;
                newRowLog.Message = OperationMessage;
                operationLogTable.Rows.Add(newRowLog);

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
        private bool disposedValue = false; // 要检测冗余调用

        /// <summary>
        /// The first call disposes the column value context and completes any pending input
        /// watermark with a failed downstream result, which releases its lock without writing;
        /// later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    columnValueContext?.Dispose();
                    CompleteInputWebApiWatermark(false);
                    // 释放托管状态(托管对象)。
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }


}
