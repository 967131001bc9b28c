/*
 * Drives a worker agent's scheduling loop: a 300 ms timer turns wall-clock seconds into schedule
 * runs, and a one-minute timer prunes old log and lock files. Settings, the agent's
 * Running/Standby/Stopped state and the file-watcher list are shared fields guarded by
 * settingsSync. On ten-second boundaries the tick re-reads the local settings and this agent's
 * instruction file, may reload configuration, decides Primary/Secondary failover, and writes a
 * status file that other nodes read as a heartbeat. Each due second goes through ExetasksCore,
 * which starts retry tasks, timed schedules and file-trigger schedules (queued by watcher events)
 * on background threads. When more than one agent is configured, a lock file named by a hash of
 * the schedule and time lets only one node start each run. Nothing runs until StartTimer is called
 * after construction.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Setting.TriggerFileClear;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Utils
{
    public class ScheduleTask
    {
        //変数
        private const int SchedulerLockKeepSeconds = 90;

        /// <summary>
        /// Time of the last successful LoadSettings or agent switch; a LoadConfigInstructionTime
        /// later than this triggers a reload, and the value is published in the status file.
        /// </summary>
        private DateTime LastConfigLoadTime;
        /// <summary>
        /// Truncated second of the last processed tick; starting one day back guarantees the first
        /// tick is never mistaken for a repeat.
        /// </summary>
        DateTime LastExecuteTime = DateTime.Now.AddDays(-1);
        DateTime LastExecuteTimeRun = DateTime.Now.AddDays(-1);
        List<ConnectionTaskSetting> LstConnnectionSetting = new List<ConnectionTaskSetting>();
        List<TableMappingSetting> LstTableMappingSetting = new List<TableMappingSetting>();
        List<ScheduleSetting> LstSchedulsSetting = new List<ScheduleSetting>();
        List<MailTemplateSetting> LstMailTemplateSetting = new List<MailTemplateSetting>();
        /// <summary>
        /// Replaced by LoadSettings, by SetCurrentWorkAgent (with a clone), or by a placeholder
        /// holding only ID and name when the configuration folder changes; its node type and
        /// FailoverThreshold drive all high-availability decisions.
        /// </summary>
        WorkerAgentSetting AgentSetting = new WorkerAgentSetting();
        GardetraSystemSettings SystemSettings = new GardetraSystemSettings();

        /// <summary>
        /// Last moment a Primary status file was seen as Running and fresh. It starts at
        /// DateTime.MinValue, so a Standby Secondary that has not seen a Primary since process
        /// start already satisfies IsNeedFailover on its first check.
        /// </summary>
        private DateTime LastPrimaryRunConfirmTime;

        private string CurrentServiceAgentStatusComment = string.Empty;
        private ServiceAgentStatus CurrentServiceAgentStatus = ServiceAgentStatus.Stopped;
        /// <summary>
        /// Last start/stop instruction applied (true means start); SetActiveStandby does nothing
        /// while it is false.
        /// </summary>
        private bool CurrentRunTaskScheduleInstruction = false;

        List<SchedulerFileSystemWatcher> LstSchedulerFileWatcher = new List<SchedulerFileSystemWatcher>();

        // タイマー
        System.Timers.Timer TaskTimer;
        /// <summary>
        /// Fires once a minute; TaskClearLog_Tick itself decides whether the current minute is the
        /// cleanup minute.
        /// </summary>
        System.Timers.Timer TaskTimerClearLog;

        /// <summary>
        /// True when the configuration lists more than one worker agent; only then are lock files
        /// used to keep nodes from running the same schedule twice.
        /// </summary>
        private bool isCluster;
        /// <summary>
        /// Time of the last cleanup; its hour and minute let a second tick inside the same cleanup
        /// minute be ignored.
        /// </summary>
        private DateTime? _lastClearLogExecutionTime;
        /// <summary>
        /// LastUpdateTime of the last start/stop instruction applied; an instruction is acted on
        /// only when its timestamp differs from this. It is reset to MinValue on a configuration
        /// folder change so the new folder's instruction counts as new.
        /// </summary>
        private DateTime lastRunInstructionTime;

        // クラス初期化 (既存コード互換用)
        public ScheduleTask() : this(DataIntegratorUtils.GetWorkerBasicSettingFileName()) { }

        // クラス初期化 (テスト用に settings.config のパスを明示指定)
        internal ScheduleTask(string localSettingsPath)
        {
            // localSettingsPath : settings.config のパス (テスト用DIポイント)
            this.localSettingsPath = localSettingsPath;
            // Settings load before the timers exist, so no tick can see half-loaded state;
            // LoadSettings(true) also restores the previous run state and reads the current
            // instruction.
            try
            {
                LoadSettings(true);
            }
            catch (Exception ex)
            {
                try
                {
                    // Fallback after a failed load: keep at least the local basic setting and its
                    // folder, so the status file can still be written and
                    // RefreshConfigurationFolder can retry later. A failure here is ignored and
                    // the agent stays stopped.
                    var basic = DataIntegratorUtils.LoadWorkerBasicSetting(localSettingsPath);
                    SystemSettings.WorkerBasicSetting = basic;
                    configuredFolder = basic.ConfigFilePath;
                }
                catch { }
                // Leaves the agent Stopped and waiting for a new start instruction, with the error
                // message kept for the status file.
                StopForConfigurationError(ex);
            }
            // About three ticks fall in each second; TaskTimerTickCore drops repeats within a
            // second, so the interval only bounds how late a second is noticed.
            TaskTimer = new System.Timers.Timer(300);
            TaskTimer.Elapsed += new System.Timers.ElapsedEventHandler(TaskTimer_Tick);
            TaskTimer.Enabled = false;

            TaskTimerClearLog = new System.Timers.Timer(60000);
            TaskTimerClearLog.Elapsed += new System.Timers.ElapsedEventHandler(TaskClearLog_Tick);
            TaskTimerClearLog.Enabled = false;
        }

        /// <summary>
        ///  Timer 開始処理
        /// </summary>
        public void StartTimer()
        {
            // Marks the 60 seconds before now as already executed for this agent, so the first
            // tick's 60-second catch-up loop runs only the current second instead of replaying the
            // past minute.
            DateTime now = DateTime.Now;
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            for (int i = -60; i < 0; i++)
            {
                GardetraMemoryCaches.AddExecutingTime(now.AddSeconds(i), GetCurrentWorkerAgentId());
            }
            TaskTimer.Start();
            TaskTimerClearLog.Start();
        }

        /// <summary>
        ///  Timer 終了処理
        /// </summary>
        public void StopTimer()
        {
            TaskTimer.Stop();
            TaskTimerClearLog.Stop();
        }

        private readonly object settingsSync = new object();
        private readonly string localSettingsPath;
        private bool settingsReady;
        private bool waitForManualStart;
        private DateTime ignoreStartInstructionsThrough;
        private DateTime ignoredStartInstructionTime;

        //　Timer　Tick処理
        private void TaskTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Serialises the tick with Exetasks, file-watcher events and status calls that share
            // this lock. Monitor locks are re-entrant, so the nested GetInstructionAndStatus and
            // WriteHealthCheckInformation calls on this thread do not block.
            lock (settingsSync)
            {
                TaskTimerTickCore(sender, e);
            }
        }
        private void TaskTimerTickCore(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                DateTime now = DateTime.Now;
                // Dropping milliseconds makes seconds comparable: with ticks at 300 ms, all but
                // the first tick in a second return below.
                now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
                if (now == LastExecuteTime)
                {
                    return;
                }
                // A refresh is due when the current second is a multiple of ten, e.g. hh:mm:20
                // yes, hh:mm:21 no.
                bool NeedRefreshStatus = (now.Second % 10) == 0;
                LastExecuteTime = now;
                // Catch-up window: every second from 60 seconds ago to now that is not yet
                // recorded as executed gets its own task. If ticks jumped from :08 to :11, seconds
                // :09, :10 and :11 are dispatched here, plus any earlier second whose task has not
                // yet reached ExetasksCore.
                for (int i = -60; i <= 0; i++)//exe:  before 60 sec 
                {
                    DateTime exeTime = now.AddSeconds(i);
                    if (!GardetraMemoryCaches.isExecutingTime(exeTime, GetCurrentWorkerAgentId()))
                    {
                        // A missed multiple-of-ten second still forces the refresh, so a late tick
                        // does not lose a ten-second refresh.
                        if ((exeTime.Second % 10) == 0) // 10秒毎に
                        {
                            NeedRefreshStatus = true;
                        }
                        // Each iteration declares its own exeTime, so each task captures its own
                        // second. A second whose earlier task is still waiting for the lock is
                        // dispatched again; ExetasksCore rechecks the cache under the lock, so it
                        // runs only once.
                        Task.Run(() => { Exetasks(exeTime); });
                    }
                }
                // 10秒毎に設定の読み込み / Logの書き出し
                if (NeedRefreshStatus)
                {
                    // Runs on this thread while the lock is held, so queued Exetasks calls wait
                    // until instructions and failover state are current.
                    GetInstructionAndStatus(GetCurrentWorkerAgentId());
                    WriteHealthCheckInformation();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the next tick simply tries again.
                DataIntegratorUtils.log.Error(ex.Message);
            }
        }

        // Log / Lockファイルの削除（Primaryは毎時01分、Secondaryは毎時31分）
        private void TaskClearLog_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Cleanup runs once per hour at a node-specific minute; it returns early when no agent
            // setting is present.
            try
            {
                if (AgentSetting == null)
                {
                    return;
                }
                DateTime now = DateTime.Now;
                bool isSecondary = AgentSetting.HighAvailabilityNodeType == CommonEnums.HighAvailabilityNode.Secondary;
                // Secondary nodes clean at minute 31, every other node type at minute 1; all other
                // minutes return at once.
                bool isClearTime = isSecondary ? now.Minute == 31 : now.Minute == 1;
                if (!isClearTime)
                {
                    return;
                }
                // A 60-second timer can land twice in one minute; matching hour and minute of the
                // last run limits cleanup to once per cleanup minute. With no previous run the
                // comparisons are false and cleanup proceeds.
                if (_lastClearLogExecutionTime?.Hour == now.Hour && _lastClearLogExecutionTime?.Minute == now.Minute)
                {
                    return;
                }
                _lastClearLogExecutionTime = now;
                // Both calls return at once when settings are not ready, and do the deleting in
                // pool tasks.
                ClearOldLogs();
                ClearOldExecutionLocks();
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Error(ex.ToString());
            }
        }

        /// <summary>
        ///  設定ファイルの読み込み
        /// </summary>
        /// <param name="needGetInstruction"></param>
        private void LoadSettings(bool needGetInstruction)
        {
            // settings.config (ローカル) から ConfigFilePath を解決する
            GardetraWorkerBasicSetting basic = DataIntegratorUtils.LoadWorkerBasicSetting(localSettingsPath);
            // Every file is read into locals first; if any read throws or this agent is missing,
            // the exception reaches the caller and all current fields stay untouched.
            GardetraSystemSettings systemSettings = DataIntegratorUtils.LoadSystemSetting(basic, localSettingsPath);

            string configPath = basic.ConfigFilePath;
            List<ConnectionTaskSetting> lstConnnectionSetting = DataIntegratorUtils.LoadConnectionSettingList(configPath);
            List<TableMappingSetting> lstTableMappingSetting = DataIntegratorUtils.LoadMappingSettingList(configPath);
            List<ScheduleSetting> lstSchedulsSetting = DataIntegratorUtils.LoadScheduleSettingList(configPath);
            List<MailTemplateSetting> lstMailTemplateSetting = DataIntegratorUtils.LoadMailTemplateSettingList(configPath);
            List<WorkerAgentSetting> lstWorkerAgent = DataIntegratorUtils.LoadWorkerAgentSettingList(configPath);
            // This agent's entry is found by the ID from the local basic setting; with no match
            // the whole load is rejected.
            WorkerAgentSetting workerAgentSetting = lstWorkerAgent.FirstOrDefault(x => x.WorkerAgentID == basic.GetWorkerAgentID());
            if (workerAgentSetting == null)
            {
                throw new System.IO.InvalidDataException(Properties.Resources.WorkerAgentSettingsMissing);
            }

            // New watchers are built before the old ones are disposed; if one cannot be created
            // the exception escapes here while the previous watchers are still active.
            List<SchedulerFileSystemWatcher> fileWatcherList = CreateFileWatchers(lstSchedulsSetting);
            RemoveFileWatcher();

            // From here on only assignments follow, so callers holding settingsSync see the new
            // configuration as a whole.
            SystemSettings = systemSettings;
            LstConnnectionSetting = lstConnnectionSetting;
            LstTableMappingSetting = lstTableMappingSetting;
            LstSchedulsSetting = lstSchedulsSetting;
            LstMailTemplateSetting = lstMailTemplateSetting;
            AgentSetting = workerAgentSetting;
            // A single configured agent means no lock files; two or more enable them in
            // TryAcquireExecutionLock.
            isCluster = lstWorkerAgent.Count > 1;
            configuredFolder = configPath;
            LstSchedulerFileWatcher = fileWatcherList;
            settingsReady = true;
            // Clearing the error removes it from the next status file.
            configLoadError = null;
            LastConfigLoadTime = DateTime.Now;
            // Only the constructor passes true, restoring the state in the previous status file
            // before reading instructions; reloads requested by instructions pass false because
            // they already run inside instruction handling.
            if (needGetInstruction)
            {
                GetCurrentAgentStatus(GetCurrentWorkerAgentId());
                GetInstructionAndStatus(GetCurrentWorkerAgentId());
                WriteHealthCheckInformation();
            }
        }

        private string configuredFolder;
        private string configLoadError;

        /// <summary>
        /// Puts the agent into a stopped state that only a new start instruction can leave:
        /// settings marked not ready, no watchers, no runs. The full exception is logged only when
        /// its message differs from the last one, so an error repeating every ten seconds is logged
        /// once.
        /// </summary>
        private void StopForConfigurationError(Exception ex)
        {
            CurrentRunTaskScheduleInstruction = false;
            CurrentServiceAgentStatus = ServiceAgentStatus.Stopped;
            settingsReady = false;
            waitForManualStart = true;
            RemoveFileWatcher();
            if (configLoadError != ex.Message) DataIntegratorUtils.log.Error(ex.ToString());
            configLoadError = ex.Message;
        }

        /// <summary>
        /// Stops the agent and arms the manual-start gate. Every instruction stamped up to now is
        /// ignored, and the LastUpdateTime of the instruction file present at this moment is
        /// remembered, so only a start written after this call restarts the agent.
        /// </summary>
        private void HoldForManualStart()
        {
            waitForManualStart = true;
            CurrentRunTaskScheduleInstruction = false;
            CurrentServiceAgentStatus = ServiceAgentStatus.Stopped;
            ignoreStartInstructionsThrough = DateTime.Now;
            ignoredStartInstructionTime = DateTime.MinValue;
            var p = System.IO.Path.Combine(DataIntegratorUtils.GetSettingFilePath(CommonEnums.SettingFileType.WorkerAgentInstruction, configuredFolder, false), GetCurrentWorkerAgentId() + ".config");
            // A read failure only logs a warning and leaves ignoredStartInstructionTime at
            // MinValue.
            try { if (System.IO.File.Exists(p)) ignoredStartInstructionTime = AtomicSettingsFile.Read<WorkerAgentInstruction>(p).LastUpdateTime; }
            catch (Exception ex) { DataIntegratorUtils.log.Warn(ex.Message); }
        }

        /// <summary>
        /// Re-reads the local settings on each refresh to follow a changed ConfigFilePath. Returns
        /// false only when loading fails, after the agent has been stopped for a configuration
        /// error; true lets the caller go on to read instructions, even if the agent is now held
        /// for a manual start.
        /// </summary>
        private bool RefreshConfigurationFolder()
        {
            try
            {
                var b = DataIntegratorUtils.LoadWorkerBasicSetting(localSettingsPath);
                // On a folder change: switch folder, forget the last instruction timestamp, drop
                // queued file triggers of the current schedules, and replace the agent setting
                // with a placeholder holding only ID and default name so status is written under
                // the right ID. The agent is then held and watchers removed; settingsReady is
                // false, so the next statement loads the new folder.
                if(!DataIntegratorUtils.SameConfigFolder(configuredFolder, b.ConfigFilePath)){ configuredFolder=b.ConfigFilePath;lastRunInstructionTime=DateTime.MinValue;foreach(var s in LstSchedulsSetting)GardetraMemoryCaches.cacheFileTriggerQueue.Remove(s.ScheduleID);settingsReady=false;AgentSetting=new WorkerAgentSetting{WorkerAgentID=b.GetWorkerAgentID(),WorkerAgentName=b.GetDefaultWorkerAgentName()};HoldForManualStart();RemoveFileWatcher(); }
                // Runs after a folder change and on every refresh after a failed load, retrying
                // until it succeeds; even a successful load leaves the agent stopped until a new
                // start instruction arrives.
                if(!settingsReady){LoadSettings(false);HoldForManualStart();}
                return true;
            }
            catch (Exception ex)
            {
                StopForConfigurationError(ex);
                return false;
            }
        }

        // ワーカーエージェント情報を切替(Standby ⇔ Primary)
        public void SetCurrentWorkAgent(CommonEnums.HighAvailabilityNode node)
        {
            try
            {
                // Takes the first agent entry with the requested node type from the folder of the
                // loaded system settings.
                var newAgent = DataIntegratorUtils
                    .LoadWorkerAgentSettingList(this.SystemSettings.WorkerBasicSetting.ConfigFilePath)
                    .FirstOrDefault(x => x.HighAvailabilityNodeType == node);

                // With no entry for that node type the current agent stays unchanged.
                if (newAgent == null)
                {
                    DataIntegratorUtils.log.Error($"[SetCurrentWorkAgent] {node} の設定が見つかりません");
                    return;
                }

                // This assignment is not under settingsSync; the calls below, which do take the
                // lock, then re-evaluate state for the new agent.
                this.AgentSetting = newAgent.Clone();
                DataIntegratorUtils.log.Info($"[SetCurrentWorkAgent] SUCCESS → {node} | ID={AgentSetting.WorkerAgentID} | Name={AgentSetting.WorkerAgentName}");

                // Stamping the load time means a LoadConfigInstructionTime earlier than this
                // switch will not trigger a reload.
                this.LastConfigLoadTime = DateTime.Now;
                this.CurrentServiceAgentStatusComment = "";

                // 切替後に instruction/status を改めて解釈
                this.GetInstructionAndStatus(GetCurrentWorkerAgentId());
                this.WriteHealthCheckInformation();
                // Rebuilds file watchers for the current schedule list, new set first, old set
                // disposed after.
                this.AddFileWatch();

                DataIntegratorUtils.log.Info($"[SetCurrentWorkAgent] {node} initialization completed.");
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Error($"[SetCurrentWorkAgent] Error: " + ex.Message);
            }
        }

        /// <summary>
        ///  instruction/Statusファイルの読み込み
        /// </summary>
        /// <param name="WorkerAgentId"></param>
        public void GetInstructionAndStatus(string workerAgentId)
        {
            // Public entry; takes settingsSync so callers outside the timer thread are ordered
            // with ticks and runs.
            lock (settingsSync)
            {
                GetInstructionAndStatusCore(workerAgentId);
            }
        }
        private void GetInstructionAndStatusCore(string workerAgentId)
        {
            // If the configuration cannot be loaded nothing else runs; the agent has already been
            // stopped.
            if (!RefreshConfigurationFolder()) return;
            // The argument is replaced because the refresh may have swapped the agent setting,
            // e.g. after a configuration folder change.
            workerAgentId = GetCurrentWorkerAgentId();
            CurrentServiceAgentStatusComment = string.Empty;
            // One instruction file per agent in the configured folder; a missing file means no
            // instruction and leaves state as is.
            string InstructionFileName = DataIntegratorUtils.GetSettingFileName(configuredFolder, CommonEnums.SettingFileType.WorkerAgentInstruction, workerAgentId);
            try
            {
                if (System.IO.File.Exists(InstructionFileName))
                {
                    WorkerAgentInstruction workerAgentInstruction = (WorkerAgentInstruction)GardetraSettings.LoadFromXml(InstructionFileName, typeof(WorkerAgentInstruction));
                    if (workerAgentInstruction.InstructionType == CommonEnums.WorkerAgentInstructionType.RunTaskScheduleInstruction)//Start/Stop
                    {
                        if (workerAgentInstruction.RunTaskScheduleInstruction != null)
                        {
                            // Each start/stop instruction is applied at most once, identified by
                            // its LastUpdateTime.
                            if (workerAgentInstruction.LastUpdateTime != lastRunInstructionTime)
                            {
                                // 再実行中ガードは ignoredStartInstructionTime が担当するため、
                                // DataIntegrator全体のMutexは不要
                                if (!waitForManualStart || workerAgentInstruction.LastUpdateTime > ignoreStartInstructionsThrough
                                    && workerAgentInstruction.LastUpdateTime != ignoredStartInstructionTime)
                                {
                                    // In the condition above && binds tighter than ||: when not
                                    // held, any new timestamp is applied; when held, only one
                                    // stamped after the hold began and unequal to the file seen at
                                    // that moment. Example: held at 10:00, a file stamped 09:55 is
                                    // ignored and one stamped 10:05 starts the agent. The
                                    // timestamp is recorded before applying, so a start whose
                                    // reload fails is not retried for the same instruction.
                                    lastRunInstructionTime = workerAgentInstruction.LastUpdateTime;
                                    RunTaskScheduleInstruction((bool)workerAgentInstruction.RunTaskScheduleInstruction);
                                }
                            }
                        }
                    }

                    //設定変更
                    if (workerAgentInstruction.InstructionType == CommonEnums.WorkerAgentInstructionType.LoadConfigInstructionTime)
                    {
                        // Reload only when the request is newer than the last load, so an old
                        // request left on disk is not reapplied every ten seconds.
                        if (workerAgentInstruction.LoadConfigInstructionTime > LastConfigLoadTime)
                        {
                            DataIntegratorUtils.log.Info("Load config file");
                            LoadSettings(false);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An unreadable instruction file or a failed reload stops the agent and requires a
                // new start instruction.
                StopForConfigurationError(ex);
            }

            // Standbyの状態判定
            if (settingsReady && !waitForManualStart) SetActiveStandby();
        }

        /// <summary>
        /// Decides Running versus Standby for a started agent. In Active-Active mode a Standby
        /// agent simply becomes Running. Otherwise only a Secondary changes state: it goes to
        /// Standby when a live Primary is seen and to Running when none has been confirmed for
        /// FailoverThreshold minutes. Primary agents are left as they are.
        /// </summary>
        private void SetActiveStandby()
        {
            if (!settingsReady || waitForManualStart || !CurrentRunTaskScheduleInstruction)
            {
                return;
            }

            if (IsActiveActiveMode())
            {
                // Active-Activeモードでは、スケジュールごとの優先ノード・稼働状態で
                // 個別に実行ノードを判定する。Secondaryの再開はフェイルオーバー条件（各スケジュールの
                // IsExecutableNow）で管理するため、Agent起動状態はRunning固定でよい。
                if (CurrentServiceAgentStatus == ServiceAgentStatus.Standby)
                {
                    DataIntegratorUtils.log.Info("Start taskSchedule after Active-Active configuration reload.");
                    ChangeServiceAgentStatus(ServiceAgentStatus.Running);
                }
                return;
            }

            //Standby
            if (AgentSetting.HighAvailabilityNodeType == CommonEnums.HighAvailabilityNode.Secondary)
            {
                // A stopped Secondary never fails over; it needs a start instruction first.
                if (CurrentServiceAgentStatus == ServiceAgentStatus.Running || CurrentServiceAgentStatus == ServiceAgentStatus.Standby)
                {
                    // A Primary counts as alive when its status file says Running and was written
                    // within the threshold; status files are rewritten on ten-second boundaries.
                    if (IsPrimaryNodeRunning(SystemSettings.WorkerBasicSetting.ConfigFilePath, AgentSetting.FailoverThreshold))
                    {
                        LastPrimaryRunConfirmTime = DateTime.Now;
                        // Failback: a Secondary that took over returns to Standby as soon as the
                        // Primary is alive again, sending a warning mail first.
                        if (CurrentServiceAgentStatus == ServiceAgentStatus.Running)//System Failbackback. Standbyに変更する
                        {
                            // Mail送信
                            StringBuilder sbMailBody = new StringBuilder();
                            sbMailBody.AppendLine("Worker Agent Failback. ");
                            DataIntegratorUtils.SendSystemMail(SystemSettings, sbMailBody.ToString(), string.Empty, CommonEnums.SystemMailLevel.Warn, AgentSetting.WorkerAgentName, string.Empty, string.Empty, LstMailTemplateSetting);
                            ChangeServiceAgentStatus(ServiceAgentStatus.Standby);
                        }
                    }
                    else
                    {
                        if (CurrentServiceAgentStatus == ServiceAgentStatus.Standby)
                        {
                            // The threshold is in minutes: with 3, the Secondary waits until 180
                            // seconds have passed since it last saw a live Primary.
                            if (IsNeedFailover(AgentSetting.FailoverThreshold))
                            {
                                ChangeServiceAgentStatus(ServiceAgentStatus.Running);

                                // Mail送信
                                StringBuilder sbMailBody = new StringBuilder();
                                sbMailBody.AppendLine("Worker Agent Failover. ");
                                sbMailBody.AppendLine(string.Format("Running agent :{0}", AgentSetting.WorkerAgentName));
                                DataIntegratorUtils.SendSystemMail(SystemSettings, sbMailBody.ToString(), string.Empty, CommonEnums.SystemMailLevel.Warn, AgentSetting.WorkerAgentName, string.Empty, string.Empty, LstMailTemplateSetting);
                            }
                            else
                            {
                                // Shown in the status file while the Secondary waits for the
                                // threshold to pass.
                                CurrentServiceAgentStatusComment = "Preparing to start.";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A start resets the agent to Stopped, reloads settings, clears the manual-start gate and
        /// then picks Running or Standby; since the status was just set to Stopped, the Stopped
        /// checks below always pass on a start. If the reload throws, the flag stays false and the
        /// gate stays as it was. A stop only moves a non-stopped agent to Stopped.
        /// </summary>
        private void RunTaskScheduleInstruction(bool run)
        {
            if (run)
            {
                CurrentServiceAgentStatus = ServiceAgentStatus.Stopped;
                CurrentRunTaskScheduleInstruction = false;
                LoadSettings(false);
                waitForManualStart = false;
            }
            // Set after the reload so SetActiveStandby and the status file see the new
            // instruction.
            this.CurrentRunTaskScheduleInstruction = run;
            if (run)//Start
            {
                // In Active-Active mode both nodes run; IsScheduleExecutable then divides the
                // schedules between them.
                if (IsActiveActiveMode())
                {
                    if (CurrentServiceAgentStatus != ServiceAgentStatus.Running)
                    {
                        DataIntegratorUtils.log.Info("Start taskSchedule. (Active-Active)");
                        ChangeServiceAgentStatus(ServiceAgentStatus.Running);
                    }
                    return;
                }

                if (CurrentServiceAgentStatus == ServiceAgentStatus.Stopped)
                {
                    // Any non-Secondary node starts Running; a Secondary starts in Standby and
                    // waits for SetActiveStandby to decide on failover.
                    if (AgentSetting.HighAvailabilityNodeType != CommonEnums.HighAvailabilityNode.Secondary)
                    {
                        DataIntegratorUtils.log.Info("Start taskSchedule.");
                        ChangeServiceAgentStatus(ServiceAgentStatus.Running);
                    }
                    else
                    {
                        DataIntegratorUtils.log.Info("Start taskSchedule (Standby).");
                        ChangeServiceAgentStatus(ServiceAgentStatus.Standby);
                    }
                }
            }
            else//Stop
            {
                if (CurrentServiceAgentStatus != ServiceAgentStatus.Stopped)
                {
                    DataIntegratorUtils.log.Info("Stop taskSchedule.");
                    ChangeServiceAgentStatus(ServiceAgentStatus.Stopped);
                }
            }
        }

        // ワーカーエージェント起動状態(Running, Standby)を変更
        private void ChangeServiceAgentStatus(ServiceAgentStatus NewServiceAgentStatus)
        {
            // Calls with the current status change nothing.
            if (this.CurrentServiceAgentStatus == NewServiceAgentStatus)
            {
                return;
            }
            this.CurrentServiceAgentStatus = NewServiceAgentStatus;
        }

        /// <summary>
        /// True when no live Primary has been confirmed for at least FailoverThreshold minutes;
        /// e.g. threshold 2 and last confirmation 150 seconds ago gives 150 &gt;= 120, so true.
        /// </summary>
        private bool IsNeedFailover(
            int FailoverThreshold)//分
        {
            DateTime dt = DateTime.Now;
            if ((dt - this.LastPrimaryRunConfirmTime).TotalSeconds >= FailoverThreshold * 60) return true;
            return false;
        }

        /// <summary>
        /// Scans every agent status file in the configuration folder; any Primary entry that is
        /// Running and was active within the threshold counts. With threshold 2, a LastActiveTime
        /// 100 seconds old is alive and one 130 seconds old is not.
        /// </summary>
        private bool IsPrimaryNodeRunning(
            string ConfigFilePath
            , int FailoverThreshold)
        {
            List<WorkerAgentStatus> workerAgentsStatus = DataIntegratorUtils.LoadWorkerAgentStatusList(ConfigFilePath);
            for (int i = 0; i < workerAgentsStatus.Count; i++)
            {
                WorkerAgentStatus agentStatus = workerAgentsStatus[i];
                if (agentStatus.HighAvailabilityNodeType == CommonEnums.HighAvailabilityNode.Primary)
                {
                    if (agentStatus.CurrentServiceAgentStatus == ServiceAgentStatus.Running)
                    {
                        DateTime dt = DateTime.Now;
                        if ((dt - agentStatus.LastActiveTime).TotalSeconds <= FailoverThreshold * 60)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //ヘルスチェック情報の書き出し
        public void WriteHealthCheckInformation() { lock (settingsSync) { WriteHealthCheckInformationCore(); } }
        /// <summary>
        /// Publishes this agent's state as its status file in the configured folder; other nodes
        /// read these files in IsPrimaryNodeRunning and IsNodeAlive, so the LastActiveTime written
        /// here is the heartbeat. Nothing is written while the folder is unset or missing.
        /// </summary>
        private void WriteHealthCheckInformationCore()
        {
            if (string.IsNullOrWhiteSpace(configuredFolder) || !System.IO.Directory.Exists(configuredFolder)) return;
            WorkerAgentStatus ws = new WorkerAgentStatus();
            ws.WorkerAgentID = GetCurrentWorkerAgentId();
            // An agent setting without an ID, as after a failed constructor load, falls back to
            // the basic setting's default name.
            if (string.IsNullOrEmpty(AgentSetting.WorkerAgentID))
            {
                ws.WorkerAgentName = SystemSettings.WorkerBasicSetting.GetDefaultWorkerAgentName();
            }
            else
            {
                ws.WorkerAgentName = AgentSetting.WorkerAgentName;
            }
            ws.HighAvailabilityNodeType = AgentSetting.HighAvailabilityNodeType;
            ws.LastActiveTime = DateTime.Now;
            ws.CurrentServiceAgentStatus = CurrentServiceAgentStatus;
            ws.CurrentServiceAgentStatusComment = CurrentServiceAgentStatusComment;
            ws.RunTaskScheduleInstruction = CurrentRunTaskScheduleInstruction;
            ws.LastConfigLoadTime = LastConfigLoadTime;
            // Loaded configuration (null while not ready) next to the folder being followed, so a
            // pending reload or a load error is visible to readers of the status.
            ws.LoadedConfigFilePath = settingsReady ? SystemSettings.WorkerBasicSetting.ConfigFilePath : null;
            ws.ConfigFilePath = configuredFolder;
            ws.ConfigLoadError = configLoadError;
            ws.ManualStartRequired = waitForManualStart;
            string WorkerAgentStatusFileName = DataIntegratorUtils.GetSettingFileName(configuredFolder, CommonEnums.SettingFileType.WorkerAgentStatus, ws.WorkerAgentID);
            ws.WriteToXml(WorkerAgentStatusFileName, typeof(WorkerAgentStatus), ws.WorkerAgentID);
        }

        //Status情報から、以前の状態へ復元する
        private void GetCurrentAgentStatus(string workerAgentId)
        {
            // Restores the run state from this agent's previous status file at startup: a pending
            // manual start is re-armed, otherwise the stored start/stop flag is replayed. Any
            // exception is swallowed and the agent keeps its current state.
            try
            {
                string WorkerAgentStatusFileName = DataIntegratorUtils.GetSettingFileName(SystemSettings.WorkerBasicSetting.ConfigFilePath, CommonEnums.SettingFileType.WorkerAgentStatus, workerAgentId);
                if (!System.IO.File.Exists(WorkerAgentStatusFileName))
                {
                    return;
                }
                WorkerAgentStatus workerAgentStatus = (WorkerAgentStatus)GardetraSettings.LoadFromXml(WorkerAgentStatusFileName, typeof(WorkerAgentStatus));
                if (workerAgentStatus.ManualStartRequired)
                {
                    HoldForManualStart();
                    return;
                }
                // Replaying true reloads settings and starts the agent or puts it in Standby.
                RunTaskScheduleInstruction(workerAgentStatus.RunTaskScheduleInstruction);
                SetActiveStandby();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///  Log保持日数を過ぎたLogファイルの削除
        /// </summary>
        public void ClearOldLogs()
        {
            // Log folders come from the loaded system settings, so nothing is pruned before a
            // successful load.
            if (!settingsReady) return;
            string sLogFolder = DataIntegratorUtils.GetLogRootPath(SystemSettings
                , CommonEnums.GardetraLogType.ExecutionLog);
            // Each folder is pruned in its own pool task with the *.xml pattern and LogKeepDays,
            // so the timer thread does not wait.
            Task.Run(() => { DataIntegratorUtils.ClearOldLogs(sLogFolder, SystemSettings.WorkerBasicSetting.LogKeepDays, "*.xml"); });

            string sResultFolder = DataIntegratorUtils.GetLogRootPath(SystemSettings
                , CommonEnums.GardetraLogType.SalesforceResult);
            Task.Run(() => { DataIntegratorUtils.ClearOldLogs(sResultFolder, SystemSettings.WorkerBasicSetting.LogKeepDays, "*.xml"); });

        }

        /// <summary>
        ///  保持日数を過ぎたLockファイルの削除
        /// </summary>
        public void ClearOldExecutionLocks()
        {
            if (!settingsReady) return;
            try
            {
                // false: the lock folder is not created just to clean it; the helper returns when
                // it is missing. Locks at least one day old are removed.
                var lockFolder = GetSchedulerLockFolder(false);
                Task.Run(() => { ClearOldExecutionLocks(lockFolder, 1); });
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Deletes *.lock files whose creation time is at least keepDays old, i.e. files whose
        /// delayed release never ran, for instance because the process ended within the 90-second
        /// hold. A failed deletion is logged and the loop continues.
        /// </summary>
        private void ClearOldExecutionLocks(string lockFolder, int keepDays)
        {
            try
            {
                if (!System.IO.Directory.Exists(lockFolder))
                {
                    return;
                }

                var di = new System.IO.DirectoryInfo(lockFolder);
                foreach (var fi in di.GetFiles("*.lock"))
                {
                    try
                    {
                        // With keepDays 1, a lock created 23 hours ago stays and one created 25
                        // hours ago is deleted.
                        if ((DateTime.Now - fi.CreationTime).TotalDays >= keepDays)
                        {
                            fi.Delete();
                            DataIntegratorUtils.log.Info("Delete old lock file : " + fi.FullName);
                        }
                    }
                    catch (Exception ex)
                    {
                        DataIntegratorUtils.log.Warn("Delete lock file failed : " + fi.FullName + " , " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Error(ex.Message);
            }
        }

        //timer task
        public void Exetasks(DateTime exeTime)
        {
            // Waits for settingsSync, so a call started by the tick runs only after that tick
            // finishes.
            lock (settingsSync)
            {
                ExetasksCore(exeTime);
            }
        }

        private void ExetasksCore(DateTime exeTime)
        {
            // Drops sub-second parts so the key matches the seconds that the tick and StartTimer
            // record.
            DateTime now = new DateTime(exeTime.Year, exeTime.Month, exeTime.Day, exeTime.Hour, exeTime.Minute, exeTime.Second);

            // Second check, now under the lock: whichever task gets here first for a second runs
            // it and the rest return.
            if (GardetraMemoryCaches.isExecutingTime(now, GetCurrentWorkerAgentId())) return;
            // Recorded before the status check, so seconds that pass while stopped or in Standby
            // are consumed and never replayed later.
            GardetraMemoryCaches.AddExecutingTime(now, GetCurrentWorkerAgentId());
            if (!settingsReady || waitForManualStart || CurrentServiceAgentStatus != ServiceAgentStatus.Running)
            {
                DataIntegratorUtils.log.Debug("Agent:" + GetCurrentWorkerAgentName() + " Current Status:" + CurrentServiceAgentStatus.ToString() + " . Skip Exetasks ");
                return;
            }
            DataIntegratorUtils.log.Debug(string.Format("Agent:" + GetCurrentWorkerAgentName() + " Execute tasks Start.({0})", exeTime.ToString("yyyy/MM/dd HH:mm:ss.fff")));

            // exec Retry Task
            List<TaskRetry> lstRetryTask = GardetraMemoryCaches.GetRetryTaskFromCache(now);
            // Retries due at this second come from the cache; those stamped with another
            // configuration folder are dropped, while an empty folder matches any.
            lstRetryTask = lstRetryTask.Where(task => string.IsNullOrEmpty(task.ConfigFilePath) || DataIntegratorUtils.SameConfigFolder(task.ConfigFilePath, configuredFolder)).ToList();
            if (lstRetryTask != null && lstRetryTask.Count > 0)
            {
                // The executor gets new lists and cloned settings, so a later reload that
                // reassigns these fields does not change what it sees; the list elements
                // themselves are shared.
                ScheduleExecuter sc = new ScheduleExecuter(lstRetryTask)
                {
                    LstConnnectionSetting = new List<ConnectionTaskSetting>(LstConnnectionSetting),
                    LstTableMappingSetting = new List<TableMappingSetting>(LstTableMappingSetting),
                    LstMailTemplateSetting = new List<MailTemplateSetting>(LstMailTemplateSetting),
                    LstSchedulsSetting = new List<ScheduleSetting>(LstSchedulsSetting),
                    SystemSettings = SystemSettings.Clone(),
                    CurrentWorkerAgentSetting = AgentSetting.Clone()
                }; ;
                Thread t = new Thread(new ThreadStart(sc.ExeRetry));
                // 停止後も再試行待ちのスレッドがプロセスを残さないよう、バックグラウンドで実行する
                t.IsBackground = true;
                t.Start();
                // Retries for this second are removed from the cache once their thread has
                // started.
                GardetraMemoryCaches.ClearRetryTaskFromCache(now);
            }

            // exec task 
            for (int i = 0; i < LstSchedulsSetting.Count; i++)
            {
                ScheduleSetting er = LstSchedulsSetting[i];
                // isTaskExecuteTime decides whether this exact second is a run time of the
                // schedule.
                if (er.isTaskExecuteTime(now))
                {
                    // High-availability filter: in Active-Active mode a schedule may belong to the
                    // other node.
                    if (!IsScheduleExecutable(er))
                    {
                        DataIntegratorUtils.log.Debug(string.Format("Agent:" + GetCurrentWorkerAgentName() + " schedule:({0}) is not Execution target", er.ScheduleName));
                        continue;
                    }

                    // Key is schedule ID plus the second, e.g. "S01|" followed by the date and
                    // 123000 for 12:30:00, so both nodes ticking the same second contend for one
                    // lock file.
                    var executeScheduleKey = er.ScheduleID + "|" + now.ToString("yyyyMMddHHmmss");
                    string lockFilePath;
                    if (!TryAcquireExecutionLock(executeScheduleKey, er.ScheduleID, er.ScheduleName, now, out lockFilePath))
                    {
                        DataIntegratorUtils.log.Info(string.Format("Agent:" + GetCurrentWorkerAgentName() + " schedule:({0}) skipped by lock", er.ScheduleName));
                        continue;
                    }

                    try
                    {
                        DataIntegratorUtils.log.Info(string.Format("Agent:" + GetCurrentWorkerAgentName() + " schedule:({0} is Execution target)", er.ScheduleName));
                        ExecuteSchedule(er);
                    }
                    finally
                    {
                        // Release only schedules deletion 90 seconds later, so the lock outlasts
                        // the window in which the other node handles the same second.
                        ReleaseExecutionLock(lockFilePath);
                    }
                }
            }

            //FileTrigger
            foreach (var item in GardetraMemoryCaches.cacheFileTriggerQueue)
            {
                // Each queued entry maps a schedule ID to the time its file event was queued;
                // isScheduleExecutTarget decides from that time whether it is due now.
                var scheduleID = item.Key;
                DateTime scheduleTime = (DateTime)item.Value;
                if (GardetraMemoryCaches.isScheduleExecutTarget(scheduleID, scheduleTime))
                {
                    var schedule = new ScheduleSetting();
                    // A queued ID whose schedule is not in the loaded list is skipped.
                    if (DataIntegratorUtils.FindScheduleSettingByID(LstSchedulsSetting, scheduleID, ref schedule))
                    {
                        if (!IsScheduleExecutable(schedule))
                        {
                            continue;
                        }

                        // The key uses the queued trigger time to the second, so nodes queuing the
                        // same event within one second map to the same lock.
                        var executeScheduleKey = schedule.ScheduleID + "|" + scheduleTime.ToString("yyyyMMddHHmmss");
                        string lockFilePath;
                        if (!TryAcquireExecutionLock(executeScheduleKey, schedule.ScheduleID, schedule.ScheduleName, now, out lockFilePath))
                        {
                            DataIntegratorUtils.log.Info(string.Format("Agent:" + GetCurrentWorkerAgentName() + " file trigger schedule:({0}) skipped by lock", schedule.ScheduleName));
                            continue;
                        }

                        try
                        {
                            ExecuteSchedule(schedule);
                        }
                        finally
                        {
                            ReleaseExecutionLock(lockFilePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts one schedule run on a background thread with its own copies of the settings. For
        /// a file-trigger schedule it first takes the trigger files registered for it and hands
        /// them to the executor, stamps the schedule's last execution time before the thread
        /// starts, and removes the schedule from the trigger queue after.
        /// </summary>
        private void ExecuteSchedule(ScheduleSetting schedule)
        {
            TriggerFileClearBatch batch = null;
            if (schedule.ScheduleStartType == CommonEnums.ScheduleType.FileTrigger)
            {
                // Take hands over the files registered by ExecuteFileTriggerSchedule for this
                // schedule; other start types get null.
                batch = TriggerFileClearBatchManager.Take(schedule.ScheduleID);
            }
            ScheduleExecuter se = new ScheduleExecuter(schedule);
            se.LstConnnectionSetting = new List<ConnectionTaskSetting>(LstConnnectionSetting);
            se.LstTableMappingSetting = new List<TableMappingSetting>(LstTableMappingSetting);
            se.LstMailTemplateSetting = new List<MailTemplateSetting>(LstMailTemplateSetting);
            se.LstSchedulsSetting = new List<ScheduleSetting>(LstSchedulsSetting);
            se.SystemSettings = SystemSettings.Clone();
            se.CurrentWorkerAgentSetting = AgentSetting.Clone();
            se.TriggerFileClearBatch = batch;
            if (schedule.ScheduleStartType == CommonEnums.ScheduleType.FileTrigger)//File Trigger
            {
                GardetraMemoryCaches.SetScheduleLastExeTime(schedule.ScheduleID, DateTime.Now);//実行タイミング設定
            }
            Thread t = new Thread(new ThreadStart(se.ExeSchedule));
            // 停止後も実行中・再試行待ちのスケジュールがプロセスを残さないよう、バックグラウンドで実行する
            t.IsBackground = true;
            t.Start();
            if (schedule.ScheduleStartType == CommonEnums.ScheduleType.FileTrigger)//File Trigger
            {
                GardetraMemoryCaches.RemoveScheduleQueue(schedule.ScheduleID);//trigger見つかったものはキャンセル
            }
        }

        /// <summary>
        ///  監視ファイル追加
        /// </summary>
        private void AddFileWatch()
        {
            // Same order as LoadSettings: new watchers first, old ones disposed after, so an
            // exception leaves the old set in place.
            List<SchedulerFileSystemWatcher> fileWatcherList = CreateFileWatchers(LstSchedulsSetting);
            RemoveFileWatcher();
            LstSchedulerFileWatcher = fileWatcherList;
        }

        /// <summary>
        /// One watcher per enabled file-trigger schedule, tagged with the schedule ID that
        /// HandleFileWatcherEvent reads back as Identifier. Create, change, delete and rename
        /// events route to one handler. If any step throws, the watchers made so far are disposed
        /// and the exception is rethrown, so no half-built set survives.
        /// </summary>
        private List<SchedulerFileSystemWatcher> CreateFileWatchers(List<ScheduleSetting> schedules)
        {
            var watchers = new List<SchedulerFileSystemWatcher>();
            try
            {
                for (int i = 0; i < schedules.Count; i++)
                {
                    ScheduleSetting ss = schedules[i];
                    if (ss.IsEnable && ss.ScheduleStartType == CommonEnums.ScheduleType.FileTrigger)
                    {
                        SchedulerFileSystemWatcher filewatcher = new SchedulerFileSystemWatcher(ss.ScheduleID);
                        watchers.Add(filewatcher);
                        filewatcher.Path = ss.FileTriggerFolder;
                        filewatcher.Changed += new System.IO.FileSystemEventHandler(filewatcher_Changed);
                        filewatcher.Created += new System.IO.FileSystemEventHandler(filewatcher_Created);
                        filewatcher.Deleted += new System.IO.FileSystemEventHandler(filewatcher_Deleted);
                        filewatcher.Renamed += new System.IO.RenamedEventHandler(filewatcher_Renamed);
                        filewatcher.EnableRaisingEvents = true;
                    }
                }
                return watchers;
            }
            catch
            {
                foreach (var watcher in watchers) watcher.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Raising is switched off before Dispose; events already in flight are dropped by
        /// HandleFileWatcherEvent because the old watcher is no longer in the list.
        /// </summary>
        private void RemoveFileWatcher()
        {
            for (int i = 0; i < LstSchedulerFileWatcher.Count; i++)
            {
                SchedulerFileSystemWatcher fileWatcher = LstSchedulerFileWatcher[i];
                fileWatcher.EnableRaisingEvents = false;
                fileWatcher.Dispose();
            }
            LstSchedulerFileWatcher = new List<SchedulerFileSystemWatcher>();
        }

        private void filewatcher_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            HandleFileWatcherEvent(sender, e, string.Empty);
        }

        private void filewatcher_Deleted(object sender, System.IO.FileSystemEventArgs e)
        {
            HandleFileWatcherEvent(sender, e, string.Empty);
        }

        private void filewatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            HandleFileWatcherEvent(sender, e, string.Empty);
        }

        private void filewatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            // Renames pass the old path so a rename away from a watched name can count as a
            // delete.
            HandleFileWatcherEvent(sender, e, e.OldFullPath);
        }

        /// <summary>
        /// Watcher events arrive on pool threads; settingsSync orders them with ticks and reloads.
        /// Events from a watcher no longer in the current list, or arriving while settings are not
        /// ready or a manual start is pending, are ignored.
        /// </summary>
        private void HandleFileWatcherEvent(object sender, System.IO.FileSystemEventArgs e, string oldFullPath)
        {
            lock (settingsSync)
            {
                SchedulerFileSystemWatcher watcher = (SchedulerFileSystemWatcher)sender;
                if (!settingsReady || waitForManualStart || !LstSchedulerFileWatcher.Contains(watcher))
                {
                    return;
                }
                ExecuteFileTriggerSchedule(e.ChangeType, watcher.Identifier, oldFullPath, e.FullPath);
            }
        }

        private void ExecuteFileTriggerSchedule_bak(System.IO.WatcherChangeTypes e, string scheduleId, string FileOldFullPath, string FileFullPath)
        {
            if (CurrentServiceAgentStatus != ServiceAgentStatus.Running)
            {
                return;
            }

            bool isTarget = false;
            var schedule = new ScheduleSetting();
            if (!DataIntegratorUtils.FindScheduleSettingByID(LstSchedulsSetting, scheduleId, ref schedule))
            {
                return;
            }

            if (e == System.IO.WatcherChangeTypes.Created) //Create
            {
                if (schedule.FileTriggerCreate && DataIntegratorUtils.isFileNameTarget(FileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }
            else if (e == System.IO.WatcherChangeTypes.Changed) //Update
            {
                if (schedule.FileTriggerUpdate && DataIntegratorUtils.isFileNameTarget(FileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }
            else if (e == System.IO.WatcherChangeTypes.Deleted) //Deleted
            {
                if (schedule.FileTriggerDelete && DataIntegratorUtils.isFileNameTarget(FileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }
            else if (e == System.IO.WatcherChangeTypes.Renamed) //Renamed
            {
                if (schedule.FileTriggerCreate && DataIntegratorUtils.isFileNameTarget(FileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }

                if (schedule.FileTriggerDelete && DataIntegratorUtils.isFileNameTarget(FileOldFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }

            if (isTarget)
            {
                GardetraMemoryCaches.AddScheduleQueue(schedule.ScheduleID, DateTime.Now);//実行対象に挿入
            }
        }

        /// <summary>
        /// Turns a file event into a queued run: only a Running agent reacts, the event type must
        /// be enabled on the schedule, and the file name must pass its search pattern and mask. A
        /// rename counts as a create for the new name and as a delete for the old name; either
        /// match is enough. ExetasksCore later runs the queued entry.
        /// </summary>
        private void ExecuteFileTriggerSchedule(System.IO.WatcherChangeTypes e, string scheduleId, string fileOldFullPath, string fileFullPath)
        {
            if (CurrentServiceAgentStatus != ServiceAgentStatus.Running)
            {
                return;
            }

            bool isTarget = false;
            var schedule = new ScheduleSetting();
            if (!DataIntegratorUtils.FindScheduleSettingByID(LstSchedulsSetting, scheduleId, ref schedule))
            {
                return;
            }

            if (e == System.IO.WatcherChangeTypes.Created)
            {
                if (schedule.FileTriggerCreate
                    && DataIntegratorUtils.isFileNameTarget(fileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }
            else if (e == System.IO.WatcherChangeTypes.Changed)
            {
                if (schedule.FileTriggerUpdate
                    && DataIntegratorUtils.isFileNameTarget(fileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }
            else if (e == System.IO.WatcherChangeTypes.Deleted)
            {
                if (schedule.FileTriggerDelete
                    && DataIntegratorUtils.isFileNameTarget(fileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }
            else if (e == System.IO.WatcherChangeTypes.Renamed)
            {
                if (schedule.FileTriggerCreate
                    && DataIntegratorUtils.isFileNameTarget(fileFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }

                if (schedule.FileTriggerDelete
                    && DataIntegratorUtils.isFileNameTarget(fileOldFullPath, schedule.FileTriggerFileNameSearchPattern, schedule.FileTriggerFileMask))
                {
                    isTarget = true;
                }
            }

            if (!isTarget)
            {
                return;
            }

            // In a cluster both nodes may watch the same folder; a lock keyed by schedule and full
            // file path lets one node queue a given file while the other returns here. A single
            // node always gets the lock.
            var executeScheduleKey = schedule.ScheduleID + "|" + fileFullPath;
            string lockFilePath;
            if (!TryAcquireExecutionLock(executeScheduleKey, schedule.ScheduleID, schedule.ScheduleName, DateTime.Now, out lockFilePath))
            {
                return;
            }

            try
            {
                var triggerTime = DateTime.Now;
                // Only created files are registered for later clearing; ExecuteSchedule takes them
                // as a batch.
                if (e == System.IO.WatcherChangeTypes.Created)
                {
                    TriggerFileClearBatchManager.Register(schedule, fileFullPath, triggerTime);
                }
                GardetraMemoryCaches.AddScheduleQueue(schedule.ScheduleID, triggerTime);
            }
            finally
            {
                // The 90-second hold also makes further events for the same schedule and file
                // return early during that time, in a cluster.
                ReleaseExecutionLock(lockFilePath);
            }
        }

        /// <summary>
        /// Active-Active only when a cluster setting exists and selects that mode; without one,
        /// Primary/Secondary failover applies.
        /// </summary>
        private bool IsActiveActiveMode()
        {
            return SystemSettings?.ClusterSetting != null && SystemSettings.ClusterSetting.HighAvailabilityMode == ClusterHighAvailabilityMode.ActiveActive;
        }

        /// <summary>
        /// Prefers the loaded agent's ID, then the ID in the local basic setting, else null.
        /// </summary>
        public string GetCurrentWorkerAgentId()
        {
            if (!string.IsNullOrEmpty(AgentSetting?.WorkerAgentID))
            {
                return AgentSetting.WorkerAgentID;
            }

            return SystemSettings?.WorkerBasicSetting?.GetWorkerAgentID();
        }

        /// <summary>
        /// Same fallback order as the ID: loaded agent name, then the basic setting's default name.
        /// </summary>
        public string GetCurrentWorkerAgentName()
        {
            if (!string.IsNullOrEmpty(AgentSetting?.WorkerAgentName))
            {
                return AgentSetting.WorkerAgentName;
            }

            return SystemSettings?.WorkerBasicSetting?.GetDefaultWorkerAgentName();
        }

        /// <summary>
        /// Same heartbeat test as IsPrimaryNodeRunning for any node type, reading status files from
        /// the loaded configuration folder.
        /// </summary>
        private bool IsNodeAlive(HighAvailabilityNode node, int failoverThresholdMinutes)
        {
            List<WorkerAgentStatus> workerAgentsStatus = DataIntegratorUtils.LoadWorkerAgentStatusList(SystemSettings.WorkerBasicSetting.ConfigFilePath);
            for (int i = 0; i < workerAgentsStatus.Count; i++)
            {
                WorkerAgentStatus agentStatus = workerAgentsStatus[i];
                if (agentStatus.HighAvailabilityNodeType == node && agentStatus.CurrentServiceAgentStatus == ServiceAgentStatus.Running)
                {
                    if ((DateTime.Now - agentStatus.LastActiveTime).TotalSeconds <= failoverThresholdMinutes * 60)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsFailoverOnSecondary()
        {
            return IsActiveActiveMode()
                && AgentSetting.HighAvailabilityNodeType == HighAvailabilityNode.Secondary
                && CurrentServiceAgentStatus == ServiceAgentStatus.Running
                && !IsNodeAlive(HighAvailabilityNode.Primary, AgentSetting.FailoverThreshold);
        }

        /// <summary>
        /// Decides whether this agent runs a schedule. Nothing runs unless the agent is Running,
        /// and outside Active-Active mode every schedule runs. In Active-Active mode PreferredNode
        /// picks the node, and the other node takes the schedule only while the preferred node's
        /// heartbeat is stale. An agent of any other node type runs nothing.
        /// </summary>
        private bool IsScheduleExecutable(ScheduleSetting schedule)
        {
            if (schedule == null)
            {
                return false;
            }

            if (CurrentServiceAgentStatus != ServiceAgentStatus.Running)
            {
                return false;
            }

            if (!IsActiveActiveMode())
            {
                return true;
            }

            if (AgentSetting.HighAvailabilityNodeType == HighAvailabilityNode.Primary)
            {
                // 2段フォールバック: 優先 → 残り。
                // Secondary 優先の処理は、Secondary がダウンしているときだけ Primary が引き受ける。
                if (schedule.PreferredNode != HighAvailabilityNode.Secondary) return true;
                // Reached only for Secondary-preferred schedules: with threshold 2, the Primary
                // takes one when no Secondary status shows Running within 120 seconds.
                return !IsNodeAlive(HighAvailabilityNode.Secondary, AgentSetting.FailoverThreshold);
            }

            if (AgentSetting.HighAvailabilityNodeType == HighAvailabilityNode.Secondary)
            {
                // Secondary 優先の処理は常に実行する。
                // それ以外は Primary がダウンしているときだけ Secondary が引き受ける。
                if (schedule.PreferredNode == HighAvailabilityNode.Secondary) return true;
                // Reached for every schedule not preferring Secondary, including Primary-preferred
                // ones.
                return !IsNodeAlive(HighAvailabilityNode.Primary, AgentSetting.FailoverThreshold);
            }

            return false;
        }

        private string GetSchedulerLockFolder(bool createifNotExists)
        {
            // Lock files live under the loaded configuration folder shared by the nodes that use
            // it.
            return DataIntegratorUtils.GetSettingFilePath(SettingFileType.Lock, SystemSettings.WorkerBasicSetting.ConfigFilePath, createifNotExists);
        }

        /// <summary>
        /// Maps a lock key to 32 uppercase hex characters from the MD5 of its UTF-8 bytes, giving a
        /// fixed-length file name even when the key holds a full path with separators or colons;
        /// equal keys give equal names on every node.
        /// </summary>
        private string GetHashString(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var sb = new StringBuilder();
                for (var i = 0; i < bytes.Length; i++)
                {
                    sb.Append(bytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        private string BuildExecutionLockFilePath(string lockKey)
        {
            // One lock file per key; the lock folder is created on demand here.
            var fileName = GetHashString(lockKey) + ".lock";
            return System.IO.Path.Combine(GetSchedulerLockFolder(true), fileName);
        }

        /// <summary>
        /// Cluster-wide claim on one run. Without a cluster it returns true with an empty path.
        /// Otherwise it creates the hashed lock file with CreateNew, which fails if any node
        /// already created it, and records owner and schedule details. Returns false when the agent
        /// ID is empty, the file already exists or any I/O step throws.
        /// </summary>
        private bool TryAcquireExecutionLock(string lockKey, string scheduleId, string scheduleName, DateTime executeTime, out string lockFilePath)
        {
            if (!isCluster)
            {
                lockFilePath = string.Empty;
                return true;
            }

            lockFilePath = BuildExecutionLockFilePath(lockKey);
            var agentId = GetCurrentWorkerAgentId();
            if (string.IsNullOrEmpty(agentId))
            {
                return false;
            }

            try
            {
                using (var fs = new System.IO.FileStream(lockFilePath, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None))
                using (var sw = new System.IO.StreamWriter(fs, Encoding.UTF8))
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Version=1");
                    sb.AppendLine("AgentID=" + agentId);
                    sb.AppendLine("AgentName=" + AgentSetting.WorkerAgentName);
                    sb.AppendLine("NodeType=" + AgentSetting.HighAvailabilityNodeType);
                    sb.AppendLine();
                    sb.AppendLine("ScheduleID=" + scheduleId);
                    sb.AppendLine("ScheduleName=" + scheduleName);
                    sb.AppendLine(string.Format("ExecuteTime={0:yyyy-MM-dd HH:mm:ss}", executeTime));
                    sb.AppendLine();
                    sb.AppendLine(string.Format("CreateTime={0:yyyy-MM-dd HH:mm:ss.fff}", DateTime.Now));
                    sb.AppendLine("LockKey=" + lockKey);
                    sw.Write(sb.ToString());
                }
                // Reads back the AgentID line and compares it case-insensitively with this agent's
                // ID; true only when this agent is the recorded owner.
                var savedOwner = System.IO.File.ReadAllLines(lockFilePath, Encoding.UTF8).FirstOrDefault(x => x.StartsWith("AgentID="))?.Substring("AgentID=".Length);
                return string.Equals(savedOwner, agentId, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private bool TryAcquireExecutionLock_bak(string lockKey, out string lockFilePath)
        {
            if (!isCluster)
            {
                lockFilePath = string.Empty;
                return true;
            }

            lockFilePath = BuildExecutionLockFilePath(lockKey);
            var agentId = GetCurrentWorkerAgentId();
            if (string.IsNullOrEmpty(agentId))
            {
                return false;
            }

            try
            {
                using (var fs = new System.IO.FileStream(lockFilePath, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None))
                using (var sw = new System.IO.StreamWriter(fs, Encoding.UTF8))
                {
                    sw.Write(agentId);
                }
                var savedOwner = System.IO.File.ReadAllText(lockFilePath, Encoding.UTF8)?.Trim();
                return string.Equals(savedOwner, agentId, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Does not delete at once: a pool task sleeps SchedulerLockKeepSeconds and then deletes
        /// the file, so the lock keeps blocking the same key on other nodes during that window. An
        /// empty path, as returned without a cluster, does nothing. Files left behind when the
        /// process ends before the delay are removed by ClearOldExecutionLocks after a day.
        /// </summary>
        private void ReleaseExecutionLock(string lockFilePath)
        {
            if (string.IsNullOrEmpty(lockFilePath)) return;
            Task.Run(() =>
            {
                try
                {
                    Thread.Sleep(SchedulerLockKeepSeconds * 1000);
                    if (System.IO.File.Exists(lockFilePath)) System.IO.File.Delete(lockFilePath);
                }
                catch (Exception ex)
                {
                    DataIntegratorUtils.log.Warn("ReleaseExecutionLock failed. " + ex.Message);
                }
            });
        }
    }
}
