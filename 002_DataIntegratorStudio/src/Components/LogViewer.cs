/*
 * Shows execution-log entries, read from XML files, in a filterable grid. Activating the control,
 * or changing the date, time slot or auto-refresh setting, runs LoadAllLog. It works out a time
 * window, clears the caches, stores the window, points a file watcher at the day folder and parses
 * the matching files on a background task into a static MemoryCache keyed by file path. Three
 * static caches hold the shared state: parsed logs, files waiting to be re-read, and a head cache
 * with the window, the last-load time, the last-refresh time and the loading flag. A one-second
 * timer re-reads changed files and rebuilds the grid through SetDataSource when the last-load time
 * is newer than the last rebuild. Filter combos only re-filter cached logs.
 */
using DataIntegratorCommon;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Component;
using DataIntegratorStudio.Properties;
using DataIntegratorStudio.Tools;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DataIntegratorStudio.Common.StudioUtils;

namespace DataIntegratorStudio.Components
{
    public partial class LogViewer : UserControl
    {
        #region field
        /// <summary>
        /// Special time-slot values: -1 selects the last hour and 25 the whole day, while 0 to 23
        /// select one hour. SetTimeList writes these values into cbTime and GetTimeRange parses
        /// them back.
        /// </summary>
        const int TimeLastest = -1;
        const int TimeAll = 25;

        /// <summary>
        /// Set while SetTimeList rebinds cbTime so that cbTime_SelectedIndexChanged does not start
        /// a reload for each selection change the rebinding causes.
        /// </summary>
        bool isUpdatingTimeList = false;

        public const string MemoryCacheNameOperationHistoryList = "SimpleDataIntegratorOperationHistoryList";
        public const string MemoryCacheNameOperationHistoryHead = "SimpleDataIntegratorOperationHistoryHead";
        /// <summary>
        /// Keys of entries kept in cacheOperationHistoryHead rather than names of separate caches.
        /// </summary>
        const string CacheNameUpdateTime = "OperationHistoryLoadTime";
        const string CacheNameLogDate = "CacheNameLogDate";
        const string CacheNameOperationUpdating = "CacheNameOperationUpdating";
        const string CacheKeyLastRefreshTime = "CacheKeyLastRefreshTime";
        const string CacheKeyIsLoading = "CacheKeyIsLoading";
        /// <summary>
        /// Parsed logs keyed by full file path; being static, it is shared by every LogViewer
        /// instance in the process and cleared by ResetMemoryCache.
        /// </summary>
        static MemoryCache cacheOperationHistoryList = new MemoryCache(MemoryCacheNameOperationHistoryList);

        /// <summary>
        /// Maps a changed file path to the time it becomes due for re-reading; ReadUpdatedFile
        /// parses entries whose time is no later than one second from now.
        /// </summary>
        static MemoryCache cacheOperationUpdating = new MemoryCache(CacheNameOperationUpdating);

        /// <summary>
        /// Holds the view window, last-load time, last-refresh time and loading flag;
        /// ResetMemoryCache does not clear it, so these values survive a reload.
        /// </summary>
        static MemoryCache cacheOperationHistoryHead = new MemoryCache(MemoryCacheNameOperationHistoryHead);

        /// <summary>
        /// Stored by SetDetailDefaultPosition.
        /// </summary>
        public Point DetailLocation;
        /// <summary>
        /// Created on first use in AddLogFileWatcher and then reused, with its path and filter
        /// updated as needed.
        /// </summary>
        FileSystemWatcher logWatcher;

        /// <summary>
        /// Time of the last grid rebuild; IsHaveUpdate reports new data only when the head cache's
        /// last-load time is later than this.
        /// </summary>
        DateTime LastOperationLogsShowTime = DateTime.Now.Date;

        /// <summary>
        /// Kept across rebuilds; SetDataSource replaces only its DataSource, so the grid stays
        /// bound to the same BindingSource.
        /// </summary>
        BindingSource bsLog = new BindingSource();
        /// <summary>
        /// Items bound to cbMapping; index 0 is always a blank TableMappingSetting that stands for
        /// no mapping filter.
        /// </summary>
        SortableBindingList<TableMappingSetting> LstTableMappingSetting = new SortableBindingList<TableMappingSetting> { };
        BindingList<GroupSetting> LstGroupSettingMapping;
        BindingList<GroupSetting> LstGroupSettingScheduler;

        /// <summary>
        /// Set by SetFilterMappingId; when not empty it overrides the cbMapping choice in
        /// SetDataSource and narrows the file search pattern.
        /// </summary>
        string _FilterMappingID = string.Empty;
        string _FilterInputMappingID = string.Empty;

        private bool _IsActive = false;
        private bool _IsClustering = false;
        

        /// <summary>
        /// Raised after every grid rebuild in SetDataSource, with null event args.
        /// </summary>
        public event EventHandler HistoryListChanged;

