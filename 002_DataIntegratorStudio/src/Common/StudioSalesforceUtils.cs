/*
 * Fills a combo box with a table's column names so one can be chosen as the Salesforce Id target.
 * It puts a blank first entry for no choice, can hide the Id column, and then reselects a saved
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Common
{
    internal class StudioSalesforceUtils
    {
        /// <summary>
        /// SfTargetId候補コンボのバインドを一本化
        /// </summary>
        public static void BindSalesforceIdColumnCombo(
            ComboBox cbSalesforceIdColumnName,
            List<TableColumnInfo> columnsList,
            string saved,
            bool showSalesforceId)
        {
            // Clearing DataSource first unbinds the old list before DisplayMember and ValueMember
            // are set and the new list is bound.
            cbSalesforceIdColumnName.DataSource = null;
            cbSalesforceIdColumnName.DisplayMember = nameof(TableColumnInfo.ColumnName);
            cbSalesforceIdColumnName.ValueMember = nameof(TableColumnInfo.ColumnName);

            // columnsList が null なら空リストで処理を継続する
            IEnumerable<TableColumnInfo> src = columnsList ?? new List<TableColumnInfo>();

            // "Id" は showSalesforceId == false の場合は除外する
            if (!showSalesforceId)
            {
                src = src.Where(c =>
                    !string.Equals(c?.ColumnName, "Id", StringComparison.OrdinalIgnoreCase));
            }

            //  候補リスト (先頭を空白にして「未選択」を選べるようにする)
            var list = src.ToList();
            list.Insert(0, new TableColumnInfo { ColumnName = "" });

            cbSalesforceIdColumnName.DataSource = list;

            // 保存済み状態を復元する
            var match = list.FirstOrDefault(c =>
                string.Equals(c.ColumnName, saved, StringComparison.OrdinalIgnoreCase));

            // Matching ignores case: a saved "accountid" selects "AccountId", and "" selects the
            // blank entry. A null or unknown name gives no match, so the index is forced to -1 and
            // nothing is shown.
            cbSalesforceIdColumnName.SelectedItem = match;

            // 見つからなかった場合は未選択にする
            if (match == null)
            {
                cbSalesforceIdColumnName.SelectedIndex = -1;
            }
        }
    }
}
