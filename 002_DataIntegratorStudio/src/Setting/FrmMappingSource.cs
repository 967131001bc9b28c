/*
 * Edits how the bind variables of a table mapping's source are filled from the output columns of
 * another mapping, chosen as its input. Setting TableMapping is where the work happens: it clones
 * the given setting, fills the group and input-mapping combo boxes, and derives the bind variables
 * from the source SQL, or from the endpoint template for a Web API source. It then builds the grid
 * rows, sets the processing-mode radio buttons and takes a saved snapshot. OK runs CheckInput and
 * rebuilds the working copy through GetTableMappingSetting, which callers read back through
 * TableMapping. On closing, the current state is compared with the snapshot by ToString text, and
 * the user is asked to save, discard or stay.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMappingSource : Form
    {
        /// <summary>
        /// Groups for the filter combo, with a blank first entry that stands for no group filter.
        /// </summary>
        private BindingList<GroupSetting> LstGroupSetting;
        /// <summary>
        /// Working copy returned by TableMapping; SaveData replaces it with a rebuilt setting.
        /// </summary>
        private TableMappingSetting _TableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Snapshot of the last loaded or saved state; IsDataEdited compares it with the current
        /// state to detect unsaved edits.
        /// </summary>
        private TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();

        /// <summary>
        /// Mappings offered as input. The mapping being edited is left out, and a blank entry is
        /// placed first.
        /// </summary>
        private SortableBindingList<TableMappingSetting> LstTableMappingSetting = new SortableBindingList<TableMappingSetting>();
        /// <summary>
        /// Grid rows; bound directly as the grid's DataSource, so cell edits write into these
        /// objects.
        /// </summary>
        private List<BindParameterSetting> LstBindParaMappings = new List<BindParameterSetting>();

        /// <summary>
        /// Bind variables found in the source query or endpoint template; compared with the stored
        /// mappings to see whether those are still current.
        /// </summary>
        private List<BindParameterSetting> LstBindVars = new List<BindParameterSetting>();

        /// <summary>
        /// Set only when the source connection is SQL Server; it lets the user toggle BindTarget
        /// per row, while other sources show a fixed arrow.
        /// </summary>
        private bool isBindtargetEditable = false;
        /// <summary>
        /// Set when the source connection is detected as a Web API, which switches the form to
        /// endpoint-template variables.
        /// </summary>
        private bool isApiBinding = false;

        public FrmMappingSource()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so these values override the designer's, e.g. row
            // height 24 becomes 32.
            IniComponentsValue();           
        }

        private void IniComponentsValue()
        {
            colBindTarget.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            #region Common
            StudioUtils.SetDefaultCmboBox(cbGroup);
            StudioUtils.SetDefaultCmboBox(cbMapping);
            StudioUtils.SetDefaultForm(this, true);
            StudioUtils.SetDefaultFormSize(this);
            StudioUtils.SetDefaultFormMinSize(this);
            #endregion

            #region dataview
            // Without generated columns, only the four designer columns show, bound through their
            // DataPropertyName.
            dgvDetail.AutoGenerateColumns = false;
            dgvDetail.RowTemplate.Height = 32;
            dgvDetail.BackgroundColor = StudioConsts.DgvBackgroundColor;

            #endregion

        }

        private void LoadGroupList()
        {
            LstGroupSetting = new BindingList<GroupSetting>(StudioUtils.GroupSettingList.ToList());
            // The blank first entry's GroupID is what GetGroupID returns when it is selected, and
            // LoadMappingList skips the group filter when that value is null or empty.
            LstGroupSetting.Insert(0, new GroupSetting());
            cbGroup.DataSource = LstGroupSetting;
        }
        private string GetGroupID()
        {
            // Returns empty when nothing is selected, which LoadMappingList treats as no filter.
            return cbGroup.SelectedItem != null ? ((GroupSetting)cbGroup.SelectedItem).GroupID : string.Empty;
        }

        private void LoadMappingList()
        {
            var FileterGroupID = GetGroupID();
            // Leaves out the mapping being edited, so it cannot be its own input. Example: with
            // group G1 selected only G1 mappings remain, and with the blank group every other
            // mapping is listed.
            var LstSource = StudioUtils.TableMappingSettingList
                .Where(x => x.MappingID != _TableMappingSetting.MappingID
                && (string.IsNullOrEmpty(FileterGroupID) || x.GroupID == FileterGroupID)).ToList();
            LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(LstSource);
            // SetFromColumnList ignores this blank entry when its MappingID is null.
            LstTableMappingSetting.Insert(0, new TableMappingSetting());

            // Assigning DataSource can raise SelectedIndexChanged, which resets the source column
            // list and clears the chosen source columns.
            cbMapping.DataSource = LstTableMappingSetting;
        }

        /// <summary>
        /// The getter returns the working copy; the setter loads a clone of the given value instead
        /// of keeping it.
        /// </summary>
        public TableMappingSetting TableMapping
        {
            get { return _TableMappingSetting; }
            set
            {
                LoadTableMappingSetting(value);
            }
        }

        private void LoadTableMappingSetting(TableMappingSetting tableMapping)
        {
            // Cloned so the form's edits do not reach the caller's object until it reads
            // TableMapping back.
            _TableMappingSetting = tableMapping.Clone();

            // Groups load first because LoadMappingList filters by the selected group.
            LoadGroupList();
            LoadMappingList();

            // Preselects the stored input mapping.
            StudioUtils.SetComboBoxValue(cbMapping, _TableMappingSetting.InputMappingID);

            isApiBinding = WebApiWatermarkHelper.IsWebApi(
                StudioUtils.ConnectionSettingList.Find(c => c.ConnectionID == _TableMappingSetting.ConnectionIDFrom));

            // Types offered depend on the source database; the column is hidden for Web API, where
            // every variable is typed String.
            SetParameterTypeList();
            colParameterType.Visible = !isApiBinding;

            string keyword = "";

            // The text searched for bind variables: the table filter in table mode, the SQL in
            // custom SQL mode, empty otherwise.
            if ((int)_TableMappingSetting.SelectMode == (int)CommonEnums.SelectTableMode.Table)
            {
                keyword = _TableMappingSetting.TableFilterFrom;
            }
            else if ((int)_TableMappingSetting.SelectMode == (int)CommonEnums.SelectTableMode.CustomeSql)
            {
                keyword = _TableMappingSetting.CustomSqlFrom;
            }

            ConnectionTaskSetting ConnectionFrom = null;

            ConnectionFrom = StudioUtils.ConnectionSettingList.Find(n => n.ConnectionID == _TableMappingSetting.ConnectionIDFrom);

            // Only SQL Server sources get a toggleable BindTarget; for others the column header is
            // blanked.
            if (ConnectionFrom?.DbType == DatabaseType.SQLServer)
            {
                isBindtargetEditable = true;
            }
            else
            {
                colBindTarget.HeaderText = "";
            }

            // Web API: take the variables from the endpoint template
            // instead of parsing the endpoint as SQL.
            LstBindVars = isApiBinding
                ? WebApiEndpointTemplate.GetNames(_TableMappingSetting.TableNameFrom)
                    .Select(name => new BindParameterSetting { ParameterName = name })
                    .ToList()
                : ConnectionFrom != null
                    ? DatabaseParameterUtils.ExtractBindVariables(keyword, ConnectionFrom.DbType)
                    : (_TableMappingSetting.ParameterMappings?.Select(para => para.Clone()).ToList() ?? new List<BindParameterSetting>());

            // For non-API sources, when DatabaseParameterUtils.IsParameterChanged reports that the
            // extracted variables differ from the stored mappings, every row is rebuilt with no
            // source column, no type and BindTarget 1; otherwise the stored mappings are reused as
            // clones.
            if (!isApiBinding && DatabaseParameterUtils.IsParameterChanged(LstBindVars, _TableMappingSetting.ParameterMappings))
            {
                LstBindParaMappings = new List<BindParameterSetting>();
                foreach (var bindVar in LstBindVars)
                {
                    LstBindParaMappings.Add(new BindParameterSetting
                    {
                        SourceColumnName = string.Empty,
                        ParameterName = bindVar.ParameterName,
                        ParameterType = isApiBinding ? "String" : "",
                        BindTarget = 1
                    });
                }
            }
            else
            {
                LstBindParaMappings = (_TableMappingSetting.ParameterMappings?.Select(para => para.Clone()))?.ToList();
            }

            // For Web API, one row is built per template variable, in template order, and keeps a
            // stored source column matched by name. Example: variables id and date with a stored
            // row for id give id its old column and date an empty one; stored rows for names not
            // in the template are dropped.
            if (isApiBinding)
            {
                LstBindParaMappings = LstBindVars.Select(variable =>
                {
                    var stored = _TableMappingSetting.ParameterMappings
                        ?.FirstOrDefault(p => p.ParameterName == variable.ParameterName);
                    return new BindParameterSetting
                    {
                        ParameterName = variable.ParameterName,
                        SourceColumnName = stored?.SourceColumnName ?? string.Empty,
                        ParameterType = "String",
                        BindTarget = 1
                    };
                }).ToList();
            }

            // A plain List raises no change events, so code that changes rows calls
            // dgvDetail.Refresh.
            dgvDetail.DataSource = LstBindParaMappings;

            // Only "PerRow" selects per-row; any other value, "DoNotUseInput" included, checks
            // Batch.
            if (_TableMappingSetting.BindParameterProcessingMode == "PerRow")
            {
                rbPerRow.Checked = true;
            }
            else
            {
                rbBatch.Checked = true;
            }

            // Checking this radio fires rbUseInputMapping_CheckedChanged for the paired button,
            // which hides the top panel and grid.
            if (!isApiBinding && _TableMappingSetting.BindParameterProcessingMode == "DoNotUseInput")
            {
                rbDoNotUseInputMapping.Checked = true;
            }

            // Runs after the radios are set because, for Web API, it forces use of the input
            // mapping.
            ConfigureApiBindingPresentation();

            // Taken last, once every control shows the loaded setting, so an unchanged form
            // compares as not edited.
            SavedTableMappingSetting = GetTableMappingSetting(false);
        }

        private void ConfigureApiBindingPresentation()
        {
            // Reapplies the designer resources first, so texts and layout changed for a Web API
            // source are restored before the non-API return or overwritten again.
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingSource));
            foreach (var control in new Control[] { lblMappingCaption, lblProcessingMode, rbBatch, rbPerRow, lblHint, gbProcessingMode, pnlTop })
            {
                resources.ApplyResources(control, control.Name);
            }
            resources.ApplyResources(colSourceColumnName, colSourceColumnName.Name);
            resources.ApplyResources(colParameterName, colParameterName.Name);
            // Web API sources always use an input mapping, so the choice panel is hidden.
            pnlSelect.Visible = !isApiBinding;
            if (!isApiBinding)
            {
                return;
            }

            rbUseInputMapping.Checked = true;
            rbDoNotUseInputMapping.Checked = false;
            pnlTop.Visible = true;
            dgvDetail.Visible = true;
            lblMappingCaption.Text = Properties.Resources.ResourceManager.GetString("ApiBindInputMapping");
            lblProcessingMode.Text = Properties.Resources.ResourceManager.GetString("ApiBindOutputMode");
            rbBatch.Text = Properties.Resources.ResourceManager.GetString("ApiBindBatchOutput");
            rbPerRow.Text = Properties.Resources.ResourceManager.GetString("ApiBindPerRowOutput");
            lblHint.Text = Properties.Resources.ResourceManager.GetString("ApiBindInputHint");
            colSourceColumnName.HeaderText = Properties.Resources.ResourceManager.GetString("ApiBindInputColumn");
            colParameterName.HeaderText = Properties.Resources.ResourceManager.GetString("ApiBindVariableName");
            // Widens the box to at most 880 px, keeping a 20 px right margin. Example: client
            // width 1000 and left 10 give min(880, 970) = 880. The panel then grows to fit the 36
            // px hint plus 8 px.
            gbProcessingMode.Width = Math.Min(880, pnlTop.ClientSize.Width - gbProcessingMode.Left - 20);
            rbBatch.AutoSize = true;
            rbPerRow.AutoSize = true;
            rbPerRow.Left = 420;
            lblHint.AutoSize = false;
            lblHint.Width = pnlTop.ClientSize.Width - lblHint.Left - 30;
            lblHint.Height = 36;
            pnlTop.Height = Math.Max(pnlTop.Height, lblHint.Bottom + 8);
        }

        private void FrmMappingSource_Load(object sender, EventArgs e)
        {
            // Starts on the BindTarget cell of the first row when there is one.
            if (dgvDetail.Rows.Count > 0)
            {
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
            // Closes only after a successful save. The FormClosing check then finds no difference
            // from the new snapshot, so there is no prompt.
            if(!SaveData())
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private bool SaveData()
        {
            if (!CheckInput())
            {
                return false;
            }

            // The snapshot is a separate clone so the working copy and the snapshot are not the
            // same object.
            _TableMappingSetting = GetTableMappingSetting(false);
            SavedTableMappingSetting = _TableMappingSetting.Clone();

            return true;
        }

        private bool CheckInput()
        {
            // Nothing to validate when a non-API mapping opts out of input.
            if (!isApiBinding && rbDoNotUseInputMapping.Checked)
            {
                return true;
            }

            // An input mapping must be chosen; the message names it with the caption label's
            // current text.
            if (!StudioUtils.IsComboBoxSelected(cbMapping, string.Format(Properties.Resources.MsgNotSelect, lblMappingCaption.Text)))
            {
                return false;
            }

            for (int i = 0; i < LstBindParaMappings.Count; i++)
            {
                var mapping = LstBindParaMappings[i];

                // Only rows marked for binding need a source column and a type. The first
                // incomplete row stops the check, and the current cell moves to its missing value,
                // the source column first.
                if (mapping.BindTarget == 1)
                {
                    if (string.IsNullOrEmpty(mapping.SourceColumnName) || string.IsNullOrEmpty(mapping.ParameterType))
                    {
                        StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgBindParameterInfoNotSet, mapping.ParameterName));

                        // Switch to the cell where the error occurred.
                        if (string.IsNullOrEmpty(mapping.SourceColumnName))
                        {
                            dgvDetail.CurrentCell = dgvDetail[colSourceColumnName.Index, i];
                        }
                        else if (string.IsNullOrEmpty(mapping.ParameterType))
                        {
                            dgvDetail.CurrentCell = dgvDetail[colParameterType.Index, i];
                        }
                        
                        return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// With checkInput true, returns null when validation fails. The result is a clone of the
        /// working copy updated from the controls, so _TableMappingSetting itself is not changed
        /// here.
        /// </summary>
        public TableMappingSetting GetTableMappingSetting(bool checkInput)
        {
            if (checkInput && !CheckInput())
            {
                return null;
            }

            var result = _TableMappingSetting.Clone();

            // Opting out sets the mode and calls ClearInputMapping; grid rows are not copied in
            // this branch.
            if (!isApiBinding && rbDoNotUseInputMapping.Checked)
            {
                result.BindParameterProcessingMode = "DoNotUseInput";
                result.ClearInputMapping();
            }
            else
            {
                // The blank first entry is also a TableMappingSetting, so selecting it copies its
                // MappingID.
                if (cbMapping.SelectedItem != null)
                {
                    result.InputMappingID = ((TableMappingSetting)cbMapping.SelectedItem).MappingID;
                }

                // Deep copies the rows so the result does not share objects with the grid.
                result.ParameterMappings = LstBindParaMappings?.Select(para => para.Clone())?.ToList();

                // If neither radio is checked, the mode keeps the value cloned from the working
                // copy.
                if (rbBatch.Checked)
                {
                    result.BindParameterProcessingMode = "Batch";
                }
                else if (rbPerRow.Checked)
                {
                    result.BindParameterProcessingMode = "PerRow";
                }
            }

            return result;
        }


        private void cbMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new input mapping brings a new column list, so earlier choices are cleared rather
            // than left pointing at columns that may not exist.
            SetFromColumnList();
            ClearFromColumnValues();
        }

        private void SetFromColumnList()
        {
            // Selecting the blank entry, whose MappingID is null, leaves the previous column list
            // in place.
            if (cbMapping.SelectedItem is TableMappingSetting selectedMapping && selectedMapping.MappingID != null)
            {
                colSourceColumnName.DataSource = selectedMapping.ColumnsListFrom;
                colSourceColumnName.DisplayMember = "ColumnName";
                colSourceColumnName.ValueMember = "ColumnName";
            }
        }

        private void ClearFromColumnValues()
        {
            for (int i = 0; i < LstBindParaMappings.Count; i++)
            {
                LstBindParaMappings[i].SourceColumnName = "";
            }
        }

        /// <summary>
        /// Type names are the keys of the map for the source database. An unknown connection, or a
        /// database type not listed, yields an empty list.
        /// </summary>
        private void SetParameterTypeList()
        {
            var typeList = new List<string>();
            var connectionSetting = new ConnectionTaskSetting();

            if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, _TableMappingSetting.ConnectionIDFrom, ref connectionSetting))
            {
                if (connectionSetting.DbType == DatabaseType.Oracle)
                {
                    typeList = DatabaseParameterUtils.OracleTypeMap.Keys.ToList();
                }
                else if (connectionSetting.DbType == DatabaseType.SQLServer)
                {
                    typeList = DatabaseParameterUtils.SqlServerTypeMap.Keys.ToList();
                }
                else if (connectionSetting.DbType == DatabaseType.PostgreSQL)
                {
                    typeList = DatabaseParameterUtils.PostgreTypeMap.Keys.ToList();
                }
                else if (connectionSetting.DbType == DatabaseType.MySQL)
                {
                    typeList = DatabaseParameterUtils.MySqlTypeMap.Keys.ToList();
                }
                else if (connectionSetting.DbType == DatabaseType.DB2)
                {
                    typeList = DatabaseParameterUtils.DB2TypeMap.Keys.ToList();
                }
                else if (connectionSetting.DbType == DatabaseType.ODBC)
                {
                    typeList = DatabaseParameterUtils.OdbcTypeMap.Keys.ToList();
                }
            }

            colParameterType.DataSource = typeList;
        }

        private void dgvDetail_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Keeps the grid from throwing when a cell value is not among its combo box items.
            e.ThrowException = false;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private bool IsDataEdited()
        {
            Console.WriteLine(SavedTableMappingSetting.ToString());
            Console.WriteLine(GetTableMappingSetting(false).ToString());
            // Any difference in ToString text between the current state and the snapshot counts as
            // an edit.
            return GetTableMappingSetting(false).ToString() != SavedTableMappingSetting.ToString();
        }

        private void FrmMappingSource_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Yes saves and closes with OK, or stays open if validation fails; No closes without
            // saving; Cancel keeps the form open.
            if(IsDataEdited())
            {
                var result = StudioUtils.ShowConfirmMsgYesNoCancel(Properties.Resources.MsgQuitWithoutSave);

                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                
                if(result == DialogResult.Yes)
                {                   
                    if(SaveData())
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
                // Commits any pending cell edit when focus leaves the grid, then moves to the
                // first column of the same row; Y is -1 when no cell is current. Failures are
                // shown as an error message.
                dgvDetail.EndEdit();
                if(dgvDetail.CurrentCellAddress.Y >= 0)
                {
                    dgvDetail.CurrentCell = dgvDetail[0, dgvDetail.CurrentCellAddress.Y];
                }
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void dgvDetail_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {

        }

        private void rbUseInputMapping_CheckedChanged(object sender, EventArgs e)
        {
            // The top panel and grid are shown only while input mapping is in use.
            pnlTop.Visible = rbUseInputMapping.Checked;
            dgvDetail.Visible = rbUseInputMapping.Checked;
        }

        private void dgvDetail_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Skips header cells, which have row index -1.
            if (e.RowIndex < 0)
            {
                return;
            }

            var mapping = (BindParameterSetting)dgvDetail.Rows[e.RowIndex].DataBoundItem;

            // BindTarget 0 greys the row and locks its source column and type cells; 1 unlocks
            // them. Doing this while formatting keeps ReadOnly in step with each toggle after
            // Refresh.
            if (mapping.BindTarget == 0)
            {
                e.CellStyle.BackColor = System.Drawing.Color.LightGray;
                e.CellStyle.ForeColor = System.Drawing.Color.FromArgb(5, 24, 49);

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
                // Non-SQL Server sources always show an arrow; otherwise the image reflects
                // BindTarget.
                if(!isBindtargetEditable)
                {
                    e.Value = Properties.Resources.rightarrow;
                    return;
                }

                if (mapping.BindTarget == 1)
                {
                    e.Value = Properties.Resources.checkbox_checked;
                }
                else
                {
                    e.Value = Properties.Resources.checkbox_unchecked;
                }
            }
        }

        private void dgvDetail_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            // Toggling is only allowed for SQL Server sources.
            if(!isBindtargetEditable)
            {
                return;
            }

            if (e.ColumnIndex == colBindTarget.Index)
            {
                var bindTarget = LstBindParaMappings[e.RowIndex].BindTarget;

                // 1 becomes 0, and any other value becomes 1.
                bindTarget = bindTarget == 1 ? 0 : 1;

                LstBindParaMappings[e.RowIndex].BindTarget = bindTarget;

                if (bindTarget != 1)
                {
                    // Clear the value of the restricted field (otherwise NULL value validation in the DB will not pass).
                    LstBindParaMappings[e.RowIndex].SourceColumnName = "";
                    LstBindParaMappings[e.RowIndex].ParameterType = "";
                }

                // The bound List does not notify the grid, so the repaint here reruns
                // CellFormatting to update the image, colours and ReadOnly state.
                dgvDetail.Refresh();
                return;
            }
        }
    }
}
