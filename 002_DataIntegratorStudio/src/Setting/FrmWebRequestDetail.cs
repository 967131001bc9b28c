/*
 * Edits the web request used as the source of a table mapping: the endpoint path, GET or POST, the
 * request headers, a POST body that is either fixed text or generated by SQL, and the paging mode.
 * SetWebRequestSetting loads a mapping into the controls and then stores
 * GetWebRequestSetting().ToString() as a baseline. IsDataEdited compares that baseline with a
 * fresh string, so a close without saving can warn about unsaved edits. GetWebRequestSetting
 * rebuilds a setting from the controls each time it is called, and CheckInput validates it.
 * btnTest_Click sends a preview request from the unsaved values, asks for sample values when the
 * endpoint has bind placeholders, shows the request and response, and rebuilds the structure tree.
 * Radio handlers only switch which panels show; one TreeView is moved between the link and cursor
 * panels.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Component;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;
using DataIntegratorStudio.Setting.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmWebRequestDetail : Form
    {
        /// <summary>
        /// Data source for cbConnection: the RDB connections, with a blank ConnectionTaskSetting
        /// inserted at index 0 by BindConnectionComboBox.
        /// </summary>
        BindingList<ConnectionTaskSetting> LstConnnectionSetting;
        public WebRequestSetting WebRequestSettingFrom;
        /// <summary>
        /// Clone of the mapping taken in SetWebRequestSetting. btnTest_Click reads its source
        /// connection ID and its Excel/CSV settings, and clones it again for each preview.
        /// </summary>
        TableMappingSetting CurrentTableMappingSetting;
        /// <summary>
        /// Source connection ID of the last mapping loaded. When a later load brings a different
        /// ID, BindSampleValues is cleared so sample values do not carry over to another
        /// connection.
        /// </summary>
        string sampleConnectionId;
        /// <summary>
        /// Sample values for {bind:name} placeholders, keyed by placeholder name with
        /// case-sensitive ordinal comparison. Keys are pruned when the endpoint text changes, and
        /// the whole dictionary is replaced by the popup's values after a confirmed test.
        /// </summary>
        public Dictionary<string, string> BindSampleValues { get; set; } = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Shows or hides tcResult pages by index; index 0 is the request-body page.
        /// </summary>
        TabPageManager tabResultManager;
        /// <summary>
        /// Shows or hides tcHeaderAndBody pages by index: 1 is the Body page, and 2 and 3 are
        /// hidden for good in IniComponentsValue.
        /// </summary>
        TabPageManager tabHeaderAndBody;
        /// <summary>
        /// XML form of the source structure that fills tvXMLJsonFileFrom. btnTest_Click overwrites
        /// it by ref when a JSON or XML response is parsed.
        /// </summary>
        public string XmlStructureFileContent = string.Empty;
        CommonEnums.DatabaseType DbTypeFrom;
        /// <summary>
        /// Baseline text for IsDataEdited, refreshed on load and on a successful OK.
        /// </summary>
        string SavedWebRequestSettingString = string.Empty;

        /// <summary>
        /// InitializeComponent must run first because IniComponentsValue moves controls that the
        /// designer creates.
        /// </summary>
        public FrmWebRequestDetail()
        {
            InitializeComponent();
            IniComponentsValue();

            txtEndpoint.TextChanged += (sender, args) =>
            {
                // Collects the placeholder names in the endpoint. For
                // "/orders/{bind:id}?p={bind:page}" the list is ["id","page"]; a name must start
                // with a letter or underscore, so "{bind:1x}" is not matched.
                var names = Regex.Matches(txtEndpoint.Text, @"\{bind:([A-Za-z_][A-Za-z0-9_]*)\}")
                    .Cast<Match>()
                    .Select(match => match.Groups[1].Value)
                    .ToList();

                // ToList takes a snapshot of the keys before any removal, because the dictionary
                // cannot change while it is enumerated. If "page" is deleted from the endpoint,
                // its stored sample is dropped.
                foreach (var key in BindSampleValues.Keys.Where(key => !names.Contains(key)).ToList())
                {
                    BindSampleValues.Remove(key);
                }
            };
        }

        /// <summary>
        /// The endpoint is stored in the mapping's TableNameFrom, both on load and in the preview
        /// mapping.
        /// </summary>
        public string EndPoint
        {
            get { return txtEndpoint.Text; }
            set { txtEndpoint.Text = value; }
        }

        /// <summary>
        /// Header rows bound to dgvHeader. SetWebRequestSetting replaces this list and the delete
        /// column removes rows from it.
        /// </summary>
        SortableBindingList<KeyVakueSetting> LstHeaders = new SortableBindingList<KeyVakueSetting>();

        /// <summary>
        /// Order matters here: the fields are set first, then every control, and only then the
        /// baseline string. Taking the baseline earlier would make an untouched dialog look edited.
        /// </summary>
        public void SetWebRequestSetting(TableMappingSetting tableMappingSetting, CommonEnums.DatabaseType _DbTypeFrom)
        {
            DbTypeFrom = _DbTypeFrom;
            CurrentTableMappingSetting = tableMappingSetting.Clone();

            // On the first load sampleConnectionId is null, so existing samples are kept; only a
            // change of connection clears them.
            if (sampleConnectionId != null && sampleConnectionId != tableMappingSetting.ConnectionIDFrom)
            {
                BindSampleValues.Clear();
            }

            sampleConnectionId = tableMappingSetting.ConnectionIDFrom;

            ConnectionTaskSetting connectionTaskSetting = new ConnectionTaskSetting();
            // When the connection ID is not found, lblBaseUrl keeps its current text.
            if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, tableMappingSetting.ConnectionIDFrom, ref connectionTaskSetting))
            {
                lblBaseUrl.Text = connectionTaskSetting.FileStorageConfig.File_WebServiceApiSetting.BaseUrl;
            }

            EndPoint = CurrentTableMappingSetting.TableNameFrom;
            var SettingFrom = tableMappingSetting.WebRequestSettingFrom;

            // The body text is loaded whatever the method, so a GET setting still shows any stored
            // body text in the box.
            txtBodyText.Text = SettingFrom.BodyText;

            // Method is compared as exact strings. Any other value leaves the method radios as
            // they are, which is GET on a freshly built form.
            if (SettingFrom.Method == "GET")
            {
                rbGet.Checked = true;
            }
            else if (SettingFrom.Method == "POST")
            {
                rbPost.Checked = true;

                // A body type other than DbSelect or Text leaves the body radios unchanged.
                if (SettingFrom.RequestBodyType == CommonEnums.WebRequestBodyType.DbSelect)
                {
                    rbBodyDynamicGeneration.Checked = true;
                    StudioUtils.SetComboBoxValue(cbConnection, SettingFrom.ConnectionID);
                    txtSQL.Text = SettingFrom.SqlText;
                }
                else if (SettingFrom.RequestBodyType == CommonEnums.WebRequestBodyType.Text)
                {
                    rbBodyFixedText.Checked = true;
                    txtBodyText.Text = SettingFrom.BodyText;
                }

                SetBodyTabVisible();
            }

            // The grid is bound to a new list built from the stored headers, and grid edits go to
            // that list.
            LstHeaders = new SortableBindingList<KeyVakueSetting>(SettingFrom.Headers);
            BindHeaderGrid();

            if (DbTypeFrom == CommonEnums.DatabaseType.JSON)
            {
                // A JSON source's structure is kept as JSON (Get data, a file) or in its XML form (this dialog); the tree here reads the XML form.
                string json = tableMappingSetting.JsonSettingFrom.JsonStructureFileContent;
                // An empty string stays empty, text that is already XML is kept as it is, and JSON
                // is converted to XML and stored as its OuterXml.
                XmlStructureFileContent = string.IsNullOrEmpty(json) || JsonXmlRecordSelection.IsXmlText(json) ? json : DataIntegratorUtils.GetXmlFromJsonString(json).OuterXml;
            }
            else if (DbTypeFrom == CommonEnums.DatabaseType.XML)
            {
                XmlStructureFileContent = tableMappingSetting.XmlSettingFrom.XmlStructureFileContent;
            }

            // For source types other than JSON or XML the content is not reassigned, so the tree
            // reflects whatever XmlStructureFileContent already held.
            UtilsMapping.AddXmlStringToTreeView(XmlStructureFileContent, tvXMLJsonFileFrom);

            if (SettingFrom.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.None)
            {
                rbPagingNone.Checked = true;
            }
            else if (SettingFrom.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.PageNumber)
            {
                rbPagingPagenumber.Checked = true;
                txtPageParamName.Text = SettingFrom.PagingSetting.PageParamName;
            }
            else if (SettingFrom.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.OffsetLimit)
            {
                rbPagingOffsetLimit.Checked = true;
                txtOffsetParamName.Text = SettingFrom.PagingSetting.OffsetParamName;
                txtLimitParamNameOffset.Text = SettingFrom.PagingSetting.LimitParamName;
            }
            else if (SettingFrom.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.Link)
            {
                rbPagingLink.Checked = true;
                // Only HttpHeader selects the header radio; every other NextSource value restores
                // body mode.
                if (SettingFrom.PagingSetting.NextSource == CommonEnums.WebServiceApiNextSource.HttpHeader)
                {
                    rbPagingLinkHead.Checked = true;
                }
                else
                {
                    rbPagingLinkBody.Checked = true;

                    if (tvXMLJsonFileFrom.Nodes.Count > 0)
                    {
                        // The lookup uses the same name and zero-based level that
                        // GetWebRequestSetting saves from the selected node, so a saved choice
                        // round-trips. When no node matches, nothing is selected and CheckInput
                        // will later ask for a selection.
                        var foundNode = StudioUtils.FindTreeViewNodeByName(tvXMLJsonFileFrom.Nodes, SettingFrom.PagingSetting.NextLinkXmlElementName, SettingFrom.PagingSetting.NextLinkXmlElementDepth);

                        if (foundNode != null)
                        {
                            tvXMLJsonFileFrom.SelectedNode = foundNode;
                            foundNode.EnsureVisible();
                        }
                        tvXMLJsonFileFrom.Select();
                    }
                }
            }
            else if (SettingFrom.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.Cursor)
            {
                rbPagingCursor.Checked = true;
                txtCursorParamName.Text = SettingFrom.PagingSetting.CursorParamName;

                if (tvXMLJsonFileFrom.Nodes.Count > 0)
                {
                    // The same restore as link mode, using the cursor element's name and depth.
                    var foundNode = StudioUtils.FindTreeViewNodeByName(tvXMLJsonFileFrom.Nodes, SettingFrom.PagingSetting.NextCursorXmlElementName, SettingFrom.PagingSetting.NextCursorXmlElementDepth);
                    if (foundNode != null)
                    {
                        tvXMLJsonFileFrom.SelectedNode = foundNode;
                        foundNode.EnsureVisible();
                    }
                    tvXMLJsonFileFrom.Select();
                }
            }

            // Taken after all controls are filled, so IsDataEdited returns false until the user
            // changes something. The comparison depends on what WebRequestSetting.ToString
            // includes.
            SavedWebRequestSettingString = GetWebRequestSetting().ToString();

            // Runs after lblBaseUrl.Text is set, because the endpoint box's left edge is computed
            // from the label's width.
            IniComponentsPosition();

            SetRequestBodyVisible();
        }

        /// <summary>
        /// Places the endpoint box right after the base URL label, caps its left edge at
        /// tcPaging.Left + 100, and stretches it to x = 1120. Example: a label at 100 with width
        /// 300 gives left 400; with tcPaging.Left at 200 the cap is 300, so left is 300 and width
        /// is 820.
        /// </summary>
        void IniComponentsPosition()
        {

            this.MinimumSize = new Size(1280, 750);

            //URLを動的に変更
            int left = lblBaseUrl.Left + lblBaseUrl.Width;
            int right = tcPaging.Left + 100;
            if (left > right)
            {
                left = right;
            }

            txtEndpoint.Left = left;
            txtEndpoint.Width = 1120 - txtEndpoint.Left;
        }

        void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, true);
            tabHeaderAndBody = new TabPageManager(tcHeaderAndBody);
            // Pages 2 and 3 (tabPage1 with tcBody, tabPage2 with tcPagingSetting) serve only as
            // design-time containers. Their contents are moved out below, so the pages are hidden.
            tabHeaderAndBody.ChangeTabPageVisible(2, false);
            tabHeaderAndBody.ChangeTabPageVisible(3, false);
            tabResultManager = new TabPageManager(tcResult);

            StudioUtils.SetDefaultDataGridView(dgvHeader, StudioConsts.ColorList, allowAddRow: false, autoResize: true);

            // Both body editors are moved into pnlBody on the Body page, where SetBodyTabVisible
            // shows one of them at a time.
            txtBodyText.Parent = pnlBody;
            pnlBodyDynamicGeneration.Parent = pnlBody;

            BindConnectionComboBox();
            StudioUtils.SetDefaultCmboBox(cbConnection);

            // The four paging panels are stacked in pnlPagingBottom, and SetPagingDetailsVisible
            // shows only the one for the checked radio. With rbPagingNone checked by default, all
            // four start hidden.
            pnlPagingPageNumber.Parent = pnlPagingBottom;
            pnlPagingOffsetLimit.Parent = pnlPagingBottom;
            pnlPagingLink.Parent = pnlPagingBottom;
            pnlPagingCursor.Parent = pnlPagingBottom;
            tcPagingSetting.Visible = false;

            SetPagingDetailsVisible();
        }

        /// <summary>
        /// Called after LstHeaders is replaced or a row is removed from it.
        /// </summary>
        void BindHeaderGrid()
        {
            StudioUtils.BindDataGridViewDatasource(dgvHeader, LstHeaders);
        }

        /// <summary>
        /// Builds a new setting from the controls on every call. Fields of unselected choices keep
        /// WebRequestSetting's defaults, so a GET result carries no body text and switching paging
        /// mode drops the other modes' parameter names. It is used for the baseline, CheckInput,
        /// the test request and IsDataEdited.
        /// </summary>
        public WebRequestSetting GetWebRequestSetting()
        {
            WebRequestSetting setting = new WebRequestSetting();

            if (rbGet.Checked)
            {
                setting.Method = "GET";
            }
            else if (rbPost.Checked)
            {
                setting.Method = "POST";

                if (rbBodyDynamicGeneration.Checked) // 動的生成
                {
                    setting.RequestBodyType = CommonEnums.WebRequestBodyType.DbSelect;
                    // When the blank first entry inserted by BindConnectionComboBox is selected,
                    // this is the ID of a new ConnectionTaskSetting.
                    setting.ConnectionID = ((ConnectionTaskSetting)cbConnection.SelectedItem).ConnectionID;
                    setting.SqlText = txtSQL.Text;
                }
                else // 固定テキスト
                {
                    setting.RequestBodyType = CommonEnums.WebRequestBodyType.Text;
                    setting.BodyText = txtBodyText.Text;
                }
            }

            // Headers are read from the grid's current data source. new List copies the element
            // references, so later rows added to the grid do not appear in the returned list.
            var SortableBindingListItem = dgvHeader.DataSource as SortableBindingList<KeyVakueSetting>;
            if (SortableBindingListItem != null)
            {
                setting.Headers = new List<KeyVakueSetting>(SortableBindingListItem);
            }

            if (rbPagingNone.Checked)
            {
                setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.None;
            }
            else if (rbPagingPagenumber.Checked)
            {
                setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.PageNumber;
                setting.PagingSetting.PageParamName = txtPageParamName.Text;
            }
            else if (rbPagingOffsetLimit.Checked)
            {
                setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.OffsetLimit;
                setting.PagingSetting.OffsetParamName = txtOffsetParamName.Text;
                setting.PagingSetting.LimitParamName = txtLimitParamNameOffset.Text;
            }
            else if (rbPagingLink.Checked || rbPagingCursor.Checked)
            {
                // Link and cursor modes both use the one tree, so its selected node is read once
                // for both.
                var selectednode = StudioUtils.GetXMLFileSelectedNode(tvXMLJsonFileFrom);

                if (rbPagingLink.Checked)
                {
                    setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.Link;

                    if (selectednode != null)
                    {
                        // Text and zero-based Level are saved; SetWebRequestSetting finds the node
                        // again with FindTreeViewNodeByName.
                        setting.PagingSetting.NextLinkXmlElementName = selectednode.Text;
                        setting.PagingSetting.NextLinkXmlElementDepth = selectednode.Level;
                    }

                    // In link mode the element name is saved whenever a node is selected, even
                    // when the next link comes from the HTTP header.
                    if (rbPagingLinkHead.Checked)
                    {
                        setting.PagingSetting.NextSource = CommonEnums.WebServiceApiNextSource.HttpHeader;
                    }
                    else if (rbPagingLinkBody.Checked)
                    {
                        setting.PagingSetting.NextSource = CommonEnums.WebServiceApiNextSource.Body;
                    }

                }
                else if (rbPagingCursor.Checked)
                {
                    setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.Cursor;
                    setting.PagingSetting.CursorParamName = txtCursorParamName.Text;
                    if (selectednode != null)
                    {
                        setting.PagingSetting.NextCursorXmlElementName = selectednode.Text;
                        setting.PagingSetting.NextCursorXmlElementDepth = selectednode.Level;
                    }
                }
            }

            return setting;
        }

        /// <summary>
        /// Stops at the first failed check and returns false. The watermark validation runs first,
        /// on the endpoint and the full current setting; then come the required fields. Each
        /// StudioUtils helper receives a message built from the matching label, such as MsgNotInput
        /// formatted with lblEndpoint's text.
        /// </summary>
        bool CheckInput()
        {
            try
            {
                // Any exception from the watermark validation is reported by its message and fails
                // the check.
                WebApiWatermarkHelper.Validate(txtEndpoint.Text, GetWebRequestSetting());
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
                return false;
            }

            if (!StudioUtils.IsTextBoxEntried(txtEndpoint, string.Format(Resources.MsgNotInput, lblEndpoint.Text)))
            {
                return false;
            }

            // This check looks only at the dynamic-generation radio; it does not test rbPost.
            if (rbBodyDynamicGeneration.Checked)
            {
                if (!StudioUtils.IsComboBoxSelected(cbConnection, string.Format(Resources.MsgNotSelect, lblConnection.Text)))
                {
                    return false;
                }
                if (!StudioUtils.IsRichTextBoxEntried(txtSQL, string.Format(Resources.MsgNotInput, lblSql.Text)))
                {
                    return false;
                }
            }

            if (!rbPagingNone.Checked)
            {
                if (rbPagingPagenumber.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtPageParamName, string.Format(Resources.MsgNotInput, lblPageParamName.Text)))
                    {
                        return false;
                    }
                }
                else if (rbPagingOffsetLimit.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtOffsetParamName, string.Format(Resources.MsgNotInput, lblOffsetParamName.Text)))
                    {
                        return false;
                    }

                    if (!StudioUtils.IsTextBoxEntried(txtLimitParamNameOffset, string.Format(Resources.MsgNotInput, lblLimitParamNameOffset.Text)))
                    {
                        return false;
                    }
                }
            }

            if (rbPagingLink.Checked)
            {
                // A tree selection is required only when the next link is read from the body;
                // header-sourced links need none.
                if (!rbPagingLinkHead.Checked && rbPagingLinkBody.Checked)
                {
                    if (!StudioUtils.IsTreeViewSelected(tvXMLJsonFileFrom, string.Format(Resources.MsgNotSelect, lblPagingLinkPleaseSelect.Text)))
                    {
                        return false;
                    }
                }
            }
            else if (rbPagingCursor.Checked)
            {
                if (!StudioUtils.IsTreeViewSelected(tvXMLJsonFileFrom, string.Format(Resources.MsgNotSelect, lblPagingCursorPleaseSelect.Text)))
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Refreshing the baseline before Close makes IsDataEdited false, so FormClosing does not
        /// ask again after OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }
            SavedWebRequestSettingString = GetWebRequestSetting().ToString();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Gives every data row's delete cell the delete image. RowIndex is -1 for the column
        /// header row, which is skipped.
        /// </summary>
        private void dgvHeader_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == colBtnDelete.Index)
            {
                e.Value = Resources.delete;
            }
        }

        /// <summary>
        /// The clicked row index is used as the index into LstHeaders, and the grid is rebound
        /// after the removal.
        /// </summary>
        private void dgvHeader_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex == colBtnDelete.Index)
            {
                LstHeaders.RemoveAt(e.RowIndex);
                BindHeaderGrid();
            }
        }

        /// <summary>
        /// Sends a preview request built from the unsaved control values and shows what was sent
        /// and received. It finds the source connection and opens a ConnectionTask. For POST it
        /// prepares the body to send; for endpoints with bind placeholders it first collects sample
        /// values in a popup. It then downloads to a local file and displays that file. Exceptions
        /// are written into txtResponse instead of a dialog.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                StudioUtils.SetBusy(this, true);

                string strDownloadResponse = string.Empty;
                // Without bind placeholders the old request and response are cleared at once. With
                // placeholders they are cleared or overwritten only after the sample popup is
                // confirmed.
                var hasBindings = WebApiEndpointTemplate.HasBindings(txtEndpoint.Text);
                if (!hasBindings)
                {
                    txtResponse.Text = string.Empty;
                    txtRequestBody.Text = string.Empty;
                }
                string sendBodyText = string.Empty;

                ConnectionTaskSetting connTaskSettingFrom = new ConnectionTaskSetting();
                // When the source connection is not found, nothing is sent, but the result area is
                // still shown afterwards.
                if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, CurrentTableMappingSetting.ConnectionIDFrom, ref connTaskSettingFrom))
                {
                    // DB Connection From
                    using (var connTaskFrom = new ConnectionTask(connTaskSettingFrom, StudioUtils.SystemSettings))
                    {
                        // The preview mapping gets the current endpoint and setting, so nothing is
                        // saved before a test.
                        var webRequestSetting = GetWebRequestSetting();
                        var previewMapping = CurrentTableMappingSetting.Clone();
                        previewMapping.TableNameFrom = txtEndpoint.Text;
                        previewMapping.WebRequestSettingFrom = webRequestSetting;

                        connTaskFrom.DbAccess.ParentTableMapping = previewMapping;

                        // The watermark context is attached only when the endpoint or setting uses
                        // a watermark. It then reaches SetTextForSent and the sample popup.
                        if (WebApiWatermarkHelper.UsesWatermark(txtEndpoint.Text, webRequestSetting))
                        {
                            connTaskFrom.DbAccess.WebApiWatermarkContext = WebApiWatermarkHelper.CreateContext(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, previewMapping, connTaskSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                        }

                        if (rbPost.Checked) // POST
                        {
                            var SettingFrom = webRequestSetting;
                            // SettingFrom is the same object as webRequestSetting, so the body
                            // prepared here (BodyTextForSent) is part of the WebRequestConfig
                            // assigned below. The RDB connection list is passed for bodies built
                            // by SQL.
                            SettingFrom.SetTextForSent(
                                StudioUtils.GetLstConnnectionSettingRdb(StudioUtils.ConnectionSettingList.ToList()),
                                StudioUtils.SystemSettings,
                                connTaskFrom.DbAccess.WebApiWatermarkContext);
                            sendBodyText = SettingFrom.BodyTextForSent; // 変更済みのテキスト

                            if (!hasBindings)
                            {
                                txtRequestBody.Text = sendBodyText;
                            }
                        }

                        connTaskFrom.DbAccess.WebRequestConfig = webRequestSetting;

                        // File-type sources take their Excel or CSV options from the stored
                        // mapping, not from this dialog.
                        if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.Excel)
                        {
                            connTaskFrom.DbAccess.ExcelCsvConfig = CurrentTableMappingSetting.ExcelSettingFrom;
                        }
                        else if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.CSV)
                        {
                            connTaskFrom.DbAccess.ExcelCsvConfig = CurrentTableMappingSetting.CsvSettingFrom;
                        }

                        if (hasBindings)
                        {
                            // Bind placeholders are supported only for JSON and XML sources. Other
                            // types throw, and the catch below shows the message in txtResponse.
                            if (DbTypeFrom != CommonEnums.DatabaseType.JSON && DbTypeFrom != CommonEnums.DatabaseType.XML)
                            {
                                throw new NotSupportedException(WebApiEndpointTemplate.GetMessage("ApiBindResponseTypeUnsupported"));
                            }

                            // Samples are pruned again against the names WebApiEndpointTemplate
                            // finds, right before they are passed to the popup.
                            var placeholderNames = WebApiEndpointTemplate.GetNames(txtEndpoint.Text);
                            foreach (var key in BindSampleValues.Keys.Where(key => !placeholderNames.Contains(key)).ToList())
                            {
                                BindSampleValues.Remove(key);
                            }

                            connTaskFrom.DbAccess.WebApiPreviewFirstPageOnly = true;
                            // The popup calls this with candidate values. The preview cache is
                            // cleared so each try downloads again, and the response is parsed as
                            // JSON or XML; the callback returns true only when the download and
                            // parse complete without throwing.
                            using (var samplePopup = new FrmWebApiBindSampleValues(txtEndpoint.Text, BindSampleValues, values =>
                            {
                                connTaskFrom.DbAccess.ClearWebApiPreviewCache();
                                connTaskFrom.DbAccess.WebApiBindValues = values;
                                var bindingDownloadResponse = connTaskFrom.DbAccess.GetDownloadRemoteFile(txtEndpoint.Text);
                                if (DbTypeFrom == CommonEnums.DatabaseType.JSON)
                                {
                                    WebApiEndpointTemplate.ValidateJsonSample(bindingDownloadResponse);
                                    DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString(File.ReadAllText(bindingDownloadResponse, Encoding.UTF8));
                                }
                                else
                                {
                                    DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(File.ReadAllText(bindingDownloadResponse, Encoding.UTF8));
                                }
                                return true;
                            }, connTaskFrom.DbAccess.WebApiWatermarkContext))
                            {
                                // Cancelling returns before the result tabs are touched, so
                                // earlier results stay on screen; finally still clears the busy
                                // state.
                                if (samplePopup.ShowDialog(this) != DialogResult.OK)
                                {
                                    return;
                                }

                                // The confirmed values are kept for the next test and for the
                                // endpoint text-change pruning.
                                BindSampleValues = samplePopup.Values;
                            }

                            txtRequestBody.Text = sendBodyText;
                        }

                        // GetDownloadRemoteFile returns the path of a local file that holds the
                        // response.
                        strDownloadResponse = connTaskFrom.DbAccess.GetDownloadRemoteFile(txtEndpoint.Text);

                        // If no file was written, the method returns silently and the result tabs
                        // are not updated.
                        if (!File.Exists(strDownloadResponse))
                        {
                            return;
                        }

                        Encoding EncodingFrom = Encoding.UTF8;

                        // Excel responses are not shown as text. The user may open the file with
                        // the shell, and only the MsgDownloadOk text appears.
                        if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.Excel) // Excel
                        {
                            if (StudioUtils.ShowConfirmMsg(Resources.MsgConfirmOpenDownloadedFile))
                            {
                                try
                                {
                                    Process.Start(new ProcessStartInfo(strDownloadResponse) { UseShellExecute = true });
                                }
                                catch (Exception ex1)
                                {
                                    StudioUtils.ShowErrorMsg(ex1.Message);
                                }
                            }

                            txtResponse.Text = Resources.MsgDownloadOk;
                        }
                        else // CSV,JSO,XML
                        {
                            // CSV is read with its configured encoding; JSON and XML are read as
                            // UTF-8.
                            if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.CSV)
                            {
                                EncodingFrom = CurrentTableMappingSetting.CsvSettingFrom.FileEncoding;
                            }

                            txtResponse.Text = File.ReadAllText(strDownloadResponse, EncodingFrom);

                            if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.JSON)
                            {
                                txtResponse.Text = DataIntegratorUtils.FormatJsonOrXml(txtResponse.Text);
                                // The structure is read from the formatted text, and the tree and
                                // XmlStructureFileContent are rebuilt. The paging element tree
                                // therefore offers the nodes of the latest response.
                                UtilsMapping.AddXmlTreeNodeDataToTreeView(DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString(txtResponse.Text), tvXMLJsonFileFrom, ref XmlStructureFileContent);
                            }
                            else if (connTaskFrom.DbAccess.DbType == CommonEnums.DatabaseType.XML)
                            {
                                txtResponse.Text = DataIntegratorUtils.FormatJsonOrXml(txtResponse.Text);
                                UtilsMapping.AddXmlTreeNodeDataToTreeView(DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(txtResponse.Text), tvXMLJsonFileFrom, ref XmlStructureFileContent);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                txtResponse.Text = ex.Message;
            }
            finally
            {
                StudioUtils.SetBusy(this, false);
            }

            // 結果タブ用
            tcResult.Visible = true;
            // The request-body page is shown only when text was sent; for example a GET test hides
            // it.
            tabResultManager.ChangeTabPageVisible(0, txtRequestBody.Text.Length > 0);
            tcResult.SelectedTab = tpResponse;
            StudioUtils.SetBusy(this, false);
        }

        private void btnText_Click(object sender, EventArgs e)
        {
            AddOrUpdateHeader("Content-Type", "text/plain");
        }

        /// <summary>
        /// Matches Key exactly and case-sensitively. The first matching row gets the new value;
        /// otherwise a row is appended. Example: an existing "content-type" row does not match
        /// "Content-Type", so a second row is added. Nothing happens when the grid's data source is
        /// not a SortableBindingList&lt;KeyVakueSetting&gt;.
        /// </summary>
        void AddOrUpdateHeader(string Key, string Value)
        {
            var SortableBindingListItem = dgvHeader.DataSource as SortableBindingList<KeyVakueSetting>;

            if (SortableBindingListItem != null)
            {
                // Key で探す
                var existingItem = SortableBindingListItem.FirstOrDefault(item => item.Key == Key);

                if (existingItem != null)
                {
                    // Key が見つかっていた場合：値だけを更新
                    existingItem.Value = Value;
                }
                else
                {
                    // Key が見つからなかった場合：新規に追加
                    SortableBindingListItem.Add(new KeyVakueSetting { Key = Key, Value = Value });
                }

                // 明示的に Refresh を呼び出す
                dgvHeader.Refresh();
            }
        }

        private void btnJson_Click(object sender, EventArgs e)
        {
            AddOrUpdateHeader("Content-Type", "application/json");
        }

        private void btnXml_Click(object sender, EventArgs e)
        {
            AddOrUpdateHeader("Content-Type", "application/xml");
        }

        private void btnHtml_Click(object sender, EventArgs e)
        {
            AddOrUpdateHeader("Content-Type", "text/html");
        }

        /// <summary>
        /// Close raises FormClosing, which asks what to do with unsaved edits.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Builds the setting twice: once to write to the console next to the baseline, and once
        /// for the comparison.
        /// </summary>
        private bool IsDataEdited()
        {
            Console.WriteLine(GetWebRequestSetting().ToString());
            Console.WriteLine(SavedWebRequestSettingString);
            return GetWebRequestSetting().ToString() != SavedWebRequestSettingString;
        }

        /// <summary>
        /// With edits present: Cancel keeps the form open. No closes and discards the edits. Yes
        /// closes with DialogResult OK only if CheckInput passes, and otherwise keeps the form
        /// open. Without edits the form simply closes.
        /// </summary>
        private void FrmWebRequestDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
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
                    if (CheckInput())
                    {
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Both method radios call SetRequestBodyVisible, so one switch runs it twice with the same
        /// end state.
        /// </summary>
        private void rbPost_CheckedChanged(object sender, EventArgs e)
        {
            SetRequestBodyVisible();
        }

        private void rbGet_CheckedChanged(object sender, EventArgs e)
        {
            SetRequestBodyVisible();
        }

        /// <summary>
        /// The Body page (index 1) exists only for POST and is selected when POST is chosen.
        /// </summary>
        void SetRequestBodyVisible()
        {
            tabHeaderAndBody.ChangeTabPageVisible(1, rbPost.Checked);
            if (rbPost.Checked)
                tcHeaderAndBody.SelectedIndex = 1;

            SetBodyTabVisible();
        }

        /// <summary>
        /// Lists only RDB connections, with a blank entry at index 0 so that no connection can be
        /// shown as chosen.
        /// </summary>
        void BindConnectionComboBox()
        {
            LstConnnectionSetting = new BindingList<ConnectionTaskSetting>(StudioUtils.GetLstConnnectionSettingRdb(StudioUtils.ConnectionSettingList.ToList()));
            LstConnnectionSetting.Insert(0, new ConnectionTaskSetting());
            cbConnection.DataSource = LstConnnectionSetting;
        }

        /// <summary>
        /// Shared by both body radios.
        /// </summary>
        private void rbBodyFixedText_CheckedChanged(object sender, EventArgs e)
        {
            SetBodyTabVisible();
        }

        void SetBodyTabVisible()
        {
            txtBodyText.Visible = rbBodyFixedText.Checked;
            pnlBodyDynamicGeneration.Visible = rbBodyDynamicGeneration.Checked;
        }

        /// <summary>
        /// Shared by all five paging radios, so it also fires for the radio that becomes unchecked.
        /// </summary>
        private void rbPagingNone_CheckedChanged(object sender, EventArgs e)
        {
            SetPagingDetailsVisible();
        }

        void SetPagingDetailsVisible()
        {
            pnlPagingPageNumber.Visible = rbPagingPagenumber.Checked;
            pnlPagingOffsetLimit.Visible = rbPagingOffsetLimit.Checked;
            pnlPagingLink.Visible = rbPagingLink.Checked;
            pnlPagingCursor.Visible = rbPagingCursor.Checked;

            // Also places the shared tree when link or cursor mode is chosen.
            SetLinkBodyVisible();
        }

        private void tvXMLJsonFileFrom_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            UtilsMapping.tvXMLJsonFileFrom_DrawNode(sender, e);
        }

        /// <summary>
        /// Clears the checked icon on every node, then marks only the selected node, so exactly one
        /// element shows as chosen. BeginUpdate and EndUpdate hold repainting until all icons are
        /// set.
        /// </summary>
        private void tvXMLJsonFileFrom_AfterSelect(object sender, TreeViewEventArgs e)
        {
            tvXMLJsonFileFrom.BeginUpdate();

            foreach (TreeNode rootNode in tvXMLJsonFileFrom.Nodes)
            {
                ResetNodeIcons(rootNode);
            }

            e.Node.ImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("checked");
            e.Node.SelectedImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("checked");

            tvXMLJsonFileFrom.EndUpdate();
        }

        /// <summary>
        /// Recurses through every descendant of the given node.
        /// </summary>
        private void ResetNodeIcons(TreeNode node)
        {
            node.ImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("uncheck");
            node.SelectedImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("uncheck");

            foreach (TreeNode childNode in node.Nodes)
            {
                ResetNodeIcons(childNode);
            }
        }

        /// <summary>
        /// Shared by the header and body link radios.
        /// </summary>
        private void rbPagingLinkBody_CheckedChanged(object sender, EventArgs e)
        {
            SetLinkBodyVisible();
        }

        /// <summary>
        /// The tree is one control with one parent, so it is moved into the link or the cursor
        /// panel as needed. In link mode it shows only when the link comes from the body; in cursor
        /// mode it always shows. For the other modes nothing changes here, because
        /// SetPagingDetailsVisible already hides both panels.
        /// </summary>
        void SetLinkBodyVisible()
        {
            if (rbPagingLink.Checked)
            {
                lblPagingLinkBodyMode.Visible = true;
                rbPagingLinkHead.Visible = true;
                rbPagingLinkBody.Visible = true;
                tvXMLJsonFileFrom.Parent = pnlPagingLink;
                tvXMLJsonFileFrom.BringToFront();
                tvXMLJsonFileFrom.Visible = rbPagingLinkBody.Checked;
                lblPagingLinkPleaseSelect.Visible = rbPagingLinkBody.Checked;
                lblPagingLinkPleaseSelectComment.Visible = rbPagingLinkBody.Checked;
            }
            else if (rbPagingCursor.Checked)
            {
                lblPagingLinkBodyMode.Visible = false;
                rbPagingLinkHead.Visible = false;
                rbPagingLinkBody.Visible = false;
                tvXMLJsonFileFrom.Parent = pnlPagingCursor;
                tvXMLJsonFileFrom.BringToFront();
                tvXMLJsonFileFrom.Visible = true;
            }
        }
    }
}
