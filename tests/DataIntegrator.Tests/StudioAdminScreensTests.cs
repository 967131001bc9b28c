/*
 * Drives Studio's WinForms admin screens in-process against a TestConfig folder: schedules,
 * incremental mode, the log viewer, worker agent and high-availability rules, the mapping
 * overview, the licence screen and backup import. Open writes connection SRC, schedule S1 and
 * optionally a primary agent, then points StudioUtils.SystemSettings at the config and reloads
 * Studio's lists, so it has to run before any form is built. Private controls are reached by
 * reflection through Field and slow screens are waited on with Pump. Messages closes message boxes
 * from a timer and collects their text, so that calls which open a modal box still return.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Setting;
using DataIntegratorStudio.Tools;
using Xunit;

namespace DataIntegrator.Tests {
    /// <summary>Studio's admin screens (agents, licence, schedules, logs, import) on a config folder made by the project's own code.</summary>
    public class StudioAdminScreensTests {
        /// <summary>
        /// Reads an instance field by name, public or not, and casts it; with an unknown name
        /// GetField returns null and the GetValue call throws.
        /// </summary>
        static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);

        /// <summary>
        /// Pumps the message loop every 50 ms until done returns true or the limit of seconds
        /// passes. A timeout returns silently, so callers assert the condition themselves
        /// afterwards.
        /// </summary>
        static void Pump(Func<bool> done, int seconds = 15) {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        }

        /// <summary>Runs action; the text of every message box it shows is collected and the box closed.</summary>
        internal static List<string> Messages(Action action) {
            var texts = new List<string>();
            // A WinForms timer ticks through the message loop, so it still fires while a modal box
            // runs its own loop inside action.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => {
                // Boxes are found by a type name containing "MessageBox"; the list is copied first
                // because Close changes OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList()) {
                    var field = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    // The text comes from a non-public msgbox_text field when the form type has
                    // one, and otherwise from the form's caption.
                    texts.Add((string)field?.GetValue(f) ?? f.Text);
                    f.Close();
                }
            };
            timer.Start();
            // The timer is disposed even if action throws; texts lists the boxes in the order they
            // were closed.
            try { action(); } finally { timer.Dispose(); }
            return texts;
        }

        /// <summary>A config folder as Studio loads it: the management key, two PostgreSQL connections, a daily schedule, agent localhost.</summary>
        static TestConfig Open(bool primaryAgent = false) {
            var config = new TestConfig();
            // The worker basic setting is config.Basic, so the screens and the agent file see the
            // same agent.
            config.System.WorkerBasicSetting = config.Basic;
            config.Save(config.Postgres("SRC"), CommonEnums.SettingFileType.Connection, "SRC");
            // Daily schedule starting at 06:00 today, valid from yesterday to 30 days ahead, with
            // an empty list of mapping tasks.
            config.Save(new ScheduleSetting { ScheduleID = "S1", ScheduleName = "daily", IsEnable = true, ScheduleStartType = CommonEnums.ScheduleType.Daily,
                StartTime = DateTime.Today.AddHours(6), PeriodFrom = DateTime.Today.AddDays(-1), PeriodTo = DateTime.Today.AddDays(30), TargetMappingTasks = new List<string>() },
                CommonEnums.SettingFileType.Schedule, "S1");
            // A primary agent named "other" lets a test check that a second primary is refused.
            if (primaryAgent)
                config.Save(new WorkerAgentSetting { WorkerAgentID = "other", WorkerAgentName = "other", HighAvailabilityNodeType = CommonEnums.HighAvailabilityNode.Primary },
                    CommonEnums.SettingFileType.WorkerAgent, "other");
            // Studio works from these static settings and lists, so the saves above have to come
            // first and the reload has to follow them.
            StudioUtils.SystemSettings = config.System;
            FrmMain.LoadSettingLists();
            return config;
        }

        [StudioScreenFact]
        public void ScheduleListShowsTheRunTimesOfTheDay() {
            using (var config = Open())
            using (var form = new FrmViewSchedule()) {
                form.Show();
                Application.DoEvents();
                // The page text is read from the control named webBrowser1Text, searched for
                // through all child controls.
                var page = form.Controls.Find("webBrowser1Text", true).Single().Text;
                Assert.Contains("daily", page);
                Assert.Contains(DateTime.Today.AddHours(6).ToString(), page);
            }
        }

        [StudioScreenFact]
        public void IncrementalModeIsSavedToTheSchedule() {
            using (var config = Open())
            using (var form = new FrmScheduleIncrementalSettings { Schedule = StudioUtils.ScheduleSettingList.Single() }) {
                // Before any change the schedule reports UnifiedWatermark.
                Assert.Equal(CommonEnums.SchedulerIncrementalExeMode.UnifiedWatermark, form.IncrementalExeMode);
                form.Show();
                form.IncrementalExeMode = CommonEnums.SchedulerIncrementalExeMode.PerTaskWatermark;
                Field<Button>(form, "btnApply").PerformClick();
                // The mode is read back from the folder, which shows that Apply wrote the schedule
                // file.
                Assert.Equal(CommonEnums.SchedulerIncrementalExeMode.PerTaskWatermark, DataIntegratorUtils.LoadScheduleSettingList(config.ConfigFolder).Single().IncrementalExeMode);
            }
        }

        [StudioScreenFact]
        public void LogViewerListsTheRunsOfTheChosenTimeAndOpensTheDetail() {
            using (var config = Open()) {
                // The source holds one row (1,'a'), so the run gives HaveData and exactly one log
                // entry.
                TestConfig.PostgresTable("adm_src", "(1,'a')");
                TestConfig.PostgresTable("adm_dst");
                var mapping = new TableMappingSetting { MappingID = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Mapping), MappingName = "adm", ConnectionIDFrom = "SRC", ConnectionIDTo = "SRC",
                    SchemaNameFrom = "public", TableNameFrom = "adm_src", SchemaNameTo = "public", TableNameTo = "adm_dst",
                    SelectMode = CommonEnums.SelectTableMode.Table, UpdateMode = CommonEnums.DataUpdateMode.Append,
                    ColumnMappings = new List<ColumnMappingSetting> { new ColumnMappingSetting { ColumnNameFrom = "id", ColumnNameTo = "id" }, new ColumnMappingSetting { ColumnNameFrom = "name", ColumnNameTo = "name" } } };
                Assert.Equal(CommonEnums.MappingWorkResult.HaveData, config.Run(mapping, StudioUtils.ConnectionSettingList));
                using (var form = new FrmLogViewer()) {
                    var viewer = Field<DataIntegratorStudio.Components.LogViewer>(form, "logViewer1");
                    var time = Field<ComboBox>(viewer, "cbTime");
                    form.Show();
                    // Pump waits until the viewer lists the run, and the assert after it fails if
                    // that never happened.
                    Pump(() => viewer.LogCount == 1);
                    Assert.Equal(1, viewer.LogCount);
                    System.Threading.Thread.Sleep(200);
                    // At hour 14 this gives index 1 + 26 % 24 = 3; the +12 keeps the chosen entry
                    // half a day away from the current hour at any time of day.
                    time.SelectedIndex = 1 + (DateTime.Now.Hour + 12) % 24; // an hour of today away from now: the run is not in it
                    Pump(() => viewer.LogCount == 0);
                    Assert.Equal(0, viewer.LogCount);

                    var grid = Field<DataGridView>(viewer, "dgvLog");
                    System.Threading.Thread.Sleep(200);
                    // The last entry of cbTime is used for the whole day, so the run shows up
                    // again.
                    time.SelectedIndex = time.Items.Count - 1; // the whole day
                    Pump(() => viewer.LogCount == 1);
                    // The detail form is given the grid's first bound row directly, without a
                    // click, and its text must report Succeeded.
                    var detail = new FrmLogDetail { OperationLog = (OperationLogs)grid.Rows[0].DataBoundItem };
                    Assert.Contains("Succeeded", Field<RichTextBox>(detail, "txtLogDetail").Text);
                    detail.Dispose();
                }
            }
        }

        [StudioScreenFact]
        public void AgentSettingsSaveAndTheHighAvailabilityRulesHold() {
            using (var config = Open(primaryAgent: true))
            using (var form = new FrmWorkerAgentSetting(config.BasicSettingPath)) {
                // another agent of the folder is primary: this one may not be primary too, and HA needs the customer-managed key
                form.Show();
                // HA switched on with primary chosen and a failover threshold of 3: the save must
                // show only the warning that a primary already exists.
                Field<DataIntegratorStudio.Components.PictureCheckBox>(form, "pchkHaOn").Checked = true;
                Field<RadioButton>(form, "rbHaPrimary").Checked = true;
                Field<TextBox>(form, "txtFailoverThreshold").Text = "3";
                Assert.Equal(new[] { DataIntegratorStudio.Properties.Resources.MsgWarnPrimaryAgentAlreadyExists }, Messages(() => Field<Button>(form, "btnSave").PerformClick()));
                // As secondary the primary check passes, and the save stops at the management-key
                // message instead.
                Field<RadioButton>(form, "rbHaSecondary").Checked = true;
                Assert.Equal(new[] { ManagementKeyUi.Text("Cluster") }, Messages(() => Field<Button>(form, "btnSave").PerformClick()));
                // Both saves were refused, so only the "other" agent file is in the folder.
                Assert.Single(DataIntegratorUtils.LoadWorkerAgentSettingList(config.ConfigFolder));
            }
            using (var config = Open())
            using (var form = new FrmWorkerAgentSetting(config.BasicSettingPath)) {
                form.Show();
                // HA is left as it is in this folder, which has no primary; the save writes
                // LogKeepDays into the basic settings file and the agent name into the agent list.
                Field<TextBox>(form, "txtLogKeepDays").Text = "30";
                Field<TextBox>(form, "txtWorkerAgentName").Text = "agent one";
                // The messages are collected only so that any box raised by the save gets closed;
                // their text is not checked.
                var messages = Messages(() => Field<Button>(form, "btnSave").PerformClick());
                Assert.Equal(30, DataIntegratorUtils.LoadWorkerBasicSetting(config.BasicSettingPath).LogKeepDays);
                using (var list = new FrmWorkerAgentList(config.ConfigFolder)) {
                    list.Show();
                    var grid = list.Controls.Find("dgvWorkerAgent", true).OfType<DataGridView>().Single();
                    // The agent list shows a single agent, and it has the name just saved.
                    Assert.Equal("agent one", ((WorkerAgentSetting)grid.Rows.Cast<DataGridViewRow>().Single().DataBoundItem).WorkerAgentName);
                }
            }
        }

        [StudioScreenFact]
        public void AgentIdShowsWholeAndHighAvailabilityAsksForTheCustomerKey() {
            using (var config = Open()) {
                // A freshly generated ID gives the label its full-length text.
                config.Basic.WorkerAgentID = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.WorkerAgent);
                using (var form = new FrmWorkerAgentSetting(config.BasicSettingPath)) {
                    form.Show();
                    var id = Field<Label>(form, "lblAgentID");
                    // PreferredWidth no larger than Width means the ID is not cut off; the ID text
                    // is used as the failure message.
                    Assert.True(id.PreferredWidth <= id.Width, id.Text);
                    // HA on with the system-managed key: the save is refused with the message of its own
                    Field<DataIntegratorStudio.Components.PictureCheckBox>(form, "pchkHaOn").Checked = true;
                    Field<TextBox>(form, "txtFailoverThreshold").Text = "3";
                    // The expected text is read by the resource name ManagementKeyCluster.
                    Assert.Equal(new[] { DataIntegratorStudio.Properties.Resources.ResourceManager.GetString("ManagementKeyCluster") },
                        Messages(() => Field<Button>(form, "btnSave").PerformClick()));
                }
            }
        }

        [StudioScreenFact]
        public void MappingOverviewShowsTheMappingChosenInTheList() {
            using (var config = Open()) {
                // Two mappings are saved to the folder, and only "second" may appear in the
                // overview.
                foreach (string name in new[] { "first", "second" })
                    config.Save(new TableMappingSetting { MappingID = name, MappingName = name, ConnectionIDFrom = "SRC", ConnectionIDTo = "SRC", SchemaNameFrom = "public",
                        TableNameFrom = name + "_src", SchemaNameTo = "public", TableNameTo = name + "_dst", SelectMode = CommonEnums.SelectTableMode.Table,
                        ColumnMappings = new List<ColumnMappingSetting> { new ColumnMappingSetting { ColumnNameFrom = "id", ColumnNameTo = "id" } } }, CommonEnums.SettingFileType.Mapping, name);
                // The lists are reloaded so that Studio sees the two mappings that were just
                // saved.
                FrmMain.LoadSettingLists();
                var pages = new List<string>();
                // CreateInstance with true also allows a non-public parameterless constructor of
                // FrmMain.
                using (var main = (FrmMain)Activator.CreateInstance(typeof(FrmMain), true))
                using (var timer = new Timer { Interval = 200 }) {
                    // the user ticks "second" in the selection screen and adds it; the overview it opens is read and closed
                    timer.Tick += (s, e) => {
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
                            // In the visible selection screen, column 0 is set to "1" for "second"
                            // and "0" for every other row before Add is clicked.
                            if (f is FrmMappingSelect select && select.Visible) {
                                foreach (DataGridViewRow row in Field<DataGridView>(select, "dgvMapping").Rows)
                                    row.Cells[0].Value = ((TableMappingSetting)row.DataBoundItem).MappingName == "second" ? "1" : "0";
                                Field<Button>(select, "btnAdd").PerformClick();
                            }
                            // The overview's page text is recorded and the form closed, which lets
                            // the menu call return.
                            if (f is FrmMappingDetailView view && view.Visible) {
                                pages.Add(view.Controls.Find("webBrowser1Text", true).Single().Text);
                                view.Close();
                            }
                        }
                    };
                    main.Show();
                    timer.Start();
                    // The menu item is clicked inside Messages, and no message box may appear
                    // during the whole flow.
                    Assert.Empty(Messages(() => ((ToolStripMenuItem)main.MainMenuStrip.Items["menuTools"]).DropDownItems["menuMappingDetailView"].PerformClick()));
                }
                // Exactly one overview must have opened.
                string page = Assert.Single(pages);
                Assert.Contains("second_dst", page);
                // No trace of "first" may appear, so the overview shows only the mapping that was
                // selected.
                Assert.DoesNotContain("first", page);
            }
        }

        [StudioScreenFact]
        public void LicenceShowsTheCountsAndRefusesAnInvalidFile() {
            using (var config = Open())
            using (var form = new FrmLicense()) {
                form.Show();
                // One connection (SRC) and no mappings in the folder give counts that start with
                // "1 / " and "0 / ".
                Assert.StartsWith("1 / ", Field<Label>(form, "lblConnectionsCount").Text);
                Assert.StartsWith("0 / ", Field<Label>(form, "lblMappingsCount").Text);
                var number = Field<TextBox>(form, "txtLicenseNo");
                number.Text = "SD0000ZALDABEX000000";
                string file = Path.Combine(config.Root, "gardetra.lic");
                // A file holding plain text instead of a licence must be rejected when Open is
                // clicked.
                File.WriteAllText(file, "not a licence");
                Field<TextBox>(form, "txtLicenseFile").Text = file;
                number.Text = "SD0000ZALDABEX000001";
                var messages = Messages(() => Field<Button>(form, "btnOpen").PerformClick());
                Assert.Equal(new[] { DataIntegratorStudio.Properties.Resources.MsgErrorInvalidLicenseFile }, messages);
                // After the rejected file, registration must stay disabled.
                Assert.False(Field<Button>(form, "btnRegistrate").Enabled);
            }
        }

        [StudioScreenFact]
        public void ImportWritesTheConnectionsOfABackupIntoThisFolder() {
            using (var other = new TestConfig())
            using (var config = Open()) {
                other.Save(new ConnectionTaskSetting { ConnectionID = "CSV", ConnectionName = "csv", DbType = CommonEnums.DatabaseType.CSV, DbAccessWay = CommonEnums.AccessWay.File },
                    CommonEnums.SettingFileType.Connection, "CSV");
                string zip = Path.Combine(other.Root, "backup.zip");
                // The whole config folder of the other TestConfig is zipped to act as the backup.
                ZipFile.CreateFromDirectory(other.ConfigFolder, zip);
                using (var form = new FrmImportConfigs { BackupFileName = zip }) {
                    form.Show();
                    // Import writes the backup's connections into this folder next to the existing
                    // SRC.
                    Field<Button>(form, "btnImport").PerformClick();
                }
                // The IDs are sorted, so the check does not depend on load order: SRC stays and
                // CSV is added.
                Assert.Equal(new[] { "CSV", "SRC" }, DataIntegratorUtils.LoadConnectionSettingList(config.ConfigFolder).Select(c => c.ConnectionID).OrderBy(x => x));
            }
        }
    }
}
