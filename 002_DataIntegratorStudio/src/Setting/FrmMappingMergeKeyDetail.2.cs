/*
 * Edits how one table mapping picks its merge keys: either the table's primary keys or a set of
 * target columns the user checks. A caller passes a mapping to SetMappingSetting, which keeps two
 * separate clones and fills the radio buttons and checked list from it. GetTableMappingSetting
 * later builds a new mapping from the working copy plus the current control state. On closing,
 * that rebuilt mapping is compared with the saved copy to decide whether to ask about unsaved
 * changes, and OK only closes the form once CheckInput accepts the column choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMappingMergeKeyDetail : Form
    {
        /// <summary>
        /// Working copy that GetTableMappingSetting clones for its result, so fields this form does
        /// not edit pass through from it.
        /// </summary>
        TableMappingSetting CurrentTableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Baseline taken when the mapping is loaded; IsDataEdited compares the rebuilt mapping
        /// against it.
        /// </summary>
        TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();
        public FrmMappingMergeKeyDetail()
        {
            InitializeComponent();
            IniComponentsValue();
        }

        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, true);
        }

        public void SetMappingSetting(TableMappingSetting tableMappingSetting)
        {
            // Each field gets the result of its own Clone call rather than the caller's reference.
            SavedTableMappingSetting = tableMappingSetting.Clone();
            CurrentTableMappingSetting = tableMappingSetting.Clone();
            BindKeyColumnsCheckedList(CurrentTableMappingSetting);
        }

        void BindKeyColumnsCheckedList(TableMappingSetting mapping)
        {
            // Setting a radio button raises rbByColumns_CheckedChanged only when its state
            // actually changes, so the explicit SetKeyColumnsVisible call below covers the case
            // where it was already set.
            if (mapping.MergeKeyStrategy == CommonEnums.MergeKeyStrategy.UserColumns)
                rbByColumns.Checked = true;
            else
                rbByPrimaryKeys.Checked = true;

            SetKeyColumnsVisible();


            clbKeyColumns.Items.Clear();
            clbKeyColumns.DisplayMember = "ColumnName";
            // Saved key names are matched case-insensitively, so a stored key "ID" checks a column
            // named "Id"; a null key list checks nothing.
            HashSet<string> hashSetKeyColumns = new HashSet<string>(
                (mapping.MergeKeyColumns ?? new List<TableColumnInfo>()).Select(k => k.ColumnName),
                StringComparer.OrdinalIgnoreCase);

            foreach (TableColumnInfo c in mapping.ColumnsListTo)
            {
                // Items are the TableColumnInfo objects themselves, shown by ColumnName, which
                // lets GetTableMappingSetting cast checked items back.
                int i = clbKeyColumns.Items.Add(c);
                if (hashSetKeyColumns.Contains(c.ColumnName))
                {
                    clbKeyColumns.SetItemChecked(i, true);
                }
            }
        }

        public TableMappingSetting GetTableMappingSetting()
        {
            TableMappingSetting setting = CurrentTableMappingSetting.Clone();

            // Key columns are always rebuilt from the controls; with primary keys chosen the
            // result carries an empty or still-null list.
            if (setting.MergeKeyColumns != null)
                setting.MergeKeyColumns.Clear();

            if (rbByPrimaryKeys.Checked)
            {
                setting.MergeKeyStrategy = CommonEnums.MergeKeyStrategy.PrimaryKeys;
                return setting;
            }

            setting.MergeKeyStrategy = CommonEnums.MergeKeyStrategy.UserColumns;
            if (setting.MergeKeyColumns == null)
                setting.MergeKeyColumns = new List<TableColumnInfo>();
            if (clbKeyColumns.CheckedItems != null)
            {
                // Checked items are added in list order; anything that is not a TableColumnInfo is
                // skipped.
                foreach (object item in clbKeyColumns.CheckedItems)
                {
                    TableColumnInfo c = item as TableColumnInfo;
                    if (c != null)
                    {
                        setting.MergeKeyColumns.Add(c);
                    }
                }
            }

            return setting;
        }

        private void rbByColumns_CheckedChanged(object sender, EventArgs e)
        {
            SetKeyColumnsVisible();
        }

        private void SetKeyColumnsVisible()
        {
            clbKeyColumns.Visible = rbByColumns.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        private bool CheckInput()
        {
            if (rbByColumns.Checked && !StudioUtils.IsCheckedListBoxSelected(clbKeyColumns, string.Format(Properties.Resources.MsgNotSelect, lblKeyColumns.Text)))
                return false;

            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private bool IsDataEdited()
        {
            Console.WriteLine(SavedTableMappingSetting.ToString());
            Console.WriteLine(GetTableMappingSetting().ToString());
            // Edit detection rests on the string forms of the two settings, so only differences
            // that ToString exposes count as edits.
            return GetTableMappingSetting().ToString() != SavedTableMappingSetting.ToString();
        }

        private void FrmMappingMergeKeyDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
            // btnOk_Click sets OK before closing, so a validated OK closes without any prompt.
            if (this.DialogResult == DialogResult.OK)
                return;

            if (IsDataEdited())
            {
                // Cancel keeps the form open; Yes validates and, when valid, marks the result OK;
                // No lets the close go ahead without OK.
                DialogResult dialogResult = StudioUtils.ShowConfirmMsgYesNoCancel(Properties.Resources.MsgQuitWithoutSave);
                if (dialogResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (dialogResult == DialogResult.Yes)
                {
                    if (!CheckInput())
                    {
                        e.Cancel = true;
                        return;
                    }
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

    }
}
