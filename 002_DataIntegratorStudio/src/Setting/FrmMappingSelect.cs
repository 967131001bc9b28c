/*
 * Dialog that lets the user pick table mappings from StudioUtils.TableMappingSettingList, filtered
 * by group and by a name substring. The selection lives in the unbound image column colColSelect
 * as string cell values, with "1" meaning checked; CellFormatting turns these into checkbox
 * images. The header cell is painted from isAllLineSelected, which every change to the checks
 * recomputes, and clicking the header checks or clears all rows. After an OK result the caller
 * reads the checked rows through GetSelectedMapping.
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

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMappingSelect : Form
    {
        /// <summary>
        /// Rows currently shown; GetSelectedMapping reads it by grid row index, so row i must be
        /// bound to element i.
        /// </summary>
        SortableBindingList<TableMappingSetting> LstTableMappingSetting = new SortableBindingList<TableMappingSetting>();
        BindingList<GroupSetting> LstGroupSetting;
        /// <summary>
        /// True only when the grid has rows and every row is checked; it drives the header image
        /// and what a header click does.
        /// </summary>
        bool isAllLineSelected = false;

        public FrmMappingSelect()
        {
            InitializeComponent();
            IniComponentsValue();
        }

        /// <summary>
        /// AutoGenerateColumns is turned off before binding so only the designer columns appear.
        /// The group list is loaded before the grid is bound because the grid filter reads the
        /// combo box selection.
        /// </summary>
        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultDataGridView(this.dgvMapping, StudioConsts.ColorList, false, false, true);
            this.dgvMapping.AutoGenerateColumns = false;
            LoadGroupList();
            StudioUtils.SetDefaultCmboBox(this.cbGroup);
            BindMappingGrid();
            StudioUtils.SetDefaultForm(this, true);
            StudioUtils.SetDefaultFormSize(this);
            StudioUtils.SetDefaultFormMinSize(this);
        }

        private void LoadGroupList()
        {
            // Reloads group settings from the configured file each time the dialog is built and
            // keeps only groups flagged as mapping targets.
            StudioUtils.GroupSettingList = DataIntegratorUtils.LoadGroupSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
            this.LstGroupSetting = new BindingList<GroupSetting>(StudioUtils.GroupSettingList.Where(x => x.IsMappingTarget).ToList());
            // The blank entry at index 0 stands for all groups: when its GroupID is null or empty,
            // BindMappingGrid skips the group filter.
            LstGroupSetting.Insert(0, new GroupSetting());
            this.cbGroup.DataSource = LstGroupSetting;
        }

        private void dgvMapping_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The header value set here is replaced by dgvMapping_CellPainting, which marks the
            // header cell handled.
            if (e.RowIndex < 0 && e.ColumnIndex == this.colColSelect.Index)
            {
                e.Value = Resources.checkbox_checked;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            // Any value other than "1", including an unset cell on a freshly bound row, shows as
            // unchecked.
            if (e.ColumnIndex == this.colColSelect.Index)
            {
                if (DataIntegratorUtils.NvlStr(e.Value) == "1")
                {
                    e.Value = Resources.checkbox_checked;
                }
                else
                {
                    e.Value = Resources.checkbox_unchecked;
                }
            }
        }

        private void dgvMapping_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == this.colColSelect.Index)
            {
                string selected = DataIntegratorUtils.NvlStr(dgvMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                // Toggle: "1" becomes "0", and any other value becomes "1".
                selected = selected == "1" ? "0" : "1";

                dgvMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = selected;

                // Recompute the all-selected flag and repaint so the header image follows the row
                // checks.
                SetIsAllLineSelected();
                this.dgvMapping.Refresh();
            }
        }

        /// <summary>
        /// Returns clones in grid row order, so changes to the result do not touch the shared
        /// mapping list.
        /// </summary>
        public List<TableMappingSetting> GetSelectedMapping()
        {
            var mapping = new List<TableMappingSetting>();
            for (int i = 0; i < dgvMapping.Rows.Count; i++)
            {
                string selected = DataIntegratorUtils.NvlStr(dgvMapping.Rows[i].Cells[this.colColSelect.Index].Value);
                if (selected == "1")
                {
                    mapping.Add(LstTableMappingSetting[i].Clone());
                }
            }
            return mapping;
        }

        void SetIsAllLineSelected()
        {
            // An empty grid ends false. For example, three rows with two checked end false, and
            // three checked end true.
            isAllLineSelected = dgvMapping.Rows.Count > 0;
            for (int i = 0; i < dgvMapping.Rows.Count; i++)
            {
                string selected = DataIntegratorUtils.NvlStr(dgvMapping.Rows[i].Cells[this.colColSelect.Index].Value);
                if (selected != "1")
                {
                    isAllLineSelected = false;
                }
            }

        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void FrmMappingSelect_Load(object sender, EventArgs e)
        {
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        string GetGroupID()
        {
            if (this.cbGroup.SelectedItem != null)
            {
                return (this.cbGroup.SelectedItem as GroupSetting).GroupID;
            }

            return string.Empty;
        }

        void BindMappingGrid()
        {
            // The group filter applies only when the selected group has an ID. The name filter is
            // a case-insensitive substring match, so an empty filter keeps every mapping.
            // Rebinding creates new rows, so earlier checks are lost whenever the filter text or
            // group changes.
            this.LstTableMappingSetting = new SortableBindingList<TableMappingSetting>(
                new List<TableMappingSetting>(StudioUtils.TableMappingSettingList.Where(
                    x => ((string.IsNullOrEmpty(GetGroupID()) || DataIntegratorUtils.NvlStr(x.GroupID) == DataIntegratorUtils.NvlStr(this.GetGroupID()))
                    && x.MappingName.ToUpper().IndexOf(this.txtMappingFilter.Text.ToUpper()) >= 0))));
            StudioUtils.BindDataGridViewDatasource(this.dgvMapping, this.LstTableMappingSetting);
            SetIsAllLineSelected();

        }

        private void txtMappingFilter_TextChanged(object sender, EventArgs e)
        {
            BindMappingGrid();
        }

        private void dgvMapping_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 && e.ColumnIndex == this.colColSelect.Index)
            {
                e.PaintBackground(e.CellBounds, true);
                Image image = Resources.checkbox_unchecked;
                if (isAllLineSelected)
                {
                    image = Resources.checkbox_checked;
                }

                // Centers the checkbox image; for a 40-pixel-wide cell and a 16-pixel image, x is
                // Left + 12.
                int x = e.CellBounds.Left + (e.CellBounds.Width - image.Width) / 2;
                int y = e.CellBounds.Top + (e.CellBounds.Height - image.Height) / 2;
                e.Graphics.DrawImage(image, new Rectangle(x, y, image.Width, image.Height));
                // Handled suppresses the default header painting, so the header text is not drawn
                // over the image.
                e.Handled = true;
            }
        }

        private void dgvMapping_ColumnHeaderMouseClick(object sender
            , DataGridViewCellMouseEventArgs e)
        {
            // A partly checked grid becomes fully checked; only a fully checked grid is cleared.
            if (e.ColumnIndex == colColSelect.Index)
            {

                if (isAllLineSelected)
                {
                    this.SelectAll("0");
                }
                else
                {
                    this.SelectAll("1");
                }
            }
        }

        void SelectAll(string selectValue)
        {
            for (int i = 0; i < dgvMapping.Rows.Count; i++)
            {
                dgvMapping.Rows[i].Cells[this.colColSelect.Index].Value = selectValue;
            }
            SetIsAllLineSelected();
            this.dgvMapping.Refresh();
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
