/*
 * Lets the user pick one or more table mappings from StudioUtils.TableMappingSettingList, narrowed
 * by a group drop-down and a name filter. Each grid row has an unbound select column holding "1"
 * or "0", drawn as a checkbox image, and clicking that column's header toggles every row.
 * BindMappingGrid rebuilds the bound list whenever the group or filter changes. isAllLineSelected
 * is recomputed after every selection change so the header image follows the rows.
 * GetSelectedMapping returns clones of the checked mappings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMappingSelect : Form
    {
        public FrmMappingSelect()
        {
            InitializeComponent();
            IniComponentsValue();
        }

        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultDataGridView(dgvMapping, StudioConsts.ColorList, false, false, true);
            dgvMapping.AutoGenerateColumns = false;

            // Must run before BindMappingGrid, which reads the combo's selection through
            // GetGroupID.
            LoadGroupList();
            StudioUtils.SetDefaultCmboBox(cbGroup);

            BindMappingGrid();

            StudioUtils.SetDefaultForm(this, true);
            StudioUtils.SetDefaultFormSize(this);
            StudioUtils.SetDefaultFormMinSize(this);

        }

        private BindingList<GroupSetting> LstGroupSetting;
        private void LoadGroupList()
        {
            // Reloads the group list from the configured file on each construction and stores it
            // back in StudioUtils.GroupSettingList.
            StudioUtils.GroupSettingList = DataIntegratorUtils.LoadGroupSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);

            LstGroupSetting = new BindingList<GroupSetting>(StudioUtils.GroupSettingList.Where(x => x.IsMappingTarget).ToList());
            // A default-constructed GroupSetting sits first; when the selected item's GroupID is
            // null or empty, BindMappingGrid applies no group filter.
            LstGroupSetting.Insert(0, new GroupSetting());
            cbGroup.DataSource = LstGroupSetting;
        }

        private void dgvMapping_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The select column's header gets the checked image here, though
            // dgvMapping_CellPainting draws that header itself and marks it handled.
            if (e.RowIndex < 0 && e.ColumnIndex == colColSelect.Index)
            {
                e.Value = Resources.checkbox_checked;
            }

            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == colColSelect.Index)
            {
                // Any value other than the string "1", null included, shows as unchecked.
                if (DataIntegratorUtils.NvlStr(e.Value) == "1")
                    e.Value = Resources.checkbox_checked;
                else
                    e.Value = Resources.checkbox_unchecked;
            }
        }

        private void dgvMapping_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            if (e.ColumnIndex == colColSelect.Index)
            {
                string selectValue = DataIntegratorUtils.NvlStr(dgvMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                // A null cell is not "1", so its first click sets it to "1".
                selectValue = selectValue == "1" ? "0" : "1";

                dgvMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = selectValue;
                // Header state is recomputed before Refresh so the repaint shows the new header
                // image.
                SetIsAllLineSelected();
                dgvMapping.Refresh();
            }
        }

        public List<TableMappingSetting> GetSelectedMapping()
        {
            List<TableMappingSetting> lstMappingSetting = new List<TableMappingSetting>();

            for (int i = 0; i < dgvMapping.Rows.Count; i += 1)
            {
                // Row i is taken as item i of LstTableMappingSetting, so this depends on grid rows
                // keeping the bound list's order; Clone results are returned instead of the list's
                // own items.
                if (DataIntegratorUtils.NvlStr(dgvMapping.Rows[i].Cells[this.colColSelect.Index].Value) == "1")
                {
                    lstMappingSetting.Add(LstTableMappingSetting[i].Clone());
                }
            }

            return lstMappingSetting;
        }

        private void SetIsAllLineSelected()
        {
            // An empty grid counts as not all selected; three rows with two set to "1" also give
            // false, so a header click then selects all.
            isAllLineSelected = dgvMapping.Rows.Count > 0;

            for (int i = 0; i < dgvMapping.Rows.Count; i += 1)
            {
                if (DataIntegratorUtils.NvlStr(dgvMapping.Rows[i].Cells[this.colColSelect.Index].Value) != "1")
                {
                    isAllLineSelected = false;
                }
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void FrmMappingSelect_Load(object sender, EventArgs e)
        {

        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// An empty result, also given when nothing is selected, makes BindMappingGrid skip the
        /// group filter.
        /// </summary>
        string GetGroupID()
        {
            if (cbGroup.SelectedItem != null)
                return ((GroupSetting)cbGroup.SelectedItem).GroupID;
            return string.Empty;
        }
        SortableBindingList<TableMappingSetting> LstTableMappingSetting = new SortableBindingList<TableMappingSetting>();
        void BindMappingGrid()
        {
            // Group IDs are compared through NvlStr; the name filter is a case-insensitive
            // substring match via ToUpper, and empty filter text matches every name. The select
            // column has no DataPropertyName, so rows rebuilt from the new list start unchecked.
            LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(new List<TableMappingSetting>(
                StudioUtils.TableMappingSettingList.Where(x => (string.IsNullOrEmpty(GetGroupID()) || DataIntegratorUtils.NvlStr(x.GroupID) == DataIntegratorUtils.NvlStr(GetGroupID())) 
                && (x.MappingName.ToUpper().IndexOf(txtMappingFilter.Text.ToUpper()) >= 0))));
            StudioUtils.BindDataGridViewDatasource(dgvMapping, LstTableMappingSetting);
            // Recomputed after rebinding so the header image matches the new rows.
            SetIsAllLineSelected();
        }
        private void txtMappingFilter_TextChanged(object sender, EventArgs e)
        {
            BindMappingGrid();
        }

        bool isAllLineSelected;
        private void dgvMapping_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 && e.ColumnIndex == colColSelect.Index)
            {
                // The image is centred in the cell: a 40-pixel-wide cell with a 16-pixel image
                // gives a left offset of (40 - 16) / 2 = 12.
                e.PaintBackground(e.CellBounds, true);

                Image checkImage = Resources.checkbox_unchecked;
                if (isAllLineSelected)
                {
                    checkImage = Resources.checkbox_checked;
                }
                int imageLeft = e.CellBounds.Left + (e.CellBounds.Width - checkImage.Width) / 2;
                int imageTop = e.CellBounds.Top + (e.CellBounds.Height - checkImage.Height) / 2;
                e.Graphics.DrawImage(checkImage, new Rectangle(imageLeft, imageTop, checkImage.Width, checkImage.Height));
                // Handled stops the default header painting from drawing over the image.
                e.Handled = true;
            }
        }

        private void dgvMapping_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == colColSelect.Index)
            {
                // When every row is selected the click clears them all; otherwise it selects them
                // all.
                if (isAllLineSelected)
                    SelectAll("0");
                else
                    SelectAll("1");
            }
        }
        private void SelectAll(string selectValue)
        {
            for (int i = 0; i < dgvMapping.Rows.Count; i += 1)
            {
                // Values are written straight into the unbound cells, then the header state is
                // recomputed and the grid repainted.
                dgvMapping.Rows[i].Cells[colColSelect.Index].Value = selectValue;
            }

            SetIsAllLineSelected();
            dgvMapping.Refresh();
        }

        private void cbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindMappingGrid();
        }

        private void label8_Click(object sender, EventArgs e)
        {

        }
    }
}
