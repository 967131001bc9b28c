/*
 * Shows the last saved watermark for an incremental table mapping on the mapping form and keeps it
 * current by watching the watermark file. It also prepares Web API sources for preview and keeps
 * the data update buttons in step with the mapping. StartWatchWatermark attaches handlers that
 * call OnFileChanged or OnFileDeleted. These call LoadLastWatermark, which reads the watermark by
 * MappingID and passes it to ShowLastWatermark, which moves to the UI thread before touching
 * controls. StopWatchWatermark detaches those handlers, disposes the watcher and clears the
 * debounce timer under _debounceGate. The watermark editor button calls it before opening its
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using Cdbc;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMapping : Form
    {
        /// <summary>
        /// Load watermark file and update the editor.
        /// </summary>
        private void LoadLastWatermark(TableMappingSetting tmTemp)
        {
            if (tmTemp == null)
            {
                // With no mapping passed in, the mapping is rebuilt from the form's current
                // contents, so the watermark is looked up by the MappingID now on screen.
                tmTemp = GetTableMappingSetting(false, false);
            }
            // The watermark is read from the worker config path, keyed by MappingID. A null result
            // is shown as the not-set caption by ShowLastWatermark.
            Watermark lastWatermark = DataIntegratorUtils.LoadWatermark(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, tmTemp.MappingID);
            ShowLastWatermark(lastWatermark, tmTemp);
        }

        /// <summary>
        /// Update lblLastWatermarkSCNValue from background thread safely.
        /// </summary>
        private void ShowLastWatermark(Watermark lastWatermark, TableMappingSetting tmTemp)
        {
            // Watcher events can arrive after the form has closed. Returning here keeps disposed
            // controls from being touched.
            if (IsDisposed)
            {
                return;
            }

            // Watermark from file watcher arrives on a background thread — marshal to UI thread.
            if (InvokeRequired)
            {
                try
                {
                    // BeginInvoke queues the same call on the UI thread without blocking the
                    // watcher thread. When it runs there, InvokeRequired is false. If the form is
                    // disposed or has no handle at that moment, the update is simply dropped.
                    BeginInvoke((Action)(() => ShowLastWatermark(lastWatermark, tmTemp)));
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
                return;
            }

            // Everything is hidden first so that every early return below leaves no display left
            // over from an earlier mapping or mode.
            pnlWatermarkSCN.Visible = false;
            pnlWatermarkTimestamp.Visible = false;
            btnSetUpdateDateTime.Visible = false;

            string keyName = tmTemp.TableIncrementalKeyFrom;
            string watermarkText = Resources.CaptionWatermarkNotSet;
            // Only table mode with incremental retrieval has a watermark. Any other combination
            // keeps all watermark controls hidden.
            if (tmTemp.SelectMode != CommonEnums.SelectTableMode.Table || tmTemp.TableRetrievalModeFrom != CommonEnums.TableRetrievalMode.Incremental)
            {
                return;
            }

            // Incremental mode without a key column shows nothing either, not even the editor
            // button.
            if (string.IsNullOrEmpty(keyName))
            {
                return;
            }

            btnSetUpdateDateTime.Visible = true;

            // The key name "___ORACLE_SCN___", in any letter case, selects the SCN panel. Any
            // other key is treated as a timestamp column.
            if (string.Equals(keyName, "___ORACLE_SCN___", StringComparison.OrdinalIgnoreCase))
            {
                pnlWatermarkSCN.Visible = true;
                // Labels are reset to not-set and the save time is hidden before the watermark is
                // checked. A missing or rejected watermark therefore still shows not-set.
                lblLastWatermarkSCNValue.Text = Resources.CaptionWatermarkNotSet;
                lblLastWatermarkSCNSaveAtCaption.Visible = false;
                lblLastWatermarkSCNSaveAt.Visible = false;
            }
            else
            {
                pnlWatermarkTimestamp.Visible = true;
                lblLastWatermarkTimestampValue.Text = Resources.CaptionWatermarkNotSet;
            }

            if (lastWatermark != null)
            {
                // A watermark that IsWatermarkValidForMapping rejects for this mapping is treated
                // the same as no watermark.
                if (DataIntegratorUtils.IsWatermarkValidForMapping(lastWatermark, tmTemp))
                {
                    if (string.Equals(keyName, "___ORACLE_SCN___", StringComparison.OrdinalIgnoreCase))
                    {
                        pnlWatermarkSCN.Visible = true;
                        lblLastWatermarkSCNValue.Text = lastWatermark.LastScn.ToString();
                        // The SCN view also shows the UTC offset time saved with the watermark,
                        // plus its caption.
                        lblLastWatermarkSCNSaveAt.Text = lastWatermark.LastDateTimeOffsetUtc.ToString();
                        lblLastWatermarkSCNSaveAtCaption.Visible = true;
                        lblLastWatermarkSCNSaveAt.Visible = true;
                    }
                    else
                    {
                        // If HasTimeZone reports that the key column has no time zone for this
                        // database product, the database-local datetime is shown. Otherwise the
                        // UTC offset value is shown.
                        if (!DataIntegratorUtils.HasTimeZone(tmTemp.ColumnsListFrom, keyName, GetCurrentDatabaseProductnameFrom()))
                        {
                            watermarkText = lastWatermark.LastDatetimeDbLocal.ToString();
                        }
                        else
                        {
                            watermarkText = lastWatermark.LastDateTimeOffsetUtc.ToString();
                        }
                        lblLastWatermarkTimestampValue.Text = watermarkText;
                    }
                }
            }
        }

        #region Watch file 

        /// <summary>
        /// Start watching the specified file only (creates a FileSystemWatcher for that file/directory).
        /// </summary>
        /// <param name="fileFullPath">Full path to file to watch (file may not exist yet).</param>
        private void StartWatchWatermark(string fileFullPath, TableMappingSetting tempTableMapping)
        {
            // The path is split so the watcher monitors the folder, filtered to one file name. The
            // file may not exist yet, but the folder must.
            string dir = Path.GetDirectoryName(fileFullPath);
            string name = Path.GetFileName(fileFullPath);

            // EnableRaisingEvents is set in the initializer, so watching starts before the
            // handlers below are attached. Events in that short gap have no subscriber.
            _watcher = new FileSystemWatcher(dir)
            {
                Filter = name,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime,
                IncludeSubdirectories = false,
                EnableRaisingEvents = true
            };

            // The handlers are kept in fields so StopWatchWatermark can detach these exact
            // delegates. They capture tempTableMapping, so each reload uses the mapping given at
            // start, not later form edits.
            _onChangedHandler = (s, e) =>
            {
                // call load when Changed
                OnFileChanged(fileFullPath, tempTableMapping);
            };

            _onCreatedHandler = (s, e) =>
            {
                OnFileChanged(fileFullPath, tempTableMapping);
            };

            // Deletion also reloads, so the display follows the file after it is removed.
            _onDeletedHandler = (s, e) =>
            {
                OnFileDeleted(fileFullPath, tempTableMapping);
            };

            _watcher.Changed += _onChangedHandler;
            _watcher.Created += _onCreatedHandler;
            _watcher.Deleted += _onDeletedHandler;
        }

        /// <summary>
        /// Stop watching and cleanup resources.
        /// </summary>
        private void StopWatchWatermark()
        {
            if (_watcher != null)
            {
                // Events are disabled before the handlers are removed and the watcher is disposed.
                // Setting the field to null makes a second call skip this block.
                _watcher.EnableRaisingEvents = false;
                if (_onChangedHandler != null) _watcher.Changed -= _onChangedHandler;
                if (_onCreatedHandler != null) _watcher.Created -= _onCreatedHandler;
                if (_onDeletedHandler != null) _watcher.Deleted -= _onDeletedHandler;
                _watcher.Dispose();
                _watcher = null;
            }

            // The timer is disposed and cleared while holding _debounceGate, so code taking this
            // lock sees either a live timer or null.
            lock (_debounceGate)
            {
                _debounceTimer?.Dispose();
                _debounceTimer = null;
            }
        }

        /// <summary>
        /// Called when watched file changed.
        /// </summary>
        private void OnFileChanged(string fileFullPath, TableMappingSetting tempTableMapping)
        {
            // Runs on the watcher's thread. The reload below reads the file here, and only the
            // control update is moved to the UI thread.
            Console.WriteLine($"Changed: {fileFullPath} at {DateTime.Now:yyyy/MM/dd HH:mm:ss}");

            LoadLastWatermark(tempTableMapping);
        }

        /// <summary>
        /// Called when watched file deleted.
        /// </summary>
        private void OnFileDeleted(string fileFullPath, TableMappingSetting tempTableMapping)
        {
            Console.WriteLine($"Deleted: {fileFullPath}");
            LoadLastWatermark(tempTableMapping);
        }

        /// <summary>
        /// Wait until file can be opened for read (returns true if ok within timeout).
        /// </summary>
        private bool WaitUntilFileReady(string path, TimeSpan timeout)
        {
            // Polls by opening the file for read every 100 ms until the timeout passes. A 2 second
            // timeout allows about 20 tries. It returns true on the first successful open and
            // false otherwise.
            var sw = DateTime.UtcNow;
            while (DateTime.UtcNow - sw < timeout)
            {
                try
                {
                    // FileShare.Read refuses the open while another handle has write access, which
                    // is how an unfinished write is detected. A missing file throws an IOException
                    // too, so it is retried.
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return true; // opened ok => previous writer finished
                    }
                }
                catch (IOException)
                {
                    // still being written / locked, wait a bit
                    System.Threading.Thread.Sleep(100);
                }
                catch (UnauthorizedAccessException)
                {
                    // Access denied is also treated as temporary and retried.
                    System.Threading.Thread.Sleep(100);
                }
            }
            return false;
        }

        #endregion 

        private void UpdateWebApiWatermarkButton()
        {
            if (btnWebApiWatermark == null)
            {
                return;
            }
            // Visible only when the source is a web service and the endpoint text or request
            // setting uses a watermark.
            btnWebApiWatermark.Visible = IsFromConncetionWebService()
                && WebApiWatermarkHelper.UsesWatermark(txtFromXMLUrl.Text, _TableMappingSetting.WebRequestSettingFrom);
        }

        private void btnWebApiWatermark_Click(object sender, EventArgs e)
        {
            try
            {
                TableMappingSetting mapping = GetTableMappingSetting(false, false);
                // Without a MappingID there is nowhere to store the watermark, so the message
                // asking to save the mapping first is raised and shown by the catch below.
                if (string.IsNullOrWhiteSpace(mapping.MappingID))
                {
                    throw new InvalidOperationException(new ComponentResourceManager(typeof(FrmMapping)).GetString("WebApiSaveMappingFirst"));
                }

                using (FrmWatermark frm = new FrmWatermark { IsWebApi = true })
                {
                    frm.TableMapping = mapping;
                    frm.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Every failure in this handler, including the check above, ends as an error
                // message rather than an exception.
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private bool PrepareWebApiPreview(DataIntegratorCommon.Database.DatabaseAccess access)
        {
            if (!IsFromConncetionWebService())
            {
                // Sources other than web services need no preparation, and true lets the preview
                // continue.
                return true;
            }

            // A clone is changed so that the selected connection and endpoint text can be applied
            // without altering _TableMappingSetting.
            TableMappingSetting mapping = _TableMappingSetting.Clone();
            mapping.ConnectionIDFrom = ((ConnectionTaskSetting)cbConnectionFrom.SelectedItem).ConnectionID;
            mapping.TableNameFrom = txtFromXMLUrl.Text;

            access.ParentTableMapping = mapping;
            // The request setting is copied too. A default one is used when the mapping has none.
            access.WebRequestConfig = mapping.WebRequestSettingFrom?.Clone() ?? new WebRequestSetting();
            if (WebApiWatermarkHelper.UsesWatermark(mapping.TableNameFrom, access.WebRequestConfig))
            {
                // A watermark context is created only when the endpoint or request setting uses a
                // watermark.
                access.WebApiWatermarkContext = WebApiWatermarkHelper.CreateContext(
                    StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                    mapping,
                    access.FileStorageConfig.File_WebServiceApiSetting);
            }

            // An endpoint with bindings asks for sample values and previews only the first result page.
            if (WebApiEndpointTemplate.HasBindings(mapping.TableNameFrom))
            {
                // Endpoint bindings are supported only for JSON responses. Any other type throws
                // NotSupportedException to the caller.
                if (access.DbType != DataIntegratorCommon.Common.CommonEnums.DatabaseType.JSON)
                {
                    throw new NotSupportedException(WebApiEndpointTemplate.GetMessage("ApiBindResponseTypeUnsupported"));
                }
                UpdateApiBindButton();
                access.WebApiPreviewFirstPageOnly = true;
                // The callback receives candidate values. It clears the cached preview, rebuilds
                // the request text, downloads one sample and parses it. Errors from download or
                // parsing propagate out of the callback, and true is returned only when these
                // steps finish.
                using (FrmWebApiBindSampleValues frm = new FrmWebApiBindSampleValues(
                    mapping.TableNameFrom,
                    webApiSampleValues,
                    values =>
                    {
                        access.ClearWebApiPreviewCache();
                        access.WebApiBindValues = values;
                        access.WebRequestConfig.SetTextForSent(StudioUtils.ConnectionSettingList.ToList(), StudioUtils.SystemSettings, access.WebApiWatermarkContext);

                        string sampleFile = access.GetDownloadRemoteFile(mapping.TableNameFrom);
                        if (access.DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.JSON)
                        {
                            WebApiEndpointTemplate.ValidateJsonSample(sampleFile);
                            DataIntegratorUtils.GetJsonTreeNodeDataStructureFromFile(sampleFile);
                        }
                        else
                        {
                            DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(File.ReadAllText(sampleFile));
                        }
                        return true;
                    },
                    access.WebApiWatermarkContext))
                {
                    // Cancelling returns false so the caller stops the preview. On OK the values
                    // are kept and offered again next time.
                    if (frm.ShowDialog(this) != DialogResult.OK)
                    {
                        return false;
                    }

                    webApiSampleValues = frm.Values;
                }
            }

            return true;
        }

        private void btnSetUpdateDateTime_Click(object sender, EventArgs e)
        {
            // The watcher is stopped before the editor opens, so saving from the dialog does not
            // trigger a background reload. After OK, the display is reloaded directly with the
            // same mapping.
            StopWatchWatermark();
            var tbt = GetTableMappingSetting(false, false);
            using (FrmWatermark frm = new FrmWatermark())
            {
                frm.CurrentDatabaseProductname = GetCurrentDatabaseProductnameFrom();
                frm.TableMapping = tbt;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    LoadLastWatermark(tbt);
                }
            }
        }

        private void dgvDetail_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Each rebind creates new rows, so the read-only state is applied again after every
            // binding.
            SetDgvDetailReadonly();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            SetTableFromModeVisible(TableFromVisibleMode.IncrementalFilter);
        }

        private void btnCloseFilter_Click(object sender, EventArgs e)
        {
            // Calling the radio handler with null arguments applies the mode of the checked option
            // again, which leaves the filter view.
            rbTableFromFilter_CheckedChanged(null, null);
        }

        #region Data update/delete

        private void rbMerge_CheckedChanged(object sender, EventArgs e)
        {
            SetDataupdateButtonsVisible();
        }

        private void SetDataupdateButtonsVisible()
        {
            // Each button shows only for its checked option. The gear image means nothing is
            // configured, and the processing image means custom SQL is present or merge keys are
            // chosen by columns.
            btnMerge.Visible = rbMerge.Checked;
            btnCustom.Visible = rbCustom.Checked;
            if (string.IsNullOrEmpty(_TableMappingSetting.CustomDataUpdateSqlDetail))
            {
                btnCustom.Image = Resources.gear;
            }
            else
            {
                btnCustom.Image = Resources.processing;
            }

            if (_TableMappingSetting.MergeKeyStrategy == DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByColumns)
            {
                btnMerge.Image = Resources.processing;
            }
            else
            {
                btnMerge.Image = Resources.gear;
            }
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {

            // The dialog opens only when CheckInput passes with these flags.
            if (!CheckInput(false, true, false))
            {
                return;
            }
            TableMappingSetting tm = GetTableMappingSetting(false, false);
            // The dialog works on tm by reference. On true, only the strategy and key columns are
            // copied back.
            if (StudioUtils.ShowMergeSetting(ref tm))
            {
                _TableMappingSetting.MergeKeyStrategy = tm.MergeKeyStrategy;
                if (tm.MergeKeyStrategy == DataIntegratorCommon.Common.CommonEnums.MergeKeyStrategy.ByColumns)
                {
                    // Key columns are cloned one by one so the form's setting shares no objects
                    // with the dialog's copy. Other strategies store an empty list.
                    _TableMappingSetting.MergeKeyColumns = tm.MergeKeyColumns
                        .Select(x => x.Clone())
                        .ToList();
                }
                else
                {
                    _TableMappingSetting.MergeKeyColumns = new List<TableColumnInfo>();
                }
                SetDataupdateButtonsVisible();
            }
        }

        private bool IsSelectedView()
        {
            // Returns false when nothing is selected or the selected item is not a TableInfo.
            return (cbTableFrom.SelectedItem as DataIntegratorCommon.Database.TableInfo)?.IsView ?? false;
        }

        private void btnCustom_Click(object sender, EventArgs e)
        {
            if (!CheckInput(false, true, false))
            {
                return;
            }
            TableMappingSetting tm = GetTableMappingSetting(false, false);
            using (FrmMappingDetailProcess frm = new FrmMappingDetailProcess())
            {
                // The label text is passed with its line breaks removed, along with the current
                // custom SQL and the mapping.
                frm.SetProcessDetail(DataIntegratorUtils.RemoveLineBreakFromString(lblDataUpdate.Text), tm.CustomDataUpdateSqlDetail, tm, true);

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The custom SQL is stored only on OK, and the button image is refreshed to
                    // match.
                    _TableMappingSetting.CustomDataUpdateSqlDetail = frm.GetDetail();
                    SetDataupdateButtonsVisible();
                }
            }
        }

        #endregion Data update/delete

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container when disposing, then lets the base form
            // release its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
