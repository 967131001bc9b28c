/*
 * A dialog for editing a staging detail: a regular table or a temporary one (for Oracle, private
 * or global), whether to keep existing data, and optional SQL to run before loading. ConnTo and
 * StagingDetail may be set in either order. Each setter re-applies loadedStagingDetail to the
 * controls, and the getter builds a fresh detail from the controls. ApplyStagingDetail also takes
 * a snapshot into SavedStagingDetail. OK refreshes that snapshot, and FormClosing compares against
 * it to ask about unsaved edits. The initializing flag stops table-type events from running while
 * controls are set by code.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using System;
using System.Windows.Forms;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmStagingDetail : Form
    {
        /// <summary>
        /// Reads label texts by key at runtime, such as "Temporary.Text" versus "rbPrivate.Text"
        /// and the hint keys.
        /// </summary>
        private readonly System.ComponentModel.ComponentResourceManager labels =
            new System.ComponentModel.ComponentResourceManager(typeof(FrmStagingDetail));

        /// <summary>
        /// Stays null until ApplyStagingDetail or OK runs. While it is null, IsDataEdited reports
        /// no edits and closing never prompts.
        /// </summary>
        private TableMappingStagingDetail SavedStagingDetail = null;
        /// <summary>
        /// Defaults to an empty detail, so ApplyStagingDetail still works when only ConnTo has been
        /// set.
        /// </summary>
        private TableMappingStagingDetail loadedStagingDetail = new TableMappingStagingDetail();
        private ConnectionTaskSetting _connTo = null;
        private bool IsTempStagingTableSupported;
        /// <summary>
        /// Starts true so the CheckedChanged events raised inside InitializeComponent
        /// (rbRegular.Checked = true) skip UpdateTableTypeControls.
        /// </summary>
        private bool initializing = true;

        public FrmStagingDetail()
        {
            InitializeComponent();
            StudioUtils.SetDefaultForm(this, true);
            initializing = false;
        }

        private void lblDetail_Click(object sender, EventArgs e)
        {

        }
        public ConnectionTaskSetting ConnTo
        {
            get => _connTo;
            set
            {
                _connTo = value;
                // Temporary tables are offered only for a supported database type reached through
                // local access. A null connection turns them off.
                IsTempStagingTableSupported = _connTo != null
                    && StudioUtils.IsTempStagingTableSupported(_connTo.DbType, _connTo.DbProductName)
                    && _connTo.DbAccessWay == CommonEnums.AccessWay.Local;
                ApplyStagingDetail();
            }
        }

        public TableMappingStagingDetail StagingDetail
        {
            get => GetStagingDetail().Clone();
            set
            {
                // A null value resets to a default detail. The clone keeps later changes to the
                // caller's object from reaching this form.
                loadedStagingDetail = value?.Clone() ?? new TableMappingStagingDetail();
                ApplyStagingDetail();
            }
        }

        public TableMappingStagingDetail GetStagingDetail()
        {
            string sql = txtSqlDetail.Text;
            if (!chkExeSql.Checked)
            {
                sql = string.Empty;
            }

            // Both Private and Global count as temporary. For non-Oracle, rbPrivate serves as the
            // single "temporary" choice.
            bool isTempStagingTableSelected = !rbRegular.Checked;
            bool isPrivateSelected = IsPrivateSelected;
            // Keep-data is forced false for an Oracle private table. OracleTemporaryTableType
            // becomes Global whenever Private isn't selected on Oracle, for example with a
            // non-Oracle temporary choice or with a regular table.
            return new TableMappingStagingDetail(
                isTempStagingTableSelected,
                !isPrivateSelected && chkKeepData.Checked,
                chkExeSql.Checked,
                sql)
            {
                OracleTemporaryTableType = isPrivateSelected
                    ? CommonEnums.OracleTemporaryTableType.Private
                    : CommonEnums.OracleTemporaryTableType.Global
            };
        }

        private bool IsOracle => _connTo != null && _connTo.DbType == CommonEnums.DatabaseType.Oracle;
        private bool IsPrivateSelected => IsOracle && rbPrivate.Checked;

        private void ApplyStagingDetail()
        {
            initializing = true;
            try
            {
                pnlTableType.Visible = IsTempStagingTableSupported;
                rbGlobal.Visible = IsOracle && IsTempStagingTableSupported;
                // For non-Oracle connections the private button is relabelled as the generic
                // temporary option.
                rbPrivate.Text = labels.GetString(IsOracle ? "rbPrivate.Text" : "Temporary.Text");
                bool loadedIsTemporaryTable = loadedStagingDetail.CreateStagingTableAsTempTable;
                rbRegular.Checked = !loadedIsTemporaryTable;
                // A loaded temporary table maps to rbPrivate on non-Oracle whatever its Oracle
                // type is. On Oracle it maps to rbPrivate or rbGlobal by OracleTemporaryTableType.
                rbPrivate.Checked = loadedIsTemporaryTable &&
                    (!IsOracle || loadedStagingDetail.OracleTemporaryTableType
                        == CommonEnums.OracleTemporaryTableType.Private);
                rbGlobal.Checked = loadedIsTemporaryTable && IsOracle &&
                    loadedStagingDetail.OracleTemporaryTableType
                        == CommonEnums.OracleTemporaryTableType.Global;
                chkKeepData.Checked = loadedStagingDetail.KeepStagingTableDataBeforeLoadingData;
                chkExeSql.Checked = loadedStagingDetail.HaveSqlExecutionProcessorBeforeLoadingData;
                txtSqlDetail.Text = loadedStagingDetail.ProcessorSqlDetailBeforeLoadingData;
                SetSqlDetailVisible();
                UpdateTableTypeControls();
                // The snapshot is read back from the controls, not from loadedStagingDetail, so
                // IsDataEdited compares like with like. For example, SQL is blanked when execution
                // is unchecked.
                SavedStagingDetail = GetStagingDetail().Clone();
            }
            finally
            {
                initializing = false;
            }
        }

        private void TableType_CheckedChanged(object sender, EventArgs e)
        {
            if (!initializing) UpdateTableTypeControls();
        }

        private void UpdateTableTypeControls()
        {
            chkKeepData.Visible = rbRegular.Checked;
            lblTableTypeHint.Visible = IsTempStagingTableSupported;
            // Regular gives RegularHint, Oracle global gives GlobalHint, Oracle private gives
            // PrivateHint, and a non-Oracle temporary table gives TemporaryHint.
            lblTableTypeHint.Text = labels.GetString(rbRegular.Checked
                ? "RegularHint"
                : IsOracle && rbGlobal.Checked
                    ? "GlobalHint"
                    : IsPrivateSelected ? "PrivateHint" : "TemporaryHint");
        }

        private bool CheckInput()
        {
            // The SQL text is required only when execution is checked. The message passed in is
            // formatted with the SQL label's text.
            if (chkExeSql.Checked && !StudioUtils.IsRichTextBoxEntried(txtSqlDetail,
                string.Format(Resources.MsgNotInput, lblSqlDetail.Text)))
                return false;
            return true;
        }

        private bool IsDataEdited()
        {
            // Edits are found by comparing the ToString forms of the current and snapshot details.
            return SavedStagingDetail != null
                && GetStagingDetail().ToString() != SavedStagingDetail.ToString();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }

            // The snapshot is refreshed before Close, so FormClosing sees no edits and doesn't
            // prompt again.
            SavedStagingDetail = GetStagingDetail().Clone();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void chkExeSql_CheckedChanged(object sender, EventArgs e)
        {
            SetSqlDetailVisible();
        }

        private void SetSqlDetailVisible()
        {
            pnlDetail.Visible = chkExeSql.Checked;
        }

        private void FrmStagingDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDataEdited())
            {
                // Cancel keeps the form open, Yes checks the input and blocks closing if it is
                // invalid, and No closes without accepting the edits.
                var result = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (result == DialogResult.Yes)
                {
                    if (!CheckInput())
                    {
                        e.Cancel = true;
                    }
                    this.DialogResult = DialogResult.OK;
                }
            }
        }
    }
}
