/*
 * Dialog that edits how a table mapping matches existing rows when merging: either by primary key
 * or by a set of target columns the user checks. Call SetMappingSetting before showing it. That
 * call keeps one copy of the setting as the baseline and another as the working copy, fills the
 * radio buttons and checklist, and then snapshots the checked column names. IsDataEdited compares
 * the controls with that baseline. Both GetTableMappingSetting and the closing prompt rely on that
 * comparison, and the caller reads the result through GetTableMappingSetting after an OK result.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMappingMergeKeyDetail : Form
    {
        /// <summary>
        /// Working copy whose other fields pass through GetTableMappingSetting unchanged; only its
        /// merge key strategy and key columns are rewritten from the controls.
        /// </summary>
        TableMappingSetting CurrentTableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Baseline taken in SetMappingSetting; IsDataEdited reads only its MergeKeyStrategy.
        /// </summary>
        TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Checked column names as they stood right after binding, compared case-sensitively with
        /// the current checks.
        /// </summary>
        HashSet<string> SavedSelectedKeyColumnNames = new HashSet<string>(StringComparer.Ordinal);

        public FrmMappingMergeKeyDetail()
        {
            InitializeComponent();
            IniComponentsValue();
        }

        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, true);
        }

        /// <summary>
        /// Both clones keep edits made in the dialog away from the caller's object. The snapshot is
        /// taken after binding, so it reflects what the list shows: a stored key whose name matches
        /// no column in ColumnsListTo is not part of the baseline.
        /// </summary>
        public void SetMappingSetting(TableMappingSetting tableMappingSetting)
        {
            SavedTableMappingSetting = tableMappingSetting.Clone();
            CurrentTableMappingSetting = tableMappingSetting.Clone();
            BindKeyColumnsCheckedList(CurrentTableMappingSetting);
            SavedSelectedKeyColumnNames = GetSelectedKeyColumnNames();
        }

        private void BindKeyColumnsCheckedList(TableMappingSetting mapping)
        {
            if (mapping.MergeKeyStrategy == DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByColumns)
            {
                this.rbByColumns.Checked = true;
            }
            else
            {
                this.rbByPrimaryKeys.Checked = true;
            }

            // Called explicitly because setting a radio button that is already checked raises no
            // CheckedChanged, and the designer starts with rbByPrimaryKeys checked, so the
            // visibility would otherwise not be updated.
            SetKeyColumnsVisible();
            this.clbKeyColumns.Items.Clear();
            this.clbKeyColumns.DisplayMember = "ColumnName";

            // Stored keys are matched to target columns ignoring case, so a key saved as "id"
            // checks the column "ID"; a null key list checks nothing.
            var selectedKeyNames = new HashSet<string>((mapping.MergeKeyColumns ?? new List<DataIntegratorStudio.Common.TableColumnInfo>()).Select(k => k.ColumnName), StringComparer.OrdinalIgnoreCase);

            foreach (var item in mapping.ColumnsListTo)
            {
                int index = this.clbKeyColumns.Items.Add(item);
                if (selectedKeyNames.Contains(item.ColumnName))
                {
                    this.clbKeyColumns.SetItemChecked(index, true);
                }
            }
        }

        /// <summary>
        /// With no edits, the untouched clone is returned and any stored key columns stay as they
        /// were. Otherwise the key list is rebuilt: empty for ByPrimaryKey, or clones of the
        /// checked items in list order for ByColumns.
        /// </summary>
        public TableMappingSetting GetTableMappingSetting()
        {
            var tabeMapping = CurrentTableMappingSetting.Clone();
            if (!IsDataEdited())
            {
                return tabeMapping;
            }

            if (tabeMapping.MergeKeyColumns == null)
            {
                tabeMapping.MergeKeyColumns = new List<DataIntegratorStudio.Common.TableColumnInfo>();
            }
            tabeMapping.MergeKeyColumns.Clear();
            if (this.rbByPrimaryKeys.Checked)
            {
                tabeMapping.MergeKeyStrategy = DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByPrimaryKey;
            }
            else
            {
                tabeMapping.MergeKeyStrategy = DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByColumns;
                if (this.clbKeyColumns.CheckedItems != null)
                {
                    foreach (var checkedItem in this.clbKeyColumns.CheckedItems)
                    {
                        if (checkedItem is DataIntegratorStudio.Common.TableColumnInfo keyColumn)
                        {
                            tabeMapping.MergeKeyColumns.Add(keyColumn.Clone());
                        }
                    }
                }
            }

            return tabeMapping;
        }

        private void rbByColumns_CheckedChanged(object sender, EventArgs e)
        {
            SetKeyColumnsVisible();
        }

        private void SetKeyColumnsVisible()
        {
            this.clbKeyColumns.Visible = this.rbByColumns.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Only ByColumns mode is validated. It fails when StudioUtils.IsCheckedListBoxSelected
        /// reports no checked column, and that call is given a message built from the key-columns
        /// label.
        /// </summary>
        private bool CheckInput()
        {
            if (this.rbByColumns.Checked
                && !StudioUtils.IsCheckedListBoxSelected(this.clbKeyColumns
                , string.Format(Resources.MsgNotSelect, this.lblKeyColumns.Text))
                )
            {
                return false;
            }

            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        internal bool HasChanges => IsDataEdited();

        /// <summary>
        /// Checked columns count only in ByColumns mode; toggling checks while ByPrimaryKey is
        /// chosen is not an edit.
        /// </summary>
        bool IsDataEdited()
        {
            var currentMergeKeyStrategy = this.rbByPrimaryKeys.Checked
                ? DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByPrimaryKey
                : DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByColumns;

            return currentMergeKeyStrategy != SavedTableMappingSetting.MergeKeyStrategy
                || (currentMergeKeyStrategy == DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByColumns && ! SavedSelectedKeyColumnNames.SetEquals(GetSelectedKeyColumnNames()));
        }

        HashSet<string> GetSelectedKeyColumnNames()
        {
            return new HashSet<string>(this.clbKeyColumns.CheckedItems.Cast<DataIntegratorStudio.Common.TableColumnInfo>().Select(col => col.ColumnName), StringComparer.Ordinal);
        }

        /// <summary>
        /// An OK result set by btnOk_Click closes without asking. With edits pending, Cancel keeps
        /// the dialog open. Yes validates and turns the close into an OK result so the caller takes
        /// the changes. No closes without an OK result.
        /// </summary>
        private void FrmMappingMergeKeyDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                return;
            }

            if (IsDataEdited())
            {
                var result = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                if (result == DialogResult.Yes)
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
