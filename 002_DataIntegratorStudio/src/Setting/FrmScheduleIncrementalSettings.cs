using DataIntegratorCommon.Common;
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
        /// Only two states exist. Any mode other than UseThresholdPerTask is shown and returned as
        /// the unified watermark.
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

        private void btnApply_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// This leaves DialogResult unset, so a caller that shows this dialog modally sees Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
