/*
 * Handles the watermark and data-update controls of the mapping form: it stops the watermark file
 * watcher and its debounce timer, reloads the last watermark when the file changes or is deleted,
 * and opens the watermark, merge and custom-SQL dialogs. Each dialog works on a mapping built from
 * the current form state by GetTableMappingSetting. Only the results the user accepts are copied
 * back into _TableMappingSetting, and the button icons are then refreshed from it. For a
 * web-service source, PrepareWebApiPreview fills a DatabaseAccess with a cloned mapping so that a
 * preview does not change the stored settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using DataIntegratorCommon;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMapping : Form
    {
        #region events

        #region Watermark
        private void StopWatchWatermark()
        {
            if (_watcher != null)
            {
                // Events are switched off before the handlers are detached and the watcher is
                // disposed, so no callback starts during teardown. Calling this again does nothing
                // to the watcher, because _watcher is already null.
                _watcher.EnableRaisingEvents = false;

                // Unsubscribe
                if (_onChangedHandler != null) _watcher.Changed -= _onChangedHandler;
                if (_onCreatedHandler != null) _watcher.Created -= _onCreatedHandler;
                if (_onDeletedHandler != null) _watcher.Deleted -= _onDeletedHandler;

                _watcher.Dispose();
                _watcher = null;
            }

            // The debounce timer is disposed and cleared inside _debounceGate, so other code
            // holding that lock never sees a timer that is half torn down.
            lock (_debounceGate)
            {
                _debounceTimer?.Dispose();
                _debounceTimer = null;
            }
        }

        /// <summary>
        /// A change and a delete both end in LoadLastWatermark, so the form shows the current
        /// stored watermark, or its absence.
        /// </summary>
        private void OnFileChanged(string fileFullPath, TableMappingSetting tempTableMapping)
        {
            Console.WriteLine($"Changed: {fileFullPath} at {DateTime.Now:yyyy/MM/dd HH:mm:ss}");
            LoadLastWatermark(tempTableMapping);
        }

        private void OnFileDeleted(string fileFullPath, TableMappingSetting tempTableMapping)
        {
            Console.WriteLine($"Deleted: {fileFullPath}");
            LoadLastWatermark(tempTableMapping);
        }

        /// <summary>
        /// Polls the file until it can be opened for reading. Because FileShare.Read is requested,
        /// the open fails while another handle still has write access. FileNotFoundException is an
        /// IOException, so a missing file is also retried. With a 2-second timeout there are about
        /// 20 attempts, 100 ms apart, and this thread stays blocked until it returns.
        /// </summary>
        private bool WaitUntilFileReady(string path, TimeSpan timeout)
        {
            // Elapsed time is measured on UtcNow, so a local clock shift does not stretch or cut
            // the timeout.
            var sw = DateTime.UtcNow;
            while (DateTime.UtcNow - sw < timeout)
            {
                try
                {
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return true; // 打開得了，視為內容已穩定
                    }
                }
                catch (IOException) { Thread.Sleep(100); }
                catch (UnauthorizedAccessException) { Thread.Sleep(100); }
            }
            return false;
        }

        private void UpdateWebApiWatermarkButton()
        {
            if (btnWebApiWatermark == null)
            {
                return;
            }
            // The button shows only when the source is a web service and the URL or its request
            // settings use a watermark.
            btnWebApiWatermark.Visible = IsFromConncetionWebService()
                && WebApiWatermarkHelper.UsesWatermark(txtFromXMLUrl.Text, _TableMappingSetting.WebRequestSettingFrom);
        }

        private void btnWebApiWatermark_Click(object sender, EventArgs e)
        {
            try
            {
                TableMappingSetting tempTableMapping = GetTableMappingSetting(false, false);
                // A watermark belongs to a saved mapping, so a blank MappingID is rejected, and
                // the catch below shows the message.
                if (String.IsNullOrWhiteSpace(tempTableMapping.MappingID))
                {
                    throw new InvalidOperationException(new System.ComponentModel.ComponentResourceManager(typeof(FrmMapping)).GetString("WebApiSaveMappingFirst"));
                }
                using (var frmWatermark = new FrmWatermark { IsWebApi = true })
                {
                    frmWatermark.TableMapping = tempTableMapping;
                    frmWatermark.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void PrepareWebApiPreview(DatabaseAccess access)
        {
            if (!IsFromConncetionWebService())
            {
                return;
            }
            // The clone keeps the preview from writing the URL and connection into
            // _TableMappingSetting.
            var tempTableMapping = _TableMappingSetting.Clone();
            tempTableMapping.ConnectionIDFrom = ((ConnectionTaskSetting)cbConnectionFrom.SelectedItem).ConnectionID;
            tempTableMapping.TableNameFrom = txtFromXMLUrl.Text;
            access.ParentTableMapping = tempTableMapping;
            // If no request settings are stored, empty defaults are used, so the watermark check
            // below never gets null.
            access.WebRequestConfig = tempTableMapping.WebRequestSettingFrom ?? new WebRequestSetting();
            if (WebApiWatermarkHelper.UsesWatermark(tempTableMapping.TableNameFrom, access.WebRequestConfig))
            {
                access.WebApiWatermarkContext = WebApiWatermarkHelper.CreateContext(
                    StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, tempTableMapping, access.FileStorageConfig.File_WebServiceApiSetting);
            }
        }

        private void btnSetUpdateDateTime_Click(object sender, EventArgs e)
        {
            // The watcher is stopped first, so edits the dialog makes to the watermark file do not
            // trigger a reload while it is open.
            StopWatchWatermark();
            var tempTableMapping = GetTableMappingSetting(false, false);
            using (FrmWatermark frmWatermark = new FrmWatermark())
            {
                frmWatermark.CurrentDatabaseProductname = GetCurrentDatabaseProductnameFrom();
                frmWatermark.TableMapping = tempTableMapping;
                if (frmWatermark.ShowDialog() == DialogResult.OK)
                {
                    // The watermark is reloaded only after OK, and a cancelled dialog leaves the
                    // display as it was.
                    LoadLastWatermark(tempTableMapping);
                }
            }
        }
        #endregion

        private void dgvDetail_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            SetDgvDetailReadonly();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            SetTableFromModeVisible(TableFromVisibleMode.IncrementalFilter);
        }

        private void btnCloseFilter_Click(object sender, EventArgs e)
        {
            // Passing nulls reapplies the visible mode from whatever the radio buttons now select.
            rbTableFromFilter_CheckedChanged(null, null);
        }

        private void rbMerge_CheckedChanged(object sender, EventArgs e)
        {
            SetDataupdateButtonsVisible();
        }

        private void SetDataupdateButtonsVisible()
        {
            this.btnMerge.Visible = this.rbMerge.Checked;
            this.btnCustom.Visible = this.rbCustom.Checked;
            
            // The processing icon marks a configured option: custom SQL that is not empty here,
            // and a MANUAL merge key strategy below.
            if (string.IsNullOrEmpty(_TableMappingSetting.CustomDataUpdateSqlDetail))
            {
                this.btnCustom.Image = Resources.gear;
            }
            else
            {
                this.btnCustom.Image = Resources.processing;
            }

            if (_TableMappingSetting.MergeKeyStrategy == KeyStrategy.MANUAL)
            {
                this.btnMerge.Image = Resources.processing;
            }
            else
            {
                this.btnMerge.Image = Resources.gear;
            }
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {
            if (!CheckInput(false, true, false))
            {
                return;
            }

            var tempTableMapping = GetTableMappingSetting(false, false);

            // Of the edited mapping, only the merge strategy and key columns are copied back.
            if (StudioUtils.ShowMergeSetting(ref tempTableMapping))
            {
                _TableMappingSetting.MergeKeyStrategy = tempTableMapping.MergeKeyStrategy;
                if (tempTableMapping.MergeKeyStrategy == KeyStrategy.MANUAL)
                {
                    // Each column is cloned, so later edits to the dialog's copy do not reach the
                    // stored list.
                    _TableMappingSetting.MergeKeyColumns = tempTableMapping.MergeKeyColumns.Select(x => x.Clone()).ToList();
                }
                else
                {
                    // Any strategy other than MANUAL keeps no key columns.
                    _TableMappingSetting.MergeKeyColumns = new List<TableColumnInfo>();
                }
                SetDataupdateButtonsVisible();
            }

        }

        private bool IsSelectedView()
        {
            // Returns false when nothing is selected or the item is not a TableInfo.
            return cbTableFrom.SelectedItem is TableInfo ti && ti.IsView;
        }

        private void btnCustom_Click(object sender, EventArgs e)
        {
            if (!CheckInput(false, true, false))
            {
                return;
            }

            var tempTableMapping = GetTableMappingSetting(false, false);

            using (FrmMappingDetailProcess frm = new FrmMappingDetailProcess())
            {
                // The label text, with its line breaks removed, is passed to the dialog together
                // with the current custom SQL.
                frm.SetProcessDetail(DataIntegratorUtils.RemoveLineBreakFromString(lblDataUpdate.Text), tempTableMapping.CustomDataUpdateSqlDetail, tempTableMapping, true);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    _TableMappingSetting.CustomDataUpdateSqlDetail = frm.GetDetail();
                    SetDataupdateButtonsVisible();
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer-created components before the base Form releases its own
            // resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
