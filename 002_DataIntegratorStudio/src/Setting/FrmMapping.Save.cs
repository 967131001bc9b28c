/*
 * Checks the mapping editor's inputs, detects whether the source or target has moved away from the
 * mapping detail that was last confirmed, and writes the mapping to its setting file. CheckInput
 * validates in a fixed order: web-service watermark, name, source connection, source fields for
 * its kind, target connection, then target fields. When detail checking is requested, it also
 * compares the form against CurrentDetailTableMappingSetting through IsConnectionTableChanged,
 * adjusts SaaS key rows, and checks each column row. After those checks pass, it stores a fresh
 * snapshot in CurrentDetailTableMappingSetting. SaveData runs CheckInput with every check enabled
 * before it builds and writes the full setting.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMapping : Form
    {
        /// <summary>
        /// Connection or Table Changed
        /// </summary>
        private bool IsConnectionTableChanged()
        {
            // A missing snapshot means no detail mapping was ever confirmed, so every form state
            // counts as changed.
            if (CurrentDetailTableMappingSetting == null)
            {
                return true;
            }

            // This reads the form with both flags false, the same call that CheckInput uses when
            // it stores the snapshot, so the comparisons below set like against like.
            var newMappingSetting = GetTableMappingSetting(false, false);

            // TableFrom Connection Type 
            if (CurrentDetailTableMappingSetting.ConnectionIDFrom != newMappingSetting.ConnectionIDFrom)
            {
                return true;
            }

            // TableFrom Select Type 
            if (CurrentDetailTableMappingSetting.SelectMode != newMappingSetting.SelectMode)
            {
                return true;
            }

            // TableFrom Name 
            if (CurrentDetailTableMappingSetting.SelectMode == CommonEnums.SelectTableMode.Table ||
                CurrentDetailTableMappingSetting.SelectMode == CommonEnums.SelectTableMode.ODATA)
            {
                // Source table names are compared only in Table and ODATA modes. The modes are
                // known to be equal here, because a differing mode already returned above.
                if (CurrentDetailTableMappingSetting.TableNameFromFullNameNoQuote != newMappingSetting.TableNameFromFullNameNoQuote)
                {
                    return true;
                }
            }

            // TableFrom Custom SQL 
            if (CurrentDetailTableMappingSetting.SelectMode == CommonEnums.SelectTableMode.CustomeSql)
            {
                // The static string.Equals compares ordinally and treats two nulls as equal, so an
                // unset SQL on both sides is not a change.
                if (!string.Equals(
                    CurrentDetailTableMappingSetting.CustomSqlFrom,
                    newMappingSetting.CustomSqlFrom))
                {
                    // When the SQL text differs, the detector decides whether it counts as a
                    // change. If it does not, the target connection, file-setting and target
                    // table checks below still run.
                    if (SqlChangeDetector.ShouldRefreshMetadata(
                        CurrentDetailTableMappingSetting.CustomSqlFrom,
                        newMappingSetting.CustomSqlFrom))
                    {
                        return true;
                    }
                }
            }

            // TableTo Connection Type 
            if (CurrentDetailTableMappingSetting.ConnectionIDTo != newMappingSetting.ConnectionIDTo)
            {
                // Both objects start out fresh and are passed by ref, so DbType below is read from
                // whatever FindConnectionSettingByID leaves in them for each ID.
                var detailSetting = new ConnectionTaskSetting();
                var newConnSetting = new ConnectionTaskSetting();
                DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, CurrentDetailTableMappingSetting.ConnectionIDTo, ref detailSetting);
                DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, newMappingSetting.ConnectionIDTo, ref newConnSetting);

                // A new target connection counts as a change unless both the old and the new
                // connection are file types. For example, switching from one file connection to
                // another keeps the detail, while switching from a file connection to a database
                // one does not.
                if (!DataIntegratorUtils.IsDatabaseTypeFile(detailSetting.DbType) || !DataIntegratorUtils.IsDatabaseTypeFile(newConnSetting.DbType))
                {
                    return true;
                }
            }

            // TableFrom CSV/Excel
            var tableTypeFrom = GetCurrentDatabaseTypeFrom();
            if (tableTypeFrom == CommonEnums.DatabaseType.CSV ||
                tableTypeFrom == CommonEnums.DatabaseType.Excel)
            {
                // CSV and Excel source columns are compared through their ObjectToString text, so
                // any difference in that text (content or order) counts as a change.
                if (DataIntegratorUtils.ObjectToString(CurrentDetailTableMappingSetting.ColumnsListFrom) != DataIntegratorUtils.ObjectToString(newMappingSetting.ColumnsListFrom))
                {
                    return true;
                }
            }

            // TableFrom JSON File
            if (tableTypeFrom == CommonEnums.DatabaseType.JSON)
            {
                // JSON source settings are compared only through their ToString text, so the
                // result depends on what that text includes.
                if (CurrentDetailTableMappingSetting.JsonSettingFrom.ToString() != newMappingSetting.JsonSettingFrom.ToString())
                {
                    return true;
                }
            }

            // TableFrom XML File
            if (tableTypeFrom == CommonEnums.DatabaseType.XML)
            {
                if (CurrentDetailTableMappingSetting.XmlSettingFrom.ToString() != newMappingSetting.XmlSettingFrom.ToString())
                {
                    // Both XML setting strings are written to the console before the change is
                    // reported.
                    Console.WriteLine(CurrentDetailTableMappingSetting.XmlSettingFrom.ToString());
                    Console.WriteLine(newMappingSetting.XmlSettingFrom.ToString());
                    return true;
                }
            }

            // TableTo Type Details
            var tableTypeTo = GetCurrentDatabaseTypeTo();
            // Relational targets compare the unquoted full target table name; file targets have no
            // target-name comparison here.
            if (IsDatabaseTypeRDB(tableTypeTo))
            {
                if (CurrentDetailTableMappingSetting.TableNameToFullNameNoQuote != newMappingSetting.TableNameToFullNameNoQuote)
                {
                    return true;
                }
            }

            // SaaS targets use the same target table name comparison as relational ones.
            if (IsDatabaseTypeSaaS(tableTypeTo))
            {
                if (CurrentDetailTableMappingSetting.TableNameToFullNameNoQuote != newMappingSetting.TableNameToFullNameNoQuote)
                {
                    return true;
                }
            }

            // Reached only when no source or target check above found a difference.
            return false;
        }

        /// <summary>
        /// Save Data
        /// </summary>
        private bool SaveData()
        {
            // Check Mapping name
            if (!CheckInput(true, true, true))
            {
                // All three checks run here. On success, CheckInput has also replaced
                // CurrentDetailTableMappingSetting with the current form state.
                return false;
            }

            try
            {
                // The no-argument overload reads the form with both flags true, unlike the
                // snapshots taken with false, false.
                TableMappingSetting setting = GetTableMappingSetting();
                // A null setting aborts the save without showing any message here.
                if (setting == null)
                {
                    return false;
                }
                // The file name is built from the configured path, the Mapping file type and the
                // mapping ID, so each mapping ID has its own setting file.
                string settingFile = DataIntegratorUtils.GetSettingFileName(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, CommonEnums.SettingFileType.Mapping, setting.MappingID);
                // save to setting file
                setting.WriteToXml(settingFile, typeof(TableMappingSetting), StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);

                // The saved snapshot is taken only after the write succeeds, so it reflects what
                // was written.
                SavedTableMappingSetting = GetTableMappingSetting(false, false);

                EditInfo.IsDataSaved = true;

                return true;
            }
            catch (Exception e)
            {
                // Any exception from building or writing the setting is shown to the user.
                // IsDataSaved is then left as it was and false is returned.
                StudioUtils.ShowErrorMsg(e.Message);
                return false;
            }
        }

        /// <summary>
        // Table Type File ( CSV / Excel / JSON / XML )
        /// </summary>
        private bool IsDatabaseTypeFile(CommonEnums.DatabaseType dbType)
        {
            // Each of these helpers passes the type straight to the matching DataIntegratorUtils
            // check, so the form and the shared library classify types identically.
            return DataIntegratorUtils.IsDatabaseTypeFile(dbType);
        }

        /// <summary>
        // Table Type Relational Database
        /// </summary>
        private bool IsDatabaseTypeRDB(CommonEnums.DatabaseType dbType)
        {
            return DataIntegratorUtils.IsDatabaseTypeRDB(dbType);
        }

        /// <summary>
        // Table Type SaaS
        /// </summary>
        private bool IsDatabaseTypeSaaS(CommonEnums.DatabaseType dbType)
        {
            return DataIntegratorUtils.IsDatabaseTypeSaaS(dbType);
        }

        /// <summary>
        // Table Type Odata
        /// </summary>
        private bool IsDatabaseTypeOdata(CommonEnums.DatabaseType dbType)
        {
            return DataIntegratorUtils.IsDatabaseTypeOdata(dbType);
        }

        /// <summary>
        // Check Input
        /// </summary>
        private bool CheckInput(bool checkName, bool checkDetail, bool checkMergeMode = false)
        {
            // The web-service watermark check runs before every other check, so its error is shown
            // ahead of missing-field messages. It validates the URL text against the request
            // setting held in the _TableMappingSetting field, not against a fresh form read.
            if (IsFromConncetionWebService())
            {
                try
                {
                    WebApiWatermarkHelper.Validate(this.txtFromXMLUrl.Text, _TableMappingSetting.WebRequestSettingFrom);
                }
                catch (Exception e)
                {
                    StudioUtils.ShowErrorMsg(e.Message);
                    return false;
                }
            }

            // Check Mapping name
            if (checkName)
            {
                // Each StudioUtils check is given the message built from the control's label, and
                // a failing check stops validation at that control.
                if (!StudioUtils.IsTextBoxEntried(txtMappingName, string.Format(Resources.MsgNotInput, lblMappingName.Text)))
                {
                    return false;
                }
            }

            // Check Connection
            if (!StudioUtils.IsComboBoxSelected(cbConnectionFrom, string.Format(Resources.MsgNotSelect, lblConnectionFrom.Text)))
            {
                return false;
            }

            // This stays empty unless a SaaS target is checked in detail mode. The SaaS row loop
            // below compares it against target column names.
            string incrementalUpdateKeyName = "";

            CommonEnums.DatabaseType tableTypeFrom = GetCurrentDatabaseTypeFrom();
            CommonEnums.DatabaseType tableTypeTo;
            // Relational, SaaS and OData sources share the table-or-custom-SQL checks; file
            // sources are handled in the branches below.
            if (IsDatabaseTypeRDB(tableTypeFrom) || IsDatabaseTypeSaaS(tableTypeFrom) || IsDatabaseTypeOdata(tableTypeFrom))
            {
                if (rbTable.Checked)
                {
                    // Check Table
                    if (!StudioUtils.IsComboBoxSelected(cbTableFrom, string.Format(Resources.MsgNotSelect, lblTableFrom.Text)))
                    {
                        return false;
                    }

                    // The incremental-update column is required only in detail mode and only when
                    // incremental reading is chosen.
                    if (checkDetail && rbTableFromIncremental.Checked && !StudioUtils.IsComboBoxSelected(cbFromIncrementalUpdatedColumns, string.Format(Resources.MsgNotSelect, lblFromIncrementalUpdatedColumns.Text)))
                    {
                        return false;
                    }
                }

                if (rbCustomSql.Checked)
                {
                    // Check Sql
                    if (!StudioUtils.IsRichTextBoxEntried(txtCustomSqlFrom, string.Format(Resources.MsgNotInput, rbCustomSql.Text)))
                    {
                        return false;
                    }
                }

                // When the mapping has input mappings, bind parameters must still match the source
                // unless input mapping is switched off; otherwise the user is told to configure
                // them.
                if (HaveInputMapping())
                {
                    TableMappingSetting tableMappingSetting = GetTableMappingSetting(false, false);

                    if (!tableMappingSetting.DonNotUseInputMapping && DatabaseParameterUtils.IsTableMappingParameterChanged(tableMappingSetting, tableTypeFrom) == true)
                    {
                        StudioUtils.ShowInfoMsg(Resources.MsgBindParametersNotConfigure);
                        return false;
                    }
                }
            }
            else if (tableTypeFrom == CommonEnums.DatabaseType.CSV)
            {
                // A web-service CSV source needs only a URL. A file source needs a file, an
                // encoding and a numeric start row.
                if (IsFromConncetionWebService())
                {
                    // Check Url
                    if (!StudioUtils.IsTextBoxEntried(txtFromXMLUrl, string.Format(Resources.MsgNotInput, lblFromXMLUrl.Text)))
                    {
                        return false;
                    }
                }
                else
                {
                    // Check File
                    if (!StudioUtils.IsTextBoxEntried(txtCsvExcelJsonXmlFileFrom, string.Format(Resources.MsgNotInput, lblCsvFileFrom.Text)))
                    {
                        return false;
                    }

                    // Check Encode 
                    if (!StudioUtils.IsTextBoxEntried(txtCsvEncodeFrom, string.Format(Resources.MsgNotInput, lblCsvEncodeFrom.Text)))
                    {
                        return false;
                    }

                    // Check StartRow 
                    if (!StudioUtils.IsTextBoxNumber(txtCsvStartRow, string.Format(Resources.MsgNotNumber, lblCsvStartRow.Text)))
                    {
                        return false;
                    }
                }
            }
            else if (tableTypeFrom == CommonEnums.DatabaseType.Excel)
            {
                // An Excel file source needs a worksheet in addition to the CSV-style checks.
                if (IsFromConncetionWebService())
                {
                    // Check Url
                    if (!StudioUtils.IsTextBoxEntried(txtFromXMLUrl, string.Format(Resources.MsgNotInput, lblFromXMLUrl.Text)))
                    {
                        return false;
                    }
                }
                else
                {
                    // Check File
                    if (!StudioUtils.IsTextBoxEntried(txtCsvExcelJsonXmlFileFrom, string.Format(Resources.MsgNotInput, lblExcelFileFrom.Text)))
                    {
                        return false;
                    }

                    // Select Worksheet
                    if (!StudioUtils.IsComboBoxSelected(cbExcelSheetFrom, string.Format(Resources.MsgNotSelect, lblExcelSheetFrom.Text)))
                    {
                        return false;
                    }

                    // Check Encode
                    if (!StudioUtils.IsTextBoxEntried(txtExcelEncodeFrom, string.Format(Resources.MsgNotInput, lblExcelEncodeFrom.Text)))
                    {
                        return false;
                    }

                    // Check StartRow 
                    if (!StudioUtils.IsTextBoxNumber(txtExcelStartRow, string.Format(Resources.MsgNotNumber, lblExcelStartRow.Text)))
                    {
                        return false;
                    }
                }
            }
            else if (tableTypeFrom == CommonEnums.DatabaseType.JSON)
            {
                // JSON and XML sources need only a URL or a file. Source types matched by none of
                // these branches get no source-specific checks.
                if (IsFromConncetionWebService())
                {
                    // Check Url
                    if (!StudioUtils.IsTextBoxEntried(txtFromXMLUrl, string.Format(Resources.MsgNotInput, lblFromXMLUrl.Text)))
                    {
                        return false;
                    }
                }
                else
                {
                    // Check File
                    if (!StudioUtils.IsTextBoxEntried(txtCsvExcelJsonXmlFileFrom, string.Format(Resources.MsgNotInput, lblJsonFileFrom.Text)))
                    {
                        return false;
                    }
                }
            }
            else if (tableTypeFrom == CommonEnums.DatabaseType.XML)
            {
                if (IsFromConncetionWebService())
                {
                    // Check Url
                    if (!StudioUtils.IsTextBoxEntried(txtFromXMLUrl, string.Format(Resources.MsgNotInput, lblFromXMLUrl.Text)))
                    {
                        return false;
                    }
                }
                else
                {
                    // Check File
                    if (!StudioUtils.IsTextBoxEntried(txtCsvExcelJsonXmlFileFrom, string.Format(Resources.MsgNotInput, lblXmlFileFrom.Text)))
                    {
                        return false;
                    }
                }
            }

            // Check Connection
            if (!StudioUtils.IsComboBoxSelected(cbConnectionTo, string.Format(Resources.MsgNotSelect, lblConnectionTo.Text)))
            {
                return false;
            }

            // The target type is read only after a target connection is confirmed as selected.
            tableTypeTo = GetCurrentDatabaseTypeTo();
            if (IsDatabaseTypeRDB(tableTypeTo))
            {
                // Check Table
                if (!StudioUtils.IsComboBoxSelected(cbTableTo, string.Format(Resources.MsgNotSelect, lblTableTo.Text)))
                {
                    return false;
                }

                // A relational target needs one update way chosen: merge, append or custom.
                if (!rbMerge.Checked && !rbAppend.Checked && !rbCustom.Checked)
                {
                    StudioUtils.ShowWarningMsg(string.Format(Resources.MsgNotSelect, lblDataUpdateWay.Text));
                    return false;
                }
            }

            if (IsDatabaseTypeSaaS(tableTypeTo))
            {
                // Check Table
                if (!StudioUtils.IsComboBoxSelected(cbTableTo, string.Format(Resources.MsgNotSelect, lblTableTo.Text)))
                {
                    return false;
                }

                if (checkDetail)
                {
                    // Upsert by Salesforce ID fixes the key to "Id". Upsert by external ID
                    // requires a selected column and takes its SelectedValue. With neither option
                    // checked, the key stays empty.
                    if (rbUpsertBySalesforceID.Checked)
                    {
                        incrementalUpdateKeyName = "Id";
                    }
                    else if (rbUpsertByExternalID.Checked)
                    {
                        if (!StudioUtils.IsComboBoxSelected(cbSalesforceExternalIdColumnName, string.Format(Resources.MsgNotSelect, lblSalesforceExternalIdColumnName.Text)))
                        {
                            return false;
                        }
                        incrementalUpdateKeyName = cbSalesforceExternalIdColumnName.SelectedValue.ToString();
                    }
                }
            }
            else if (tableTypeTo == CommonEnums.DatabaseType.CSV)
            {
                // Check File
                if (!chkFilenameSameAsSource.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtCsvFileTo, string.Format(Resources.MsgNotInput, lblCsvFileTo.Text)))
                    {
                        return false;
                    }
                }

                // A raw-file download skips the encoding, delimiter and quote checks, since those
                // settings are not needed for it.
                if (!chkDownloadRawFile.Checked)
                {
                    // Check Encode 
                    if (!StudioUtils.IsTextBoxEntried(txtCsvEncodeTo, string.Format(Resources.MsgNotInput, lblCsvEncodeTo.Text)))
                    {
                        return false;
                    }

                    // Select Demiliter 
                    if (!StudioUtils.IsComboBoxSelected(cbCsvDelimiterTo, string.Format(Resources.MsgNotSelect, lblCsvDelimiterTo.Text)))
                    {
                        return false;
                    }

                    // Select Quote 
                    if (!StudioUtils.IsComboBoxSelected(cbCsvQuoteTo, string.Format(Resources.MsgNotSelect, lblCsvQuoteTo.Text)))
                    {
                        return false;
                    }
                }
            }
            else if (tableTypeTo == CommonEnums.DatabaseType.Excel)
            {
                // Check File
                if (!chkFilenameSameAsSource.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtExcelFileTo, string.Format(Resources.MsgNotInput, lblExcelFileTo.Text)))
                    {
                        return false;
                    }
                }

            }
            else if (tableTypeTo == CommonEnums.DatabaseType.JSON)
            {
                // Check File
                if (!chkFilenameSameAsSource.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtJsonFileTo, string.Format(Resources.MsgNotInput, lblJsonFileTo.Text)))
                    {
                        return false;
                    }
                }
            }
            else if (tableTypeTo == CommonEnums.DatabaseType.XML)
            {
                // Check File
                if (!chkFilenameSameAsSource.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtXmlFileTo, string.Format(Resources.MsgNotInput, lblXmlFileTo.Text)))
                    {
                        return false;
                    }
                }

                // XML targets need root and table element names unless the raw file is downloaded.
                if (!chkDownloadRawFile.Checked)
                {
                    // Check Root Element
                    if (!StudioUtils.IsTextBoxEntried(txtXmlRootElementTo, string.Format(Resources.MsgNotInput, lblXmlRootElementTo.Text)))
                    {
                        return false;
                    }
                    // Check Table Element
                    if (!StudioUtils.IsTextBoxEntried(txtXmlTableElementTo, string.Format(Resources.MsgNotInput, lblXmlTableElementTo.Text)))
                    {
                        return false;
                    }
                }
            }

            // A raw download returns success here and skips every detail check, including the
            // snapshot refresh at the end.
            if (chkDownloadRawFile.Checked)
            {
                return true;
            }

            if (checkDetail)
            {

                // XMLFile
                if (tableTypeFrom == CommonEnums.DatabaseType.JSON || tableTypeFrom == CommonEnums.DatabaseType.XML)
                {
                    // JSON and XML sources need a node chosen in the tree before the column detail
                    // can be accepted.
                    var xmlNode = GetXMLFileSelectedNode();
                    if (xmlNode == null)
                    {
                        StudioUtils.ShowInfoMsg(WebApiEndpointTemplate.GetMessage("SelectedRecordRequired"));
                        return false;
                    }
                }

                // A missing snapshot, a changed source or target, and an empty column list all
                // show the same "detail not set" message, so the user must redo the column
                // mapping.
                if (CurrentDetailTableMappingSetting == null)
                {
                    StudioUtils.ShowInfoMsg(Resources.MsgMappingDetailNotSet);
                    return false;
                }

                if (IsConnectionTableChanged())
                {
                    StudioUtils.ShowInfoMsg(Resources.MsgMappingDetailNotSet);
                    return false;
                }

                if (lstColumnMappings.Count == 0)
                {
                    StudioUtils.ShowInfoMsg(Resources.MsgMappingDetailNotSet);
                    return false;
                }

                bool havePK = false;
                for (int i = 0; i < lstColumnMappings.Count; i++)
                {
                    // For SaaS targets, each row is first aligned with the upsert key. For
                    // example, with key "Code", a row whose target is "code" matches
                    // case-insensitively and becomes mapped with an editable source cell. A row
                    // whose target is "Id" becomes unmapped with a read-only source cell.
                    if (IsDatabaseTypeSaaS(tableTypeTo))
                    {
                        ColumnMapping columnMaping = lstColumnMappings[i];

                        string targetColumnName = columnMaping.ColumnNameTo ?? "";
                        string externalIdColumnName = incrementalUpdateKeyName ?? "";
                        string salesforceIdColumnName = "Id";

                        bool matchesExternalId = string.Equals(externalIdColumnName, targetColumnName, System.StringComparison.OrdinalIgnoreCase);
                        bool matchesSalesforceId = string.Equals(targetColumnName, salesforceIdColumnName, System.StringComparison.OrdinalIgnoreCase);
                        bool externalIdUsesSalesforceId = string.Equals(externalIdColumnName, salesforceIdColumnName, System.StringComparison.OrdinalIgnoreCase);

                        bool rowUpdated = false;
                        // The key match is tested first. So when the key itself is "Id", the "Id"
                        // row is mapped, and the second branch is excluded for it by
                        // externalIdUsesSalesforceId.
                        if (matchesExternalId && columnMaping.MappingTarget != 1)
                        {
                            columnMaping.MappingTarget = 1;
                            dgvDetail[colColumnNameFrom.Index, i].ReadOnly = false;
                            rowUpdated = true;
                        }
                        else if (matchesSalesforceId && !externalIdUsesSalesforceId && columnMaping.MappingTarget != 0)
                        {
                            columnMaping.MappingTarget = 0;
                            dgvDetail[colColumnNameFrom.Index, i].ReadOnly = true;
                            rowUpdated = true;
                        }

                        // Only rows whose MappingTarget actually changed are repainted, so the
                        // grid shows the new state and read-only flag.
                        if (rowUpdated)
                        {
                            dgvDetail.InvalidateRow(i);
                        }
                    }

                    // Primary-key detection covers every row, whatever the target type. The result
                    // is used only by the merge check below.
                    ColumnMapping columnMapingTest = lstColumnMappings[i];
                    if (columnMapingTest.ColumnPKTo == 1)
                    {
                        havePK = true;
                    }
                    // A mapped, named target column without a source column fails, unless its
                    // value settings use a mode other than Source. The grid cursor is moved to the
                    // empty source cell before returning.
                    if (columnMapingTest.MappingTarget == 1 && !string.IsNullOrEmpty(columnMapingTest.ColumnNameTo))
                    {
                        if (string.IsNullOrEmpty(columnMapingTest.ColumnNameFrom))
                        {
                            if (columnMapingTest.ValueSettings == null || columnMapingTest.ValueSettings.Mode == ColumnValueMode.Source)
                            {
                                StudioUtils.ShowWarningMsg(string.Format(Resources.MsgMappingColumnNotSet, columnMapingTest.ColumnNameTo));

                                dgvDetail.CurrentCell = dgvDetail[colColumnNameFrom.Index, i];

                                return false;
                            }
                        }
                    }
                }

                // Merging without any primary-key column is rejected only for relational targets
                // whose merge strategy is ByPrimaryKey. If this passes, the current form state
                // becomes the new detail snapshot.
                if (checkMergeMode == true)
                {
                    if (IsDatabaseTypeRDB(tableTypeTo))
                    {
                        if (!havePK && rbMerge.Checked && _TableMappingSetting.MergeKeyStrategy == CommonEnums.MergeKeyStrategy.ByPrimaryKey)
                        {
                            StudioUtils.ShowWarningMsg(string.Format(Resources.MsgMappingErrorCannotMergeWithoutPK));
                            return false;
                        }
                    }
                }

                // old mapping
                CurrentDetailTableMappingSetting = GetTableMappingSetting(false, false);
            }

            // Reaching here means every check that applied to the chosen flags and types passed.
            return true;
        }

        /// <summary>
        /// GetTableMappingSettings
        /// </summary>
        public TableMappingSetting GetTableMappingSetting()
        {
            // Both flags are true here, which differs from the false, false reads used for the
            // change snapshots.
            return GetTableMappingSetting(true, true);
        }
    }
}
