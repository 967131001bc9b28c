namespace DataIntegratorStudio.Setting
{
    partial class FrmWebRequestDetail
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWebRequestDetail));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.txtEndpoint = new System.Windows.Forms.TextBox();
            this.lblEndpoint = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblBaseUrl = new System.Windows.Forms.Label();
            this.lblBody = new System.Windows.Forms.Label();
            this.txtBodyText = new System.Windows.Forms.RichTextBox();
            this.txtResponse = new System.Windows.Forms.RichTextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.rbGet = new System.Windows.Forms.RadioButton();
            this.rbPost = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dgvHeader = new System.Windows.Forms.DataGridView();
            this.colHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHeaderValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBtnDelete = new System.Windows.Forms.DataGridViewImageColumn();
            this.tcBody = new System.Windows.Forms.TabControl();
            this.tpBodyFixedText = new System.Windows.Forms.TabPage();
            this.tpBodyDynamicGeneration = new System.Windows.Forms.TabPage();
            this.pnlBodyDynamicGeneration = new System.Windows.Forms.Panel();
            this.txtSQL = new System.Windows.Forms.RichTextBox();
            this.lblConnection = new System.Windows.Forms.Label();
            this.lblSql = new System.Windows.Forms.Label();
            this.cbConnection = new System.Windows.Forms.ComboBox();
            this.btnText = new System.Windows.Forms.Button();
            this.btnJson = new System.Windows.Forms.Button();
            this.btnXml = new System.Windows.Forms.Button();
            this.btnHtml = new System.Windows.Forms.Button();
            this.tcResult = new System.Windows.Forms.TabControl();
            this.tpRequestBody = new System.Windows.Forms.TabPage();
            this.txtRequestBody = new System.Windows.Forms.RichTextBox();
            this.tpResponse = new System.Windows.Forms.TabPage();
            this.rbBodyFixedText = new System.Windows.Forms.RadioButton();
            this.rbBodyDynamicGeneration = new System.Windows.Forms.RadioButton();
            this.tcHeaderAndBody = new System.Windows.Forms.TabControl();
            this.tpHeader = new System.Windows.Forms.TabPage();
            this.tpBody = new System.Windows.Forms.TabPage();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tcPagingSetting = new System.Windows.Forms.TabControl();
            this.tpPagingPageNumber = new System.Windows.Forms.TabPage();
            this.pnlPagingPageNumber = new System.Windows.Forms.Panel();
            this.lblPageParamName = new System.Windows.Forms.Label();
            this.txtPageParamName = new System.Windows.Forms.TextBox();
            this.lblimitParamNameComment = new System.Windows.Forms.Label();
            this.tpPagingOffsetLimit = new System.Windows.Forms.TabPage();
            this.pnlPagingOffsetLimit = new System.Windows.Forms.Panel();
            this.lblOffsetParamName = new System.Windows.Forms.Label();
            this.lblLimitParamNameOffsetComment = new System.Windows.Forms.Label();
            this.txtOffsetParamName = new System.Windows.Forms.TextBox();
            this.txtLimitParamNameOffset = new System.Windows.Forms.TextBox();
            this.lblLimitParamNameOffset = new System.Windows.Forms.Label();
            this.lblOffsetParamNameComment = new System.Windows.Forms.Label();
            this.tpPagingLink = new System.Windows.Forms.TabPage();
            this.pnlPagingLink = new System.Windows.Forms.Panel();
            this.tvXMLJsonFileFrom = new System.Windows.Forms.TreeView();
            this.imgXMLJsonFileFrom = new System.Windows.Forms.ImageList(this.components);
            this.pnlPagingLinkTop = new System.Windows.Forms.Panel();
            this.lblPagingLinkPleaseSelectComment = new System.Windows.Forms.Label();
            this.lblPagingLinkPleaseSelect = new System.Windows.Forms.Label();
            this.rbPagingLinkHead = new System.Windows.Forms.RadioButton();
            this.lblPagingLinkBodyMode = new System.Windows.Forms.Label();
            this.rbPagingLinkBody = new System.Windows.Forms.RadioButton();
            this.tpPagingCursor = new System.Windows.Forms.TabPage();
            this.pnlPagingCursor = new System.Windows.Forms.Panel();
            this.pnlPagingCursorTop = new System.Windows.Forms.Panel();
            this.lblPagingCursorPleaseSelectComment = new System.Windows.Forms.Label();
            this.lblCursorParamName = new System.Windows.Forms.Label();
            this.lblPagingCursorPleaseSelect = new System.Windows.Forms.Label();
            this.txtCursorParamName = new System.Windows.Forms.TextBox();
            this.lblCursorParamNameComment = new System.Windows.Forms.Label();
            this.pnlPagingTop = new System.Windows.Forms.Panel();
            this.rbPagingOffsetLimit = new System.Windows.Forms.RadioButton();
            this.rbPagingCursor = new System.Windows.Forms.RadioButton();
            this.rbPagingLink = new System.Windows.Forms.RadioButton();
            this.rbPagingPagenumber = new System.Windows.Forms.RadioButton();
            this.rbPagingNone = new System.Windows.Forms.RadioButton();
            this.pnlPagingBottom = new System.Windows.Forms.Panel();
            this.tcPaging = new System.Windows.Forms.TabControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHeader)).BeginInit();
            this.tcBody.SuspendLayout();
            this.tpBodyFixedText.SuspendLayout();
            this.tpBodyDynamicGeneration.SuspendLayout();
            this.pnlBodyDynamicGeneration.SuspendLayout();
            this.tcResult.SuspendLayout();
            this.tpRequestBody.SuspendLayout();
            this.tpResponse.SuspendLayout();
            this.tcHeaderAndBody.SuspendLayout();
            this.tpHeader.SuspendLayout();
            this.tpBody.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tcPagingSetting.SuspendLayout();
            this.tpPagingPageNumber.SuspendLayout();
            this.pnlPagingPageNumber.SuspendLayout();
            this.tpPagingOffsetLimit.SuspendLayout();
            this.pnlPagingOffsetLimit.SuspendLayout();
            this.tpPagingLink.SuspendLayout();
            this.pnlPagingLink.SuspendLayout();
            this.pnlPagingLinkTop.SuspendLayout();
            this.tpPagingCursor.SuspendLayout();
            this.pnlPagingCursor.SuspendLayout();
            this.pnlPagingCursorTop.SuspendLayout();
            this.pnlPagingTop.SuspendLayout();
            this.tcPaging.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtEndpoint
            // 
            resources.ApplyResources(this.txtEndpoint, "txtEndpoint");
            this.txtEndpoint.Name = "txtEndpoint";
            this.txtEndpoint.Tag = "スケジュール名";
            // 
            // lblEndpoint
            // 
            resources.ApplyResources(this.lblEndpoint, "lblEndpoint");
            this.lblEndpoint.Name = "lblEndpoint";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblBaseUrl
            // 
            resources.ApplyResources(this.lblBaseUrl, "lblBaseUrl");
            this.lblBaseUrl.BackColor = System.Drawing.Color.Transparent;
            this.lblBaseUrl.Name = "lblBaseUrl";
            // 
            // lblBody
            // 
            resources.ApplyResources(this.lblBody, "lblBody");
            this.lblBody.Name = "lblBody";
            // 
            // txtBodyText
            // 
            resources.ApplyResources(this.txtBodyText, "txtBodyText");
            this.txtBodyText.Name = "txtBodyText";
            // 
            // txtResponse
            // 
            resources.ApplyResources(this.txtResponse, "txtResponse");
            this.txtResponse.Name = "txtResponse";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // rbGet
            // 
            resources.ApplyResources(this.rbGet, "rbGet");
            this.rbGet.Checked = true;
            this.rbGet.Name = "rbGet";
            this.rbGet.TabStop = true;
            this.rbGet.UseVisualStyleBackColor = true;
            this.rbGet.CheckedChanged += new System.EventHandler(this.rbGet_CheckedChanged);
            // 
            // rbPost
            // 
            resources.ApplyResources(this.rbPost, "rbPost");
            this.rbPost.Name = "rbPost";
            this.rbPost.UseVisualStyleBackColor = true;
            this.rbPost.CheckedChanged += new System.EventHandler(this.rbPost_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbPost);
            this.groupBox1.Controls.Add(this.rbGet);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // dgvHeader
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvHeader.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvHeader.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvHeader.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colHeader,
            this.colHeaderValue,
            this.colBtnDelete});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvHeader.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dgvHeader, "dgvHeader");
            this.dgvHeader.Name = "dgvHeader";
            this.dgvHeader.RowTemplate.Height = 21;
            this.dgvHeader.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvHeader_CellContentClick);
            this.dgvHeader.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvHeader_CellFormatting);
            // 
            // colHeader
            // 
            this.colHeader.DataPropertyName = "Key";
            resources.ApplyResources(this.colHeader, "colHeader");
            this.colHeader.Name = "colHeader";
            // 
            // colHeaderValue
            // 
            this.colHeaderValue.DataPropertyName = "Value";
            resources.ApplyResources(this.colHeaderValue, "colHeaderValue");
            this.colHeaderValue.Name = "colHeaderValue";
            // 
            // colBtnDelete
            // 
            resources.ApplyResources(this.colBtnDelete, "colBtnDelete");
            this.colBtnDelete.Image = global::DataIntegratorStudio.Properties.Resources.delete;
            this.colBtnDelete.Name = "colBtnDelete";
            this.colBtnDelete.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // tcBody
            // 
            this.tcBody.Controls.Add(this.tpBodyFixedText);
            this.tcBody.Controls.Add(this.tpBodyDynamicGeneration);
            resources.ApplyResources(this.tcBody, "tcBody");
            this.tcBody.Name = "tcBody";
            this.tcBody.SelectedIndex = 0;
            // 
            // tpBodyFixedText
            // 
            this.tpBodyFixedText.Controls.Add(this.txtBodyText);
            resources.ApplyResources(this.tpBodyFixedText, "tpBodyFixedText");
            this.tpBodyFixedText.Name = "tpBodyFixedText";
            this.tpBodyFixedText.UseVisualStyleBackColor = true;
            // 
            // tpBodyDynamicGeneration
            // 
            this.tpBodyDynamicGeneration.Controls.Add(this.pnlBodyDynamicGeneration);
            resources.ApplyResources(this.tpBodyDynamicGeneration, "tpBodyDynamicGeneration");
            this.tpBodyDynamicGeneration.Name = "tpBodyDynamicGeneration";
            this.tpBodyDynamicGeneration.UseVisualStyleBackColor = true;
            // 
            // pnlBodyDynamicGeneration
            // 
            this.pnlBodyDynamicGeneration.Controls.Add(this.txtSQL);
            this.pnlBodyDynamicGeneration.Controls.Add(this.lblConnection);
            this.pnlBodyDynamicGeneration.Controls.Add(this.lblSql);
            this.pnlBodyDynamicGeneration.Controls.Add(this.cbConnection);
            resources.ApplyResources(this.pnlBodyDynamicGeneration, "pnlBodyDynamicGeneration");
            this.pnlBodyDynamicGeneration.Name = "pnlBodyDynamicGeneration";
            // 
            // txtSQL
            // 
            resources.ApplyResources(this.txtSQL, "txtSQL");
            this.txtSQL.Name = "txtSQL";
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Tag = "";
            // 
            // lblSql
            // 
            resources.ApplyResources(this.lblSql, "lblSql");
            this.lblSql.Name = "lblSql";
            this.lblSql.Tag = "";
            // 
            // cbConnection
            // 
            this.cbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbConnection, "cbConnection");
            this.cbConnection.FormattingEnabled = true;
            this.cbConnection.Name = "cbConnection";
            this.cbConnection.Tag = "";
            // 
            // btnText
            // 
            resources.ApplyResources(this.btnText, "btnText");
            this.btnText.Name = "btnText";
            this.btnText.UseVisualStyleBackColor = true;
            this.btnText.Click += new System.EventHandler(this.btnText_Click);
            // 
            // btnJson
            // 
            resources.ApplyResources(this.btnJson, "btnJson");
            this.btnJson.Name = "btnJson";
            this.btnJson.UseVisualStyleBackColor = true;
            this.btnJson.Click += new System.EventHandler(this.btnJson_Click);
            // 
            // btnXml
            // 
            resources.ApplyResources(this.btnXml, "btnXml");
            this.btnXml.Name = "btnXml";
            this.btnXml.UseVisualStyleBackColor = true;
            this.btnXml.Click += new System.EventHandler(this.btnXml_Click);
            // 
            // btnHtml
            // 
            resources.ApplyResources(this.btnHtml, "btnHtml");
            this.btnHtml.Name = "btnHtml";
            this.btnHtml.UseVisualStyleBackColor = true;
            this.btnHtml.Click += new System.EventHandler(this.btnHtml_Click);
            // 
            // tcResult
            // 
            resources.ApplyResources(this.tcResult, "tcResult");
            this.tcResult.Controls.Add(this.tpRequestBody);
            this.tcResult.Controls.Add(this.tpResponse);
            this.tcResult.Name = "tcResult";
            this.tcResult.SelectedIndex = 0;
            // 
            // tpRequestBody
            // 
            this.tpRequestBody.Controls.Add(this.txtRequestBody);
            resources.ApplyResources(this.tpRequestBody, "tpRequestBody");
            this.tpRequestBody.Name = "tpRequestBody";
            this.tpRequestBody.UseVisualStyleBackColor = true;
            // 
            // txtRequestBody
            // 
            resources.ApplyResources(this.txtRequestBody, "txtRequestBody");
            this.txtRequestBody.Name = "txtRequestBody";
            // 
            // tpResponse
            // 
            this.tpResponse.Controls.Add(this.txtResponse);
            resources.ApplyResources(this.tpResponse, "tpResponse");
            this.tpResponse.Name = "tpResponse";
            this.tpResponse.UseVisualStyleBackColor = true;
            // 
            // rbBodyFixedText
            // 
            resources.ApplyResources(this.rbBodyFixedText, "rbBodyFixedText");
            this.rbBodyFixedText.Checked = true;
            this.rbBodyFixedText.Name = "rbBodyFixedText";
            this.rbBodyFixedText.TabStop = true;
            this.rbBodyFixedText.UseVisualStyleBackColor = true;
            this.rbBodyFixedText.CheckedChanged += new System.EventHandler(this.rbBodyFixedText_CheckedChanged);
            // 
            // rbBodyDynamicGeneration
            // 
            resources.ApplyResources(this.rbBodyDynamicGeneration, "rbBodyDynamicGeneration");
            this.rbBodyDynamicGeneration.Name = "rbBodyDynamicGeneration";
            this.rbBodyDynamicGeneration.UseVisualStyleBackColor = true;
            this.rbBodyDynamicGeneration.CheckedChanged += new System.EventHandler(this.rbBodyFixedText_CheckedChanged);
            // 
            // tcHeaderAndBody
            // 
            this.tcHeaderAndBody.Controls.Add(this.tpHeader);
            this.tcHeaderAndBody.Controls.Add(this.tpBody);
            this.tcHeaderAndBody.Controls.Add(this.tabPage1);
            this.tcHeaderAndBody.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tcHeaderAndBody, "tcHeaderAndBody");
            this.tcHeaderAndBody.Name = "tcHeaderAndBody";
            this.tcHeaderAndBody.SelectedIndex = 0;
            // 
            // tpHeader
            // 
            this.tpHeader.Controls.Add(this.btnHtml);
            this.tpHeader.Controls.Add(this.dgvHeader);
            this.tpHeader.Controls.Add(this.btnXml);
            this.tpHeader.Controls.Add(this.btnText);
            this.tpHeader.Controls.Add(this.btnJson);
            resources.ApplyResources(this.tpHeader, "tpHeader");
            this.tpHeader.Name = "tpHeader";
            this.tpHeader.UseVisualStyleBackColor = true;
            // 
            // tpBody
            // 
            this.tpBody.Controls.Add(this.pnlBody);
            this.tpBody.Controls.Add(this.rbBodyFixedText);
            this.tpBody.Controls.Add(this.rbBodyDynamicGeneration);
            this.tpBody.Controls.Add(this.lblBody);
            resources.ApplyResources(this.tpBody, "tpBody");
            this.tpBody.Name = "tpBody";
            this.tpBody.UseVisualStyleBackColor = true;
            // 
            // pnlBody
            // 
            resources.ApplyResources(this.pnlBody, "pnlBody");
            this.pnlBody.Name = "pnlBody";
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tcBody);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.tcPagingSetting);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tcPagingSetting
            // 
            this.tcPagingSetting.Controls.Add(this.tpPagingPageNumber);
            this.tcPagingSetting.Controls.Add(this.tpPagingOffsetLimit);
            this.tcPagingSetting.Controls.Add(this.tpPagingLink);
            this.tcPagingSetting.Controls.Add(this.tpPagingCursor);
            resources.ApplyResources(this.tcPagingSetting, "tcPagingSetting");
            this.tcPagingSetting.Name = "tcPagingSetting";
            this.tcPagingSetting.SelectedIndex = 0;
            // 
            // tpPagingPageNumber
            // 
            this.tpPagingPageNumber.Controls.Add(this.pnlPagingPageNumber);
            resources.ApplyResources(this.tpPagingPageNumber, "tpPagingPageNumber");
            this.tpPagingPageNumber.Name = "tpPagingPageNumber";
            this.tpPagingPageNumber.UseVisualStyleBackColor = true;
            // 
            // pnlPagingPageNumber
            // 
            this.pnlPagingPageNumber.Controls.Add(this.lblPageParamName);
            this.pnlPagingPageNumber.Controls.Add(this.txtPageParamName);
            this.pnlPagingPageNumber.Controls.Add(this.lblimitParamNameComment);
            resources.ApplyResources(this.pnlPagingPageNumber, "pnlPagingPageNumber");
            this.pnlPagingPageNumber.Name = "pnlPagingPageNumber";
            // 
            // lblPageParamName
            // 
            resources.ApplyResources(this.lblPageParamName, "lblPageParamName");
            this.lblPageParamName.Name = "lblPageParamName";
            // 
            // txtPageParamName
            // 
            resources.ApplyResources(this.txtPageParamName, "txtPageParamName");
            this.txtPageParamName.Name = "txtPageParamName";
            this.txtPageParamName.Tag = "";
            // 
            // lblimitParamNameComment
            // 
            resources.ApplyResources(this.lblimitParamNameComment, "lblimitParamNameComment");
            this.lblimitParamNameComment.Name = "lblimitParamNameComment";
            // 
            // tpPagingOffsetLimit
            // 
            this.tpPagingOffsetLimit.Controls.Add(this.pnlPagingOffsetLimit);
            resources.ApplyResources(this.tpPagingOffsetLimit, "tpPagingOffsetLimit");
            this.tpPagingOffsetLimit.Name = "tpPagingOffsetLimit";
            this.tpPagingOffsetLimit.UseVisualStyleBackColor = true;
            // 
            // pnlPagingOffsetLimit
            // 
            this.pnlPagingOffsetLimit.Controls.Add(this.lblOffsetParamName);
            this.pnlPagingOffsetLimit.Controls.Add(this.lblLimitParamNameOffsetComment);
            this.pnlPagingOffsetLimit.Controls.Add(this.txtOffsetParamName);
            this.pnlPagingOffsetLimit.Controls.Add(this.txtLimitParamNameOffset);
            this.pnlPagingOffsetLimit.Controls.Add(this.lblLimitParamNameOffset);
            this.pnlPagingOffsetLimit.Controls.Add(this.lblOffsetParamNameComment);
            resources.ApplyResources(this.pnlPagingOffsetLimit, "pnlPagingOffsetLimit");
            this.pnlPagingOffsetLimit.Name = "pnlPagingOffsetLimit";
            // 
            // lblOffsetParamName
            // 
            resources.ApplyResources(this.lblOffsetParamName, "lblOffsetParamName");
            this.lblOffsetParamName.Name = "lblOffsetParamName";
            // 
            // lblLimitParamNameOffsetComment
            // 
            resources.ApplyResources(this.lblLimitParamNameOffsetComment, "lblLimitParamNameOffsetComment");
            this.lblLimitParamNameOffsetComment.Name = "lblLimitParamNameOffsetComment";
            // 
            // txtOffsetParamName
            // 
            resources.ApplyResources(this.txtOffsetParamName, "txtOffsetParamName");
            this.txtOffsetParamName.Name = "txtOffsetParamName";
            this.txtOffsetParamName.Tag = "";
            // 
            // txtLimitParamNameOffset
            // 
            resources.ApplyResources(this.txtLimitParamNameOffset, "txtLimitParamNameOffset");
            this.txtLimitParamNameOffset.Name = "txtLimitParamNameOffset";
            this.txtLimitParamNameOffset.Tag = "";
            // 
            // lblLimitParamNameOffset
            // 
            resources.ApplyResources(this.lblLimitParamNameOffset, "lblLimitParamNameOffset");
            this.lblLimitParamNameOffset.Name = "lblLimitParamNameOffset";
            // 
            // lblOffsetParamNameComment
            // 
            resources.ApplyResources(this.lblOffsetParamNameComment, "lblOffsetParamNameComment");
            this.lblOffsetParamNameComment.Name = "lblOffsetParamNameComment";
            // 
            // tpPagingLink
            // 
            this.tpPagingLink.Controls.Add(this.pnlPagingLink);
            resources.ApplyResources(this.tpPagingLink, "tpPagingLink");
            this.tpPagingLink.Name = "tpPagingLink";
            this.tpPagingLink.UseVisualStyleBackColor = true;
            // 
            // pnlPagingLink
            // 
            this.pnlPagingLink.Controls.Add(this.tvXMLJsonFileFrom);
            this.pnlPagingLink.Controls.Add(this.pnlPagingLinkTop);
            resources.ApplyResources(this.pnlPagingLink, "pnlPagingLink");
            this.pnlPagingLink.Name = "pnlPagingLink";
            // 
            // tvXMLJsonFileFrom
            // 
            resources.ApplyResources(this.tvXMLJsonFileFrom, "tvXMLJsonFileFrom");
            this.tvXMLJsonFileFrom.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.tvXMLJsonFileFrom.HideSelection = false;
            this.tvXMLJsonFileFrom.ImageList = this.imgXMLJsonFileFrom;
            this.tvXMLJsonFileFrom.Name = "tvXMLJsonFileFrom";
            this.tvXMLJsonFileFrom.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tvXMLJsonFileFrom_DrawNode);
            this.tvXMLJsonFileFrom.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvXMLJsonFileFrom_AfterSelect);
            // 
            // imgXMLJsonFileFrom
            // 
            this.imgXMLJsonFileFrom.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgXMLJsonFileFrom.ImageStream")));
            this.imgXMLJsonFileFrom.TransparentColor = System.Drawing.Color.Transparent;
            this.imgXMLJsonFileFrom.Images.SetKeyName(0, "uncheck");
            this.imgXMLJsonFileFrom.Images.SetKeyName(1, "checked");
            // 
            // pnlPagingLinkTop
            // 
            this.pnlPagingLinkTop.Controls.Add(this.lblPagingLinkPleaseSelectComment);
            this.pnlPagingLinkTop.Controls.Add(this.lblPagingLinkPleaseSelect);
            this.pnlPagingLinkTop.Controls.Add(this.rbPagingLinkHead);
            this.pnlPagingLinkTop.Controls.Add(this.lblPagingLinkBodyMode);
            this.pnlPagingLinkTop.Controls.Add(this.rbPagingLinkBody);
            resources.ApplyResources(this.pnlPagingLinkTop, "pnlPagingLinkTop");
            this.pnlPagingLinkTop.Name = "pnlPagingLinkTop";
            // 
            // lblPagingLinkPleaseSelectComment
            // 
            resources.ApplyResources(this.lblPagingLinkPleaseSelectComment, "lblPagingLinkPleaseSelectComment");
            this.lblPagingLinkPleaseSelectComment.Name = "lblPagingLinkPleaseSelectComment";
            // 
            // lblPagingLinkPleaseSelect
            // 
            resources.ApplyResources(this.lblPagingLinkPleaseSelect, "lblPagingLinkPleaseSelect");
            this.lblPagingLinkPleaseSelect.Name = "lblPagingLinkPleaseSelect";
            // 
            // rbPagingLinkHead
            // 
            resources.ApplyResources(this.rbPagingLinkHead, "rbPagingLinkHead");
            this.rbPagingLinkHead.Name = "rbPagingLinkHead";
            this.rbPagingLinkHead.UseVisualStyleBackColor = true;
            this.rbPagingLinkHead.CheckedChanged += new System.EventHandler(this.rbPagingLinkBody_CheckedChanged);
            // 
            // lblPagingLinkBodyMode
            // 
            resources.ApplyResources(this.lblPagingLinkBodyMode, "lblPagingLinkBodyMode");
            this.lblPagingLinkBodyMode.Name = "lblPagingLinkBodyMode";
            // 
            // rbPagingLinkBody
            // 
            resources.ApplyResources(this.rbPagingLinkBody, "rbPagingLinkBody");
            this.rbPagingLinkBody.Checked = true;
            this.rbPagingLinkBody.Name = "rbPagingLinkBody";
            this.rbPagingLinkBody.TabStop = true;
            this.rbPagingLinkBody.UseVisualStyleBackColor = true;
            this.rbPagingLinkBody.CheckedChanged += new System.EventHandler(this.rbPagingLinkBody_CheckedChanged);
            // 
            // tpPagingCursor
            // 
            this.tpPagingCursor.Controls.Add(this.pnlPagingCursor);
            resources.ApplyResources(this.tpPagingCursor, "tpPagingCursor");
            this.tpPagingCursor.Name = "tpPagingCursor";
            this.tpPagingCursor.UseVisualStyleBackColor = true;
            // 
            // pnlPagingCursor
            // 
            this.pnlPagingCursor.Controls.Add(this.pnlPagingCursorTop);
            resources.ApplyResources(this.pnlPagingCursor, "pnlPagingCursor");
            this.pnlPagingCursor.Name = "pnlPagingCursor";
            // 
            // pnlPagingCursorTop
            // 
            this.pnlPagingCursorTop.Controls.Add(this.lblPagingCursorPleaseSelectComment);
            this.pnlPagingCursorTop.Controls.Add(this.lblCursorParamName);
            this.pnlPagingCursorTop.Controls.Add(this.lblPagingCursorPleaseSelect);
            this.pnlPagingCursorTop.Controls.Add(this.txtCursorParamName);
            this.pnlPagingCursorTop.Controls.Add(this.lblCursorParamNameComment);
            resources.ApplyResources(this.pnlPagingCursorTop, "pnlPagingCursorTop");
            this.pnlPagingCursorTop.Name = "pnlPagingCursorTop";
            // 
            // lblPagingCursorPleaseSelectComment
            // 
            resources.ApplyResources(this.lblPagingCursorPleaseSelectComment, "lblPagingCursorPleaseSelectComment");
            this.lblPagingCursorPleaseSelectComment.Name = "lblPagingCursorPleaseSelectComment";
            // 
            // lblCursorParamName
            // 
            resources.ApplyResources(this.lblCursorParamName, "lblCursorParamName");
            this.lblCursorParamName.Name = "lblCursorParamName";
            // 
            // lblPagingCursorPleaseSelect
            // 
            resources.ApplyResources(this.lblPagingCursorPleaseSelect, "lblPagingCursorPleaseSelect");
            this.lblPagingCursorPleaseSelect.Name = "lblPagingCursorPleaseSelect";
            // 
            // txtCursorParamName
            // 
            resources.ApplyResources(this.txtCursorParamName, "txtCursorParamName");
            this.txtCursorParamName.Name = "txtCursorParamName";
            this.txtCursorParamName.Tag = "";
            // 
            // lblCursorParamNameComment
            // 
            resources.ApplyResources(this.lblCursorParamNameComment, "lblCursorParamNameComment");
            this.lblCursorParamNameComment.Name = "lblCursorParamNameComment";
            // 
            // pnlPagingTop
            // 
            this.pnlPagingTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlPagingTop.Controls.Add(this.rbPagingOffsetLimit);
            this.pnlPagingTop.Controls.Add(this.rbPagingCursor);
            this.pnlPagingTop.Controls.Add(this.rbPagingLink);
            this.pnlPagingTop.Controls.Add(this.rbPagingPagenumber);
            this.pnlPagingTop.Controls.Add(this.rbPagingNone);
            resources.ApplyResources(this.pnlPagingTop, "pnlPagingTop");
            this.pnlPagingTop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlPagingTop.Name = "pnlPagingTop";
            // 
            // rbPagingOffsetLimit
            // 
            resources.ApplyResources(this.rbPagingOffsetLimit, "rbPagingOffsetLimit");
            this.rbPagingOffsetLimit.Name = "rbPagingOffsetLimit";
            this.rbPagingOffsetLimit.UseVisualStyleBackColor = true;
            this.rbPagingOffsetLimit.CheckedChanged += new System.EventHandler(this.rbPagingNone_CheckedChanged);
            // 
            // rbPagingCursor
            // 
            resources.ApplyResources(this.rbPagingCursor, "rbPagingCursor");
            this.rbPagingCursor.Name = "rbPagingCursor";
            this.rbPagingCursor.UseVisualStyleBackColor = true;
            this.rbPagingCursor.CheckedChanged += new System.EventHandler(this.rbPagingNone_CheckedChanged);
            // 
            // rbPagingLink
            // 
            resources.ApplyResources(this.rbPagingLink, "rbPagingLink");
            this.rbPagingLink.Name = "rbPagingLink";
            this.rbPagingLink.UseVisualStyleBackColor = true;
            this.rbPagingLink.CheckedChanged += new System.EventHandler(this.rbPagingNone_CheckedChanged);
            // 
            // rbPagingPagenumber
            // 
            resources.ApplyResources(this.rbPagingPagenumber, "rbPagingPagenumber");
            this.rbPagingPagenumber.Name = "rbPagingPagenumber";
            this.rbPagingPagenumber.UseVisualStyleBackColor = true;
            this.rbPagingPagenumber.CheckedChanged += new System.EventHandler(this.rbPagingNone_CheckedChanged);
            // 
            // rbPagingNone
            // 
            resources.ApplyResources(this.rbPagingNone, "rbPagingNone");
            this.rbPagingNone.Checked = true;
            this.rbPagingNone.Name = "rbPagingNone";
            this.rbPagingNone.TabStop = true;
            this.rbPagingNone.UseVisualStyleBackColor = true;
            this.rbPagingNone.CheckedChanged += new System.EventHandler(this.rbPagingNone_CheckedChanged);
            // 
            // pnlPagingBottom
            // 
            resources.ApplyResources(this.pnlPagingBottom, "pnlPagingBottom");
            this.pnlPagingBottom.Name = "pnlPagingBottom";
            // 
            // tcPaging
            // 
            this.tcPaging.Controls.Add(this.tabPage4);
            resources.ApplyResources(this.tcPaging, "tcPaging");
            this.tcPaging.Name = "tcPaging";
            this.tcPaging.SelectedIndex = 0;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.pnlPagingBottom);
            this.tabPage4.Controls.Add(this.pnlPagingTop);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // FrmWebRequestDetail
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcPaging);
            this.Controls.Add(this.tcHeaderAndBody);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.txtEndpoint);
            this.Controls.Add(this.tcResult);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblBaseUrl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblEndpoint);
            this.MaximizeBox = false;
            this.Name = "FrmWebRequestDetail";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmWebRequestDetail_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHeader)).EndInit();
            this.tcBody.ResumeLayout(false);
            this.tpBodyFixedText.ResumeLayout(false);
            this.tpBodyDynamicGeneration.ResumeLayout(false);
            this.pnlBodyDynamicGeneration.ResumeLayout(false);
            this.pnlBodyDynamicGeneration.PerformLayout();
            this.tcResult.ResumeLayout(false);
            this.tpRequestBody.ResumeLayout(false);
            this.tpResponse.ResumeLayout(false);
            this.tcHeaderAndBody.ResumeLayout(false);
            this.tpHeader.ResumeLayout(false);
            this.tpBody.ResumeLayout(false);
            this.tpBody.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tcPagingSetting.ResumeLayout(false);
            this.tpPagingPageNumber.ResumeLayout(false);
            this.pnlPagingPageNumber.ResumeLayout(false);
            this.pnlPagingPageNumber.PerformLayout();
            this.tpPagingOffsetLimit.ResumeLayout(false);
            this.pnlPagingOffsetLimit.ResumeLayout(false);
            this.pnlPagingOffsetLimit.PerformLayout();
            this.tpPagingLink.ResumeLayout(false);
            this.pnlPagingLink.ResumeLayout(false);
            this.pnlPagingLinkTop.ResumeLayout(false);
            this.pnlPagingLinkTop.PerformLayout();
            this.tpPagingCursor.ResumeLayout(false);
            this.pnlPagingCursor.ResumeLayout(false);
            this.pnlPagingCursorTop.ResumeLayout(false);
            this.pnlPagingCursorTop.PerformLayout();
            this.pnlPagingTop.ResumeLayout(false);
            this.pnlPagingTop.PerformLayout();
            this.tcPaging.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txtEndpoint;
        private System.Windows.Forms.Label lblEndpoint;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblBaseUrl;
        private System.Windows.Forms.Label lblBody;
        private System.Windows.Forms.RichTextBox txtBodyText;
        private System.Windows.Forms.RichTextBox txtResponse;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.RadioButton rbGet;
        private System.Windows.Forms.RadioButton rbPost;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridView dgvHeader;
        private System.Windows.Forms.TabControl tcBody;
        private System.Windows.Forms.TabPage tpBodyFixedText;
        private System.Windows.Forms.TabPage tpBodyDynamicGeneration;
        private System.Windows.Forms.Button btnText;
        private System.Windows.Forms.Button btnJson;
        private System.Windows.Forms.Button btnXml;
        private System.Windows.Forms.Button btnHtml;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHeader;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHeaderValue;
        private System.Windows.Forms.DataGridViewImageColumn colBtnDelete;
        private System.Windows.Forms.TabControl tcResult;
        private System.Windows.Forms.TabPage tpRequestBody;
        private System.Windows.Forms.TabPage tpResponse;
        private System.Windows.Forms.RichTextBox txtRequestBody;
        private System.Windows.Forms.RichTextBox txtSQL;
        private System.Windows.Forms.ComboBox cbConnection;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.Label lblSql;
        private System.Windows.Forms.RadioButton rbBodyFixedText;
        private System.Windows.Forms.RadioButton rbBodyDynamicGeneration;
        private System.Windows.Forms.TabControl tcHeaderAndBody;
        private System.Windows.Forms.TabPage tpHeader;
        private System.Windows.Forms.Panel pnlPagingBottom;
        private System.Windows.Forms.Panel pnlPagingTop;
        private System.Windows.Forms.RadioButton rbPagingCursor;
        private System.Windows.Forms.RadioButton rbPagingLink;
        private System.Windows.Forms.RadioButton rbPagingOffsetLimit;
        private System.Windows.Forms.RadioButton rbPagingPagenumber;
        private System.Windows.Forms.RadioButton rbPagingNone;
        private System.Windows.Forms.TabControl tcPagingSetting;
        private System.Windows.Forms.TabPage tpPagingPageNumber;
        private System.Windows.Forms.TabPage tpPagingOffsetLimit;
        private System.Windows.Forms.TabPage tpPagingLink;
        private System.Windows.Forms.TabPage tpPagingCursor;
        private System.Windows.Forms.Panel pnlPagingPageNumber;
        private System.Windows.Forms.Label lblPageParamName;
        private System.Windows.Forms.TextBox txtPageParamName;
        private System.Windows.Forms.Label lblimitParamNameComment;
        private System.Windows.Forms.Panel pnlPagingOffsetLimit;
        private System.Windows.Forms.Label lblOffsetParamName;
        private System.Windows.Forms.Label lblLimitParamNameOffsetComment;
        private System.Windows.Forms.TextBox txtOffsetParamName;
        private System.Windows.Forms.TextBox txtLimitParamNameOffset;
        private System.Windows.Forms.Label lblLimitParamNameOffset;
        private System.Windows.Forms.Label lblOffsetParamNameComment;
        private System.Windows.Forms.TreeView tvXMLJsonFileFrom;
        private System.Windows.Forms.ImageList imgXMLJsonFileFrom;
        private System.Windows.Forms.TabPage tpBody;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabControl tcPaging;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.Panel pnlBodyDynamicGeneration;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.Panel pnlPagingLinkTop;
        private System.Windows.Forms.RadioButton rbPagingLinkHead;
        private System.Windows.Forms.Label lblPagingLinkBodyMode;
        private System.Windows.Forms.RadioButton rbPagingLinkBody;
        private System.Windows.Forms.Panel pnlPagingCursorTop;
        private System.Windows.Forms.Panel pnlPagingLink;
        private System.Windows.Forms.Panel pnlPagingCursor;
        private System.Windows.Forms.Label lblPagingLinkPleaseSelect;
        private System.Windows.Forms.Label lblPagingCursorPleaseSelect;
        private System.Windows.Forms.Label lblPagingCursorPleaseSelectComment;
        private System.Windows.Forms.Label lblPagingLinkPleaseSelectComment;
        private System.Windows.Forms.Label lblCursorParamName;
        private System.Windows.Forms.TextBox txtCursorParamName;
        private System.Windows.Forms.Label lblCursorParamNameComment;
    }
}
