/*
 * Shows the worker agent settings of one settings folder in a read-only grid with a close button,
 * building every control in code. The constructor lays out the controls, loads the list through
 * DataIntegratorUtils.LoadWorkerAgentSettingList and binds it, so the form holds its data once it
 * is constructed. A failed load shows the error message and leaves the grid empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// 設定フォルダに登録されているワーカーエージェントの一覧（参照のみ）。画面はコードで組み立てる。
    /// </summary>
    public class FrmWorkerAgentList : Form
    {
        /// <summary>
        /// AutoGenerateColumns is off, so only the four columns added in the constructor appear,
        /// each bound to a WorkerAgentSetting property through DataPropertyName.
        /// </summary>
        private readonly DataGridView dgvWorkerAgent = new DataGridView { Name = "dgvWorkerAgent", Dock = DockStyle.Fill, ReadOnly = true, AutoGenerateColumns = false };
        private readonly Button btnClose = new Button { Name = "btnClose", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };

        public FrmWorkerAgentList(string configFilePath)
        {
            Name = "FrmWorkerAgentList";
            Text = Resources.CaptionWorkerAgentList;
            Size = new Size(760, 400);
            btnClose.Text = Resources.ButtonClose;
            // With CancelButton set, Esc presses the close button, and the button's Cancel
            // DialogResult closes the form when it is shown as a dialog.
            CancelButton = btnClose;

            // nameof keeps each DataPropertyName equal to the property's real name, so renaming a
            // property renames its binding too.
            dgvWorkerAgent.Columns.Add(Column("ColWorkerAgentID", nameof(WorkerAgentSetting.WorkerAgentID), Resources.ColumnWorkerAgentId));
            dgvWorkerAgent.Columns.Add(Column("ColWorkerAgentName", nameof(WorkerAgentSetting.WorkerAgentName), Resources.ColumnWorkerAgentName));
            dgvWorkerAgent.Columns.Add(Column("ColHostName", nameof(WorkerAgentSetting.HostName), Resources.ColumnHostName));
            dgvWorkerAgent.Columns.Add(Column("ColHighAvailabilityNode", nameof(WorkerAgentSetting.HighAvailabilityNodeType), Resources.ColumnHighAvailabilityNode));

            var footer = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            footer.Controls.Add(btnClose);
            // The grid is added before the footer, so docking gives the footer the bottom strip
            // and the Fill grid the remaining space.
            Controls.Add(dgvWorkerAgent);
            Controls.Add(footer);

            StudioUtils.SetDefaultDataGridView(dgvWorkerAgent, StudioConsts.ColorList, false, false, true);
            StudioUtils.SetDefaultForm(this, true);

            List<WorkerAgentSetting> list = new List<WorkerAgentSetting>();
            try
            {
                // A null result falls back to the empty list created above, so the binding below
                // never receives null.
                list = DataIntegratorUtils.LoadWorkerAgentSettingList(configFilePath) ?? list;
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
            // This runs after the try/catch, so the grid is bound even when loading failed, in
            // that case to an empty list.
            StudioUtils.BindDataGridViewDatasource(dgvWorkerAgent, new SortableBindingList<WorkerAgentSetting>(list));
        }

        private static DataGridViewTextBoxColumn Column(string name, string property, string header)
        {
            return new DataGridViewTextBoxColumn { Name = name, DataPropertyName = property, HeaderText = header, SortMode = DataGridViewColumnSortMode.Automatic };
        }
    }
}
