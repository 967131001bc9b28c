/*
 * Lists, adds, edits and deletes group settings, writing each one to a settings file named from
 * its group ID under the worker's config path. The grid's edit icon, or a double-click on a name
 * or description cell, loads a row into the input panel through EditGroup. Add and Update both run
 * SaveData, which validates the input, writes the file, re-reads the shared
 * StudioUtils.GroupSettingList and rebinds the grid. EditingGroupId decides both the edit mode and
 * which of the two buttons shows. On close, the panel's values are compared as strings against
 * SavedGroupSetting to offer a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmGroup : Form
    {
        /// <summary>
        /// The setter reads DataEditMode, which is derived from the value just stored, so the
        /// assignment must come first; an empty ID shows Add, any other value shows Update.
        /// </summary>
        private string EditingGroupId
        {
            set
            {
                _EditingGroupId = value;
                if (DataEditMode == StudioEnums.EditMode.New)
                {
                    btnAdd.Visible = true;
                    btnUpdate.Visible = false;
                }
                else
                {
                    btnAdd.Visible = false;
                    btnUpdate.Visible = true;
                }
            }
            get => _EditingGroupId;
        }
        /// <summary>
        /// Not stored: a null or empty EditingGroupId means New, anything else means Edit.
        /// </summary>
        public StudioEnums.EditMode DataEditMode
        {
            get
            {
                if (string.IsNullOrEmpty(EditingGroupId))
                {
                    return StudioEnums.EditMode.New;
                }

                else
                {
                    return StudioEnums.EditMode.Edit;
                }
            }
        }

        /// <summary>
        /// Set to true after every successful save or delete; nothing in this form sets it back to
        /// false.
        /// </summary>
        public FormEditInfo EditInfo = new FormEditInfo();

        private string _EditingGroupId = string.Empty;

        /// <summary>
        /// Grid data source, rebuilt on each bind around a new List copied from
        /// StudioUtils.GroupSettingList, so sorting the grid does not reorder the shared list
        /// itself.
        /// </summary>
        private SortableBindingList<GroupSetting> LstGroupSetting = new SortableBindingList<GroupSetting>();
        /// <summary>
        /// Baseline for change detection and template for saving: GetGroup clones it, and a fresh
        /// entry takes its GroupID from here; ClearForm resets it and EditGroup replaces it.
        /// </summary>
        private GroupSetting SavedGroupSetting = new GroupSetting();
        public FrmGroup()
        {
            InitializeComponent();

            IniComponentsValue();
        }

        /// <summary>
        /// Add and Update share this handler; the panel is cleared only when the save succeeds, so
        /// rejected input stays on screen for correction.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (SaveData())
            {
                ClearForm();
            }
        }

        /// <summary>
        /// The checkboxes take a fresh GroupSetting's defaults, so a just-cleared panel matches the
        /// baseline and IsDataEdited reports no change.
        /// </summary>
        private void ClearForm()
        {
            EditingGroupId = string.Empty;
            SavedGroupSetting = new GroupSetting();
            txtGroupName.Text = string.Empty;
            txtGroupDescription.Text = string.Empty;
            chkIsConnectionTarget.Checked = SavedGroupSetting.IsConnectionTarget;
            chkIsMappingTarget.Checked = SavedGroupSetting.IsMappingTarget;
            chkIsSchedularTarget.Checked = SavedGroupSetting.IsSchedulerTarget;
        }

        /// <summary>
        /// Replaces the shared list with what is currently on disk, then rebinds, so the grid shows
        /// the saved state.
        /// </summary>
        private void LoadData()
        {
            StudioUtils.GroupSettingList = DataIntegratorUtils.LoadGroupSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
            BindGroupGrid();
        }

        private void BindGroupGrid()
        {
            LstGroupSetting = new SortableBindingList<GroupSetting>(new List<GroupSetting>(StudioUtils.GroupSettingList));
            StudioUtils.BindDataGridViewDatasource(dgvGroupList, LstGroupSetting);
        }

        /// <summary>
        /// Returns false without writing when validation fails, or after showing the message of any
        /// exception; passing true to GetGroup stamps LastUpdateTime only on the copy that is
        /// written.
        /// </summary>
        private bool SaveData()
        {
            if (!CheckInput())
            {
                return false;
            }

            try
            {
                GroupSetting SaveSetting = GetGroup(false, true);
                var Path = DataIntegratorUtils.GetSettingFileName(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, CommonEnums.SettingFileType.Group, SaveSetting.GroupID);
                SaveSetting.WriteToXml(Path, typeof(GroupSetting), StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);

                EditInfo.IsDataSaved = true;
                LoadData();

                return true;
            }
            catch (Exception e)
            {
                StudioUtils.ShowErrorMsg(e.Message);

                return false;
            }
        }

        /// <summary>
        /// The baseline and current values are both built without a new timestamp, so only panel
        /// edits can make the two strings differ; the WriteLine calls only print them to the
        /// console.
        /// </summary>
        private bool IsDataEdited()
        {
            System.Console.WriteLine(SavedGroupSetting.ToString());
            System.Console.WriteLine(GetGroup(false, false).ToString());
            return GetGroup(false, false).ToString() != SavedGroupSetting.ToString();
        }

        /// <summary>
        /// The group name is the only required field; the message is built from the label's current
        /// text.
        /// </summary>
        private bool CheckInput()
        {
            if (!StudioUtils.IsTextBoxEntried(txtGroupName, string.Format(Properties.Resources.MsgNotInput, lblGroupName.Text)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Side effect: when the baseline has no ID, a new one is generated and kept on it. For
        /// example, on a fresh form the first call creates ID X, and later calls for the closing
        /// check and for the save both reuse X. In edit mode EditingGroupId overrides the ID. With
        /// checkInput true, invalid input yields null; the callers here pass false.
        /// </summary>
        private GroupSetting GetGroup(bool checkInput, bool withUpdateDate)
        {
            if (checkInput)
            {
                if (!CheckInput())
                {
                    return null;
                }
            }

            if (string.IsNullOrEmpty(SavedGroupSetting.GroupID))
            {
                SavedGroupSetting.GroupID = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Group);
            }
            var GroupSetting = SavedGroupSetting.Clone();

            if (!string.IsNullOrEmpty(EditingGroupId))
            {
                GroupSetting.GroupID = EditingGroupId;
            }

            GroupSetting.GroupName = txtGroupName.Text;
            GroupSetting.GroupDescription = txtGroupDescription.Text;
            GroupSetting.IsConnectionTarget = chkIsConnectionTarget.Checked;
            GroupSetting.IsMappingTarget = chkIsMappingTarget.Checked;
            GroupSetting.IsSchedulerTarget = chkIsSchedularTarget.Checked;

            if (withUpdateDate)
            {
                GroupSetting.LastUpdateTime = DateTime.Now;
            }
            return GroupSetting;
        }

        private void FrmGroup_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Set-up order: style and bind the grid, apply form defaults, clear the panel, put Update
        /// at Add's position so the two swap in one spot, then reload from disk.
        /// </summary>
        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultDataGridView(dgvGroupList, StudioConsts.ColorGroup, false);
            // The columns come from the designer; the setting's other properties get no column.
            dgvGroupList.AutoGenerateColumns = false;
            BindGroupGrid();

            StudioUtils.SetDefaultForm(this);
            ClearForm();

            btnUpdate.Location = btnAdd.Location;
            EditingGroupId = string.Empty;

            LoadData();
        }

        /// <summary>
        /// The baseline is a clone, so GetGroup assigning an ID to the baseline never changes the
        /// grid's bound object. Switching rows overwrites unsaved panel values without a prompt.
        /// </summary>
        private void EditGroup(GroupSetting grpSetting)
        {
            EditingGroupId = grpSetting.GroupID;
            txtGroupName.Text = grpSetting.GroupName;
            txtGroupDescription.Text = grpSetting.GroupDescription;
            chkIsConnectionTarget.Checked = grpSetting.IsConnectionTarget;
            chkIsMappingTarget.Checked = grpSetting.IsMappingTarget;
            chkIsSchedularTarget.Checked = grpSetting.IsSchedulerTarget;
            SavedGroupSetting = grpSetting.Clone();
        }

        /// <summary>
        /// Clicks on the header row (index -1) and on every column other than the edit and delete
        /// icons are ignored.
        /// </summary>
        private void dgvGroupList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex != colGroupEdit.Index && e.ColumnIndex != colGroupDelete.Index)
            {
                return;
            }

            GroupSetting target = (GroupSetting)dgvGroupList.Rows[e.RowIndex].DataBoundItem;

            if (e.ColumnIndex == colGroupEdit.Index)
            {
                EditGroup(target);
            }
            else if (e.ColumnIndex == colGroupDelete.Index)
            {
                string retMessage = string.Empty;
                // A group still in use cannot be deleted; the text returned through retMessage is
                // placed in the warning.
                if (StudioUtils.IsGroupBeenUsing(target.GroupID, ref retMessage))
                {
                    StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgGroupInUse, retMessage));
                    return;
                }

                // After confirmation the group's file is removed and the list is re-read from
                // disk.
                if (StudioUtils.ShowConfirmMsg(Properties.Resources.MsgConfirmDelete))
                {
                    StudioUtils.DeleteSettingFile(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, CommonEnums.SettingFileType.Group, target.GroupID);
                    LoadData();

                    EditInfo.IsDataSaved = true;
                }

            }

        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearForm();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Prompts only when the panel differs from the baseline. Cancel keeps the form open; Yes
        /// saves and keeps the form open if the save fails; No closes without saving.
        /// </summary>
        private void FrmGroup_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDataEdited())
            {
                var dlgRes = StudioUtils.ShowConfirmMsgYesNoCancel(Properties.Resources.MsgQuitWithoutSave);
                if (dlgRes == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (dlgRes == DialogResult.Yes)
                {
                    if (!SaveData())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The three flag columns are image columns with no DataPropertyName, so their values are
        /// supplied here: a checked icon when the bound flag is true, a blank image when it is
        /// false.
        /// </summary>
        private void dgvGroupList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == ColIsConnectionTarget.Index || e.ColumnIndex == colIsMappingTarget.Index || e.ColumnIndex == colIsSchedulerTarget.Index)
            {
                GroupSetting setting = (GroupSetting)dgvGroupList.Rows[e.RowIndex].DataBoundItem;

                if (e.ColumnIndex == ColIsConnectionTarget.Index)
                {
                    if (setting.IsConnectionTarget)
                    {
                        e.Value = Properties.Resources.checkbox_checked;
                    }
                    else
                    {
                        e.Value = Properties.Resources.blank;
                    }
                }
                else if (e.ColumnIndex == colIsMappingTarget.Index)
                {
                    if (setting.IsMappingTarget)
                    {
                        e.Value = Properties.Resources.checkbox_checked;
                    }
                    else
                    {
                        e.Value = Properties.Resources.blank;
                    }
                }
                else if (e.ColumnIndex == colIsSchedulerTarget.Index)
                {
                    if (setting.IsSchedulerTarget)
                    {
                        e.Value = Properties.Resources.checkbox_checked;
                    }
                    else
                    {
                        e.Value = Properties.Resources.blank;
                    }
                }
            }

        }

        private void dgvGroupList_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A double-click on the name or description cell opens the row for editing, the same as
        /// the edit icon; double-clicks on other columns are ignored.
        /// </summary>
        private void dgvGroupList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            GroupSetting target = (GroupSetting)dgvGroupList.Rows[e.RowIndex].DataBoundItem;
            if (e.ColumnIndex == colGroupName.Index || e.ColumnIndex == colGroupDescription.Index)
            {
                EditGroup(target);
            }
        }
    }
}