        protected virtual void OnHistoryListChanged(EventArgs e)
        {
            if (HistoryListChanged != null)
                HistoryListChanged(this, e);
        }
        #endregion
        #region Property
        /// <summary>
        /// Number of rows now in the grid, after all filters.
        /// </summary>
        public int LogCount
        {
            get
            {
                return dgvLog.RowCount;
            }
        }

        /// <summary>
        /// Also shows or hides the agent-name column to match the value.
        /// </summary>
        public bool IsClustering
        {
            get
            {
                return _IsClustering;
            }
            set
            {
                _IsClustering = value;
                ColAgentName.Visible = value;
            }
        }

        /// <summary>
        /// Reloads both group combos. Each selected group ID is read before its reload replaces the
        /// items, then selected again by ID.
        /// </summary>
        public void LoadGroupListAll()
        {
            var FilterMappingGroup = GetMappingGroupID();
            StudioUtils.LoadGroupList(CommonEnums.SettingFileType.Mapping, LstGroupSettingMapping, cbMappingGroup);
            StudioUtils.SetComboBoxValue(cbMappingGroup, FilterMappingGroup);
            var FilterScheduleGroup = GetScheduleGroupID();
            StudioUtils.LoadGroupList(CommonEnums.SettingFileType.Schedule, LstGroupSettingScheduler, cbSchedulerGroup);
            StudioUtils.SetComboBoxValue(cbSchedulerGroup, FilterScheduleGroup);
        }
        #endregion
        /// <summary>
        /// Runtime set-up runs only outside the designer.
        /// </summary>
        public LogViewer()
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                IniComponentsValue();
                StudioUtils.SetAllControlsFont(this);
            }

        }

        /// <summary>
        /// Drops all parsed logs and pending re-reads by disposing and recreating both caches,
        /// ignoring any error from Dispose. The head cache is left alone.
        /// </summary>
        private void ResetMemoryCache()
        {
            try
            {
                cacheOperationHistoryList.Dispose();
                cacheOperationUpdating.Dispose();
            }
            catch { }
            cacheOperationHistoryList = new MemoryCache(MemoryCacheNameOperationHistoryList);
            cacheOperationUpdating = new MemoryCache(MemoryCacheNameOperationHistoryList);
        }

        /// <summary>
        /// Replaces the status items from the designer with a blank entry plus four status names.
        /// Index 0 (blank) means no status filter. The names come from OperationStatus.ToString,
        /// which SetDataSource and cbStatus_DrawItem compare against.
        /// </summary>
        void IniComponentsValue()
        {
            StudioUtils.SetDefaultDataGridView(dgvLog, StudioConsts.ColorLog, false);
            BindingList<TableMappingSetting> bsMapping = new BindingList<TableMappingSetting>(LstTableMappingSetting);
            timer1.Enabled = false;

            cbStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            cbStatus.DrawMode = DrawMode.OwnerDrawFixed;
            cbStatus.ItemHeight = 20;//增大ComboxBox的Item高度
            cbStatus.Items.Clear();
            cbStatus.Items.Add("");
            cbStatus.Items.Add(OperationStatus.Started.ToString());
            cbStatus.Items.Add(OperationStatus.Succeeded.ToString());
            cbStatus.Items.Add(OperationStatus.Ended_With_Warnning.ToString());
            cbStatus.Items.Add(OperationStatus.Failed.ToString());
            cbStatus.SelectedIndex = 0;


            // lblMapping sits exactly over cbMapping so SetFilterMappingId can hide one and show
            // the other in the same place.
            lblMapping.Location = cbMapping.Location;
            StudioUtils.SetDefaultCmboBox(cbMapping);
            SetTimeList(dtpLogDate.Value.Date);

            LoadGroupListAll();
            StudioUtils.SetDefaultCmboBox(cbMappingGroup);
            StudioUtils.SetDefaultCmboBox(cbSchedulerGroup);
        }

        /// <summary>
        /// Turning on starts the timer, refreshes the mapping list and does a full load for the
        /// chosen date and time slot. Turning off stops the timer, clears the parsed and pending
        /// caches and stops watcher events.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _IsActive;
            }

            set
            {
                _IsActive = value;

                timer1.Enabled = _IsActive;

                if (value)
                {
                    SetMappingComboBoxList();
                    LoadAllLog(dtpLogDate.Value, ((GardetraSettings)cbTime.SelectedItem).ValueText);
                }
                else
                {
                    ResetMemoryCache();
                    if (logWatcher != null)
                    {
                        logWatcher.EnableRaisingEvents = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the mapping list from every mapping setting, without a group filter. The first
        /// item is blank, and the previous selection is restored by ID.
        /// </summary>
        public void SetMappingComboBoxList_Bak()
        {
            string FileterMappingID = string.Empty;
            if (cbMapping.SelectedItem != null)
                FileterMappingID = ((TableMappingSetting)cbMapping.SelectedItem).MappingID;

            LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(new List<TableMappingSetting>(StudioUtils.TableMappingSettingList));
            LstTableMappingSetting.Insert(0, new TableMappingSetting());
            cbMapping.DataSource = LstTableMappingSetting;

            StudioUtils.SetDefaultCmboBox(cbMapping);

            if (!String.IsNullOrEmpty(FileterMappingID))
                StudioUtils.SetComboBoxValue(cbMapping, FileterMappingID);
        }

        /// <summary>
        /// Rebuilds cbMapping from the mapping settings in the selected mapping group; an empty
        /// group ID keeps all of them. A blank item goes at index 0 as the no-filter choice, and
        /// the previous mapping is selected again by ID.
        /// </summary>
        public void SetMappingComboBoxList()
        {
            string FileterMappingID = string.Empty;
            if (cbMapping.SelectedItem != null)
                FileterMappingID = ((TableMappingSetting)cbMapping.SelectedItem).MappingID;

            string FileterGroupID = GetMappingGroupID();

            var FilterList = TableMappingSettingList.Where(x => string.IsNullOrEmpty(FileterGroupID) || x.GroupID == FileterGroupID).ToList();

            LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(FilterList);
            LstTableMappingSetting.Insert(0, new TableMappingSetting());
            cbMapping.DataSource = LstTableMappingSetting;

            StudioUtils.SetDefaultCmboBox(cbMapping);

            if (!String.IsNullOrEmpty(FileterMappingID))
                StudioUtils.SetComboBoxValue(cbMapping, FileterMappingID);
        }

        /// <summary>
        /// Rebuilds the time-slot list for a date. For today it holds "-1" (last hour), "0" to "23"
        /// and "25" (whole day), 26 items. For any other date the last-hour item is left out,
        /// giving 25. The previous slot is restored only for dates other than today. Errors are
        /// swallowed so that the flag is still cleared.
        /// </summary>
        public void SetTimeList(DateTime logdate)
        {
            isUpdatingTimeList = true;
            try
            {
                List<ComboItem> TimeList = new List<ComboItem> { };
                string FileterTime = string.Empty;
                if (cbTime.SelectedItem != null)
                    FileterTime = ((GardetraSettings)cbTime.SelectedItem).ValueText;

                if (logdate.Date == DateTime.Now.Date)
                {
                    TimeList.Add(new ComboItem((-1).ToString(), lblTimeLastHour.Text));
                }
                for (int i = 0; i <= 23; i++)
                {
                    // Today's date only supplies the short-time label for each hour; the stored
                    // value is the bare hour number.
                    DateTime t = DateTime.Now.Date.AddHours(i);
                    TimeList.Add(new ComboItem(i.ToString(), t.ToString("t")));
                }

                TimeList.Add(new ComboItem(TimeAll.ToString(), lblTimeAll.Text));

                var bsTime = new SortableBindingList<ComboItem>(TimeList);
                cbTime.DataSource = bsTime;

                StudioUtils.SetDefaultCmboBox(cbTime);
                if (logdate.Date != DateTime.Now.Date && !string.IsNullOrEmpty(FileterTime))
                    StudioUtils.SetComboBoxValue(cbTime, FileterTime);
            }
            catch { }

            isUpdatingTimeList = false;
        }

        /// <summary>
        /// Locks the view to one mapping: the mapping name shows in the label instead of the combo.
        /// Setting the date to now can raise dtpLogDate_ValueChanged, which rebuilds the time list
        /// and may reload.
        /// </summary>
        public void SetFilterMappingId(string mappingId, string mappingName)
        {
            _FilterMappingID = mappingId;

            lblMapping.Text = mappingName;
            cbMapping.Visible = false;
            lblMapping.Visible = true;
            dtpLogDate.Value = DateTime.Now;
        }

        public int HeadHeight()
        {
            return pnlHeader.Height;
        }

        public void SetDetailDefaultPosition(Point dLocation)
        {
            DetailLocation = dLocation;
        }

        /// <summary>
        /// Collects candidate files from the hour folders and the day folder, skips folders that do
        /// not exist and keeps only files whose LastWriteTime falls in [windowStart, windowEnd).
        /// The result is sorted by last write time, oldest first.
        /// </summary>
        public static FileInfo[] GetFiles(string rootLogFolder, DateTime windowStart, DateTime windowEnd, string searchPattern)
        {
            return GetHourDirectories(rootLogFolder, windowStart, windowEnd).SelectMany(dir => Directory.Exists(dir) ? Directory.EnumerateFiles(dir, searchPattern, SearchOption.TopDirectoryOnly) : Enumerable.Empty<string>()).Select(p => new FileInfo(p))
             .Where(fi => fi.LastWriteTime >= windowStart && fi.LastWriteTime < windowEnd).OrderBy(fi => fi.LastWriteTime).ToArray();
        }
        /// <summary>
        /// Folder layout is root/yyyy/yyyyMMdd/HH. For a window from 13:25 to 15:00 the loop yields
        /// hour folders 13 and 14, and the day folder is added as well. The set ignores case, so
        /// duplicate paths are dropped. If both bounds are MinValue, no folder is returned.
        /// </summary>
        private static IEnumerable<string> GetHourDirectories(string root, DateTime windowStart, DateTime windowEnd)
        {
            if (windowStart == DateTime.MinValue && windowEnd == DateTime.MinValue)
                return Enumerable.Empty<string>();
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The start is cut back to the whole hour so that the folder for the hour holding
            // windowStart is included even when the window starts mid-hour.
            for (var cur = new DateTime(windowStart.Year, windowStart.Month, windowStart.Day, windowStart.Hour, 0, 0); cur < windowEnd; cur = cur.AddHours(1))
            {
                string dir = Path.Combine(root, cur.ToString("yyyy"));
                dir = Path.Combine(dir, cur.ToString("yyyyMMdd"));
                string hour = Path.Combine(dir, cur.ToString("HH"));
                set.Add(hour);
            }
            // The day folder of windowStart is searched too, for files stored directly under it
            // rather than in an hour folder.
            string dirCurrent = Path.Combine(root, windowStart.ToString("yyyy"));
            dirCurrent = Path.Combine(dirCurrent, windowStart.ToString("yyyyMMdd"));
            set.Add(dirCurrent);

            return set;
        }




        /// <summary>
        /// Turns a slot value into a window. "-1" gives one hour ago to one day from now. "25"
        /// gives midnight of dt to the next midnight. Any other number n gives dt at n:00 to
        /// (n+1):00, so "13" is 13:00 to 14:00. The value is read with int.Parse, so it must be
        /// numeric.
        /// </summary>
        private void GetTimeRange(DateTime dt, string hour, ref DateTime dStart, ref DateTime dEnd)
        {
            int iTimeRange = int.Parse(hour);
            if (iTimeRange == TimeLastest)
            {
                dEnd = DateTime.Now.AddDays(1);
                dStart = DateTime.Now.AddHours(-1);
            }
            else if (iTimeRange == TimeAll)
            {
                dStart = dt.Date;
                dEnd = dt.Date.AddDays(1);
            }
            else
            {
                dStart = dt.Date.AddHours(iTimeRange);
                dEnd = dt.Date.AddHours(iTimeRange + 1);
            }
        }


        /// <summary>
        /// With a fixed mapping ID the pattern becomes "*" + ID + "*.xml"; otherwise every XML file
        /// matches. The watcher filter uses the same pattern.
        /// </summary>
        private string GetSearchPattern()
        {
            var searchPattern = "*.xml";
            if (!string.IsNullOrEmpty(_FilterMappingID))
                searchPattern = "*" + _FilterMappingID + "*.xml";
            return searchPattern;
        }

        /// <summary>
        /// Calls within 100 ms of the last recorded refresh are dropped. The window is stored
        /// before SetDataSource runs on the freshly cleared cache, so the grid empties at once. The
        /// background task then fills the cache and reports progress through the last-load time,
        /// which the timer picks up to rebuild the grid.
        /// </summary>
        void LoadAllLog(DateTime logTargetDate, string hour)
        {
            var currTimeStamp = DateTime.Now;
            var lastRefreshTimeStamp = GetLastRefeshTime();
            if ((currTimeStamp - lastRefreshTimeStamp).TotalMilliseconds < 100)
            {
                Console.WriteLine("Skip load log.");
                return;
            }
            DateTime dTimeRangeStart = DateTime.Now;
            DateTime dTimeRangeEnd = DateTime.Now;
            GetTimeRange(logTargetDate, hour, ref dTimeRangeStart, ref dTimeRangeEnd);

            SetLastRefeshTime(DateTime.Now);

            ResetMemoryCache();
            SetCurrentViewLogDate(new TimeRange(dTimeRangeStart, dTimeRangeEnd));

            // The day folder is the one watched; the root folder is what GetFiles searches by
            // hour.
            string strLogFolder = GetLogFolder(logTargetDate);
            var strLogFolderRoot = DataIntegratorUtils.GetLogRootPath(StudioUtils.SystemSettings, CommonEnums.GardetraLogType.ExecutionLog);
            AddLogFileWatcher(strLogFolder);

            SetDataSource();
            Task.Run(() =>
            {
                int iFilesProccesed = 0;

                try
                {
                    try
                    {
                        SetIsLoading(true);

                        var searchPattern = GetSearchPattern();

                        var files = GetFiles(strLogFolderRoot, dTimeRangeStart, dTimeRangeEnd, searchPattern);
                        // Files are ordered newest first by their full creation date and time.
                        // The continue and break checks below depend on this order.
                        Array.Sort(files, (x, y) => y.CreationTime.CompareTo(x.CreationTime));
                        foreach (FileInfo item in files)
                        {
                            if (item.CreationTime >= dTimeRangeEnd)
                                continue;
                            if (item.CreationTime < dTimeRangeStart)
                                break;
                            // Paths already in the cache are not parsed again, and a file that
                            // LoadXml returns as null is neither cached nor counted.
                            if (!cacheOperationHistoryList.Contains(item.FullName))
                            {
                                OperationLogs Obj = OperationLogs.LoadXml(item.FullName);
                                if (Obj != null)
                                {
                                    cacheOperationHistoryList[item.FullName] = Obj;
                                    iFilesProccesed++;
                                }

                            }
                            // Records progress at the 1st, 501st, 1001st and later parsed files,
                            // so the grid first shows results early and then after each further
                            // 500.
                            if (iFilesProccesed > 0 && iFilesProccesed % 500 == 1)
                                SetHistoryLastLoadTime(DateTime.Now);

                        }

                        AddLogFileWatcher(strLogFolder);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                    // Records a final load time even after an error so the timer rebuilds the grid
                    // with whatever was cached.
                    SetHistoryLastLoadTime(DateTime.Now);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
                // The loading flag is cleared on every path out of the task, including failures.
                SetIsLoading(false);
            });

        }

        /// <summary>
        /// Path of the execution-log folder for the given date, under the configured log root.
        /// </summary>
        private string GetLogFolder(DateTime logTargetDate)
        {
            return OperationLogs.GetOperatioLogPathDay(DataIntegratorUtils.GetLogRootPath(StudioUtils.SystemSettings, CommonEnums.GardetraLogType.ExecutionLog),
                logTargetDate,CommonEnums.GardetraFileStorageType.FileSystem);
        }

        /// <summary>
        /// The watcher runs only when the day folder exists and the current time is inside the
        /// stored view window. Past days and past hour slots are therefore not watched, and any
        /// existing watcher is switched off. It is created once, watches subdirectories for
        /// LastWrite changes, and has SynchronizingObject set to this so its events arrive on the
        /// control's thread.
        /// </summary>
        private void AddLogFileWatcher(string LogFolder)
        {
            if (!Directory.Exists(LogFolder))
            {
                if (logWatcher != null)
                {
                    logWatcher.EnableRaisingEvents = false;
                }
                return;
            }
            var viewLogDate = GetCurrentViewLogDate();
            if(DateTime.Now < viewLogDate.StartTime || DateTime.Now >= viewLogDate.EndTime)
            {
                if (logWatcher != null)
                {
                    logWatcher.EnableRaisingEvents = false;
                }
                return;
            }

            if (logWatcher == null)
            {
                logWatcher = new FileSystemWatcher();
                logWatcher.IncludeSubdirectories = true;
                logWatcher.NotifyFilter = NotifyFilters.LastWrite;
                logWatcher.SynchronizingObject = this;


                logWatcher.Changed += new FileSystemEventHandler(watcher_Changed);
                logWatcher.Created += new FileSystemEventHandler(watcher_Changed);


            }

            // Path and filter are assigned only when they differ.
            if (logWatcher.Path != LogFolder)
                logWatcher.Path = LogFolder;

            if (logWatcher.Filter != GetSearchPattern())
                logWatcher.Filter = GetSearchPattern();

            logWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Ignored when auto-refresh is off or the control is inactive. Otherwise the file path is
        /// queued with the current time so the next timer tick re-reads it.
        /// </summary>
        private void watcher_Changed(object source, FileSystemEventArgs e)
        {
            if (!IsAutoRefresh() || !IsActive)
                return;
            Task.Run(() =>
            {
                if (e.ChangeType == WatcherChangeTypes.Changed || e.ChangeType == WatcherChangeTypes.Created)
                {
                    AddUpdatingFile(e.FullPath, DateTime.Now);
                }
            });
        }

        /// <summary>
        /// Runs from the timer. It re-parses each queued file that is due and stores the result in
        /// the log cache. A log with no EndTime is queued again ten years ahead, so it is read
        /// again only after another watcher event. A finished log is removed from the queue. The
        /// last-load time is bumped only if a re-read log starts inside the view window.
        /// </summary>
        void ReadUpdatedFile()
        {
            bool IsTimeChange = false;
            IDictionaryEnumerator CacheOperationHistoryListEnum = (IDictionaryEnumerator)((IEnumerable)cacheOperationUpdating).GetEnumerator();

            var viewLogDateRange = GetCurrentViewLogDate();
            while (CacheOperationHistoryListEnum.MoveNext())
            {
                Application.DoEvents();
                var strFileID = (string)CacheOperationHistoryListEnum.Key;

                if ((DateTime)CacheOperationHistoryListEnum.Value <= DateTime.Now.AddMilliseconds(1000))
                {
                    try
                    {
                        var Obj = OperationLogs.LoadXml(strFileID);
                        if (Obj != null)
                        {
                            if (!Obj.EndTime.HasValue)
                                AddUpdatingFile(strFileID, DateTime.Now.AddYears(10));
                            else
                                RemoveUpdatingFileID(strFileID);
                            cacheOperationHistoryList[strFileID] = Obj;
                            if (Obj.StartTime >= viewLogDateRange.StartTime && Obj.StartTime < viewLogDateRange.EndTime)
                                IsTimeChange = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            }

            if (IsTimeChange)
                SetHistoryLastLoadTime(DateTime.Now);
        }

        private void SetIsLoading(bool b)
        {
            cacheOperationHistoryHead[CacheKeyIsLoading] = b;
        }

        /// <summary>
        /// Reports false when the flag has never been set or cannot be read.
        /// </summary>
        private bool IsLoading()
        {
            try
            {

                if (cacheOperationHistoryHead.Contains(CacheKeyIsLoading))
                    return (bool)cacheOperationHistoryHead[CacheKeyIsLoading];
            }
            catch
            {

            }
            return false;
        }

        private void SetCurrentViewLogDate(TimeRange tr)
        {
            cacheOperationHistoryHead[CacheNameLogDate] = tr;
        }

        /// <summary>
        /// With no stored window it returns an empty window 1000 days back. Its start equals its
        /// end, so no log passes SetDataSource's filter, and AddLogFileWatcher disables watching.
        /// </summary>
        private TimeRange GetCurrentViewLogDate()
        {
            try
            {

                if (cacheOperationHistoryHead.Contains(CacheNameLogDate))
                    return (TimeRange)cacheOperationHistoryHead[CacheNameLogDate];
            }
            catch
            {

            }
            return new TimeRange(DateTime.Now.Date.AddDays(-1000), DateTime.Now.Date.AddDays(-1000));
        }

        /// <summary>
        /// Writing this time is how both the loader and ReadUpdatedFile tell the timer that the
        /// grid needs rebuilding.
        /// </summary>
        private void SetHistoryLastLoadTime(DateTime t)
        {
            cacheOperationHistoryHead[CacheNameUpdateTime] = t;
            Application.DoEvents();
        }

        /// <summary>
        /// The default is yesterday's midnight, earlier than the initial LastOperationLogsShowTime
        /// (today's midnight), so before any load IsHaveUpdate reports nothing.
        /// </summary>
        private DateTime GetHistoryLastLoadTime()
        {
            try
            {

                if (cacheOperationHistoryHead.Contains(CacheNameUpdateTime))
                    return (DateTime)cacheOperationHistoryHead[CacheNameUpdateTime];
            }
            catch
            {

            }
            return DateTime.Now.Date.AddDays(-1);
        }

        /// <summary>
        /// Used only for the 100 ms throttle at the start of LoadAllLog.
        /// </summary>
        private void SetLastRefeshTime(DateTime t)
        {
            cacheOperationHistoryHead[CacheKeyLastRefreshTime] = t;
        }

        private DateTime GetLastRefeshTime()
        {
            try
            {

                if (cacheOperationHistoryHead.Contains(CacheKeyLastRefreshTime))
                    return (DateTime)cacheOperationHistoryHead[CacheKeyLastRefreshTime];
            }
            catch
            {

            }
            return DateTime.Now.Date.AddDays(-1);
        }

        /// <summary>
        /// Queuing a file also slides the last-hour window forward to the current time.
        /// </summary>
        private void AddUpdatingFile(string FileId, DateTime UpdTime)
        {
            cacheOperationUpdating[FileId] = UpdTime;
            UpdateCurrentTime();
        }

        /// <summary>
        /// Only for the last-hour slot ("-1"): recomputes the window from now and stores it, so new
        /// runs stay inside the window. Any error, such as no selected slot, is ignored.
        /// </summary>
        private void UpdateCurrentTime()
        {
            try
            {
                string FileterTime = ((GardetraSettings)cbTime.SelectedItem).ValueText;
                if (FileterTime == (-1).ToString())
                {
                    var logdate1 = DateTime.Now;
                    var logdate2 = DateTime.Now;
                    GetTimeRange(dtpLogDate.Value, FileterTime, ref logdate1, ref logdate2);
                    SetCurrentViewLogDate(new TimeRange(logdate1, logdate2));
                }
            }
            catch { }
        }

        private void RemoveUpdatingFileID(string FileId)
        {
            if (cacheOperationUpdating.Contains(FileId))
                cacheOperationUpdating.Remove(FileId);
        }

        /// <summary>
        /// True when a load or re-read has written a last-load time later than the last grid
        /// rebuild.
        /// </summary>
        private bool IsHaveUpdate()
        {
            return LastOperationLogsShowTime < GetHistoryLastLoadTime();
        }

        /// <summary>
        /// Empty string when no mapping group is selected, which means no group filter.
        /// </summary>
        private string GetMappingGroupID()
        {
            string ret = string.Empty;
            var SelObj = cbMappingGroup.SelectedItem as GroupSetting;
            if (SelObj != null)
                ret = SelObj.GroupID;
            return ret;
        }

        private string GetScheduleGroupID()
        {
            string ret = string.Empty;
            var SelObj = cbSchedulerGroup.SelectedItem as GroupSetting;
            if (SelObj != null)
                ret = SelObj.GroupID;
            return ret;
        }

        /// <summary>
        /// Builds the grid list from the cached logs. A log must start inside the view window, then
        /// match the schedule group and mapping group when these are set. With neither a mapping
        /// nor a status filter, every such log is added. Otherwise a mapping filter matches either
        /// MappingId or TargetMappingID, and a status filter compares the status name. The result
        /// is sorted by StartTime, newest first.
        /// </summary>
        void SetDataSource()
        {
            SortableBindingList<OperationLogs> bsLog = new SortableBindingList<OperationLogs>();

            string strFilterMapping = string.Empty;
            string strFilterStatus = string.Empty;
            string strMappingGroupID = string.Empty;
            string strScheduleGroupID = string.Empty;

            if (cbMapping.SelectedItem != null)
            {
                var SelObj = ((TableMappingSetting)cbMapping.SelectedItem);
                if (SelObj.MappingID != null)
                    strFilterMapping = SelObj.MappingID;
            }

            var ObjMappingGroup = cbMappingGroup.SelectedItem as GroupSetting;
            if (ObjMappingGroup != null)
                strMappingGroupID = ObjMappingGroup.GroupID;

            var ObjScheduleGroup = cbSchedulerGroup.SelectedItem as GroupSetting;
            if (ObjScheduleGroup != null)
                strScheduleGroupID = ObjScheduleGroup.GroupID;

            // A fixed mapping from SetFilterMappingId wins over the combo selection.
            if (!String.IsNullOrEmpty(_FilterMappingID))
                strFilterMapping = _FilterMappingID;

            if (cbStatus.SelectedItem != null)
                strFilterStatus = cbStatus.SelectedItem.ToString();

            var viewLogDateRange = GetCurrentViewLogDate();

            // Stamped before the scan so that any load time written while this rebuild runs still
            // counts as newer and triggers another rebuild.
            LastOperationLogsShowTime = DateTime.Now;
            IDictionaryEnumerator CacheOperationHistoryListEnum = (IDictionaryEnumerator)((IEnumerable)cacheOperationHistoryList).GetEnumerator();
            while (CacheOperationHistoryListEnum.MoveNext())
            {
                var Obj = (OperationLogs)CacheOperationHistoryListEnum.Value;
                {
                    if (Obj.StartTime < viewLogDateRange.StartTime || Obj.StartTime >= viewLogDateRange.EndTime)
                        continue;

                    if (!string.IsNullOrEmpty(strScheduleGroupID))
                    {
                        if (strScheduleGroupID != DataIntegratorUtils.NvlStr(Obj.ScheduleGroupID))
                            continue;
                    }

                    if (!string.IsNullOrEmpty(strMappingGroupID))
                    {
                        if (strMappingGroupID != DataIntegratorUtils.NvlStr(Obj.MappingGroupID))
                            continue;
                    }

                    if (strFilterMapping == string.Empty && strFilterStatus == string.Empty)
                    {
                        bsLog.Add(Obj);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strFilterMapping))
                        {
                            if (Obj.MappingId != strFilterMapping && Obj.TargetMappingID != strFilterMapping)
                                continue;
                        }
                        if (!string.IsNullOrEmpty(strFilterStatus))
                        {
                            if (Obj.Status.ToString() != strFilterStatus)
                                continue;
                        }
                        bsLog.Add(Obj);
                    }
                    Application.DoEvents();
                }
            }

            this.bsLog.DataSource = bsLog;
            this.bsLog.Sort = "StartTime DESC";
            dgvLog.DataSource = this.bsLog;
            dgvLog.Refresh();

            OnHistoryListChanged(null);
        }

        
        /// <summary>
        /// The time list is rebuilt first so the selected slot belongs to the new date's list
        /// before LoadAllLog reads it.
        /// </summary>
        private void dtpLogDate_ValueChanged(object sender, EventArgs e)
        {
            SetTimeList(dtpLogDate.Value.Date);
            if (chkAutoRefresh.Checked && IsActive)
                LoadAllLog(dtpLogDate.Value, ((GardetraSettings)cbTime.SelectedItem).ValueText);
        }

        /// <summary>
        /// Puts a status icon in the status column from the row's bound log; a status not listed
        /// leaves the cell value as it is.
        /// </summary>
        private void dgvLog_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == this.ColStatus.Index)
            {
                if (((OperationLogs)dgvLog.Rows[e.RowIndex].DataBoundItem).Status == OperationStatus.Started)
                {
                    e.Value = Resources.processing;
                }
                else if (((OperationLogs)dgvLog.Rows[e.RowIndex].DataBoundItem).Status == OperationStatus.Succeeded)
                {
                    e.Value = Resources.succeeded;
                }
                else if (((OperationLogs)dgvLog.Rows[e.RowIndex].DataBoundItem).Status == OperationStatus.Failed)
                {
                    e.Value = Resources.failed;
                }
                else if (((OperationLogs)dgvLog.Rows[e.RowIndex].DataBoundItem).Status == OperationStatus.Ended_With_Warnning)
                {
                    e.Value = Resources.warning_16;
                }

            }
        }

        private void LogViewer_Load(object sender, EventArgs e)
        {

        }

        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {

        }

        private void dgvLog_SelectionChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Re-filters the cached logs only; nothing is read from disk.
        /// </summary>
        private void cbMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDataSource();
        }

        private void cbStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDataSource();
        }

        /// <summary>
        /// Each tick first re-reads queued files, then attaches a watcher if none exists yet. It
        /// then shows the loading picture while a load runs or new data is waiting. Last, it
        /// rebuilds the grid and selects the first row's second cell. SetDataSource resets the show
        /// time, so each new load time causes only one rebuild.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (IsActive && IsAutoRefresh())
            {
                ReadUpdatedFile();
            }
            if (logWatcher == null && IsActive && IsAutoRefresh())
            {
                string strLogFolder = GetLogFolder(dtpLogDate.Value);
                AddLogFileWatcher(strLogFolder);
            }

            if ((IsHaveUpdate() && IsActive) || IsLoading())
            {
                pbLoading.Visible = true;
                Application.DoEvents();
            }
            else
            {
                pbLoading.Visible = false;
                Application.DoEvents();
            }

            if (IsHaveUpdate() && IsActive)
            {
                SetDataSource();
                if (dgvLog.Rows.Count > 0)
                    dgvLog.CurrentCell = dgvLog.Rows[0].Cells[1];
            }
        }



        private bool IsAutoRefresh()
        {
            return chkAutoRefresh.Checked;
        }

        /// <summary>
        /// Draws only a 15x15 status icon for each item, with no text; the blank first item gets
        /// the blank image.
        /// </summary>
        private void cbStatus_DrawItem(object sender, DrawItemEventArgs e)
        {
            //背景绘制
            e.DrawBackground();

            //获取ComboBox对象
            ComboBox com = (ComboBox)sender;

            if (e.Index > -1)
            {
                string text = com.Items[e.Index].ToString();

                Image img = Resources.blank;

                if (text == OperationStatus.Succeeded.ToString())
                {
                    img = Resources.succeeded;
                }
                else if (text == OperationStatus.Failed.ToString())
                {
                    img = Resources.failed;
                }
                else if (text == OperationStatus.Started.ToString())
                {
                    img = Resources.processing;
                }
                else if (text == OperationStatus.Ended_With_Warnning.ToString())
                {
                    img = Resources.warning_16;
                }
                e.Graphics.DrawImage(img, e.Bounds.X + 2, e.Bounds.Y + 2, 15, 15);
            }

            //焦点绘制
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Only clicks on the detail image column open the detail form; header clicks (row -1) are
        /// ignored.
        /// </summary>
        private void dgvLog_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == colBtnDetail.Index)
            {
                ShowDetail(e.RowIndex);
            }
        }

        /// <summary>
        /// One detail form, held in StudioUtils.frmDetail, is created on first use and reused for
        /// later rows; any error is shown as a message.
        /// </summary>
        void ShowDetail(int iRow)
        {
            try
            {
                var OperationLog = ((OperationLogs)dgvLog.Rows[iRow].DataBoundItem);
                if (StudioUtils.frmDetail == null)
                {
                    StudioUtils.frmDetail = new FrmLogDetail();
                }

                StudioUtils.frmDetail.OperationLog = OperationLog;
                StudioUtils.frmDetail.Show();
                StudioUtils.frmDetail.BringToFront();
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The manual refresh button is visible only while auto-refresh is off; turning
        /// auto-refresh on reloads at once if the control is active.
        /// </summary>
        private void chkAutoRefresh_CheckedChanged(object sender, EventArgs e)
        {

            btnRefresh.Visible = !chkAutoRefresh.Checked;

            if (chkAutoRefresh.Checked && IsActive)
                LoadAllLog(dtpLogDate.Value, ((GardetraSettings)cbTime.SelectedItem).ValueText);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadAllLog(dtpLogDate.Value, ((GardetraSettings)cbTime.SelectedItem).ValueText);
        }

        private void cbTime_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Skipped while SetTimeList is rebinding, so a rebuild does not start extra reloads.
            if (!isUpdatingTimeList && chkAutoRefresh.Checked && IsActive)
                LoadAllLog(dtpLogDate.Value, ((GardetraSettings)cbTime.SelectedItem).ValueText);
        }

        /// <summary>
        /// Double-clicking any data cell opens the same detail view as the detail column.
        /// </summary>
        private void dgvLog_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            ShowDetail(e.RowIndex);
        }

        private void cbSchedulerGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDataSource();
        }

        /// <summary>
        /// The mapping list is refreshed before filtering, so cbMapping offers only mappings of the
        /// new group when the grid is rebuilt.
        /// </summary>
        private void cbMappingGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetMappingComboBoxList();
            SetDataSource();
        }

    }
}
