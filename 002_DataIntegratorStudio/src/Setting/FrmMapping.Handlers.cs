/*
 * Moves a TableMappingSetting between the mapping form's controls and handles their events.
 * LoadTableMappingSetting clones the setting into _TableMappingSetting and fills the controls with
 * isLoding set, so handlers that check that flag return early. GetTableMappingSetting builds a new
 * clone from _TableMappingSetting plus the controls; saving, test runs, previews and the edit
 * check against SavedTableMappingSetting all use it. Column lists come from a ConnectionTask for
 * the chosen connections, are kept in lstColumnFrom, lstColumnTo and lstColumnMappings, and are
 * bound to dgvDetail, whose handlers change those ColumnMapping objects in place.
 */
using DataIntegratorCommon;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// マッピング画面：画面部品のイベントと、画面と設定（TableMappingSetting）の受け渡し
    /// </summary>
    public partial class FrmMapping : Form
    {
        /// <summary>Oracle の SCN による増分取得を表す増分キー名</summary>
        private const string OracleScnKey = "___ORACLE_SCN___";

        /// <summary>CSV/Excel ファイルから取得した列構成</summary>
        private List<TableColumnInfo> lstFileColumnsFrom = new List<TableColumnInfo>();

        #region 接続・種別

        /// <summary>
        /// An item with an empty ConnectionID counts as no connection, so such an entry gives null
        /// here and Unknown from the type lookups below.
        /// </summary>
        private ConnectionTaskSetting GetConnectionFrom()
        {
            var setting = cbConnectionFrom.SelectedItem as ConnectionTaskSetting;
            return setting == null || string.IsNullOrEmpty(setting.ConnectionID) ? null : setting;
        }

        private ConnectionTaskSetting GetConnectionTo()
        {
            var setting = cbConnectionTo.SelectedItem as ConnectionTaskSetting;
            return setting == null || string.IsNullOrEmpty(setting.ConnectionID) ? null : setting;
        }

        /// <summary>
        /// 取り込み元接続の種別（未選択は Unknown）
        /// </summary>
        private CommonEnums.DatabaseType GetCurrentDatabaseTypeFrom()
        {
            return GetConnectionFrom()?.DbType ?? CommonEnums.DatabaseType.Unknown;
        }

        /// <summary>
        /// 出力先接続の種別（未選択は Unknown）
        /// </summary>
        private CommonEnums.DatabaseType GetCurrentDatabaseTypeTo()
        {
            return GetConnectionTo()?.DbType ?? CommonEnums.DatabaseType.Unknown;
        }

        /// <summary>
        /// 取り込み元接続の製品名（未選択は Unknown）
        /// </summary>
        private CommonEnums.DataSourceProductName GetCurrentDatabaseProductnameFrom()
        {
            return GetConnectionFrom()?.DbProductName ?? CommonEnums.DataSourceProductName.Unknown;
        }

        /// <summary>
        /// 取り込み元がファイルストレージ「Web サービス / API」の接続か
        /// </summary>
        private bool IsFromConncetionWebService()
        {
            return WebApiWatermarkHelper.IsWebApi(GetConnectionFrom());
        }

        /// <summary>
        /// 取り込み元の SQL（カスタム SQL またはテーブルの抽出条件）に差込値（バインド変数）があるか
        /// </summary>
        private bool HaveInputMapping()
        {
            // Checks the custom SQL when rbCustomSql is checked, and the table filter otherwise.
            // Whitespace-only text returns false without asking HasBindVariables.
            string sql = rbCustomSql.Checked ? txtCustomSqlFrom.Text : txtTableFilterFrom.Text;
            return !string.IsNullOrWhiteSpace(sql) && DatabaseParameterUtils.HasBindVariables(sql, GetCurrentDatabaseTypeFrom());
        }

        private TreeNode GetXMLFileSelectedNode()
        {
            return StudioUtils.GetXMLFileSelectedNode(tvXMLJsonFileFrom);
        }

        #endregion

        #region 表示切替

        /// <summary>
        /// 取り込み元の種別と「テーブル / カスタム SQL」の選択に合わせてパネルを切り替える
        /// </summary>
        private void SetFromTableCustomSqlVisible()
        {
            var dbType = GetCurrentDatabaseTypeFrom();
            bool isWeb = IsFromConncetionWebService();
            bool isOdata = IsDatabaseTypeOdata(dbType);
            // isDb covers the relational, SaaS and OData types. OData has no custom SQL, so its
            // table panel shows whatever rbTable says, and the Table/SQL choice is hidden.
            bool isDb = IsDatabaseTypeRDB(dbType) || IsDatabaseTypeSaaS(dbType) || isOdata;

            gbFromTypeSelect.Visible = isDb && !isOdata;
            pnlFromTable.Visible = isDb && (rbTable.Checked || isOdata);
            txtCustomSqlFrom.Visible = isDb && !isOdata && rbCustomSql.Checked;
            // The bind-value button needs a database source whose current SQL contains bind
            // variables.
            btnBindValueSource.Visible = isDb && HaveInputMapping();
            btnViewDataFrom.Visible = isDb;

            // SaaS・OData はテーブルの呼び名が異なる（隠しタブの見出しを使う）
            SetCaption(lblTableFrom, IsDatabaseTypeSaaS(dbType) ? lblTableSalesforce : isOdata ? lblTableOdata : lblTableRDB);

            // For non-database sources, the web-request panel shows only for a web connection, and
            // the CSV and Excel panels only for a non-web one. pnlXmlFrom serves both JSON and
            // XML, so pnlJsonFrom stays hidden.
            pnXmlFromWebInfo.Visible = !isDb && isWeb;
            pnlCSVFrom.Visible = !isWeb && dbType == CommonEnums.DatabaseType.CSV;
            pnlExcelFrom.Visible = !isWeb && dbType == CommonEnums.DatabaseType.Excel;
            pnlJsonFrom.Visible = false;
            pnlXmlFrom.Visible = dbType == CommonEnums.DatabaseType.JSON || dbType == CommonEnums.DatabaseType.XML;
            if (!isDb && isWeb) pnXmlFromWebInfo.BringToFront();

            // Reapplies the filter or incremental sub-panel so it matches the radio buttons after
            // the panels change.
            SetTableFromModeVisible(rbTableFromIncremental.Checked ? TableFromVisibleMode.Incremental : TableFromVisibleMode.Filter);
            UpdateWebApiWatermarkButton();
        }

        private static void SetCaption(Control control, Label caption)
        {
            // A hidden caption label with empty text leaves the control's current text unchanged.
            if (!string.IsNullOrEmpty(caption.Text)) control.Text = caption.Text;
        }

        /// <summary>
        /// 出力先の種別に合わせてパネルを切り替える
        /// </summary>
        private void SetToTableCustomSqlVisible()
        {
            var dbType = GetCurrentDatabaseTypeTo();
            bool isRdb = IsDatabaseTypeRDB(dbType);
            bool isSaaS = IsDatabaseTypeSaaS(dbType);

            // SaaS targets share the table panel with relational ones but use
            // gbDataUpdateSalesforce instead of gbDataUpdate; the data preview button shows only
            // for relational targets.
            pnlToTable.Visible = isRdb || isSaaS;
            gbDataUpdate.Visible = isRdb;
            lblDataUpdateWay.Visible = isRdb || isSaaS;
            btnViewDataTo.Visible = isRdb;
            // The SaaS group is moved into pnlToTable the first time it is needed and placed at
            // gbDataUpdate's location, so the two groups occupy the same spot and only one of them
            // shows.
            if (isSaaS && gbDataUpdateSalesforce.Parent != pnlToTable)
            {
                gbDataUpdateSalesforce.Parent = pnlToTable;
                gbDataUpdateSalesforce.Location = gbDataUpdate.Location;
            }
            gbDataUpdateSalesforce.Visible = isSaaS;
            SetCaption(lblTableTo, isSaaS ? lblTableSalesforce : lblTableRDB);

            pnlCSVTo.Visible = dbType == CommonEnums.DatabaseType.CSV;
            pnlExcelTo.Visible = dbType == CommonEnums.DatabaseType.Excel;
            pnlJsonTo.Visible = dbType == CommonEnums.DatabaseType.JSON;
            pnlXmlTo.Visible = dbType == CommonEnums.DatabaseType.XML;

            // 生ファイルのダウンロードは Web / ファイルの取り込み元からのみ
            chkDownloadRawFile.Visible = IsFromConncetionWebService() || IsDatabaseTypeFile(GetCurrentDatabaseTypeFrom());
            // A hidden option is also unchecked, so SetTargetFileFlags never saves a flag the user
            // cannot see.
            if (!chkDownloadRawFile.Visible) chkDownloadRawFile.Checked = false;
            // Keeping the source file name applies only to file sources read directly, not through
            // a web connection.
            chkFilenameSameAsSource.Visible = IsDatabaseTypeFile(GetCurrentDatabaseTypeFrom()) && !IsFromConncetionWebService();
            if (!chkFilenameSameAsSource.Visible) chkFilenameSameAsSource.Checked = false;

            SetDataupdateButtonsVisible();
        }

        /// <summary>
        /// テーブル取得の抽出条件パネルと増分取得パネルの表示を切り替える
        /// </summary>
        private void SetTableFromModeVisible(TableFromVisibleMode mode)
        {
            switch (mode)
            {
                case TableFromVisibleMode.Incremental:
                    pnlTableFilterFrom.Visible = false;
                    pnlTableFromIncremental.Visible = true;
                    pnlTableFromIncremental.BringToFront();
                    break;
                case TableFromVisibleMode.IncrementalFilter:
                    // 増分取得の上に抽出条件を重ね、閉じるボタンで増分取得に戻る
                    pnlTableFromIncremental.Visible = false;
                    pnlTableFilterFrom.Visible = true;
                    pnlTableFilterFrom.BringToFront();
                    break;
                default:
                    pnlTableFromIncremental.Visible = false;
                    // In Filter mode the filter panel follows rbTableFromFilter, so choosing all
                    // data hides it.
                    pnlTableFilterFrom.Visible = rbTableFromFilter.Checked;
                    break;
            }
            btnCloseFilter.Visible = mode == TableFromVisibleMode.IncrementalFilter;
            btnFilter.Visible = mode == TableFromVisibleMode.Incremental;
            // For all-data retrieval the filter box is disabled, not cleared;
            // GetTableMappingSetting saves an empty filter in that case.
            txtTableFilterFrom.Enabled = !rbTableFromAllData.Checked;

            // Leaving for Filter mode hides every watermark control. Incremental mode reloads the
            // last watermark unless a setting is loading, because LoadTableMappingSetting calls
            // this again after clearing isLoding. IncrementalFilter does neither.
            if (mode == TableFromVisibleMode.Filter)
            {
                pnlWatermarkSCN.Visible = false;
                pnlWatermarkTimestamp.Visible = false;
                btnSetUpdateDateTime.Visible = false;
            }
            else if (mode == TableFromVisibleMode.Incremental && !isLoding)
            {
                LoadLastWatermark(null);
            }
        }

        /// <summary>
        /// 明細の行ごとの読取専用と取り込み元列の選択値を、マッピングに合わせる
        /// </summary>
        private void SetDgvDetailReadonly()
        {
            bool rawFile = chkDownloadRawFile.Checked;
            dgvDetail.Enabled = !rawFile;
            // isLoding is forced on while cells are written, so dgvDetail_CellValueChanged ignores
            // these changes. The earlier value is restored in finally rather than cleared, because
            // callers such as BindDetailGrid may already have it set.
            bool saveLoading = isLoding;
            isLoding = true;
            try
            {
                // Visits only rows that have a mapping at the same index; the grid is bound to
                // lstColumnMappings, so rows and mappings normally line up one to one.
                for (int i = 0; i < dgvDetail.Rows.Count && i < lstColumnMappings.Count; i++)
                {
                    ColumnMapping mapping = lstColumnMappings[i];
                    DataGridViewRow row = dgvDetail.Rows[i];
                    DataGridViewCell sourceCell = row.Cells[colColumnNameFrom.Index];
                    object key = GetSourceSelectionValue(mapping.TableColumnFrom);
                    if (!Equals(sourceCell.Value, key)) sourceCell.Value = key;
                    // A source cell is editable only when the row is a target (MappingTarget 1)
                    // and raw-file mode is off. Rows that are not targets are drawn in grey text.
                    sourceCell.ReadOnly = rawFile || mapping.MappingTarget != 1;
                    row.DefaultCellStyle.ForeColor = mapping.MappingTarget == 1 ? SystemColors.ControlText : SystemColors.GrayText;
                }
            }
            finally
            {
                isLoding = saveLoading;
            }
        }

        /// <summary>
        /// 取り込み元列のコンボボックスの値（ValueMember の値）
        /// </summary>
        private object GetSourceSelectionValue(TableColumnInfo column)
        {
            // Returns the value of the column property named by the combo column's ValueMember, or
            // ColumnName when no ValueMember is set. For example, with ValueMember "ColumnName" a
            // column CUST_ID gives "CUST_ID". A property name that does not exist yields null.
            if (column == null) return null;
            if (string.IsNullOrEmpty(colColumnNameFrom.ValueMember)) return column.ColumnName;
            return TypeDescriptor.GetProperties(column)[colColumnNameFrom.ValueMember]?.GetValue(column);
        }

        #endregion

        #region 画面 ⇔ 設定

        /// <summary>
        /// 画面の内容から設定を作る。
        /// clearUnusedSettings: 今の接続種別で使わない設定を外す（保存用）
        /// assignNewId: マッピングIDが無ければ採番する（採番したIDは画面側にも残す）
        /// </summary>
        public TableMappingSetting GetTableMappingSetting(bool clearUnusedSettings, bool assignNewId)
        {
            // The new ID is written to _TableMappingSetting before cloning, so later calls and the
            // saved file use the same ID.
            if (assignNewId && string.IsNullOrEmpty(_TableMappingSetting.MappingID))
            {
                _TableMappingSetting.MappingID = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Mapping);
            }

            // Starts from the held setting, so values edited only in sub-dialogs, such as the web
            // request or read-file settings, are kept; the controls then overwrite the rest.
            TableMappingSetting ret = _TableMappingSetting.Clone();
            var dbTypeFrom = GetCurrentDatabaseTypeFrom();
            var dbTypeTo = GetCurrentDatabaseTypeTo();
            bool isWeb = IsFromConncetionWebService();

            // 画面で編集する設定は既存値を引き継いで上書きする
            ExcelSetting csvFrom = ret.CsvSettingFrom ?? new ExcelSetting();
            ExcelSetting excelFrom = ret.ExcelSettingFrom ?? new ExcelSetting();
            JsonSetting jsonFrom = ret.JsonSettingFrom ?? new JsonSetting();
            XmlSetting xmlFrom = ret.XmlSettingFrom ?? new XmlSetting();
            ExcelSetting csvTo = ret.CsvSettingTo ?? new ExcelSetting();
            ExcelSetting excelTo = ret.ExcelSettingTo ?? new ExcelSetting();
            JsonSetting jsonTo = ret.JsonSettingTo ?? new JsonSetting();
            XmlSetting xmlTo = ret.XmlSettingTo ?? new XmlSetting();

            // The file sub-settings were captured above, before ClearAllSettings runs. The one for
            // the current type is therefore set back below with its earlier values, whatever the
            // clear removed.
            if (clearUnusedSettings)
            {
                ret.ClearAllSettings(dbTypeFrom, dbTypeTo, isWeb);
            }

            ret.MappingName = txtMappingName.Text.Trim();
            ret.MappingDescription = txtDescription.Text;
            // A missing selection is saved as an empty string rather than null.
            ret.GroupID = (cbGroup.SelectedItem as GroupSetting)?.GroupID ?? string.Empty;
            ret.ConnectionIDFrom = GetConnectionFrom()?.ConnectionID ?? string.Empty;
            ret.ConnectionIDTo = GetConnectionTo()?.ConnectionID ?? string.Empty;

            #region 取り込み元
            if (IsDatabaseTypeRDB(dbTypeFrom) || IsDatabaseTypeSaaS(dbTypeFrom) || IsDatabaseTypeOdata(dbTypeFrom))
            {
                // For OData, rbCustomSql is ignored and the table path is always taken.
                if (rbCustomSql.Checked && !IsDatabaseTypeOdata(dbTypeFrom))
                {
                    ret.SelectMode = CommonEnums.SelectTableMode.CustomeSql;
                    ret.CustomSqlFrom = txtCustomSqlFrom.Text;
                    // The table fields are cleared only when building for a save; otherwise the
                    // held values stay in the result.
                    if (clearUnusedSettings)
                    {
                        ret.SchemaNameFrom = string.Empty;
                        ret.TableNameFrom = string.Empty;
                        ret.TableFilterFrom = string.Empty;
                    }
                }
                else
                {
                    ret.SelectMode = IsDatabaseTypeOdata(dbTypeFrom) ? CommonEnums.SelectTableMode.ODATA : CommonEnums.SelectTableMode.Table;
                    var table = cbTableFrom.SelectedItem as TableInfo;
                    ret.SchemaNameFrom = table?.SchemaName ?? string.Empty;
                    ret.TableNameFrom = table?.TableName ?? string.Empty;
                    // All-data retrieval saves an empty filter, even if the disabled text box
                    // still holds text.
                    ret.TableFilterFrom = rbTableFromAllData.Checked ? string.Empty : txtTableFilterFrom.Text;
                    ret.TableRetrievalModeFrom = rbTableFromIncremental.Checked ? CommonEnums.TableRetrievalMode.Incremental
                        : rbTableFromAllData.Checked ? CommonEnums.TableRetrievalMode.AllData : CommonEnums.TableRetrievalMode.Filter;
                    // The incremental key is the selected item passed through NvlStr in
                    // incremental mode, and empty in every other mode.
                    ret.TableIncrementalKeyFrom = rbTableFromIncremental.Checked ? DataIntegratorUtils.NvlStr(cbFromIncrementalUpdatedColumns.SelectedItem) : string.Empty;
                    // The time zone changes only when a TimeZoneItem is selected; otherwise the
                    // held value stays.
                    if (cbFromIncrementalTimeZone.SelectedItem is TimeZoneItem zone)
                    {
                        ret.TimeZoneIdTableIncrementalKeyFrom = zone.Id;
                    }
                    // Saved in every table mode. The cast drops any fraction of the decimal
                    // control value, so 2.9 would become 2.
                    ret.IncrementalOverlapSeconds = (int)numTimeOverlap.Value;
                    if (clearUnusedSettings)
                    {
                        ret.CustomSqlFrom = string.Empty;
                    }
                }
            }
            else if (dbTypeFrom == CommonEnums.DatabaseType.CSV)
            {
                ret.SelectMode = CommonEnums.SelectTableMode.CSV;
                csvFrom.EncodingName = txtCsvEncodeFrom.Text.Trim();
                csvFrom.UseHeaderRow = chkCsvUseHeaderFrom.Checked;
                // A start row that does not parse as an integer keeps the previous StartRow.
                if (int.TryParse(txtCsvStartRow.Text.Trim(), out int startRow)) csvFrom.StartRow = startRow;
                ret.CsvSettingFrom = csvFrom;
                // For file sources, TableNameFrom holds the location: the URL box for a web
                // connection, otherwise the file name or mask box.
                ret.TableNameFrom = isWeb ? txtFromXMLUrl.Text.Trim() : txtCsvExcelJsonXmlFileFrom.Text.Trim();
            }
            else if (dbTypeFrom == CommonEnums.DatabaseType.Excel)
            {
                ret.SelectMode = CommonEnums.SelectTableMode.Excel;
                excelFrom.EncodingName = txtExcelEncodeFrom.Text.Trim();
                excelFrom.UseHeaderRow = chkExcelUseHeaderFrom.Checked;
                if (int.TryParse(txtExcelStartRow.Text.Trim(), out int startRow)) excelFrom.StartRow = startRow;
                // The selected sheet item's Value is parsed as the sheet index; a non-numeric
                // value keeps the previous index.
                if (cbExcelSheetFrom.SelectedItem is Component.ComboItem sheet && int.TryParse(sheet.Value, out int sheetIndex))
                {
                    excelFrom.SheetIndex = sheetIndex;
                }
                ret.ExcelSettingFrom = excelFrom;
                ret.TableNameFrom = isWeb ? txtFromXMLUrl.Text.Trim() : txtCsvExcelJsonXmlFileFrom.Text.Trim();
            }
            else if (dbTypeFrom == CommonEnums.DatabaseType.JSON || dbTypeFrom == CommonEnums.DatabaseType.XML)
            {
                // レコード要素は構造（TreeNodeData）の名前・深さと、ルートからの相対パスで保存する
                TreeNodeData selected = GetXMLFileSelectedNode()?.Tag as TreeNodeData;
                TreeNodeData rootData = tvXMLJsonFileFrom.Nodes.Count > 0 ? tvXMLJsonFileFrom.Nodes[0].Tag as TreeNodeData : null;
                // The root itself is saved as "."; with no selected node or no tree, the path is
                // null.
                string selectedPath = selected == null || rootData == null ? null
                    : selected == rootData ? "." : selected.GetRelativePath(rootData);
                ret.TableNameFrom = isWeb ? txtFromXMLUrl.Text.Trim() : txtCsvExcelJsonXmlFileFrom.Text.Trim();
                if (dbTypeFrom == CommonEnums.DatabaseType.JSON)
                {
                    ret.SelectMode = CommonEnums.SelectTableMode.JSON;
                    jsonFrom.SelectedXmlElementName = selected?.Name;
                    jsonFrom.SelectedXmlElementDepth = selected?.Depth ?? 0;
                    jsonFrom.SelectedXmlElementPath = selectedPath;
                    jsonFrom.ShowAttributes = chkXmlJsonlUseAttributes.Checked;
                    jsonFrom.ShowParentNode = chkXmlJsonShowParentNode.Checked;
                    ret.JsonSettingFrom = jsonFrom;
                }
                else
                {
                    ret.SelectMode = CommonEnums.SelectTableMode.XML;
                    xmlFrom.SelectedXmlElementName = selected?.Name;
                    xmlFrom.SelectedXmlElementDepth = selected?.Depth ?? 0;
                    xmlFrom.SelectedXmlElementPath = selectedPath;
                    xmlFrom.ShowAttributes = chkXmlJsonlUseAttributes.Checked;
                    xmlFrom.ShowParentNode = chkXmlJsonShowParentNode.Checked;
                    ret.XmlSettingFrom = xmlFrom;
                }
            }
            #endregion

            #region 出力先
            if (IsDatabaseTypeRDB(dbTypeTo) || IsDatabaseTypeSaaS(dbTypeTo))
            {
                var table = cbTableTo.SelectedItem as TableInfo;
                ret.SchemaNameTo = table?.SchemaName ?? string.Empty;
                ret.TableNameTo = table?.TableName ?? string.Empty;
                if (IsDatabaseTypeRDB(dbTypeTo))
                {
                    // If no update-mode radio is checked, the mode is Unknown.
                    ret.UpdateMode = rbMerge.Checked ? CommonEnums.DataUpdateMode.Merge
                        : rbAppend.Checked ? CommonEnums.DataUpdateMode.Append
                        : rbCustom.Checked ? CommonEnums.DataUpdateMode.Custom : CommonEnums.DataUpdateMode.Unknown;
                }
                else
                {
                    // The external-ID column is saved only for the external-ID upsert.
                    // SalesforceTarget is created when missing so it can hold that value.
                    ret.UpdateMode = rbUpsertBySalesforceID.Checked ? CommonEnums.DataUpdateMode.UpsertBySalesforceID : CommonEnums.DataUpdateMode.UpsertByExternalID;
                    if (ret.SalesforceTarget == null) ret.SalesforceTarget = new SalesforceTargetSetting();
                    ret.SalesforceTarget.ExternalID = rbUpsertByExternalID.Checked ? DataIntegratorUtils.NvlStr(cbSalesforceExternalIdColumnName.SelectedValue) : string.Empty;
                }
            }
            else if (dbTypeTo == CommonEnums.DatabaseType.CSV)
            {
                csvTo.EncodingName = txtCsvEncodeTo.Text.Trim();
                csvTo.CsvDelimiter = (cbCsvDelimiterTo.SelectedItem as Component.ComboItem)?.Value;
                csvTo.CsvQuote = (cbCsvQuoteTo.SelectedItem as Component.ComboItem)?.Value;
                csvTo.UseHeaderRow = chkCsvUseHeaderTo.Checked;
                // The raw-file and same-name flags are stored on every file target through
                // SetTargetFileFlags.
                SetTargetFileFlags(csvTo);
                ret.CsvSettingTo = csvTo;
                ret.TableNameTo = txtCsvFileTo.Text.Trim();
            }
            else if (dbTypeTo == CommonEnums.DatabaseType.Excel)
            {
                excelTo.SaveSheetName = txtExcelSheetNameTo.Text.Trim();
                SetTargetFileFlags(excelTo);
                ret.ExcelSettingTo = excelTo;
                ret.TableNameTo = txtExcelFileTo.Text.Trim();
            }
            else if (dbTypeTo == CommonEnums.DatabaseType.JSON)
            {
                jsonTo.SaveRootKeyName = txtJsonRootKeyTo.Text.Trim();
                SetTargetFileFlags(jsonTo);
                ret.JsonSettingTo = jsonTo;
                ret.TableNameTo = txtJsonFileTo.Text.Trim();
            }
            else if (dbTypeTo == CommonEnums.DatabaseType.XML)
            {
                xmlTo.SaveRootElementName = txtXmlRootElementTo.Text.Trim();
                xmlTo.SaveTableElementName = txtXmlTableElementTo.Text.Trim();
                SetTargetFileFlags(xmlTo);
                ret.XmlSettingTo = xmlTo;
                ret.TableNameTo = txtXmlFileTo.Text.Trim();
            }
            #endregion

            #region 列
            // CSV and Excel sources use the columns read from the file when there are any.
            // Otherwise only columns with SourceKind.Column are kept from lstColumnFrom.
            ret.ColumnsListFrom = (dbTypeFrom == CommonEnums.DatabaseType.CSV || dbTypeFrom == CommonEnums.DatabaseType.Excel) && lstFileColumnsFrom.Count > 0
                ? lstFileColumnsFrom.Select(c => c.Clone()).ToList()
                : lstColumnFrom.Where(c => c.SourceKind == SourceColumnKind.Column).Select(c => c.Clone()).ToList();
            ret.ColumnsListTo = lstColumnTo.Select(c => c.Clone()).ToList();
            // Each ColumnMapping is saved as the source column's name and XML location rather than
            // a reference; ToColumnMapping resolves them again on load.
            ret.ColumnMappings = lstColumnMappings.Select(ToColumnMappingSetting).ToList();
            #endregion

            return ret;
        }

        private void SetTargetFileFlags(FileStorageBaseSetting setting)
        {
            setting.SaveAsRawFile = chkDownloadRawFile.Checked;
            setting.FilenameSameAsSource = chkFilenameSameAsSource.Checked;
        }

        private static ColumnMappingSetting ToColumnMappingSetting(ColumnMapping mapping)
        {
            TableColumnInfo from = mapping.TableColumnFrom;
            // A mapping with no source column saves null names, depth 0 and SourceKind.Column.
            // ValueSettings goes through Clone when present.
            return new ColumnMappingSetting
            {
                MappingTarget = mapping.MappingTarget,
                ColumnNameFrom = from?.ColumnName,
                XmlElementNameFrom = from?.XmlElementName,
                XmlElementAttributeNameFrom = from?.XmlElementAttributeName,
                XmlElementDepthFrom = from?.XmlElementDepth ?? 0,
                XmlElementPathFrom = from?.XmlElementPath,
                ColumnNameTo = mapping.ColumnNameTo,
                ColumnPKTo = mapping.ColumnPKTo,
                SourceKind = from?.SourceKind ?? SourceColumnKind.Column,
                BindParameterName = from?.BindParameterName,
                ValueSettings = mapping.ValueSettings?.Clone()
            };
        }

        /// <summary>
        /// 保存された列マッピングを、画面の列一覧の列を指すマッピングに戻す
        /// </summary>
        private ColumnMapping ToColumnMapping(ColumnMappingSetting setting)
        {
            // Target columns match by exact name. A saved target not found in lstColumnTo is added
            // to it, with Pk true when ColumnPKTo is 1, so every saved mapping keeps a target row.
            TableColumnInfo to = lstColumnTo.FirstOrDefault(c => c.ColumnName == setting.ColumnNameTo);
            if (to == null)
            {
                to = new TableColumnInfo { ColumnName = setting.ColumnNameTo, Pk = setting.ColumnPKTo == 1 };
                lstColumnTo.Add(to);
            }
            TableColumnInfo from = null;
            // API bind sources are not in the source column list, so a String pseudo-column is
            // rebuilt from the parameter name; parameter id, for example, gives "BIND:id".
            if (setting.SourceKind == SourceColumnKind.ApiBind)
            {
                from = new TableColumnInfo
                {
                    ColumnName = "BIND:" + setting.BindParameterName,
                    ColumnType = "String",
                    SourceKind = SourceColumnKind.ApiBind,
                    BindParameterName = setting.BindParameterName
                };
            }
            else if (!string.IsNullOrEmpty(setting.ColumnNameFrom))
            {
                // A source column matches by name, and also by XML path when one was saved.
                // Unmatched ones are added to lstColumnFrom, built from the saved name and XML
                // location.
                from = lstColumnFrom.FirstOrDefault(c => c.ColumnName == setting.ColumnNameFrom
                           && (string.IsNullOrEmpty(setting.XmlElementPathFrom) || c.XmlElementPath == setting.XmlElementPathFrom));
                if (from == null)
                {
                    from = new TableColumnInfo
                    {
                        ColumnName = setting.ColumnNameFrom,
                        XmlElementName = setting.XmlElementNameFrom,
                        XmlElementAttributeName = setting.XmlElementAttributeNameFrom,
                        XmlElementDepth = setting.XmlElementDepthFrom,
                        XmlElementPath = setting.XmlElementPathFrom
                    };
                    lstColumnFrom.Add(from);
                }
            }
            // An empty ColumnNameFrom, outside the API bind case, leaves the source null, which
            // makes an unmapped row.
            return new ColumnMapping
            {
                TableColumnFrom = from,
                TableColumnTo = to,
                MappingTarget = setting.MappingTarget,
                ValueSettings = setting.ValueSettings?.Clone()
            };
        }

        /// <summary>
        /// 設定を画面に表示する
        /// </summary>
        private void LoadTableMappingSetting(TableMappingSetting tableMapping)
        {
            // The watermark watch for the previous setting stops before anything is replaced; it
            // restarts at the end only for incremental retrieval.
            StopWatchWatermark();
            // Suppresses the control handlers while values are pushed in; the finally block clears
            // the flag even if a lookup throws.
            isLoding = true;
            try
            {
                _TableMappingSetting = tableMapping.Clone();
                var tm = _TableMappingSetting;

                txtMappingName.Text = tm.MappingName;
                txtDescription.Text = tm.MappingDescription;
                StudioUtils.SetComboBoxValue(cbGroup, tm.GroupID);
                StudioUtils.SetComboBoxValue(cbConnectionFrom, tm.ConnectionIDFrom);
                // Connections are selected before the type lookups below, because those lookups
                // read the combo selections.
                StudioUtils.SetComboBoxValue(cbConnectionTo, tm.ConnectionIDTo);

                var dbTypeFrom = GetCurrentDatabaseTypeFrom();
                var dbTypeTo = GetCurrentDatabaseTypeTo();
                CurrentDbTypeTo = dbTypeTo;

                #region 取り込み元
                rbCustomSql.Checked = tm.SelectMode == CommonEnums.SelectTableMode.CustomeSql;
                // Every mode other than custom SQL loads as table mode, so OData mappings load
                // with rbTable checked.
                rbTable.Checked = !rbCustomSql.Checked;
                txtCustomSqlFrom.Text = tm.CustomSqlFrom ?? string.Empty;
                txtTableFilterFrom.Text = tm.TableFilterFrom ?? string.Empty;
                rbTableFromAllData.Checked = tm.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.AllData;
                rbTableFromIncremental.Checked = tm.TableRetrievalModeFrom == CommonEnums.TableRetrievalMode.Incremental;
                // Filter is checked when the mode is neither all data nor incremental, so any
                // other stored mode loads as filter.
                rbTableFromFilter.Checked = !rbTableFromAllData.Checked && !rbTableFromIncremental.Checked;
                // The saved overlap is clamped into the control's range. With a minimum of 0, for
                // example, -5 shows as 0, and the next GetTableMappingSetting then saves 0.
                numTimeOverlap.Value = Math.Max(numTimeOverlap.Minimum, Math.Min(numTimeOverlap.Maximum, tm.IncrementalOverlapSeconds));
                StudioUtils.SetComboBoxValue(cbFromIncrementalTimeZone, tm.TimeZoneIdTableIncrementalKeyFrom);

                if (IsDatabaseTypeRDB(dbTypeFrom) || IsDatabaseTypeSaaS(dbTypeFrom) || IsDatabaseTypeOdata(dbTypeFrom))
                {
                    // Database sources load the table list before selecting. SelectTable adds the
                    // saved table when the list lacks it.
                    GetTableList(GetConnectionFrom(), cbTableFrom, true, btnRefrshTableFrom, false);
                    SelectTable(cbTableFrom, tm.SchemaNameFrom, tm.TableNameFrom);
                }

                bool isWeb = IsFromConncetionWebService();
                // TableNameFrom goes into the URL box for a web connection, or into the file box
                // for a file source read directly; the other box is emptied.
                txtFromXMLUrl.Text = isWeb ? tm.TableNameFrom : string.Empty;
                txtCsvExcelJsonXmlFileFrom.Text = !isWeb && IsDatabaseTypeFile(dbTypeFrom) ? tm.TableNameFrom : string.Empty;
                if (tm.CsvSettingFrom != null)
                {
                    txtCsvEncodeFrom.Text = tm.CsvSettingFrom.EncodingName;
                    chkCsvUseHeaderFrom.Checked = tm.CsvSettingFrom.UseHeaderRow;
                    txtCsvStartRow.Text = tm.CsvSettingFrom.StartRow.ToString();
                }
                if (tm.ExcelSettingFrom != null)
                {
                    txtExcelEncodeFrom.Text = tm.ExcelSettingFrom.EncodingName;
                    chkExcelUseHeaderFrom.Checked = tm.ExcelSettingFrom.UseHeaderRow;
                    txtExcelStartRow.Text = tm.ExcelSettingFrom.StartRow.ToString();
                    StudioUtils.SetComboBoxValue(cbExcelSheetFrom, tm.ExcelSettingFrom.SheetIndex.ToString());
                }
                // For CSV and Excel sources, the saved columns become the file column list; every
                // other source starts with an empty one.
                lstFileColumnsFrom = dbTypeFrom == CommonEnums.DatabaseType.CSV || dbTypeFrom == CommonEnums.DatabaseType.Excel
                    ? (tm.ColumnsListFrom ?? new List<TableColumnInfo>()).Select(c => c.Clone()).ToList()
                    : new List<TableColumnInfo>();
                ShowFileColumns();

                // The tree is cleared first, so a type with no saved structure shows an empty
                // tree.
                tvXMLJsonFileFrom.Nodes.Clear();
                if (dbTypeFrom == CommonEnums.DatabaseType.JSON && tm.JsonSettingFrom != null)
                {
                    chkXmlJsonlUseAttributes.Checked = tm.JsonSettingFrom.ShowAttributes;
                    chkXmlJsonShowParentNode.Checked = tm.JsonSettingFrom.ShowParentNode;
                    if (!string.IsNullOrEmpty(tm.JsonSettingFrom.JsonStructureFileContent))
                    {
                        // JSON and XML structures are parsed by different helpers; the saved
                        // element name and depth pick the record node to select.
                        ShowXmlJsonTree(JsonXmlRecordSelection.SavedStructure(tm.JsonSettingFrom.JsonStructureFileContent),
                            tm.JsonSettingFrom.SelectedXmlElementName, tm.JsonSettingFrom.SelectedXmlElementDepth);
                    }
                }
                else if (dbTypeFrom == CommonEnums.DatabaseType.XML && tm.XmlSettingFrom != null)
                {
                    chkXmlJsonlUseAttributes.Checked = tm.XmlSettingFrom.ShowAttributes;
                    chkXmlJsonShowParentNode.Checked = tm.XmlSettingFrom.ShowParentNode;
                    if (!string.IsNullOrEmpty(tm.XmlSettingFrom.XmlStructureFileContent))
                    {
                        ShowXmlJsonTree(DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(tm.XmlSettingFrom.XmlStructureFileContent),
                            tm.XmlSettingFrom.SelectedXmlElementName, tm.XmlSettingFrom.SelectedXmlElementDepth);
                    }
                }
                #endregion

                #region 出力先
                if (IsDatabaseTypeRDB(dbTypeTo) || IsDatabaseTypeSaaS(dbTypeTo))
                {
                    GetTableList(GetConnectionTo(), cbTableTo, false, btnRefrshTableTo, false);
                    SelectTable(cbTableTo, tm.SchemaNameTo, tm.TableNameTo);
                }
                // The update-mode radios follow the saved mode; the SalesforceID upsert radio is
                // checked whenever the mode is not UpsertByExternalID.
                rbMerge.Checked = tm.UpdateMode == CommonEnums.DataUpdateMode.Merge;
                rbAppend.Checked = tm.UpdateMode == CommonEnums.DataUpdateMode.Append;
                rbCustom.Checked = tm.UpdateMode == CommonEnums.DataUpdateMode.Custom;
                rbUpsertByExternalID.Checked = tm.UpdateMode == CommonEnums.DataUpdateMode.UpsertByExternalID;
                rbUpsertBySalesforceID.Checked = !rbUpsertByExternalID.Checked;

                // targetFile is the sub-setting for the current target type; with none, both
                // shared checkboxes load unchecked.
                FileStorageBaseSetting targetFile = null;
                if (dbTypeTo == CommonEnums.DatabaseType.CSV && tm.CsvSettingTo != null)
                {
                    targetFile = tm.CsvSettingTo;
                    txtCsvFileTo.Text = tm.TableNameTo;
                    txtCsvEncodeTo.Text = tm.CsvSettingTo.EncodingName;
                    StudioUtils.SetComboBoxValue(cbCsvDelimiterTo, tm.CsvSettingTo.CsvDelimiter);
                    StudioUtils.SetComboBoxValue(cbCsvQuoteTo, tm.CsvSettingTo.CsvQuote);
                    chkCsvUseHeaderTo.Checked = tm.CsvSettingTo.UseHeaderRow;
                }
                else if (dbTypeTo == CommonEnums.DatabaseType.Excel && tm.ExcelSettingTo != null)
                {
                    targetFile = tm.ExcelSettingTo;
                    txtExcelFileTo.Text = tm.TableNameTo;
                    txtExcelSheetNameTo.Text = tm.ExcelSettingTo.SaveSheetName;
                }
                else if (dbTypeTo == CommonEnums.DatabaseType.JSON && tm.JsonSettingTo != null)
                {
                    targetFile = tm.JsonSettingTo;
                    txtJsonFileTo.Text = tm.TableNameTo;
                    txtJsonRootKeyTo.Text = tm.JsonSettingTo.SaveRootKeyName;
                }
                else if (dbTypeTo == CommonEnums.DatabaseType.XML && tm.XmlSettingTo != null)
                {
                    targetFile = tm.XmlSettingTo;
                    txtXmlFileTo.Text = tm.TableNameTo;
                    txtXmlRootElementTo.Text = tm.XmlSettingTo.SaveRootElementName;
                    txtXmlTableElementTo.Text = tm.XmlSettingTo.SaveTableElementName;
                }
                chkDownloadRawFile.Checked = targetFile?.SaveAsRawFile ?? false;
                chkFilenameSameAsSource.Checked = targetFile?.FilenameSameAsSource ?? false;
                #endregion

                #region 列
                // File sources that have read columns use those; otherwise the saved list is used.
                // Every column goes through Clone.
                lstColumnFrom = (IsDatabaseTypeFile(dbTypeFrom) && lstFileColumnsFrom.Count > 0 ? lstFileColumnsFrom : tm.ColumnsListFrom ?? new List<TableColumnInfo>())
                    .Select(c => c.Clone()).ToList();
                lstColumnTo = (tm.ColumnsListTo ?? new List<TableColumnInfo>()).Select(c => c.Clone()).ToList();
                // Mappings are rebuilt after both column lists exist, because ToColumnMapping
                // looks columns up in those lists and may append missing ones.
                lstColumnMappings = (tm.ColumnMappings ?? new List<ColumnMappingSetting>()).Select(ToColumnMapping).ToList();
                // The incremental key choices come from lstColumnFrom, so they can only be rebuilt
                // at this point.
                SetIncrementalColumns(tm.TableIncrementalKeyFrom);
                if (IsDatabaseTypeSaaS(dbTypeTo))
                {
                    StudioSalesforceUtils.BindSalesforceIdColumnCombo(cbSalesforceExternalIdColumnName, lstColumnTo, tm.SalesforceTarget?.ExternalID, true);
                }
                #endregion

                // Panels, grid and buttons are refreshed last, once every control holds its loaded
                // value.
                SetFromTableCustomSqlVisible();
                SetToTableCustomSqlVisible();
                BindDetailGrid();
                SetDataupdateButtonsVisible();
                UpdateApiBindButton();
            }
            finally
            {
                isLoding = false;
            }

            // Runs after isLoding is cleared, so SetTableFromModeVisible loads the last watermark
            // before the watch starts.
            if (rbTableFromIncremental.Checked)
            {
                SetTableFromModeVisible(TableFromVisibleMode.Incremental);
                StartWatchWatermarkIfPossible();
            }
            isGroupEdited = false;
            // The snapshot that IsDataEdited compares against is read back from the controls, not
            // taken from the passed setting. Values the controls normalise, such as a trimmed name
            // or a clamped overlap, therefore do not count as edits.
            SavedTableMappingSetting = GetTableMappingSetting(false, false);
        }

        /// <summary>
        /// テーブル一覧から選択する。一覧（キャッシュ）に無いテーブルは一覧に加えて選択する
        /// </summary>
        private void SelectTable(ComboBox cb, string schemaName, string tableName)
        {
            // An empty table name leaves the current selection alone.
            if (string.IsNullOrEmpty(tableName)) return;
            StudioUtils.SetTableInfoComboBoxValue(cb, schemaName, tableName);
            if (cb.SelectedIndex >= 0) return;
            // When the table is missing, a copy of the bound list gets it appended and is bound
            // again; with no bound list, a blank entry comes first. A list T1, T2 with T3
            // requested becomes T1, T2, T3, and T3 is then selected again.
            var list = (cb.DataSource as List<TableInfo>)?.ToList() ?? new List<TableInfo> { new TableInfo() };
            list.Add(new TableInfo(schemaName, tableName));
            cb.DataSource = list;
            StudioUtils.SetDefaultCmboBox(cb);
            StudioUtils.SetTableInfoComboBoxValue(cb, schemaName, tableName);
        }

        /// <summary>
        /// 増分キーの選択肢（取り込み元の列、Oracle は SCN も）
        /// </summary>
        private void SetIncrementalColumns(string selected)
        {
            // Rebuilt from scratch each time: an empty choice first, OracleScnKey for
            // DatabaseType.Oracle, then every column with SourceKind.Column.
            cbFromIncrementalUpdatedColumns.Items.Clear();
            cbFromIncrementalUpdatedColumns.Items.Add(string.Empty);
            if (GetCurrentDatabaseTypeFrom() == CommonEnums.DatabaseType.Oracle)
            {
                cbFromIncrementalUpdatedColumns.Items.Add(OracleScnKey);
            }
            foreach (var column in lstColumnFrom.Where(c => c.SourceKind == SourceColumnKind.Column))
            {
                cbFromIncrementalUpdatedColumns.Items.Add(column.ColumnName);
            }
            // A saved key not among the columns is appended so it stays selected; a key UPDATED_AT
            // whose column is no longer listed, for example, still shows.
            if (!string.IsNullOrEmpty(selected) && !cbFromIncrementalUpdatedColumns.Items.Contains(selected))
            {
                cbFromIncrementalUpdatedColumns.Items.Add(selected);
            }
            // A null key selects the empty entry.
            cbFromIncrementalUpdatedColumns.SelectedItem = selected ?? string.Empty;
        }

        /// <summary>
        /// 明細グリッドにマッピングを表示する
        /// </summary>
        private void BindDetailGrid()
        {
            bool saveLoading = isLoding;
            isLoding = true;
            try
            {
                // The grid is unbound before RefreshApiBindSourceColumns and bound again after it,
                // with isLoding on so CellValueChanged ignores the cell changes this causes.
                dgvDetail.DataSource = null;
                RefreshApiBindSourceColumns();
                // The BindingList wraps lstColumnMappings itself, so grid edits change the same
                // ColumnMapping objects that GetTableMappingSetting reads.
                dgvDetail.DataSource = new BindingList<ColumnMapping>(lstColumnMappings);
                SetDgvDetailReadonly();
            }
            finally
            {
                isLoding = saveLoading;
            }
        }

        private void StartWatchWatermarkIfPossible()
        {
            // Only a mapping with an ID has a watermark file. The watch starts only when that
            // file's folder exists, and any error is only written to the console.
            if (string.IsNullOrEmpty(_TableMappingSetting.MappingID)) return;
            try
            {
                string file = DataIntegratorUtils.GetSettingFileName(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                    CommonEnums.SettingFileType.Watermark, _TableMappingSetting.MappingID);
                if (Directory.Exists(Path.GetDirectoryName(file)))
                {
                    StartWatchWatermark(file, GetTableMappingSetting(false, false));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private bool IsDataEdited()
        {
            // Compares the string forms of the current and saved settings, so a change to any
            // field, including one made by a sub-dialog, counts as an edit.
            return DataIntegratorUtils.ObjectToString(GetTableMappingSetting(false, false)) != DataIntegratorUtils.ObjectToString(SavedTableMappingSetting);
        }

        #endregion

        #region 列の取得

        /// <summary>
        /// Column lookups, previews and file reads all use a new ConnectionTask built on the shared
        /// system settings; every caller disposes it with using.
        /// </summary>
        private ConnectionTask CreateConnectionTask(ConnectionTaskSetting setting)
        {
            return new ConnectionTask(setting, StudioUtils.SystemSettings);
        }

        /// <summary>
        /// 取り込み元の列一覧を接続・ファイル構成から取得する
        /// </summary>
        private List<TableColumnInfo> GetSourceColumns(TableMappingSetting tm)
        {
            var dbType = GetCurrentDatabaseTypeFrom();
            var list = new List<TableColumnInfo>();
            // CSV and Excel columns are clones of the file list already read; no connection is
            // opened for them.
            if (dbType == CommonEnums.DatabaseType.CSV || dbType == CommonEnums.DatabaseType.Excel)
            {
                return lstFileColumnsFrom.Select(c => c.Clone()).ToList();
            }
            // Other sources open a task on the source connection, give its access object the
            // mapping built from the controls, and dispose it after reading.
            using (var task = CreateConnectionTask(GetConnectionFrom()))
            {
                var access = task.DbAccess;
                access.ParentTableMapping = tm;
                if (dbType == CommonEnums.DatabaseType.JSON || dbType == CommonEnums.DatabaseType.XML)
                {
                    var root = tvXMLJsonFileFrom.Nodes.Count > 0 ? tvXMLJsonFileFrom.Nodes[0].Tag as TreeNodeData : null;
                    // JSON and XML columns are read from the tree's root data; with no tree
                    // loaded, the result is empty.
                    if (root == null) return list;
                    access.JsonConfig = tm.JsonSettingFrom ?? new JsonSetting();
                    access.XmlConfig = tm.XmlSettingFrom ?? new XmlSetting();
                    access.GetTableColumnListFromTreeNode(root, ref list);
                }
                else if (tm.SelectMode == CommonEnums.SelectTableMode.CustomeSql)
                {
                    var table = new DataTable();
                    // Custom SQL is run for metadata with the mapping's parameter mappings, and
                    // the columns are taken from the resulting DataTable.
                    access.SelectMetaData(tm.CustomSqlFrom, table, tm.ParameterMappings);
                    access.GetDataTableColumns(table, ref list);
                }
                else
                {
                    access.GetTableColumnList(new TableInfo(tm.SchemaNameFrom, tm.TableNameFrom), ref list);
                }
            }
            return list;
        }

        /// <summary>
        /// 出力先の列一覧。ファイル出力は取り込み元の列をそのまま使う
        /// </summary>
        private List<TableColumnInfo> GetTargetColumns(TableMappingSetting tm)
        {
            var dbType = GetCurrentDatabaseTypeTo();
            var list = new List<TableColumnInfo>();
            if (IsDatabaseTypeRDB(dbType) || IsDatabaseTypeSaaS(dbType))
            {
                using (var task = CreateConnectionTask(GetConnectionTo()))
                {
                    // Relational and SaaS targets read the chosen table's columns through the
                    // target connection.
                    task.DbAccess.GetTableColumnList(new TableInfo(tm.SchemaNameTo, tm.TableNameTo), ref list);
                }
                return list;
            }
            // File targets get a name-and-type copy of each column with SourceKind.Column, so the
            // refresh below can pair every source column with a target of the same name.
            return lstColumnFrom.Where(c => c.SourceKind == SourceColumnKind.Column)
                .Select(c => new TableColumnInfo { ColumnName = c.ColumnName, ColumnType = c.ColumnType })
                .ToList();
        }

        /// <summary>
        /// 列一覧を取り直し、出力先の列ごとに同じ名前の取り込み元列を対応付ける。
        /// 既にある出力先列のマッピング（選択した取り込み元・値の設定）は残す。
        /// </summary>
        private void RefreshColumnMappings()
        {
            // Works from a setting built from the current controls, so the tables and SQL on
            // screen are the ones read.
            var tm = GetTableMappingSetting(false, false);
            lstColumnFrom = GetSourceColumns(tm);
            lstColumnTo = GetTargetColumns(tm);

            var oldMappings = lstColumnMappings;
            var newMappings = new List<ColumnMapping>();
            // One mapping per target column, in target order; earlier mappings whose target column
            // is no longer listed are dropped.
            foreach (var to in lstColumnTo)
            {
                // The earlier mapping is found by target name, ignoring case. Its source is kept
                // when a source column with the same name and XML path still exists; an API bind
                // source is kept as it is.
                var old = oldMappings.FirstOrDefault(m => string.Equals(m.ColumnNameTo, to.ColumnName, StringComparison.OrdinalIgnoreCase));
                TableColumnInfo from = null;
                if (old?.TableColumnFrom != null)
                {
                    from = old.TableColumnFrom.SourceKind == SourceColumnKind.ApiBind
                        ? old.TableColumnFrom
                        : lstColumnFrom.FirstOrDefault(c => c.ColumnName == old.TableColumnFrom.ColumnName && c.XmlElementPath == old.TableColumnFrom.XmlElementPath);
                }
                // Name matching is tried only for targets with no earlier mapping, so a row the
                // user left without a source stays without one. For example, a new target EMAIL
                // takes source email, while an existing EMAIL row with no source stays empty.
                if (from == null && old == null)
                {
                    from = lstColumnFrom.FirstOrDefault(c => string.Equals(c.ColumnName, to.ColumnName, StringComparison.OrdinalIgnoreCase));
                }
                newMappings.Add(new ColumnMapping
                {
                    TableColumnTo = to,
                    TableColumnFrom = from,
                    // 対応する取り込み元の無い列は、値の設定が無ければ対象外にする
                    MappingTarget = old != null ? old.MappingTarget : (from != null ? 1 : 0),
                    ValueSettings = old?.ValueSettings
                });
            }
            lstColumnMappings = newMappings;

            // The incremental key choices and the SaaS external-ID combo are rebound because the
            // column lists changed; the key chosen before is kept.
            SetIncrementalColumns(DataIntegratorUtils.NvlStr(cbFromIncrementalUpdatedColumns.SelectedItem));
            if (IsDatabaseTypeSaaS(GetCurrentDatabaseTypeTo()))
            {
                StudioSalesforceUtils.BindSalesforceIdColumnCombo(cbSalesforceExternalIdColumnName, lstColumnTo, _TableMappingSetting.SalesforceTarget?.ExternalID, true);
            }
            BindDetailGrid();
            CurrentDetailTableMappingSetting = GetTableMappingSetting(false, false);
        }

        /// <summary>
        /// CSV/Excel ファイルの列構成を一覧に表示する
        /// </summary>
        private void ShowFileColumns()
        {
            lvCsvExcelColumns.Items.Clear();
            foreach (var column in lstFileColumnsFrom)
            {
                lvCsvExcelColumns.Items.Add(column.ColumnName);
            }
        }

        /// <summary>
        /// XML/JSON の構造をツリーに表示し、保存されたレコード要素を選択する
        /// </summary>
        private void ShowXmlJsonTree(TreeNodeData root, string selectedName, int selectedDepth)
        {
            // BeginUpdate and EndUpdate in try/finally hold off redrawing during the rebuild and
            // end the update even on an error.
            tvXMLJsonFileFrom.BeginUpdate();
            try
            {
                tvXMLJsonFileFrom.Nodes.Clear();
                StudioUtils.AddNodeToTreeView(root, tvXMLJsonFileFrom.Nodes);
                // Every node starts with the unchecked image; assigning SelectedNode below raises
                // AfterSelect, which gives the found node the checked image.
                SetTreeImages(tvXMLJsonFileFrom.Nodes, null);
                tvXMLJsonFileFrom.ExpandAll();
                // 保存された要素が無ければ選択を外す（Mono では Clear 後も消えた子ノードが選択のまま残る）
                tvXMLJsonFileFrom.SelectedNode = StudioUtils.FindTreeViewNodeByName(tvXMLJsonFileFrom.Nodes, selectedName, selectedDepth);
            }
            finally
            {
                tvXMLJsonFileFrom.EndUpdate();
            }
        }

        /// <summary>
        /// Recursively gives the selected node the checked image and every other node the unchecked
        /// one; passing null clears them all.
        /// </summary>
        private void SetTreeImages(TreeNodeCollection nodes, TreeNode selected)
        {
            foreach (TreeNode node in nodes)
            {
                string key = node == selected ? "checked" : "uncheck";
                node.ImageKey = key;
                node.SelectedImageKey = key;
                SetTreeImages(node.Nodes, selected);
            }
        }

        /// <summary>
        /// 取り込み元の構造ファイル（Web から取得 / 選択したファイル）を読み込み、画面に反映する
        /// </summary>
        private void LoadSourceStructureFromFile(string fileName)
        {
            // JSON and XML keep the whole file text as the structure. CSV and Excel read only the
            // column list, using the CSV or Excel sub-setting built from the current controls.
            var dbType = GetCurrentDatabaseTypeFrom();
            if (dbType == CommonEnums.DatabaseType.JSON || dbType == CommonEnums.DatabaseType.XML)
            {
                KeepSourceStructure(File.ReadAllText(fileName));
            }
            else if (dbType == CommonEnums.DatabaseType.CSV || dbType == CommonEnums.DatabaseType.Excel)
            {
                var tm = GetTableMappingSetting(false, false);
                var list = new List<TableColumnInfo>();
                using (var task = CreateConnectionTask(GetConnectionFrom()))
                {
                    task.DbAccess.ExcelCsvConfig = dbType == CommonEnums.DatabaseType.CSV ? tm.CsvSettingFrom : tm.ExcelSettingFrom;
                    task.DbAccess.GetExcelCsvTableColumnListFromFile(fileName, ref list);
                }
                // Replaces only the file columns; lstColumnFrom and the grid change on the next
                // column refresh.
                lstFileColumnsFrom = list;
                ShowFileColumns();
            }
        }

        /// <summary>
        /// JSON / XML の構造を取り込み元の設定に残し、ツリーに表示する（JSON の設定には XML 形式の構造も残せる）
        /// </summary>
        private void KeepSourceStructure(string content)
        {
            TreeNodeData root;
            // The content is stored on _TableMappingSetting, so the next GetTableMappingSetting
            // carries it; the tree is then shown with nothing selected.
            if (GetCurrentDatabaseTypeFrom() == CommonEnums.DatabaseType.JSON)
            {
                root = JsonXmlRecordSelection.SavedStructure(content);
                if (_TableMappingSetting.JsonSettingFrom == null) _TableMappingSetting.JsonSettingFrom = new JsonSetting();
                _TableMappingSetting.JsonSettingFrom.JsonStructureFileContent = content;
            }
            else
            {
                root = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(content);
                if (_TableMappingSetting.XmlSettingFrom == null) _TableMappingSetting.XmlSettingFrom = new XmlSetting();
                _TableMappingSetting.XmlSettingFrom.XmlStructureFileContent = content;
            }
            ShowXmlJsonTree(root, null, 0);
        }

        #endregion

        #region データ表示

        /// <summary>
        /// 先頭の行（最大 100 行）を一覧で表示する
        /// </summary>
        private void ShowPreviewData(ConnectionTaskSetting connection, string sql, string title)
        {
            // The cursor is reset in finally even when the query throws. If PrepareWebApiPreview
            // returns false, the method returns and no window opens.
            var table = new DataTable();
            Cursor = Cursors.WaitCursor;
            try
            {
                using (var task = CreateConnectionTask(connection))
                {
                    if (!PrepareWebApiPreview(task.DbAccess)) return;
                    task.DbAccess.SelectLimitedData(sql, table, 100);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // A read-only grid window built for this preview and disposed when it closes.
            using (var form = new Form())
            {
                var grid = new DataGridView
                {
                    Dock = DockStyle.Fill,
                    ReadOnly = true,
                    AllowUserToAddRows = false,
                    AllowUserToDeleteRows = false,
                    DataSource = table
                };
                form.Text = title;
                form.Size = new Size(900, 500);
                form.Controls.Add(grid);
                StudioUtils.SetDefaultForm(form, true);
                form.ShowDialog(this);
            }
        }

        #endregion

        #region イベント：フォーム

        private void FrmMapping_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks only when the close reason is UserClosing and there are unsaved changes; other
            // reasons, such as a system shutdown, close without asking.
            if (e.CloseReason != CloseReason.UserClosing || !IsDataEdited())
            {
                return;
            }
            // はい：保存して閉じる　いいえ：保存せず閉じる　キャンセル：閉じない
            var result = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
            if (result == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
            else if (result == DialogResult.Yes && !SaveData())
            {
                // A failed save also cancels the close, so the form stays open with the user's
                // input.
                e.Cancel = true;
            }
        }

        private void FrmMapping_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the watermark watch started by loading or saving.
            StopWatchWatermark();
        }

        private void FrmMapping_ResizeEnd(object sender, EventArgs e)
        {
            SetPositionAfterResize();
        }

        private void FrmMapping_SizeChanged(object sender, EventArgs e)
        {
            // 最大化・元に戻すは ResizeEnd が起きないため、ここでも配置し直す
            SetPositionAfterResize();
        }

        #endregion

        #region イベント：ボタン

        private void btnSave_Click(object sender, EventArgs e)
        {
            // EndEdit commits a cell still being edited, so the save sees its value.
            dgvDetail.EndEdit();
            if (SaveData())
            {
                // After a successful save, the shared list drops any entry with this MappingID and
                // gets the saved setting, so other forms see it without a reload.
                var saved = GetTableMappingSetting(false, false);
                StudioUtils.TableMappingSettingList.RemoveAll(x => x.MappingID == saved.MappingID);
                StudioUtils.TableMappingSettingList.Add(saved);
                // For incremental retrieval, the watch restarts against the saved setting, which
                // now has a MappingID if it did not before.
                if (rbTableFromIncremental.Checked)
                {
                    StopWatchWatermark();
                    LoadLastWatermark(saved);
                    StartWatchWatermarkIfPossible();
                }
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            dgvDetail.EndEdit();
            if (!CheckInput(false, false))
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                // Any failure while fetching columns is shown, and the cursor is reset in finally.
                RefreshColumnMappings();
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnTestMapping_Click(object sender, EventArgs e)
        {
            dgvDetail.EndEdit();
            if (!CheckInput(true, true, true))
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                // Built as for a save, with unused settings cleared and an ID assigned, so the
                // test runs what a save would write.
                TableMappingSetting tm = GetTableMappingSetting(true, true);
                // When the mapping takes bind values from another mapping, that input mapping is
                // looked up by InputMappingID in the shared list; it is null when absent.
                TableMappingSetting input = tm.HaveInputMapping
                    ? StudioUtils.TableMappingSettingList.FirstOrDefault(x => x.MappingID == tm.InputMappingID)
                    : null;
                CommonEnums.MappingWorkResult result;
                // Connections are reloaded from the config folder instead of taken from the shared
                // list, and a new ScheduleSetting with an empty name is passed.
                using (var worker = new DataIntegratorWorker(StudioUtils.SystemSettings, tm,
                    DataIntegratorUtils.LoadConnectionSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath),
                    StudioUtils.MailTemplateSettingList, StudioUtils.CurrentWorkerAgentSetting, new ScheduleSetting { ScheduleName = string.Empty },
                    input, string.Empty))
                {
                    // CopyData runs the transfer on the UI thread. Its result is shown after the
                    // test button's text, as an error message when it is Error and as information
                    // otherwise.
                    result = worker.CopyData();
                }
                Cursor = Cursors.Default;
                string message = btnTestMapping.Text + ": " + result;
                if (result == CommonEnums.MappingWorkResult.Error) StudioUtils.ShowErrorMsg(message);
                else StudioUtils.ShowInfoMsg(message);
                // In incremental mode the last watermark is read again for the tested setting.
                if (rbTableFromIncremental.Checked) LoadLastWatermark(tm);
            }
            catch (Exception ex)
            {
                // The cursor is reset here as well as on success, because this method has no
                // finally block.
                Cursor = Cursors.Default;
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void btnViewDataFrom_Click(object sender, EventArgs e)
        {
            if (!CheckInput(false, false))
            {
                return;
            }
            try
            {
                var dbType = GetCurrentDatabaseTypeFrom();
                var tm = GetTableMappingSetting(false, false);
                string sql;
                // Custom SQL is previewed as written. OData and SaaS sources get their select text
                // from GetCopySelectSqlFrom. Relational tables get SELECT * on the full table
                // name, with the filter appended as a WHERE clause.
                if (tm.SelectMode == CommonEnums.SelectTableMode.CustomeSql)
                {
                    sql = tm.CustomSqlFrom;
                }
                else if (IsDatabaseTypeOdata(dbType) || IsDatabaseTypeSaaS(dbType))
                {
                    sql = tm.GetCopySelectSqlFrom(dbType);
                }
                else
                {
                    sql = "SELECT * FROM " + tm.TableNameFromFullName(dbType);
                    if (!string.IsNullOrWhiteSpace(tm.TableFilterFrom))
                    {
                        sql += " WHERE " + DataIntegratorUtils.RemoveLeadingWhere(tm.TableFilterFrom);
                    }
                }
                ShowPreviewData(GetConnectionFrom(), sql, lblConnectionFrom.Text + " " + tm.TableFromDisplay);
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void btnViewDataTo_Click(object sender, EventArgs e)
        {
            if (!StudioUtils.IsComboBoxSelected(cbTableTo, string.Format(Resources.MsgNotSelect, lblTableTo.Text)))
            {
                return;
            }
            try
            {
                var tm = GetTableMappingSetting(false, false);
                // The quoted full name goes into the SQL, and the unquoted one into the window
                // title.
                ShowPreviewData(GetConnectionTo(), "SELECT * FROM " + tm.TableNameToFullName(GetCurrentDatabaseTypeTo()),
                    lblConnectionTo.Text + " " + tm.TableNameToFullNameNoQuote);
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void btnRefrshTableFrom_Click(object sender, EventArgs e)
        {
            // The current table is remembered, the list is reloaded, and the table is selected
            // again; SelectTable adds it back if the new list lacks it.
            var table = cbTableFrom.SelectedItem as TableInfo;
            GetTableList(GetConnectionFrom(), cbTableFrom, true, btnRefrshTableFrom, true);
            SelectTable(cbTableFrom, table?.SchemaName, table?.TableName);
        }

        private void btnRefrshTableTo_Click(object sender, EventArgs e)
        {
            var table = cbTableTo.SelectedItem as TableInfo;
            GetTableList(GetConnectionTo(), cbTableTo, false, btnRefrshTableTo, true);
            SelectTable(cbTableTo, table?.SchemaName, table?.TableName);
        }

        private void btnAdvancedSetting_Click(object sender, EventArgs e)
        {
            dgvDetail.EndEdit();
            if (!CheckInput(false, true))
            {
                return;
            }
            using (var frm = new FrmMappingDetail())
            {
                // An ID is assigned before the detail form opens, and it is also kept on
                // _TableMappingSetting.
                frm.TableMapping = GetTableMappingSetting(false, true);
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // 詳細画面の設定を引き継ぎ、画面にもある更新方法は画面へ戻す
                var detail = frm.TableMapping;
                _TableMappingSetting = detail.Clone();
                rbMerge.Checked = detail.UpdateMode == CommonEnums.DataUpdateMode.Merge;
                rbAppend.Checked = detail.UpdateMode == CommonEnums.DataUpdateMode.Append;
                rbCustom.Checked = detail.UpdateMode == CommonEnums.DataUpdateMode.Custom;
                // Only the source name box for the current kind is written back: the file box for
                // a file read directly, or the URL box for a web connection.
                if (IsDatabaseTypeFile(GetCurrentDatabaseTypeFrom()) && !IsFromConncetionWebService())
                {
                    txtCsvExcelJsonXmlFileFrom.Text = detail.TableNameFrom;
                }
                else if (IsFromConncetionWebService())
                {
                    txtFromXMLUrl.Text = detail.TableNameFrom;
                }
                SetDataupdateButtonsVisible();
                UpdateWebApiWatermarkButton();
            }
        }

        private void btnRequestDetail_Click(object sender, EventArgs e)
        {
            using (var frm = new FrmWebRequestDetail())
            {
                var tm = GetTableMappingSetting(false, false);
                // The form gets a new dictionary of the sample bind values and, on OK, its values
                // are copied back into another new one, both keyed ordinally.
                frm.BindSampleValues = new Dictionary<string, string>(webApiSampleValues, StringComparer.Ordinal);
                frm.SetWebRequestSetting(tm, GetCurrentDatabaseTypeFrom());
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // On OK, the web request setting and endpoint go back into _TableMappingSetting
                // and the URL box.
                _TableMappingSetting.WebRequestSettingFrom = frm.GetWebRequestSetting();
                txtFromXMLUrl.Text = frm.EndPoint;
                webApiSampleValues = new Dictionary<string, string>(frm.BindSampleValues, StringComparer.Ordinal);
                // 取得した構造（サンプル、JSON でも XML で渡される）があれば設定に残してツリーに表示する
                if (!string.IsNullOrEmpty(frm.XmlStructureFileContent))
                {
                    KeepSourceStructure(frm.XmlStructureFileContent);
                }
                UpdateWebApiWatermarkButton();
                UpdateApiBindButton();
            }
        }

        private void btnGetWebXmlData_Click(object sender, EventArgs e)
        {
            if (!StudioUtils.IsTextBoxEntried(txtFromXMLUrl, string.Format(Resources.MsgNotInput, lblFromXMLUrl.Text)))
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var task = CreateConnectionTask(GetConnectionFrom()))
                {
                    var access = task.DbAccess;
                    if (!PrepareWebApiPreview(access)) return;
                    // Only the first page is fetched for this structure preview; the request text
                    // is prepared from the connection list and the system settings before the
                    // download.
                    access.WebApiPreviewFirstPageOnly = true;
                    access.WebRequestConfig.SetTextForSent(StudioUtils.ConnectionSettingList.ToList(), StudioUtils.SystemSettings, access.WebApiWatermarkContext);
                    string file = access.GetDownloadRemoteFile(txtFromXMLUrl.Text.Trim());
                    // The downloaded file is read like a chosen file, so JSON and XML update the
                    // tree and CSV and Excel update the file column list.
                    LoadSourceStructureFromFile(file);
                    access.ClearTempFiles();
                }
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnFileDetail_Click(object sender, EventArgs e)
        {
            using (var frm = new FrmReadFileSetting())
            {
                var tm = GetTableMappingSetting(false, false);
                // The form edits a setting built from the controls, given an empty ReadFileSetting
                // when none exists; on OK, only the read-file part is taken back.
                if (tm.ReadFileSettingFrom == null) tm.ReadFileSettingFrom = new ReadFileSetting();
                frm.SetFileSettingDetail(tm);
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                _TableMappingSetting.ReadFileSettingFrom = frm.GetReadFileSetting();
                // ファイル名（マスク）は取り込み元のファイル名になる
                txtCsvExcelJsonXmlFileFrom.Text = _TableMappingSetting.ReadFileSettingFrom.FileMask;
            }
        }

        private void btnRetrieveCsvXmlStructureFromFile_Click(object sender, EventArgs e)
        {
            // The dialog filter follows the source type: Excel or CSV-like files here, JSON or XML
            // in the next handler, each with an all-files choice.
            RetrieveStructureFromFile(GetCurrentDatabaseTypeFrom() == CommonEnums.DatabaseType.Excel
                ? "Excel (*.xlsx;*.xls)|*.xlsx;*.xls|*.*|*.*" : "CSV (*.csv;*.txt;*.tsv)|*.csv;*.txt;*.tsv|*.*|*.*");
        }

        private void btnRetrieveXmlJsonStructureFromFile_Click(object sender, EventArgs e)
        {
            RetrieveStructureFromFile(GetCurrentDatabaseTypeFrom() == CommonEnums.DatabaseType.JSON
                ? "JSON (*.json)|*.json|*.*|*.*" : "XML (*.xml)|*.xml|*.*|*.*");
        }

        /// <summary>
        /// A cancelled dialog does nothing; errors while reading the chosen file are shown.
        /// </summary>
        private void RetrieveStructureFromFile(string filter)
        {
            using (var dialog = new OpenFileDialog { Filter = filter })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    LoadSourceStructureFromFile(dialog.FileName);
                }
                catch (Exception ex)
                {
                    StudioUtils.ShowErrorMsg(ex.Message);
                }
            }
        }

        private void btnBindValueSource_Click(object sender, EventArgs e)
        {
            using (var frm = new FrmMappingSource())
            {
                frm.TableMapping = GetTableMappingSetting(false, false);
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // 差込値の取り込み元（入力マッピング）と差込値の対応だけを引き継ぐ
                _TableMappingSetting.InputMappingID = frm.TableMapping.InputMappingID;
                _TableMappingSetting.ParameterMappings = frm.TableMapping.ParameterMappings;
                _TableMappingSetting.BindParameterProcessingMode = frm.TableMapping.BindParameterProcessingMode;
            }
        }

        private void btnGroupMente_Click(object sender, EventArgs e)
        {
            using (var frmGroup = new FrmGroup())
            {
                frmGroup.ShowDialog(this);
                // The group list is reloaded only when the group form saved something, and the
                // earlier group is then selected again by ID.
                if (frmGroup.EditInfo.IsDataSaved)
                {
                    string groupId = (cbGroup.SelectedItem as GroupSetting)?.GroupID;
                    LoadGroupList();
                    StudioUtils.SetDefaultCmboBox(cbGroup);
                    StudioUtils.SetComboBoxValue(cbGroup, groupId);
                }
            }
        }

        #endregion

        #region イベント：選択

        private void cbConnectionFrom_SelectedValueChanged(object sender, EventArgs e)
        {
            // Ignored while a setting loads or while isInitialized is false;
            // LoadTableMappingSetting refreshes the panels itself.
            if (isLoding || !isInitialized)
            {
                return;
            }
            SetFromTableCustomSqlVisible();
            // The target side is refreshed too, because its raw-file and same-name options depend
            // on the source type.
            SetToTableCustomSqlVisible();
            var dbType = GetCurrentDatabaseTypeFrom();
            if (IsDatabaseTypeRDB(dbType) || IsDatabaseTypeSaaS(dbType) || IsDatabaseTypeOdata(dbType))
            {
                GetTableList(GetConnectionFrom(), cbTableFrom, true, btnRefrshTableFrom, false);
            }
            UpdateApiBindButton();
        }

        private void cbConnectionTo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (isLoding || !isInitialized)
            {
                return;
            }
            var dbType = GetCurrentDatabaseTypeTo();
            SetToTableCustomSqlVisible();
            if (IsDatabaseTypeRDB(dbType) || IsDatabaseTypeSaaS(dbType))
            {
                GetTableList(GetConnectionTo(), cbTableTo, false, btnRefrshTableTo, false);
            }
            CurrentDbTypeTo = dbType;
        }

        private void cbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isLoding)
            {
                // Marks a group change made by the user; changes made during loading do not count.
                isGroupEdited = true;
            }
        }

        private void cbFromIncrementalUpdatedColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isLoding || !rbTableFromIncremental.Checked)
            {
                return;
            }
            // A new key makes the shown watermark stale, so the watch stops and the last watermark
            // is read again.
            StopWatchWatermark();
            LoadLastWatermark(null);
        }

        private void cbJsonFileFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is skipped, so choosing the first entry leaves the file name box unchanged.
            if (!isLoding && cbJsonFileFrom.SelectedIndex > 0)
            {
                txtCsvExcelJsonXmlFileFrom.Text = cbJsonFileFrom.Text;
            }
        }

        private void cbXmlFileFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isLoding && cbXmlFileFrom.SelectedIndex > 0)
            {
                txtCsvExcelJsonXmlFileFrom.Text = cbXmlFileFrom.Text;
            }
        }

        private void rbTable_CheckedChanged(object sender, EventArgs e)
        {
            // rbTable だけに結ばれているので、外れたとき（カスタムSQLの選択）も表示を切り替える
            SetFromTableCustomSqlVisible();
        }

        private void rbTableFromFilter_CheckedChanged(object sender, EventArgs e)
        {
            // Only the checked event acts, so a switch between retrieval radio buttons, which
            // unchecks one and checks another, is handled once.
            if (sender is RadioButton rb && !rb.Checked)
            {
                return;
            }
            SetTableFromModeVisible(rbTableFromIncremental.Checked ? TableFromVisibleMode.Incremental : TableFromVisibleMode.Filter);
            // Switching into incremental mode outside loading also starts the watermark watch.
            if (!isLoding && rbTableFromIncremental.Checked)
            {
                StartWatchWatermarkIfPossible();
            }
        }

        private void rbUpsertBySalesforceID_CheckedChanged(object sender, EventArgs e)
        {
            // The external-ID column can be chosen only for the external-ID upsert.
            cbSalesforceExternalIdColumnName.Enabled = rbUpsertByExternalID.Checked;
        }

        private void txtCustomSqlFrom_TextChanged(object sender, EventArgs e)
        {
            var dbType = GetCurrentDatabaseTypeFrom();
            // Checks for bind variables again on every edit of the SQL text.
            btnBindValueSource.Visible = (IsDatabaseTypeRDB(dbType) || IsDatabaseTypeSaaS(dbType)) && HaveInputMapping();
        }

        private void chkFilenameSameAsSource_CheckedChanged(object sender, EventArgs e)
        {
            // When the source name is kept, every target file name box is disabled.
            bool enabled = !chkFilenameSameAsSource.Checked;
            txtCsvFileTo.Enabled = enabled;
            txtExcelFileTo.Enabled = enabled;
            txtJsonFileTo.Enabled = enabled;
            txtXmlFileTo.Enabled = enabled;
        }

        private void chkJsonXMLDownloadRawFile_CheckedChanged(object sender, EventArgs e)
        {
            // 生ファイルはそのまま保存するので、出力形式と列の対応は使わない
            bool enabled = !chkDownloadRawFile.Checked;
            txtCsvEncodeTo.Enabled = enabled;
            cbCsvDelimiterTo.Enabled = enabled;
            cbCsvQuoteTo.Enabled = enabled;
            chkCsvUseHeaderTo.Enabled = enabled;
            txtExcelSheetNameTo.Enabled = enabled;
            txtJsonRootKeyTo.Enabled = enabled;
            txtXmlRootElementTo.Enabled = enabled;
            txtXmlTableElementTo.Enabled = enabled;
            SetDgvDetailReadonly();
        }

        /// <summary>
        /// 取り込み元のパネルが表示されたら、共用の部品（ファイル名・列一覧・詳細ボタン）をそのパネルへ移す
        /// </summary>
        private void pnFromWebInfo_VisibleChanged(object sender, EventArgs e)
        {
            // The web panel is skipped. Any other source panel that becomes visible takes the
            // shared file name box and detail button, which show only for connections that are not
            // web.
            if (!(sender is Panel panel) || !panel.Visible || panel == pnXmlFromWebInfo)
            {
                return;
            }
            foreach (Control control in new Control[] { txtCsvExcelJsonXmlFileFrom, btnFileDetail })
            {
                control.Parent = panel;
                control.Visible = !IsFromConncetionWebService();
                control.BringToFront();
            }
            bool csvExcel = panel == pnlCSVFrom || panel == pnlExcelFrom;
            foreach (Control control in new Control[] { lvCsvExcelColumns, lblCsvExcelColumnList, btnRetrieveCsvXmlStructureFromFile })
            {
                // The column-list controls move into the panel only while a CSV or Excel panel is
                // visible, and back to pnlCSVFrom otherwise; they show only when the panel is the
                // CSV or Excel one.
                control.Parent = pnlCSVFrom.Visible || pnlExcelFrom.Visible ? panel : pnlCSVFrom;
                control.Visible = csvExcel;
            }
        }

        /// <summary>
        /// 出力先のファイルパネルが表示されたら、共用のチェックボックスをそのパネルへ移す
        /// </summary>
        private void pnlJsonTo_VisibleChanged(object sender, EventArgs e)
        {
            if (!(sender is Panel panel) || !panel.Visible)
            {
                return;
            }
            // Both shared checkboxes move to whichever target panel became visible.
            chkFilenameSameAsSource.Parent = panel;
            chkDownloadRawFile.Parent = panel;
            chkFilenameSameAsSource.BringToFront();
            chkDownloadRawFile.BringToFront();
        }

        #endregion

        #region イベント：XML/JSON ツリー

        private void tvXMLJsonFileFrom_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only the newly selected node gets the checked image.
            SetTreeImages(tvXMLJsonFileFrom.Nodes, e.Node);
            // 祖先の背景色を塗り直す
            tvXMLJsonFileFrom.Invalidate();
        }

        private void tvXMLJsonFileFrom_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            TreeNode selected = tvXMLJsonFileFrom.SelectedNode;
            bool isAncestor = false;
            // Walks up from the selected node's parent; a node is painted in the ancestor colour
            // only if it is found on that path. Other nodes, and nodes with empty bounds, use
            // default drawing.
            for (TreeNode parent = selected?.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == e.Node)
                {
                    isAncestor = true;
                    break;
                }
            }
            if (!isAncestor || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                return;
            }
            // レコード要素の祖先（親ノードとして取り込める要素）を色付けする
            using (var brush = new SolidBrush(BackColorFromXmlAncestors))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            // Text uses the node's own font when set, otherwise the tree's, and is centred
            // vertically in the node bounds.
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? tvXMLJsonFileFrom.Font, e.Bounds, tvXMLJsonFileFrom.ForeColor, TextFormatFlags.VerticalCenter);
        }

        #endregion

        #region イベント：明細グリッド

        private void dgvDetail_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header, on rows past the mapping list, and all clicks in raw-file mode
            // are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= lstColumnMappings.Count || chkDownloadRawFile.Checked)
            {
                return;
            }
            if (e.ColumnIndex == colMappingTarget.Index)
            {
                ColumnMapping mapping = lstColumnMappings[e.RowIndex];
                // Toggles between 1 and 0; any other value becomes 1.
                mapping.MappingTarget = mapping.MappingTarget == 1 ? 0 : 1;
                // The row's read-only state and colour follow the new value.
                SetDgvDetailReadonly();
                dgvDetail.InvalidateRow(e.RowIndex);
            }
            else if (colColumnValueDetails != null && e.ColumnIndex == colColumnValueDetails.Index)
            {
                EditColumnValue(e.RowIndex);
            }
        }

        private void dgvDetail_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= lstColumnMappings.Count)
            {
                return;
            }
            // Also picks the index into columnValueDetailsImages below: a row with ValueSettings
            // that is not a target gives 1 + 2 = 3.
            ColumnMapping mapping = lstColumnMappings[e.RowIndex];
            if (e.ColumnIndex == colColumnPKFrom.Index)
            {
                // Images replace the bound values in the key, target and value-detail columns.
                e.Value = mapping.ColumnPKFrom == 1 ? Resources.key : Resources.blank;
            }
            else if (e.ColumnIndex == colColumnPKTo.Index)
            {
                e.Value = mapping.ColumnPKTo == 1 ? Resources.key : Resources.blank;
            }
            else if (e.ColumnIndex == colMappingTarget.Index)
            {
                e.Value = mapping.MappingTarget == 1 ? Resources.checkbox_checked : Resources.checkbox_unchecked;
            }
            else if (colColumnValueDetails != null && e.ColumnIndex == colColumnValueDetails.Index)
            {
                // 0/1: 未設定/設定済み、無効な行は +2
                e.Value = columnValueDetailsImages[(mapping.ValueSettings != null ? 1 : 0) + (mapping.MappingTarget == 1 ? 0 : 2)];
            }
            else if (e.ColumnIndex == colColumnTypeFrom.Index)
            {
                e.Value = mapping.ColumnTypeFrom;
            }
        }

        private void dgvDetail_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // 対象列の見出しに全選択のチェックを描く
            if (e.RowIndex != -1 || e.ColumnIndex != colMappingTarget.Index)
            {
                return;
            }
            // Paints the header without its content, then draws the check image centred, at
            // min(16, the smaller side − 4) pixels: a 20-pixel-high wide header gives 16, a
            // 12-pixel-high one gives 8. Handled suppresses the default header drawing.
            e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
            Image image = isAllLineSelected ? Resources.checkbox_checked : Resources.checkbox_unchecked;
            int size = Math.Min(16, Math.Min(e.CellBounds.Width, e.CellBounds.Height) - 4);
            // A header whose smaller side is 4 pixels or less gets no image.
            if (size > 0)
            {
                e.Graphics.DrawImage(image, new Rectangle(e.CellBounds.Left + (e.CellBounds.Width - size) / 2,
                    e.CellBounds.Top + (e.CellBounds.Height - size) / 2, size, size));
            }
            e.Handled = true;
        }

        private void dgvDetail_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex != colMappingTarget.Index || chkDownloadRawFile.Checked)
            {
                return;
            }
            // 見出しのクリックで全行の対象を切り替える
            isAllLineSelected = !isAllLineSelected;
            // Every row is set to match the new header state, whatever its previous value.
            foreach (ColumnMapping mapping in lstColumnMappings)
            {
                mapping.MappingTarget = isAllLineSelected ? 1 : 0;
            }
            SetDgvDetailReadonly();
            dgvDetail.Invalidate();
        }

        private void dgvDetail_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only source-column cells of real rows, outside loading, update a mapping.
            if (isLoding || e.RowIndex < 0 || e.RowIndex >= lstColumnMappings.Count || e.ColumnIndex != colColumnNameFrom.Index)
            {
                return;
            }
            object value = dgvDetail[e.ColumnIndex, e.RowIndex].Value;
            // 一覧の差し替え時に空になるセルは、マッピングを変えない
            if (value == null)
            {
                return;
            }
            // The cell holds a ValueMember key, so the source column is found by comparing each
            // column's key; no match leaves the mapping unchanged.
            TableColumnInfo column = lstColumnFrom.FirstOrDefault(c => Equals(GetSourceSelectionValue(c), value));
            if (column != null)
            {
                lstColumnMappings[e.RowIndex].TableColumnFrom = column;
            }
        }

        private void dgvDetail_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < dgvDetail.Rows.Count)
            {
                // Repaints the row so its image cells reflect the edit.
                dgvDetail.InvalidateRow(e.RowIndex);
            }
        }

        private void dgvDetail_Leave(object sender, EventArgs e)
        {
            try
            {
                // Commits a pending edit when focus leaves the grid; a failure is only written to
                // the console.
                dgvDetail.EndEdit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion
    }

    /// <summary>
    /// タイムゾーンの選択肢（表示は「+09:00 Asia/Tokyo」の形、値は TimeZoneInfo.Id）
    /// </summary>
    internal static class TimeZoneDisplay
    {
        public static void BindTimeZoneComboBox(ComboBox comboBox)
        {
            // Lists every system time zone, sorted by base UTC offset and then by display text
            // ordinally, and selects the local zone by Id; a zone at UTC-05:00, for example, comes
            // before one at UTC+00:00.
            var list = TimeZoneInfo.GetSystemTimeZones()
                .Select(zone => new TimeZoneItem { Id = zone.Id, TimeZoneInfo = zone, TimeZoneDisplayText = TimeZoneUtils.FormatForDisplay(zone) })
                .OrderBy(item => item.TimeZoneInfo.BaseUtcOffset)
                .ThenBy(item => item.TimeZoneDisplayText, StringComparer.Ordinal)
                .ToList();
            comboBox.DataSource = list;
            StudioUtils.SetDefaultCmboBox(comboBox);
            StudioUtils.SetComboBoxValue(comboBox, TimeZoneInfo.Local.Id);
        }
    }
}
