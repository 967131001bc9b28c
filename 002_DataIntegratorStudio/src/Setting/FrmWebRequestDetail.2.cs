/*
 * Edits the web request part of one table mapping: the HTTP method, a request body that is either
 * fixed text or produced by SQL on a chosen connection, request headers, a paging mode, and a tree
 * of the response structure used to pick the next-link or cursor element. A caller constructs the
 * form, which hides helper tabs and moves panels into shared areas, then calls
 * SetWebRequestSetting to load a mapping into the controls. GetWebRequestSetting reads the
 * controls back into a new WebRequestSetting. The OK button, validation, the test request and the
 * unsaved-change check all use it. SetWebRequestSetting must run before btnTest_Click, because
 * only it assigns CurrentTableMappingSetting. The test request sends the current, unsaved settings
 * and can rebuild the response tree.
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
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmWebRequestDetail : Form
    {
        /// <summary>
        /// Header rows shown in dgvHeader, replaced when a setting is loaded and shrunk by the
        /// delete column; AddOrUpdateHeader reaches the rows through dgvHeader.DataSource instead
        /// of this field.
        /// </summary>
        SortableBindingList<KeyVakueSetting> LstHeaders = new SortableBindingList<KeyVakueSetting>();
        /// <summary>
        /// Connections offered for SQL-generated bodies, with an empty ConnectionTaskSetting
        /// inserted at index 0 as the first choice.
        /// </summary>
        BindingList<ConnectionTaskSetting> LstConnnectionSetting;
        public WebRequestSetting WebRequestSettingFrom;
        /// <summary>
        /// Holds the Clone() of the mapping passed to SetWebRequestSetting; the test request clones
        /// it again before overwriting endpoint and request, so test runs do not write into this
        /// object.
        /// </summary>
        TableMappingSetting CurrentTableMappingSetting;
        /// <summary>
        /// Shows and hides pages of tcHeaderAndBody by index: 1 is the body page, 2 and 3 are pages
        /// kept hidden.
        /// </summary>
        TabPageManager tabHeaderAndBody;
        TabPageManager tabResultManager;

        /// <summary>
        /// Baseline for IsDataEdited: set once loading finishes and again after a successful OK, so
        /// closing then finds no difference.
        /// </summary>
        private string SavedWebRequestSettingString = string.Empty;      // 保存時点のWEBリクエスト設定内容
        /// <summary>
        /// Text of the response structure that fills tvXMLJsonFileFrom; a test request over JSON or
        /// XML rewrites it by ref while rebuilding the tree.
        /// </summary>
        public string XmlStructureFileContent = string.Empty;
        public FrmWebRequestDetail()
        {
            // Controls must exist before IniComponentsValue moves panels and binds the connection
            // list.
            InitializeComponent();
            IniComponentsValue();
        }

        /// <summary>
        /// Chooses whether the structure text is taken from the mapping's JSON or XML settings.
        /// </summary>
        private DatabaseType DbTypeFrom;

        public string EndPoint { get { return txtEndpoint.Text; } set { txtEndpoint.Text = value; } }

        /// <summary>
        /// Loads the mapping into the controls, in this order: method and body, headers, structure
        /// tree, then paging. The tree must be filled before paging, because paging searches it for
        /// the saved node, and the baseline snapshot is taken last so it matches what the controls
        /// now show.
        /// </summary>
        public void SetWebRequestSetting(TableMappingSetting tableMappingSetting, DatabaseType _DbTypeFrom)
        {
            DbTypeFrom = _DbTypeFrom;
            CurrentTableMappingSetting = tableMappingSetting.Clone();

            // 接続元BaseURLの初期値取得
            ConnectionTaskSetting ConnectionSettingFrom = new ConnectionTaskSetting();
            // If the connection ID is not found, lblBaseUrl keeps its designer text.
            if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, tableMappingSetting.ConnectionIDFrom, ref ConnectionSettingFrom))
            {
                lblBaseUrl.Text = ConnectionSettingFrom.FileStorageConfig.File_WebServiceApiSetting.BaseUrl;
            }

            // エンドポイント
            EndPoint = CurrentTableMappingSetting.TableNameFrom;

            // リクエスト
            var webRequestSetting = tableMappingSetting.WebRequestSettingFrom;
            // The body text is loaded for any method, but GetWebRequestSetting only reads it back
            // for POST with fixed text.
            txtBodyText.Text = webRequestSetting.BodyText;
            // A method other than GET or POST leaves the designer default, rbGet, checked.
            if (webRequestSetting.Method == "GET")
            {
                rbGet.Checked = true;
            }
            else if (webRequestSetting.Method == "POST")
            {
                rbPost.Checked = true;
                // Any other body type leaves the designer default, rbBodyFixedText, checked.
                if (webRequestSetting.RequestBodyType == WebRequestBodyType.ExecuteSql)
                {
                    rbBodyDynamicGeneration.Checked = true;
                    // The combo box was bound in IniComponentsValue, so the saved ConnectionID can
                    // be matched against its items here.
                    StudioUtils.SetComboBoxValue(cbConnection, webRequestSetting.ConnectionID);
                    txtSQL.Text = webRequestSetting.SqlText;
                }
                else if (webRequestSetting.RequestBodyType == WebRequestBodyType.FixedText)
                {
                    rbBodyFixedText.Checked = true;
                    txtBodyText.Text = webRequestSetting.BodyText;
                }
                SetBodyTabVisible();
            }

            // ヘッダー
            LstHeaders = new SortableBindingList<KeyVakueSetting>(webRequestSetting.Headers);
            BindHeaderGrid();

            // レスポンス用XML構造データ
            if(DbTypeFrom == DatabaseType.WEB_REQUEST_JSON)
            {
                XmlStructureFileContent = tableMappingSetting.JsonSettingFrom.JsonStructureFileContent;
            }
            else if (DbTypeFrom == DatabaseType.WEB_REQUEST_XML)
            {
                XmlStructureFileContent = tableMappingSetting.XmlSettingFrom.XmlStructureFileContent;
            }
            UtilsMapping.AddXmlStringToTreeView(XmlStructureFileContent, tvXMLJsonFileFrom);

            // ページング
            if (webRequestSetting.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.NONE)
            {
                rbPagingNone.Checked = true;
            }
            else if (webRequestSetting.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.PAGE)
            {
                rbPagingPagenumber.Checked = true;
                txtPageParamName.Text = webRequestSetting.PagingSetting.PageParamName;

            }
            else if (webRequestSetting.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.OFFSET_LIMIT)
            {
                rbPagingOffsetLimit.Checked = true;
                txtOffsetParamName.Text = webRequestSetting.PagingSetting.OffsetParamName;
                txtLimitParamNameOffset.Text = webRequestSetting.PagingSetting.LimitParamName;
            }
            else if (webRequestSetting.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.LINK)
            {
                rbPagingLink.Checked = true;
                // Any NextSource other than HEADER is loaded as the body mode.
                if(webRequestSetting.PagingSetting.NextSource == CommonEnums.WebServiceApiNextSource.HEADER)
                {
                    rbPagingLinkHead.Checked = true;
                }
                else
                {
                    rbPagingLinkBody.Checked = true;
                    // With an empty tree no node is selected, and CheckInput will then stop OK
                    // until one is picked.
                    if (tvXMLJsonFileFrom.Nodes.Count > 0)
                    {
                        // Looks a node up by element name and tree depth. GetWebRequestSetting
                        // saves TreeNode.Level as that depth, so a node saved at level 2 is
                        // searched for at level 2 again.
                        var findNode = StudioUtils.FindTreeViewNodeByName (tvXMLJsonFileFrom.Nodes,
                            webRequestSetting.PagingSetting.NextLinkXmlElementName,
                            webRequestSetting.PagingSetting.NextLinkXmlElementDepth);
                        if (findNode != null)
                        {
                            tvXMLJsonFileFrom.SelectedNode = findNode;
                            findNode.EnsureVisible();
                        }
                        // Setting SelectedNode raises AfterSelect, which gives the node the
                        // "checked" icon; Select then moves focus to the tree.
                        tvXMLJsonFileFrom.Select();
                    }
                }
            }
            else if (webRequestSetting.PagingSetting.PagingMode == CommonEnums.WebServiceApiPagingMode.CURSOR)
            {
                rbPagingCursor.Checked = true;
                txtCursorParamName.Text = webRequestSetting.PagingSetting.CursorParamName;
                if (tvXMLJsonFileFrom.Nodes.Count > 0)
                {
                    var findNode = StudioUtils.FindTreeViewNodeByName(tvXMLJsonFileFrom.Nodes,
                        webRequestSetting.PagingSetting.NextCursorXmlElementName,
                        webRequestSetting.PagingSetting.NextCursorXmlElementDepth);
                    if (findNode != null)
                    {
                        tvXMLJsonFileFrom.SelectedNode = findNode;
                        findNode.EnsureVisible();
                    }
                    tvXMLJsonFileFrom.Select();
                }
            }

            // 初期値を保存しておく
            SavedWebRequestSettingString = GetWebRequestSetting().ToString();

            // Runs after lblBaseUrl.Text is set, because the endpoint box is placed to the right
            // of that label.
            IniComponentsPosition();
            // Shows the body tab only for POST, and switches to it.
            SetRequestBodyVisible();
        }

        /// <summary>
        /// Places txtEndpoint just right of the base URL label, capped at tcPaging.Left + 100, and
        /// stretches it to x = 1120. For example, label Left 20 and Width 500 give 520; if
        /// tcPaging.Left is 12, the cap is 112, so Left becomes 112 and Width becomes 1008.
        /// </summary>
        private void IniComponentsPosition()
        {
            this.MinimumSize = new System.Drawing.Size(1280, 750);

            var leftPos = lblBaseUrl.Left + lblBaseUrl.Width;
            int leftPosMax = tcPaging.Left + 100;
            if(leftPos > leftPosMax)
            {
                leftPos = leftPosMax;
            }
            txtEndpoint.Left = leftPos;
            txtEndpoint.Width = 1120 - txtEndpoint.Left;
        }

        private void IniComponentsValue()
        {
            // One-time setup run from the constructor, before any setting is loaded.
            StudioUtils.SetDefaultForm(this, true);

            // ヘッダーとボディ
            tabHeaderAndBody = new TabPageManager(tcHeaderAndBody);

            // 制御上、非表示タブは最後に持っていく（basicタブが非表示だと、cboSelectionChangeイベントが発生してしまう）
            tabHeaderAndBody.ChangeTabPageVisible(2, false);
            // Pages 2 and 3 are tabPage1, which holds tcBody, and tabPage2, which holds
            // tcPagingSetting; their contents are moved into other panels below.
            tabHeaderAndBody.ChangeTabPageVisible(3, false);

            // 結果タブ
            tabResultManager = new TabPageManager(tcResult);

            // DGV初期化
            StudioUtils.SetDefaultDataGridView(dgvHeader, StudioConsts.ColorList, false, true);

            // bodyの表示領域、表示順
            txtBodyText.Parent = pnlBody;
            pnlBodyDynamicGeneration.Parent = pnlBody;
            // The list is bound before the combo box defaults are applied.
            BindConnectionComboBox();
            StudioUtils.SetDefaultCmboBox(cbConnection);

            // ページング
            // ページング方法の表示領域、表示順
            pnlPagingPageNumber.Parent = pnlPagingBottom;
            pnlPagingOffsetLimit.Parent = pnlPagingBottom;
            pnlPagingLink.Parent = pnlPagingBottom;
            pnlPagingCursor.Parent = pnlPagingBottom;
            tcPagingSetting.Visible = false; // ページング設定タブは表示しない

            // With the designer default rbPagingNone, all four detail panels start hidden.
            SetPagingDetailsVisible();
        }

        /// <summary>
        /// Rebinds the grid to the current LstHeaders; this is needed after the list is replaced or
        /// an item is removed.
        /// </summary>
        private void BindHeaderGrid()
        {
            StudioUtils.BindDataGridViewDatasource(dgvHeader, LstHeaders);
        }

        /// <summary>
        /// Builds a new setting from the controls on each call. Parts the current choices do not
        /// cover keep WebRequestSetting's defaults: GET sets no body fields, and NONE sets no
        /// parameter names.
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
                
                if (rbBodyDynamicGeneration.Checked)
                {
                    setting.RequestBodyType = WebRequestBodyType.ExecuteSql;
                    // The empty placeholder at index 0 is also a ConnectionTaskSetting, so the
                    // cast holds when nothing real is chosen; CheckInput rejects that case before
                    // OK.
                    setting.ConnectionID = ((ConnectionTaskSetting)cbConnection.SelectedItem).ConnectionID;
                    setting.SqlText = txtSQL.Text;
                }
                else
                {
                    setting.RequestBodyType = WebRequestBodyType.FixedText;
                    setting.BodyText = txtBodyText.Text;
                }
            }

            // Headers are copied into a new List only when the grid's DataSource is the expected
            // list type; otherwise the setting keeps its default headers.
            var dgvList = dgvHeader.DataSource as SortableBindingList<KeyVakueSetting>;
            if (dgvList != null)
            {
                setting.Headers = new List<KeyVakueSetting>(dgvList);
            }

            if (rbPagingNone.Checked)
            {
                setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.NONE;
            }
            else if (rbPagingPagenumber.Checked)
            {   // ページ番号
                setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.PAGE;
                setting.PagingSetting.PageParamName = txtPageParamName.Text;
            }
            else if (rbPagingOffsetLimit.Checked)
            {   // OFFSET+LIMIT
                setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.OFFSET_LIMIT;
                setting.PagingSetting.OffsetParamName = txtOffsetParamName.Text;
                setting.PagingSetting.LimitParamName = txtLimitParamNameOffset.Text;
            }
            else if (rbPagingLink.Checked || rbPagingCursor.Checked)
            {   // パス項目名と階層を取得する
                // Link and cursor modes share one tree, so the selected node is read once for
                // both.
                var selectedXMLNode = StudioUtils.GetXMLFileSelectedNode(tvXMLJsonFileFrom);
                
                if (rbPagingLink.Checked)
                {   // リンク
                    setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.LINK;
                    if (selectedXMLNode != null)
                    {
                        setting.PagingSetting.NextLinkXmlElementName = selectedXMLNode.Text;
                        // Level is zero-based: a root node gives 0 and its child gives 1.
                        setting.PagingSetting.NextLinkXmlElementDepth = selectedXMLNode.Level;
                    }
                    if (rbPagingLinkHead.Checked)
                    {
                        setting.PagingSetting.NextSource = CommonEnums.WebServiceApiNextSource.HEADER;
                    }
                    else if(rbPagingLinkBody.Checked)
                    {
                        setting.PagingSetting.NextSource = CommonEnums.WebServiceApiNextSource.BODY;
                    }
                }
                else if (rbPagingCursor.Checked)
                {   // カーソル
                    setting.PagingSetting.PagingMode = CommonEnums.WebServiceApiPagingMode.CURSOR;
                    setting.PagingSetting.CursorParamName = txtCursorParamName.Text;
                    if (selectedXMLNode != null)
                    {
                        setting.PagingSetting.NextCursorXmlElementName = selectedXMLNode.Text;
                        setting.PagingSetting.NextCursorXmlElementDepth = selectedXMLNode.Level;
                    }
                }
            }
            return setting;
        }

        /// <summary>
        /// Returns at the first failure, so the user sees one message at a time. The watermark
        /// check runs first on the endpoint and the full setting, and any exception it throws is
        /// shown as an error.
        /// </summary>
        private bool CheckInput()
        {
            // Webリクエスト詳細の配管チェック
            try
            {
                WebApiWatermarkHelper.Validate(txtEndpoint.Text, GetWebRequestSetting());
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
                return false;
            }

            // エンドポイント
            if (!StudioUtils.IsTextBoxEntried(txtEndpoint, string.Format(Resources.MsgNotInput, lblEndpoint.Text)))
            {
                return false;
            }

            // Body
            if (rbBodyDynamicGeneration.Checked)
            {
                // 接続
                if (!StudioUtils.IsComboBoxSelected(cbConnection, string.Format(Resources.MsgNotSelect, lblConnection.Text)))
                {
                    return false;
                }

                // SQl
                if (!StudioUtils.IsRichTextBoxEntried(txtSQL, string.Format(Resources.MsgNotInput, lblSql.Text)))
                {
                    return false;
                }
            }

            // Only page-number and offset/limit modes need parameter names here; link and cursor
            // modes are checked below for a tree selection.
            if (!rbPagingNone.Checked)
            {
                // ページング方法
                if (rbPagingPagenumber.Checked)
                {
                    // ページ番号パラメータ名
                    if (!StudioUtils.IsTextBoxEntried(txtPageParamName, string.Format(Resources.MsgNotInput, lblPageParamName.Text)))
                    {
                        return false;
                    }
                }
                else if (rbPagingOffsetLimit.Checked)
                {
                    // オフセットパラメータ
                    if (!StudioUtils.IsTextBoxEntried(txtOffsetParamName, string.Format(Resources.MsgNotInput, lblOffsetParamName.Text)))
                    {
                        return false;
                    }
                    // リミットパラメータ
                    if (!StudioUtils.IsTextBoxEntried(txtLimitParamNameOffset, string.Format(Resources.MsgNotInput, lblLimitParamNameOffset.Text)))
                    {
                        return false;
                    }
                }
            }

            // 次ページリンク
            if (rbPagingLink.Checked)
            {
                // Header mode needs no tree node, and body mode needs one.
                if(!rbPagingLinkHead.Checked)
                {
                    if (rbPagingLinkBody.Checked)
                    {
                        if (!StudioUtils.IsTreeViewSelected(tvXMLJsonFileFrom, string.Format(Resources.MsgNotSelect, lblPagingLinkPleaseSelect.Text)))
                        {
                            return false;
                        }
                    }
                }
            }
            else if(rbPagingCursor.Checked)
            {
                if (!StudioUtils.IsTreeViewSelected(tvXMLJsonFileFrom, string.Format(Resources.MsgNotSelect, lblPagingCursorPleaseSelect.Text)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The baseline is refreshed before Close, so FormClosing sees no edits and closes with OK
        /// without asking.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // チェック
            if (!CheckInput()) { return; }

            SavedWebRequestSettingString = GetWebRequestSetting().ToString();

            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Draws the delete image in every data row; e.RowIndex is negative for the header row,
        /// which is skipped.
        /// </summary>
        private void dgvHeader_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0) { return; }
            if (e.ColumnIndex == colBtnDelete.Index)
            {
                // 削除
                e.Value = Resources.delete;
            }
        }

        /// <summary>
        /// Removes the row at the clicked grid index from LstHeaders and rebinds the grid.
        /// </summary>
        private void dgvHeader_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) { return; }
            if (e.ColumnIndex == colBtnDelete.Index)
            {
                // 削除
                LstHeaders.RemoveAt(e.RowIndex);
                BindHeaderGrid();
            }
        }

        /// <summary>
        /// Sends the current, unsaved settings through a ConnectionTask for the source connection
        /// and shows what was sent and received. Both text boxes are cleared first, so a GET leaves
        /// the request body empty.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                StudioUtils.SetBusy(this, true);

                var msg = string.Empty;

                txtResponse.Text = string.Empty;
                txtRequestBody.Text = string.Empty;

                // 接続を取得
                ConnectionTaskSetting ConnectionSettingFrom = new ConnectionTaskSetting();
                // If the source connection is not found, no request is made and the result tab
                // shows the cleared boxes.
                if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, CurrentTableMappingSetting.ConnectionIDFrom, ref ConnectionSettingFrom))
                {
                    // Configクラス
                    ConnectionTask task = new ConnectionTask(ConnectionSettingFrom, StudioUtils.SystemSettings);

                    // テーブルマッピングからWEBリクエスト情報を取得
                    var webRequestSetting = GetWebRequestSetting();

                    // 試作用マップ情報
                    var tempTableMappingFrom = CurrentTableMappingSetting.Clone();
                    // The endpoint and request from the form are written onto a further clone, so
                    // this test does not change CurrentTableMappingSetting.
                    tempTableMappingFrom.TableNameFrom = txtEndpoint.Text;  // 接続エンドポイントを上書き
                    tempTableMappingFrom.WebRequestSettingFrom = webRequestSetting; // WEBリクエスト情報を上書き
                    task.DbAccess.ParentTableMapping = tempTableMappingFrom;

                    // The watermark context is cleared first and only set when the helper reports
                    // that this endpoint and setting use a watermark.
                    task.DbAccess.WebApiWatermarkContext = null;
                    if (WebApiWatermarkHelper.UsesWatermark(txtEndpoint.Text, webRequestSetting))
                    {
                        task.DbAccess.WebApiWatermarkContext = WebApiWatermarkHelper.CreateContext(
                            StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                            tempTableMappingFrom,
                            ConnectionSettingFrom.FileStorageConfig.File_WebServiceApiSetting);
                    }
                    if (rbPost.Checked)
                    {   // POSTリクエストは、送信データの作成
                        // Builds the text that will be sent, giving it the RDB connection list,
                        // the system settings and the watermark context, and shows that text in
                        // the request body tab.
                        webRequestSetting.SetTextForSent(StudioUtils.GetLstConnnectionSettingRdb(StudioUtils.ConnectionSettingList.ToList()), StudioUtils.SystemSettings, task.DbAccess.WebApiWatermarkContext);
                        // 送信側のデータ表示
                        txtRequestBody.Text = webRequestSetting.BodyTextForSent;
                    }
                    // WEBリクエスト情報を取得
                    task.DbAccess.WebRequestConfig = webRequestSetting;
                    // For Excel or CSV sources, the file settings from the mapping are passed
                    // along with the request.
                    if (task.DbAccess.DbType == CommonEnums.DatabaseType.WEB_REQUEST_EXCEL)
                    {   // EXCEL内部ファイル取得の場合は、EXCEL情報を読み込む
                        task.DbAccess.ExcelCsvConfig = CurrentTableMappingSetting.ExcelSettingFrom;
                    }
                    else if (task.DbAccess.DbType == CommonEnums.DatabaseType.WEB_REQUEST_CSV)
                    {   // CSV内部ファイル取得の場合は、CSV情報を読み込む
                        task.DbAccess.ExcelCsvConfig = CurrentTableMappingSetting.CsvSettingFrom;
                    }
                    // リクエスト
                    string downloadTempFile = task.DbAccess.GetDownloadRemoteFile(txtEndpoint.Text);
                    // A missing file skips reading the response, and the lines after the try
                    // block still show the result tab and clear the busy state.
                    // ファイル取得常態チェック
                    System.Text.Encoding encode = System.Text.Encoding.UTF8;
                    if (File.Exists(downloadTempFile))
                    {   
                        // Excel downloads are opened through the shell only after the user
                        // confirms; the response box then shows a success message instead of the
                        // file content.
                        if (task.DbAccess.DbType == CommonEnums.DatabaseType.WEB_REQUEST_EXCEL)
                        {   // 確認なしでファイルを開くのはディスクのアクセスを制御できないので。
                            var conf = StudioUtils.ShowConfirmMsg(Resources.MsgConfirmOpenDownloadedFile);
                            if (conf)
                            {
                                try
                                {
                                    Process.Start(new ProcessStartInfo(downloadTempFile) { UseShellExecute = true });
                                }
                                catch (Exception ex)
                                {
                                    StudioUtils.ShowErrorMsg(ex.Message);
                                }
                            }
                            msg = Resources.MsgDownloadOk;
                        }
                        else
                        {
                            // CSV content is read with the mapping's file encoding; other types
                            // use UTF-8.
                            if(task.DbAccess.DbType == CommonEnums.DatabaseType.WEB_REQUEST_CSV){
                                encode = CurrentTableMappingSetting.CsvSettingFrom.FileEncoding;
                            }
                            msg = File.ReadAllText(downloadTempFile, encode);
                            // JSON and XML responses are pretty-printed, and their node structure
                            // replaces the tree and XmlStructureFileContent, so paging nodes can
                            // be picked from the latest response.
                            if (task.DbAccess.DbType == CommonEnums.DatabaseType.WEB_REQUEST_JSON)
                            {   // JSON整形＆ノードリストの取得
                                msg = DataIntegratorUtils.FormatJsonOrXml(msg);

                                var nodeList = DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString(msg);
                                // XML構造を保存しながら、XMLのTreeViewを更新する
                                UtilsMapping.AddXmlTreeNodeDataToTreeView(nodeList, tvXMLJsonFileFrom, ref XmlStructureFileContent);
                            }
                            else if (task.DbAccess.DbType == CommonEnums.DatabaseType.WEB_REQUEST_XML)
                            {   // XML整形＆ノードリストの取得
                                msg = DataIntegratorUtils.FormatJsonOrXml(msg);

                                var nodeList = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(msg);
                                // XML構造を保存しながら、XMLのTreeViewを更新する
                                UtilsMapping.AddXmlTreeNodeDataToTreeView(nodeList, tvXMLJsonFileFrom, ref XmlStructureFileContent);
                            }
                        }
                    }
                    {
                        // Runs on every path where the file exists; msg stays empty when it does
                        // not.
                        txtResponse.Text = msg;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the test is shown as text in the response box.
                txtResponse.Text = ex.Message;
            }
            tcResult.Visible = true;
            // Tab 0 is the request body page; it appears only when text was sent, for example a
            // POST.
            tabResultManager.ChangeTabPageVisible(0, txtRequestBody.Text.Length > 0);   // ボディがないGETの時は、送信対象Bodyを非表示
            this.tcResult.SelectedTab = tpResponse;
            StudioUtils.SetBusy(this, false);
        }

        private void btnText_Click(object sender, EventArgs e)
        {
            // The content-type buttons go through AddOrUpdateHeader, so repeated clicks change one
            // row and do not add more.
            this.AddOrUpdateHeader("Content-Type", "text/plain");
        }

        /// <summary>
        /// Matches Key with ==, which is case-sensitive: an existing "content-type" row is not
        /// matched, so a second "Content-Type" row is added. Refresh redraws the grid so an
        /// in-place value change is shown.
        /// </summary>
        private void AddOrUpdateHeader(string Key, string Value)
        {
            var dgvList = dgvHeader.DataSource as SortableBindingList<KeyVakueSetting>;
            if (dgvList != null)
            {
                var t = dgvList.FirstOrDefault(item => item.Key == Key);
                if (t != null)
                {
                    t.Value = Value;
                }
                else
                {
                    dgvList.Add(new KeyVakueSetting() { Key = Key, Value = Value });
                }
                dgvHeader.Refresh();
            }
        }

        private void btnJson_Click(object sender, EventArgs e)
        {
            this.AddOrUpdateHeader("Content-Type", "application/json");
        }

        private void btnXml_Click(object sender, EventArgs e)
        {
            this.AddOrUpdateHeader("Content-Type", "application/xml");
        }

        private void btnHtml_Click(object sender, EventArgs e)
        {
            this.AddOrUpdateHeader("Content-Type", "text/html");
        }

        /// <summary>
        /// The designer gives this button DialogResult.Cancel; Close still passes through
        /// FormClosing, which asks about unsaved edits.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Compares the ToString of a freshly built setting with the baseline string; it builds the
        /// setting twice and writes both strings to the console.
        /// </summary>
        private bool IsDataEdited()
        {
            Console.Out.WriteLine(GetWebRequestSetting().ToString());
            Console.Out.WriteLine(SavedWebRequestSettingString);
            return GetWebRequestSetting().ToString() != SavedWebRequestSettingString;
        }

        /// <summary>
        /// When nothing changed, the form closes with its current DialogResult. Cancel keeps the
        /// form open. Yes closes with OK only if CheckInput passes, otherwise it keeps the form
        /// open. No closes without changing DialogResult.
        /// </summary>
        private void FrmWebRequestDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDataEdited())
            {
                // 保存確認
                var res = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);

                if (res == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                if (res == DialogResult.Yes)
                {
                    // チェック
                    if (CheckInput())
                    {
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                    return;
                }
            }
        }

        private void rbPost_CheckedChanged(object sender, EventArgs e)
        {
            SetRequestBodyVisible();
        }

        private void rbGet_CheckedChanged(object sender, EventArgs e)
        {
            SetRequestBodyVisible();
        }

        /// <summary>
        /// Page 1 is the body page; it is shown and selected for POST, and hidden for GET.
        /// </summary>
        private void SetRequestBodyVisible()
        {
            this.tabHeaderAndBody.ChangeTabPageVisible(1, rbPost.Checked);
            if (rbPost.Checked)
            {
                this.tcHeaderAndBody.SelectedIndex = 1;
            }

            this.SetBodyTabVisible();
        }

        /// <summary>
        /// Offers only the RDB connections from the studio list, with an empty entry first so that
        /// no real connection starts selected.
        /// </summary>
        private void BindConnectionComboBox()
        {
            LstConnnectionSetting = new BindingList<ConnectionTaskSetting>(StudioUtils.GetLstConnnectionSettingRdb(StudioUtils.ConnectionSettingList.ToList()));
            LstConnnectionSetting.Insert(0, new ConnectionTaskSetting());
            cbConnection.DataSource = LstConnnectionSetting;
        }

        /// <summary>
        /// rbBodyDynamicGeneration also uses this handler, so switching between the two fires it
        /// twice, once for the radio button being cleared and once for the one being set.
        /// </summary>
        private void rbBodyFixedText_CheckedChanged(object sender, EventArgs e)
        {
            this.SetBodyTabVisible();
        }

        /// <summary>
        /// Shows one of the two editors that share pnlBody.
        /// </summary>
        private void SetBodyTabVisible()
        {
            txtBodyText.Visible = rbBodyFixedText.Checked;
            pnlBodyDynamicGeneration.Visible = rbBodyDynamicGeneration.Checked;
        }

        /// <summary>
        /// All five paging radio buttons share this handler, and each switch reruns it for both the
        /// cleared and the newly checked button.
        /// </summary>
        private void rbPagingNone_CheckedChanged(object sender, EventArgs e)
        {
            SetPagingDetailsVisible();
        }

        /// <summary>
        /// Sets panel visibility first, then moves the shared tree into the link or cursor panel.
        /// </summary>
        private void SetPagingDetailsVisible()
        {
            pnlPagingPageNumber.Visible = rbPagingPagenumber.Checked;
            pnlPagingOffsetLimit.Visible = rbPagingOffsetLimit.Checked;
            pnlPagingLink.Visible = rbPagingLink.Checked;
            pnlPagingCursor.Visible = rbPagingCursor.Checked;

            SetLinkBodyVisible();
        }

        /// <summary>
        /// The tree uses OwnerDrawText, so its text is drawn by UtilsMapping.
        /// </summary>
        private void tvXMLJsonFileFrom_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            UtilsMapping.tvXMLJsonFileFrom_DrawNode(sender, e);
        }

        /// <summary>
        /// Marks the chosen node with the "checked" icon after resetting every node to "uncheck".
        /// BeginUpdate and EndUpdate hold repainting until all icons have changed.
        /// </summary>
        private void tvXMLJsonFileFrom_AfterSelect(object sender, TreeViewEventArgs e)
        {
            tvXMLJsonFileFrom.BeginUpdate();

            // すべてのノードをリセット
            foreach (TreeNode r in tvXMLJsonFileFrom.Nodes)
            {
                ResetNodeIcons(r);
            }
            e.Node.ImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("checked");
            e.Node.SelectedImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("checked");

            tvXMLJsonFileFrom.EndUpdate();
        }

        /// <summary>
        /// Walks the subtree depth first and resets the normal and selected icons of each node.
        /// </summary>
        private void ResetNodeIcons(TreeNode node)
        {
            node.ImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("uncheck");
            node.SelectedImageIndex = imgXMLJsonFileFrom.Images.IndexOfKey("uncheck");

            foreach (TreeNode r in node.Nodes)
            {
                ResetNodeIcons(r);
            }
        }

        private void rbPagingLinkBody_CheckedChanged(object sender, EventArgs e)
        {
            SetLinkBodyVisible();
        }

        /// <summary>
        /// One TreeView is moved between the link and cursor panels, so its selection stays when
        /// the mode switches. In the other modes neither branch runs, and the tree stays in its
        /// last panel, which is then hidden. In link mode the tree and its prompt labels appear
        /// only for body mode.
        /// </summary>
        private void SetLinkBodyVisible()
        {
            if(rbPagingLink.Checked)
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
else if(rbPagingCursor.Checked)
            {
                lblPagingLinkBodyMode.Visible = false;
                rbPagingLinkHead.Visible = false;
                rbPagingLinkBody.Visible = false;
                // The cursor panel has no header or body choice, so the tree is always shown there
                // and the link-only controls are hidden.
                tvXMLJsonFileFrom.Parent = pnlPagingCursor;
                tvXMLJsonFileFrom.BringToFront();
                tvXMLJsonFileFrom.Visible = true;

            }
        }
    }
}
