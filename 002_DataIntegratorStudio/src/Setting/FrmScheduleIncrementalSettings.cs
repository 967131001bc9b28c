/*
 * A dialog for choosing how incremental schedule runs get their watermark: one unified watermark
 * or one per task. IncrementalExeMode maps that choice onto two radio buttons. Assigning Schedule
 * loads the schedule's mode into the buttons. Apply then writes the chosen mode back into that
 * same schedule object and saves it to the schedule's settings file before closing with OK.
 * Without a schedule, Apply only closes with OK, and the caller reads IncrementalExeMode itself.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;
using System.Windows.Forms;
using DataIntegratorStudio.Common;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmScheduleIncrementalSettings : Form
    {
        public FrmScheduleIncrementalSettings()
        {
            InitializeComponent();
            IniComponentsPosition();
        }

        private void IniComponentsPosition()
        {
            StudioUtils.SetDefaultForm(this, false);
        }

        /// <summary>
        /// The getter treats any state other than per-task checked as Unified. The setter checks
        /// Unified for any value other than PerTaskWatermark. The two buttons share one group box,
        /// so checking one unchecks the other.
        /// </summary>
        public CommonEnums.SchedulerIncrementalExeMode IncrementalExeMode
        {
            get => rbPerTaskWatermark.Checked
                ? CommonEnums.SchedulerIncrementalExeMode.PerTaskWatermark
                : CommonEnums.SchedulerIncrementalExeMode.UnifiedWatermark;
            set
            {
                if (value == CommonEnums.SchedulerIncrementalExeMode.PerTaskWatermark)
                    rbPerTaskWatermark.Checked = true;
                else
                    rbUnifiedWatermark.Checked = true;
            }
        }

        /// <summary>
        /// 設定するスケジュール。設定されていれば、適用で差分実行モードをそのスケジュールの設定ファイルに保存する。
        /// </summary>
        public ScheduleSetting Schedule
        {
            get => schedule;
            set
            {
                schedule = value;
                // A null schedule is stored but leaves the radio buttons as they were.
                if (value != null) IncrementalExeMode = value.IncrementalExeMode;
            }
        }

        private ScheduleSetting schedule;

        private void btnApply_Click(object sender, EventArgs e)
        {
            if (schedule != null)
            {
                try
                {
                    schedule.IncrementalExeMode = IncrementalExeMode;
                    // The file path is built from the worker config path, the Schedule file type
                    // and the schedule's ID.
                    string fileName = DataIntegratorUtils.GetSettingFileName(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                        CommonEnums.SettingFileType.Schedule, schedule.ScheduleID);
                    schedule.WriteToXml(fileName, typeof(ScheduleSetting), StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);
                }
                catch (Exception ex)
                {
                    // On failure the error is shown and the dialog stays open with no
                    // DialogResult, so the user can retry or cancel.
                    StudioUtils.ShowErrorMsg(ex.Message);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
