/*
 * Lets the user fill a table mapping's source bind parameters from another mapping's columns.
 * Assigning TableMapping loads a clone, fills the group and mapping lists and the parameter type
 * list, finds the bind variables in the source SQL and binds them as grid rows. The user picks an
 * input mapping, then a source column and type per row; the bind target can be toggled only for
 * SQL Server sources. OK validates the input and stores the result in _TableMappingSetting, which
 * the TableMapping getter returns. Closing compares the current state with a saved snapshot to
 * warn about unsaved edits.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMappingSource : Form
    {
        /// <summary>
        /// Group choices for the filter, with a blank entry inserted at index 0.
        /// </summary>
        private BindingList<GroupSetting> LstGroupSetting;
        /// <summary>
        /// Working copy that the form edits; SaveData replaces it with the edited result.
        /// </summary>
        private TableMappingSetting _TableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Snapshot of the last loaded or saved state; IsDataEdited compares against its
        /// ToString().
        /// </summary>
        private TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Mappings that can be chosen as input; it excludes the mapping being edited.
        /// </summary>
        private SortableBindingList<TableMappingSetting> LstTableMappingSetting = new SortableBindingList<TableMappingSetting>();
        /// <summary>
        /// Rows bound to dgvDetail. Grid edits, the bind target toggle and ClearFromColumnValues
        /// change these objects in place.
        /// </summary>
        private List<BindParameterSetting> LstBindParaMappings = new List<BindParameterSetting>();
        /// <summary>
        /// Bind variables parsed from the source SQL, or copies of the stored mappings when the
        /// connection is not found.
        /// </summary>
        private List<BindParameterSetting> LstBindVars = new List<BindParameterSetting>();
        /// <summary>
        /// Set to true in LoadTableMappingSetting only when the source connection is SQL Server. It
        /// enables the bind target toggle and the checkbox images.
        /// </summary>
        private bool isBindtargetEditable = false;

        public FrmMappingSource()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it overrides designer values, such as a row
            // height of 32 instead of 24.
            IniComponentsValue();
        }

        private void IniComponentsValue()
        {
            colBindTarget.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            StudioUtils.SetDefaultCmboBox(cbGroup);
            StudioUtils.SetDefaultCmboBox(cbMapping);
            StudioUtils.SetDefaultForm(this, true);
            StudioUtils.SetDefaultFormSize(this);
            StudioUtils.SetDefaultFormMinSize(this);
            // Only the designer columns, bound by DataPropertyName, are shown; the grid adds no
            // column per property of BindParameterSetting.
            dgvDetail.AutoGenerateColumns = false;
            dgvDetail.RowTemplate.Height = 32;
            dgvDetail.BackgroundColor = StudioConsts.DgvBackgroundColor;
        }

        private void LoadGroupList() {

            // The blank first entry acts as "all groups" whenever its GroupID is null or empty,
            // because LoadMappingList does not filter on such an ID.
            LstGroupSetting = new BindingList<GroupSetting>(StudioUtils.GroupSettingList.ToList());
            LstGroupSetting.Insert(0, new GroupSetting());
            cbGroup.DataSource = LstGroupSetting;
        }

        /// <summary>
        /// Returns an empty ID when nothing is selected, which LoadMappingList treats as no group
        /// filter.
        /// </summary>
        private string GetGroupID() {
            if (cbGroup.SelectedItem != null) {
                return ((GroupSetting)cbGroup.SelectedItem).GroupID;
            }

            return string.Empty;
        }

        private void LoadMappingList() {

            string FileterGroupID = GetGroupID();

            // Excludes the mapping being edited, so it can't be its own input, and keeps only the
            // selected group. For example, with M1 in G1, M2 in G2, editing M3 and G1 selected,
            // the list becomes [blank, M1].
            var list = StudioUtils.TableMappingSettingList.Where(
                x => x.MappingID != _TableMappingSetting.MappingID && (string.IsNullOrEmpty(FileterGroupID) || x.GroupID == FileterGroupID)).ToList();
            LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(list);
            LstTableMappingSetting.Insert(0, new TableMappingSetting());
            cbMapping.DataSource = LstTableMappingSetting;
        }

        /// <summary>
        /// The setter loads a setting into the controls instead of storing it. The getter holds the
        /// edited result only after SaveData has run.
        /// </summary>
        public TableMappingSetting TableMapping
        {
            get { return _TableMappingSetting; }
            set { LoadTableMappingSetting(value); }
        }

        private void LoadTableMappingSetting(TableMappingSetting tableMapping)
        {

            // The form works on a clone, so the caller's object is untouched by edits or by
            // cancelling.
            _TableMappingSetting = tableMapping.Clone();

            // The group list must exist before LoadMappingList reads its selection. The mapping
            // list must exist before SetComboBoxValue selects the stored input mapping.
            LoadGroupList();

            LoadMappingList();

            StudioUtils.SetComboBoxValue(cbMapping, _TableMappingSetting.InputMappingID);

            // The type list is set before the grid is bound, so stored ParameterType values can
            // match an item in the combo column.
            SetParameterTypeList();

            string sql = string.Empty;

            // The SQL is chosen by select mode. Other modes leave it empty.
            if (_TableMappingSetting.SelectMode == SelectDataModes.TableFilter)
            {
                sql = _TableMappingSetting.TableFilterFrom;
            }
            else if (_TableMappingSetting.SelectMode == SelectDataModes.CustomSql)
            {
                sql = _TableMappingSetting.CustomSqlFrom;
            }

            ConnectionTaskSetting Connection = null;

            Connection = StudioUtils.ConnectionSettingList.Find(
                    n => n.ConnectionID == _TableMappingSetting.ConnectionIDFrom);

            // A missing connection falls into the else branch: the bind target stays read-only and
            // its header is blanked.
            if (Connection?.DbType == DatabaseType.SQLServer)
            {
                isBindtargetEditable = true;
            }
            else
            {
                //カラムヘッダー_BindTarget削除
                colBindTarget.HeaderText = "";
            }

            // With a connection, the variables come from parsing the SQL for its database type.
            // Without one, the stored mappings are cloned.
            LstBindVars = Connection != null
                ? DatabaseParameterUtils.ExtractBindVariables(sql, Connection.DbType)
                : (_TableMappingSetting.ParameterMappings?.Select(para => para.Clone()).ToList() ?? new List<BindParameterSetting>());

            // When the parameter set differs from the stored one, the rows are rebuilt with an
            // empty source column, an empty type and BindTarget Always, so earlier choices are
            // dropped. Otherwise the stored rows are cloned.
            if (DatabaseParameterUtils.IsParameterChanged(LstBindVars, _TableMappingSetting.ParameterMappings))
            {
                LstBindParaMappings = new List<BindParameterSetting>();
                foreach (var bindVar in LstBindVars)
                {
                    LstBindParaMappings.Add(new BindParameterSetting()
                    {
                        SourceColumnName = "",
                        ParameterName = bindVar.ParameterName,
                        ParameterType = "",
                        BindTarget = (int)ParamBindTarget.Always
                    });
                }
            }
            else
            {
                LstBindParaMappings = _TableMappingSetting.ParameterMappings?.Select(para => para.Clone()).ToList();
            }
            dgvDetail.DataSource = LstBindParaMappings;

            // Any mode other than "PerRow", including "DoNotUseInput", checks rbBatch.
            // "DoNotUseInput" also checks rbDoNotUseInputMapping in the other group, and its
            // CheckedChanged hides the mapping panel and the grid.
            if (_TableMappingSetting.BindParameterProcessingMode == "PerRow") { 
                rbPerRow.Checked = true;
            } else {
                rbBatch.Checked = true;
            }

            if (_TableMappingSetting.BindParameterProcessingMode == "DoNotUseInput")
            {
                rbDoNotUseInputMapping.Checked = true;
            }

            // Taken after every control is set, so closing right away finds no change.
            SavedTableMappingSetting = GetTableMappingSetting(false);
        }

        private void FrmMappingSource_Load(object sender, EventArgs e)
        {
            // Row 0 exists only when there are rows; the indexer would throw on an empty grid.
            if (dgvDetail.Rows.Count > 0)
            {
                // Without this, the currentCell event will not be fired when the user click at the first row
                dgvDetail.CurrentCell = dgvDetail[colBindTarget.Index, 0];
            }
        }

        private void lblMappingCaption_Click(object sender, EventArgs e)
        {
        }

        private void lblGroup_Click(object sender, EventArgs e)
        {
        }

        private void cbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadMappingList();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // On failure the form stays open. DialogResult is set before Close, and SaveData has
            // refreshed the snapshot, so FormClosing finds no edits and does not prompt.
            if (!SaveData()) {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private bool SaveData() {
            if (!CheckInput()) {
                return false;
            }

            // Builds the result from the controls without validating again, then copies it into
            // the snapshot so IsDataEdited returns false.
            _TableMappingSetting = GetTableMappingSetting(false);

            SavedTableMappingSetting = _TableMappingSetting.Clone();

            return true;
        }

        private bool CheckInput()
        {
            // Nothing is validated when the input mapping is not used.
            if (rbDoNotUseInputMapping.Checked) {
                return true;
            }

            if (!StudioUtils.IsComboBoxSelected(cbMapping, string.Format(Resources.MsgNotSelect, lblMappingCaption.Text)))
            {
                return false;
            }

            // Each Always row needs both a source column and a type; Condition rows are skipped.
            // The first failing row gets a warning and focus, with the source column cell
            // preferred. For example, row 2 with a column but no type moves focus to the type cell
            // of row 2 and returns false.
            for (int i = 0; i < LstBindParaMappings.Count; i++)
            {
                var para = LstBindParaMappings[i];

                if (para.BindTarget == (int)ParamBindTarget.Always)
                {
                    if (string.IsNullOrEmpty(para.SourceColumnName) || string.IsNullOrEmpty(para.ParameterType))
                    {
                        StudioUtils.ShowWarningMsg(string.Format(
                            Resources.MsgBindParameterInfoNotSet, para.ParameterName));
                        if(string.IsNullOrEmpty(para.SourceColumnName))
                        {
                            dgvDetail.CurrentCell = dgvDetail[colSourceColumnName.Index, i];
                        }
                        else if (string.IsNullOrEmpty(para.ParameterType)) 
                        {
                            dgvDetail.CurrentCell= dgvDetail[colParameterType.Index, i];
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a new setting from a clone of the working copy plus the control state. Passing
        /// false skips validation, which the snapshot and change checks rely on. Returns null only
        /// when checkInput is true and validation fails.
        /// </summary>
        public TableMappingSetting GetTableMappingSetting(bool checkInput)
        {
            if (checkInput && !CheckInput()) { 
                return null;
            }
            
            TableMappingSetting item = _TableMappingSetting.Clone();

            if (rbDoNotUseInputMapping.Checked)
            {
                item.BindParameterProcessingMode = "DoNotUseInput";
                // In this mode the grid rows are not copied; the input mapping data is cleared
                // instead.
                item.ClearInputMapping();
            }
            else
            {
                if (cbMapping.SelectedItem != null)
                {
                    // The blank placeholder's MappingID is copied as is when it is selected.
                    item.InputMappingID = ((TableMappingSetting)cbMapping.SelectedItem).MappingID;
                }
                // The rows are cloned, so later grid edits don't alter the returned setting.
                item.ParameterMappings = LstBindParaMappings?.Select(para => para.Clone()).ToList();
                if (rbBatch.Checked)
                {
                    item.BindParameterProcessingMode = "Batch";
                }
                else if (rbPerRow.Checked)
                {
                    item.BindParameterProcessingMode = "PerRow";
                }
            }

            return item;
        }

        private void cbMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The column choices come from the newly selected mapping. Old column names belong to
            // the previous mapping, so every row's source column is blanked.
            SetFromColumnList();

            ClearFromColumnValues();
        }
        private void SetFromColumnList()
        {
            if (cbMapping.SelectedItem != null)
            {
                var selectMapping = (TableMappingSetting)cbMapping.SelectedItem;
                // The placeholder, with a null MappingID, leaves the previous column list in
                // place.
                if (selectMapping.MappingID != null)
                {
                    // ColumnName serves as both display and value, so the cell stores the column's
                    // name.
                    colSourceColumnName.DataSource = selectMapping.ColumnsListFrom;
                    colSourceColumnName.DisplayMember = "ColumnName";
                    colSourceColumnName.ValueMember = "ColumnName";
                }
            }
        }
        private void ClearFromColumnValues()
        {
            // If the selection changes during loading, this clears the list that existed before
            // LoadTableMappingSetting rebuilds the rows.
            for (int i = 0; i < LstBindParaMappings.Count; i++)
            {
                LstBindParaMappings[i].SourceColumnName = "";
            }
        }

        private void SetParameterTypeList()
        {
            List<string> lstParameterType = new List<string>();
            var con = new ConnectionTaskSetting();
            // The type names are the keys of the type map for the connection's database type. An
            // unknown connection or any other database type gives an empty list.
            if(DataIntegratorUtils.FindConnectionSettingByID(
                StudioUtils.ConnectionSettingList, _TableMappingSetting.ConnectionIDFrom, ref con))
            {
                if (con.DbType == DatabaseType.Oracle)
                {
                   lstParameterType = DatabaseParameterUtils.OracleTypeMap.Keys.ToList();
                }
                else if (con.DbType == DatabaseType.SQLServer)
                {
                    lstParameterType = DatabaseParameterUtils.SqlServerTypeMap.Keys.ToList();
                }
                else if (con.DbType == DatabaseType.Postgres)
                {
                    lstParameterType = DatabaseParameterUtils.PostgreTypeMap.Keys.ToList();
                }
                else if (con.DbType == DatabaseType.MySQL)
                {
                    lstParameterType = DatabaseParameterUtils.MySqlTypeMap.Keys.ToList();
                }
                else if (con.DbType == DatabaseType.DB2)
                {
                    lstParameterType = DatabaseParameterUtils.DB2TypeMap.Keys.ToList();
                }
                else if (con.DbType == DatabaseType.Odbc)
                {
                    lstParameterType = DatabaseParameterUtils.OdbcTypeMap.Keys.ToList();
                }
            }
            colParameterType.DataSource = lstParameterType;
        }

        private void dgvDetail_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Stops the grid from throwing when a cell value is not among the combo items, for
            // example a source column after the mapping changes.
            e.ThrowException = false;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Closing goes through FormClosing, which prompts when there are unsaved edits.
            this.Close();
        }

        private Boolean IsDataEdited()
        {
            // Both states are written to the console before the comparison.
            Console.WriteLine(SavedTableMappingSetting.ToString());
            Console.WriteLine(GetTableMappingSetting(false).ToString());
            // Detects edits only through fields that ToString() reflects.
            return GetTableMappingSetting(false).ToString() != SavedTableMappingSetting.ToString();
        }

        private void FrmMappingSource_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDataEdited())
            {
                // Cancel keeps the form open. Yes saves, and a failed validation also keeps the
                // form open. No closes and discards the edits.
                DialogResult rst = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                if (rst == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }else if (rst == DialogResult.Yes)
                {
                    if (SaveData())
                    {
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }
        private void dgvDetail_Leave(object sender, EventArgs e)
        {
            try
            {
                // Commits a pending cell edit to the bound row, so later validation and change
                // checks see it. The current cell then moves to column 0 of the same row.
                dgvDetail.EndEdit();
                if (dgvDetail.CurrentCellAddress.Y >= 0)
                {
                    dgvDetail.CurrentCell = dgvDetail[0, dgvDetail.CurrentCellAddress.Y];
                }
            }
            catch (Exception ex) {
                StudioUtils.ShowErrorMsg(ex.Message);
            }

        }

        private void dgvDetail_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
        }

        private void rbUseInputMapping_CheckedChanged(object sender, EventArgs e)
        {
            // The mapping selector and the grid are shown only while the input mapping is used.
            pnlTop.Visible = (rbUseInputMapping.Checked);
            dgvDetail.Visible = (rbUseInputMapping.Checked);
        }

        private void dgvDetail_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

            if(e.RowIndex <0) { return; }

            // Condition rows are greyed, and their source and type cells are made read-only on
            // every format pass; all other rows are made editable.
            var setting = (BindParameterSetting)dgvDetail.Rows[e.RowIndex].DataBoundItem;
            if (setting.BindTarget == (int)ParamBindTarget.Condition)
            {
                e.CellStyle.BackColor = Color.LightGray;
                e.CellStyle.ForeColor = Color.FromArgb(5, 24, 49);
                dgvDetail.Rows[e.RowIndex].Cells[colSourceColumnName.Index].ReadOnly = true;
                dgvDetail.Rows[e.RowIndex].Cells[colParameterType.Index].ReadOnly = true;
            }
            else
            {
                dgvDetail.Rows[e.RowIndex].Cells[colSourceColumnName.Index].ReadOnly = false;
                dgvDetail.Rows[e.RowIndex].Cells[colParameterType.Index].ReadOnly = false;
            }
            
            if (e.ColumnIndex == colBindTarget.Index)
            {
                // When the target is not editable, an arrow is shown. Otherwise a checked box
                // means Always and an unchecked box means Condition.
                if(!isBindtargetEditable)
                {
                    e.Value = Resources.rightarrow;
                    return;
                }

                if (setting.BindTarget == (int)ParamBindTarget.Always)
                {
                    e.Value = Resources.checkbox_checked;
                }
                else
                {
                    e.Value = Resources.checkbox_unchecked;
                }
            }
        }

        private void dgvDetail_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) { return; }

            if (!isBindtargetEditable)
            {
                return;
            }

            if (e.ColumnIndex == colBindTarget.Index)
            {
                // Toggles Always and Condition. Switching to Condition blanks the source and type,
                // which CheckInput ignores for such rows. Refresh reruns CellFormatting to repaint
                // the row and its read-only state.
                int bindTarget = LstBindParaMappings[e.RowIndex].BindTarget;
                bindTarget = bindTarget == (int)ParamBindTarget.Always ? (int)ParamBindTarget.Condition : (int)ParamBindTarget.Always;

                LstBindParaMappings[e.RowIndex].BindTarget = bindTarget;
                if (bindTarget == (int)ParamBindTarget.Condition)
                {
                    LstBindParaMappings[e.RowIndex].SourceColumnName = "";
                    LstBindParaMappings[e.RowIndex].ParameterType = "";
                }
                dgvDetail.Refresh();
            }
        }
    }
}
