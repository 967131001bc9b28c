/*
 * Shows, for one chosen day, when scheduled jobs will run and which mappings each run covers, as
 * an HTML table in an embedded browser. On load, and after each change to the date or a filter
 * combo box, RefreshSchedule reads the mapping, mapping-group and scheduler-group selections. It
 * asks GetList or GetAllList for the matching execution times and passes the sorted plans to
 * makeHtml. Schedule and mapping data come from the shared lists in StudioUtils, so the view
 * reflects whatever those lists hold at refresh time. NaviSchedule can narrow the form to a single
 * schedule before it loads; otherwise every enabled schedule is considered.
 */
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DataIntegratorStudio.Tools
{
#pragma warning disable IDE1006
    public partial class FrmViewSchedule : Form
    {
        /// <summary>
        /// Stays false until the first refresh in FrmViewSchedule_Load has run, so the change
        /// handlers ignore the selection and value events raised while the constructor builds and
        /// binds the combo boxes.
        /// </summary>
        private bool isFormShowing;
        /// <summary>
        /// When set, RefreshSchedule lists only this schedule's run times; when null, all schedules
        /// in StudioUtils.ScheduleSettingList are listed.
        /// </summary>
        public ScheduleSetting CurrentScheduleSetting { set; get; }
        /// <summary>
        /// Data source of cbMapping. SetMappingComboBoxList rebuilds it with an empty
        /// TableMappingSetting at index 0, ahead of the filtered mappings.
        /// </summary>
        SortableBindingList<TableMappingSetting> LstTableMappingSetting = new SortableBindingList<TableMappingSetting>();

        BindingList<GroupSetting> LstGroupSettingMapping;
        BindingList<GroupSetting> LstGroupSettingScheduler;

#pragma warning restore IDE1006

        /// <summary>
        /// One row of the view: a single execution time of one schedule. A schedule that runs three
        /// times on the chosen day yields three plans that share the same ScheduleSetting
        /// reference.
        /// </summary>
        private class ScheduleExecutePlan
        {
            public DateTime ExeTime { get; set; }

            public ScheduleSetting TargetScheduleSetting { get; set; }

            public ScheduleExecutePlan(DateTime exeTime, ScheduleSetting targetScheduleSetting)
            {
                this.ExeTime = exeTime;
                this.TargetScheduleSetting = targetScheduleSetting;
            }
        }

        /// <summary>
        /// SetMappingComboBoxList runs before the group combo boxes are loaded, so no mapping group
        /// is selected yet and the mapping list starts with every mapping.
        /// </summary>
        public FrmViewSchedule()
        {
            InitializeComponent();

            this.SetMappingComboBoxList();
            this.IniComponentsValue();
        }

        /// <summary>
        /// Applies the default form settings, then loads both group combo boxes and applies the
        /// default combo settings to them.
        /// </summary>
        private void IniComponentsValue()
        {
            //Form
            StudioUtils.SetDefaultForm(this, false);

            //Group
            this.lblSchedulerName.Location = this.cbSchedulerGroup.Location;
            // The name caption and label take the exact positions of the scheduler-group caption
            // and combo box. When NaviSchedule swaps their visibility, the single schedule's name
            // appears where the group filter was.
            this.lblSchedulerNameCaption.Location = this.lblSchedulerGroup.Location;

            // Hidden by default, because without NaviSchedule the form lists all schedules and the
            // scheduler-group filter is the control shown.
            this.lblSchedulerNameCaption.Visible = false;
            this.lblSchedulerName.Visible = false;

            this.LoadGroupListAll();

            StudioUtils.SetDefaultCmboBox(cbMappingGroup);
            StudioUtils.SetDefaultCmboBox(cbSchedulerGroup);
        }

        /// <summary>
        /// Fills the mapping-group and schedule-group combo boxes, one per setting file type,
        /// through StudioUtils.LoadGroupList.
        /// </summary>
        private void LoadGroupListAll()
        {
            StudioUtils.LoadGroupList(CommonEnums.SettingFileType.Mapping, this.LstGroupSettingMapping, cbMappingGroup);
            StudioUtils.LoadGroupList(CommonEnums.SettingFileType.Schedule, this.LstGroupSettingScheduler, cbSchedulerGroup);
        }

        /// <summary>
        /// Switches the form to single-schedule mode, with the schedule's name replacing the
        /// scheduler-group filter on screen. It does not redraw the view itself, so it must be
        /// called before the form loads for the first table to be limited to this schedule. The
        /// hidden scheduler-group combo box is still read by RefreshSchedule, and its selection
        /// still applies as a filter in GetList.
        /// </summary>
        public void NaviSchedule(ScheduleSetting currentScheduleSetting)
        {
            this.CurrentScheduleSetting = currentScheduleSetting;
            this.lblSchedulerNameCaption.Visible = true;
            this.lblSchedulerName.Visible = true;

            this.cbSchedulerGroup.Visible = false;
            this.lblSchedulerGroup.Visible = false;

            this.lblSchedulerName.Text = currentScheduleSetting.ScheduleName;
        }

        /// <summary>
        /// Rebuilds the mapping combo box for the currently selected mapping group, keeping the
        /// user's mapping choice when it is in the new list.
        /// </summary>
        public void SetMappingComboBoxList()
        {
            // The previous selection's id is captured before DataSource is replaced, because
            // assigning a new source changes the selection.
            string SelectedMappingId = string.Empty;
            if (this.cbMapping.SelectedItem != null)
            {
                SelectedMappingId = ((TableMappingSetting)(this.cbMapping.SelectedItem)).MappingID;
            }

            string FileterGroupID = this.GetMappingGroupID();

            // An empty group id keeps every mapping; otherwise only mappings whose GroupID equals
            // it exactly are kept. For example, with group "A" selected, mappings in groups "A",
            // "B" and no group reduce to the one in "A".
            List<TableMappingSetting> TempList = StudioUtils.TableMappingSettingList.Where(x => string.IsNullOrEmpty(FileterGroupID) || x.GroupID == FileterGroupID).ToList();
            this.LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(TempList);
            // The blank entry at index 0 is the no-mapping choice. RefreshSchedule reads its
            // MappingID, and when that is null or empty no mapping filter is applied.
            this.LstTableMappingSetting.Insert(0, new TableMappingSetting());
            this.cbMapping.DataSource = this.LstTableMappingSetting;
            StudioUtils.SetDefaultCmboBox(cbMapping);

            // When no mapping was selected, or the selected entry had no id, the selection left by
            // SetDefaultCmboBox stands.
            if (!string.IsNullOrEmpty(SelectedMappingId))
            {
                StudioUtils.SetComboBoxValue(cbMapping, SelectedMappingId);
            }
        }

        /// <summary>
        /// Returns the selected group's id, or an empty string when nothing is selected or the
        /// selected item is not a GroupSetting. Every caller treats empty as no group filter.
        /// </summary>
        private string GetMappingGroupID()
        {
            string FileterGroupID = string.Empty;
            var item = this.cbMappingGroup.SelectedItem as GroupSetting;
            if (item != null)
            {
                FileterGroupID = item.GroupID;
            }

            return FileterGroupID;
        }

        /// <summary>
        /// Applies the same rule as GetMappingGroupID to the scheduler-group combo box.
        /// </summary>
        private string GetScheduleGroupID()
        {
            string FileterGroupID = string.Empty;
            var item = this.cbSchedulerGroup.SelectedItem as GroupSetting;
            if (item != null)
            {
                FileterGroupID = item.GroupID;
            }

            return FileterGroupID;
        }

        public void SetMappingComboBoxList_bak()
        {
            this.LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(new List<TableMappingSetting>(StudioUtils.TableMappingSettingList));
            this.LstTableMappingSetting.Insert(0, new TableMappingSetting());
            this.cbMapping.DataSource = this.LstTableMappingSetting;
            StudioUtils.SetDefaultCmboBox(cbMapping);
        }

        /// <summary>
        /// Expands one schedule into its run times on targetDate. It returns an empty list if the
        /// schedule is disabled or fails any filter. A filter with an empty id is skipped, and the
        /// non-empty filters must all pass.
        /// </summary>
        private List<ScheduleExecutePlan> GetList(ScheduleSetting scheduleSetting ,DateTime targetDate,
            string searchMappingId, string searchMappingGroupId, string searchSchedulerGroupId)
        {
            List<ScheduleExecutePlan> ResultList = new List<ScheduleExecutePlan>();

            bool AddSchedule = scheduleSetting.IsEnable;

            // 스케줄러 그룹으로 조회시
            if (AddSchedule && !string.IsNullOrEmpty(searchSchedulerGroupId))
            {
                if (scheduleSetting.GroupID != searchSchedulerGroupId)
                {
                    AddSchedule = false;
                }
            }

            // 매핑으로 조회시
            if (AddSchedule && !string.IsNullOrEmpty(searchMappingId))
            {
                if (!IsScheduleContainsMapping(scheduleSetting, searchMappingId))
                {
                    AddSchedule = false;
                }
            }

            // 매핑 그룹으로 조회시
            if (AddSchedule && !string.IsNullOrEmpty(searchMappingGroupId))
            {
                if (!IsScheduleContainsMappingGroup(scheduleSetting, searchMappingGroupId))
                {
                    AddSchedule = false;
                }
            }

            // ResultList
            if (AddSchedule)
            {
                // Rebuilding the date from year, month and day drops the time of day that the
                // DateTimePicker value carries. GetExecuteTime therefore always receives midnight
                // of the chosen day; a picked value of 2:35 PM becomes 12:00 AM of the same day.
                List<DateTime> TempScheduleList = scheduleSetting
                            .GetExecuteTime(new DateTime(targetDate.Year, targetDate.Month, targetDate.Day));

                foreach (DateTime exeTime in TempScheduleList)
                {
                    ResultList.Add(new ScheduleExecutePlan(exeTime, scheduleSetting));
                }
            }


            // This sort also orders a single schedule's times when RefreshSchedule calls GetList
            // directly.
            return ResultList.OrderBy(x => x.ExeTime).ToList();
        }

        /// <summary>
        /// Makes an exact, case-sensitive comparison against each id in TargetMappingTasks; an
        /// empty task list never matches.
        /// </summary>
        private bool IsScheduleContainsMapping(ScheduleSetting scheduleSetting, string TargetMappingId)
        {
            for (int j = 0; j < scheduleSetting.TargetMappingTasks.Count; j++)
            {
                if (TargetMappingId == scheduleSetting.TargetMappingTasks[j])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the plans of every schedule in StudioUtils.ScheduleSettingList, each filtered
        /// by GetList, then sorts the combined list by time. OrderBy is stable, so two schedules
        /// running at the same time keep their order from ScheduleSettingList.
        /// </summary>
        private List<ScheduleExecutePlan> GetAllList(DateTime targetDate,
            string searchMappingId, string searchMappingGroupId, string searchSchedulerGroupId)
        {
            List<ScheduleExecutePlan> ResultList = new List<ScheduleExecutePlan>();

            foreach (ScheduleSetting scheduleSetting in StudioUtils.ScheduleSettingList)
            {
                ResultList.AddRange(this.GetList(scheduleSetting, targetDate,
                    searchMappingId, searchMappingGroupId, searchSchedulerGroupId));
            }

            return ResultList.OrderBy(x => x.ExeTime).ToList();
        }

        /// <summary>
        /// True when at least one of the schedule's mapping ids resolves in
        /// StudioUtils.TableMappingSettingList to a mapping of the given group. Ids with no
        /// matching mapping are ignored.
        /// </summary>
        private bool IsScheduleContainsMappingGroup(ScheduleSetting scheduleSetting, string targetGroupId)
        {
            foreach (var mappingId in scheduleSetting.TargetMappingTasks)
            {
                var item = StudioUtils.TableMappingSettingList.FirstOrDefault(x => x.MappingID == mappingId);
                if (item != null && item.GroupID == targetGroupId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the complete HTML page shown in webBrowser1: a styled table with one row per
        /// plan, in the order given. The mapping filters are applied again for each row, so the
        /// Mapping cell lists only the schedule's mappings that pass both the mapping-id and the
        /// mapping-group filter.
        /// </summary>
        private string makeHtml(List<ScheduleExecutePlan> scheduleExecutePlanList, string searchMappingGroupId, string searchMappingId)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<html>" + Environment.NewLine);
            sb.AppendLine("<head>" + Environment.NewLine);
            sb.AppendLine("<style type=\"text/css\">" + Environment.NewLine);
            sb.AppendLine("<!--" + Environment.NewLine);

            // When a font is configured, it is written into the style sheet so the page uses the
            // application's font; otherwise the browser default applies.
            string fontName = StudioUtils.GetFontName();
            if (!(string.IsNullOrEmpty(fontName)))
            {
                sb.AppendLine(" html, body { " + Environment.NewLine);
                sb.AppendLine("     font-family: \"" + fontName + "\", sans-serif;" + Environment.NewLine);
                sb.AppendLine(" }" + Environment.NewLine);
            }

            sb.AppendLine("table.list {" + Environment.NewLine);
            sb.AppendLine("  background-color: #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("  position: relative;" + Environment.NewLine);            
            sb.AppendLine("  border-collapse:collapse; border-spacing:1px;border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("table.list th {" + Environment.NewLine);
            sb.AppendLine("  padding:6px 20px;" + Environment.NewLine);
            sb.AppendLine("  font-weight: bold;" + Environment.NewLine);         
            sb.AppendLine("  background-color: #4682b4;" + Environment.NewLine);
            sb.AppendLine("  color: #ffffff;" + Environment.NewLine);
            // Sticky header cells stay at the top of the table while the list scrolls.
            sb.AppendLine("  position: sticky;" + Environment.NewLine);
            sb.AppendLine("  top: 0;" + Environment.NewLine);

            sb.AppendLine("  border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("table.list td {" + Environment.NewLine);
            sb.AppendLine("  padding: 4px 20px;" + Environment.NewLine);
            sb.AppendLine("  background-color: #f5fffa;" + Environment.NewLine);
            sb.AppendLine("  border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("table.list td.even {" + Environment.NewLine);
            sb.AppendLine("  background-color: #ffffff;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("-->" + Environment.NewLine);
            sb.AppendLine("</style>" + Environment.NewLine);
            sb.AppendLine("</head>" + Environment.NewLine);

            // Suppresses the browser's right-click menu in the embedded view.
            sb.AppendLine("<body oncontextmenu=\"return false;\">" + Environment.NewLine);

            sb.AppendLine("<table class=\"list\">" + Environment.NewLine);

            sb.AppendLine("<thead><tr><th>DateTime</th><th>Scheduler</th><th>Mapping</th></tr></thead><tbody>" + Environment.NewLine);

            for (int i = 0; i < scheduleExecutePlanList.Count; i++)
            {
                string TempTr = "<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>";
                // Rows at even indexes, starting with the first row, use the "even" cells with a
                // white background. Odd rows keep the background from the table.list td rule.
                if(i%2==0)
                {
                    TempTr = "<tr><td class=\"even\">{0}</td><td class=\"even\">{1}</td><td class=\"even\">{2}</td></tr>";
                }

                var TempSetting = scheduleExecutePlanList[i].TargetScheduleSetting;

                string TempScheduleName = TempSetting.ScheduleName;

                StringBuilder TempMappingName = new StringBuilder();
    
                for (int j = 0; j < TempSetting.TargetMappingTasks.Count; j++)
                {
                    string TempMappingId = TempSetting.TargetMappingTasks[j];
                    TableMappingSetting TempMapping = new TableMappingSetting();
                    // A mapping id that FindTableMappingSettingByID cannot resolve adds nothing to
                    // the cell.
                    if (DataIntegratorUtils.FindTableMappingSettingByID(StudioUtils.TableMappingSettingList, TempMappingId, ref TempMapping))
                    {
                        bool FindTableMapping = true;
        
                        if (!string.IsNullOrEmpty(searchMappingId))
                        {
                            if (TempMappingId != searchMappingId)
                            {
                                FindTableMapping = false;
                            }
                        }
        
                        if (!string.IsNullOrEmpty(searchMappingGroupId))
                        {
                            if (TempMapping.GroupID != searchMappingGroupId)
                            {
                                FindTableMapping = false;
                            }
                        }
        
                        // Take a schedule with mapping M1 in group A and M2 in group B. Searched
                        // by group A alone, the cell shows only M1. Searched by mapping M2 plus
                        // group A, GetList keeps the row because each filter matches some mapping,
                        // but the cell is empty.
                        if (FindTableMapping)
                        {
                            // A line break follows each name, so several mappings stack vertically
                            // in one cell.
                            TempMappingName.Append(TempMapping.MappingName).Append("<br />");
                        }
                    }
                }

                // ExeTime is formatted by string.Format with the current culture's default
                // DateTime format.
                sb.AppendLine(string.Format(TempTr, scheduleExecutePlanList[i].ExeTime, TempScheduleName, TempMappingName.ToString()) + Environment.NewLine);
            }

            sb.AppendLine("</tbody></table>" + Environment.NewLine);

            sb.AppendLine("</body>" + Environment.NewLine);
            sb.AppendLine("</html>" + Environment.NewLine);

            return sb.ToString();
        }

        private string makeHtml_bak(List<ScheduleExecutePlan> ScheduleExecutePlanList, string SearchMappingGroupId,  string SearchSchedulerGroupId, string SearchMappingId)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<html>" + Environment.NewLine);
            sb.AppendLine("<head>" + Environment.NewLine);
            sb.AppendLine("<style type=\"text/css\">" + Environment.NewLine);
            sb.AppendLine("<!--" + Environment.NewLine);

            string fontName = StudioUtils.GetFontName();
            if (!(string.IsNullOrEmpty(fontName)))
            {
                sb.AppendLine(" html, body { " + Environment.NewLine);
                sb.AppendLine("     font-family: \"" + fontName + "\", sans-serif;" + Environment.NewLine);
                sb.AppendLine(" }" + Environment.NewLine);
            }

            sb.AppendLine("table.list {" + Environment.NewLine);
            sb.AppendLine("  background-color: #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("  position: relative;" + Environment.NewLine);
            sb.AppendLine("  border-collapse:collapse; border-spacing:1px;border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("table.list th {" + Environment.NewLine);
            sb.AppendLine("  padding:6px 20px;" + Environment.NewLine);
            sb.AppendLine("  font-weight: bold;" + Environment.NewLine);
            sb.AppendLine(" background-color: #4682b4;" + Environment.NewLine);
            sb.AppendLine(" color: #ffffff;" + Environment.NewLine);
            sb.AppendLine(" position: sticky;" + Environment.NewLine);
            sb.AppendLine("  top: 0;" + Environment.NewLine);
            sb.AppendLine(" border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("table.list td {" + Environment.NewLine);
            sb.AppendLine("  padding: 4px 20px;" + Environment.NewLine);
            sb.AppendLine("background-color: #f5fffa;" + Environment.NewLine);
            sb.AppendLine(" border:1px solid #f5f5f5;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine("table.list td.even {" + Environment.NewLine);
            sb.AppendLine("background-color: #ffffff;" + Environment.NewLine);
            sb.AppendLine("}" + Environment.NewLine);

            sb.AppendLine(".searchtarget { background-color: #fffacd;}" + Environment.NewLine);

            sb.AppendLine("-->" + Environment.NewLine);
            sb.AppendLine("</style>" + Environment.NewLine);
            sb.AppendLine("</head>" + Environment.NewLine);

            sb.AppendLine("<body oncontextmenu=\"return false; \">" + Environment.NewLine);

            sb.AppendLine("<table class=\"list\">" + Environment.NewLine);

            sb.AppendLine("<thead><tr><th>DateTime</th><th>Scheduler</th><th>Mapping</th></tr></thead><tbody>" + Environment.NewLine);

            for (int i = 0; i < ScheduleExecutePlanList.Count; i++)
            {
                Console.WriteLine(string.Format("<tr><td>{0}</td></tr>", ScheduleExecutePlanList[i].ExeTime));

                string TempTr = "<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>";
                if (i % 2 == 0)
                {
                    TempTr = "<tr><td class=\"even\">{0}</td><td class=\"even\">{1}</td><td class=\"even\">{2}</td></tr>";
                }

                var TempSetting = ScheduleExecutePlanList[i].TargetScheduleSetting;

                string TempScheduleName = TempSetting.ScheduleName;
                string TempMappingName = string.Empty;

                for (int j = 0; j < TempSetting.TargetMappingTasks.Count; j++)
                {
                    string TempMappingId = TempSetting.TargetMappingTasks[j];
                    TableMappingSetting TempMapping = new TableMappingSetting();
                    if (DataIntegratorUtils.FindTableMappingSettingByID(StudioUtils.TableMappingSettingList, TempMappingId, ref TempMapping))
                    {
                        if (SearchMappingId == TempMappingId)
                        {
                            TempMappingName += "<span class=\"searchtarget\" >" + TempMapping.MappingName + "</span><br />";
                        }
                        else
                        {
                            TempMappingName += TempMapping.MappingName + "<br />";
                        }
                    }
                }

                sb.AppendLine(string.Format(TempTr, ScheduleExecutePlanList[i].ExeTime, TempScheduleName, TempMappingName) + Environment.NewLine);
            }

            sb.AppendLine("</tbody></table>" + Environment.NewLine);

            sb.AppendLine("</body>" + Environment.NewLine);
            sb.AppendLine("</html>" + Environment.NewLine);

            return sb.ToString();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The first refresh runs before isFormShowing is set, so change events raised during it
        /// are still ignored. After that, every filter or date change redraws the table.
        /// </summary>
        private void FrmViewSchedule_Load(object sender, EventArgs e)
        {
            this.RefreshSchedule();
            this.isFormShowing = true;
        }

        /// <summary>
        /// Redraws for the newly picked day once the form has loaded.
        /// </summary>
        private void dtpLogDate_ValueChanged(object sender, EventArgs e)
        {
            if (this.isFormShowing)
            {
                this.RefreshSchedule();
            }
        }

        /// <summary>
        /// Reads the current filters and redraws the whole page. With CurrentScheduleSetting set,
        /// only that schedule is expanded; otherwise all schedules are. The scheduler-group filter
        /// is passed in both cases.
        /// </summary>
        private void RefreshSchedule()
        {
            string SearchMappingId = string.Empty;
            if (this.cbMapping.SelectedItem != null)
            {
                // The blank first entry also passes through this cast, and its MappingID decides
                // whether a mapping filter applies.
                SearchMappingId = ((TableMappingSetting)(this.cbMapping.SelectedItem)).MappingID;
            }

            string SearchMappingGroupId = this.GetMappingGroupID();
            string SearchSchedulerGroupId = this.GetScheduleGroupID();

            string HtmlText = string.Empty;
            
            if(this.CurrentScheduleSetting != null)
            {     
                HtmlText = makeHtml(this.GetList(this.CurrentScheduleSetting, this.dtpLogDate.Value, SearchMappingId, SearchMappingGroupId, SearchSchedulerGroupId),
                                                SearchMappingGroupId, SearchMappingId);
            }
            else
            {
                HtmlText = makeHtml(this.GetAllList(this.dtpLogDate.Value, SearchMappingId, SearchMappingGroupId, SearchSchedulerGroupId),
                                                SearchMappingGroupId, SearchMappingId);
            }            

            // Hands the finished HTML to StudioUtils.navigeteHtml for display in webBrowser1.
            StudioUtils.navigeteHtml(this.webBrowser1, HtmlText);
        }

        /// <summary>
        /// Redraws when another mapping is chosen, once the form has loaded.
        /// </summary>
        private void cbMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.isFormShowing)
            {
                this.RefreshSchedule();
            }
        }

        /// <summary>
        /// The mapping list is rebuilt first, so it offers only mappings of the new group.
        /// Replacing its DataSource can raise cbMapping's SelectedIndexChanged, which also
        /// refreshes, before this handler's own refresh runs.
        /// </summary>
        private void cbMappingGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.isFormShowing)
            {
                this.SetMappingComboBoxList();
                this.RefreshSchedule();
            }
        }

        /// <summary>
        /// Redraws with the new scheduler-group filter once the form has loaded.
        /// </summary>
        private void cbSchedulerGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.isFormShowing)
            {
                this.RefreshSchedule();
            }
        }
    }
#pragma warning restore IDE1006
}
