using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataIntegratorStudio.Properties;
using System;

namespace DataIntegratorStudio.Setting;
public partial class FrmMapping : Form
{
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMapping));
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
        gbFrom = new GroupBox();
        pnlFromTableQueryFile = new Panel();
        label4 = new Label();
        btnViewDataFrom = new Button();
        cbConnectionFrom = new ComboBox();
        lblConnectionFrom = new Label();
        gbFromTypeSelect = new GroupBox();
        btnBindValueSource = new Button();
        lblFromType = new Label();
        rbCustomSql = new RadioButton();
        rbTable = new RadioButton();
        tcFromType = new TabControl();
        tabTable = new TabPage();
        pnlWatermarkTimestamp = new Panel();
        label3 = new Label();
        numTimeOverlap = new NumericUpDown();
        label8 = new Label();
        lblLastWatermarkTimestampValue = new Label();
        lblLastWatermark = new Label();
        pnlWatermarkSCN = new Panel();
        lblLastWatermarkSCNValue = new Label();
        lblLastWatermarkSCNSaveAt = new Label();
        lblLastWatermarkSCN = new Label();
        lblLastWatermarkSCNSaveAtCaption = new Label();
        pnlTableFromIncremental = new Panel();
        btnFilter = new Button();
        cbFromIncrementalTimeZone = new ComboBox();
        btnSetUpdateDateTime = new Button();
        lblFromIncrementalUpdatedColumns = new Label();
        cbFromIncrementalUpdatedColumns = new ComboBox();
        rbTableFromAllData = new RadioButton();
        pnlFromTable = new Panel();
        gbRetrievalMode = new GroupBox();
        pnlTableFilterFrom = new Panel();
        btnCloseFilter = new Button();
        label2 = new Label();
        txtTableFilterFrom = new RichTextBox();
        rbTableFromIncremental = new RadioButton();
        label1 = new Label();
        rbTableFromFilter = new RadioButton();
        btnRefrshTableFrom = new Button();
        cbTableFrom = new ComboBox();
        lblTableFrom = new Label();
        tabCustomSql = new TabPage();
        txtCustomSqlFrom = new RichTextBox();
        tabCsvFrom = new TabPage();
        pnlCSVFrom = new Panel();
        txtCsvStartRow = new TextBox();
        lblCsvStartRow = new Label();
        txtCsvExcelJsonXmlFileFrom = new TextBox();
        btnRetrieveCsvXmlStructureFromFile = new Button();
        lvCsvExcelColumns = new ListView();
        columnHeader1 = new ColumnHeader();
        lblCsvExcelColumnList = new Label();
        btnFileDetail = new Button();
        chkCsvUseHeaderFrom = new CheckBox();
        txtCsvEncodeFrom = new TextBox();
        lblCsvEncodeFrom = new Label();
        lblCsvFileFrom = new Label();
        cbCsvFileFrom = new ComboBox();
        tabExcelFrom = new TabPage();
        pnlExcelFrom = new Panel();
        txtExcelStartRow = new TextBox();
        lblExcelStartRow = new Label();
        chkExcelUseHeaderFrom = new CheckBox();
        txtExcelEncodeFrom = new TextBox();
        lblExcelEncodeFrom = new Label();
        cbExcelSheetFrom = new ComboBox();
        lblExcelSheetFrom = new Label();
        lblExcelFileFrom = new Label();
        cbExcelFileFrom = new ComboBox();
        tabTemp = new TabPage();
        lblJsonShowParentNodeCaption = new Label();
        lblXmlShowParentNodeCaption = new Label();
        lblTvJsonFileFromCaption = new Label();
        lblTvXMLFileFromCaption = new Label();
        gbFromTypeFile = new GroupBox();
        label9 = new Label();
        rbExcel = new RadioButton();
        rbCsv = new RadioButton();
        tabPage1 = new TabPage();
        pnlCSVTo = new Panel();
        txtCsvFileTo = new TextBox();
        chkCsvUseHeaderTo = new CheckBox();
        cbCsvQuoteTo = new ComboBox();
        lblCsvQuoteTo = new Label();
        cbCsvDelimiterTo = new ComboBox();
        lblCsvDelimiterTo = new Label();
        txtCsvEncodeTo = new TextBox();
        lblCsvEncodeTo = new Label();
        lblCsvFileTo = new Label();
        tabPage2 = new TabPage();
        pnlExcelTo = new Panel();
        txtExcelSheetNameTo = new TextBox();
        lblExcelSheetNameTo = new Label();
        txtExcelFileTo = new TextBox();
        lblExcelFileTo = new Label();
        tabPage3 = new TabPage();
        lblDataUpdate = new Label();
        lblQueryRDB = new Label();
        lblTableRDB = new Label();
        pnlToTable = new Panel();
        btnRefrshTableTo = new Button();
        cbTableTo = new ComboBox();
        btnViewDataTo = new Button();
        lblDataUpdateWay = new Label();
        lblTableTo = new Label();
        gbDataUpdate = new GroupBox();
        btnCustom = new Button();
        btnMerge = new Button();
        rbCustom = new RadioButton();
        rbAppend = new RadioButton();
        rbMerge = new RadioButton();
        tabJsonFrom = new TabPage();
        pnlJsonFrom = new Panel();
        lblJsonFileFrom = new Label();
        cbJsonFileFrom = new ComboBox();
        tabJsonTo = new TabPage();
        lblDownloadRawFileFromWeb = new Label();
        lblDownloadRawFileFromFile = new Label();
        pnlJsonTo = new Panel();
        chkFilenameSameAsSource = new CheckBox();
        chkDownloadRawFile = new CheckBox();
        txtJsonRootKeyTo = new TextBox();
        lblJsonRootKeyTo = new Label();
        txtJsonFileTo = new TextBox();
        lblJsonFileTo = new Label();
        tabPage4 = new TabPage();
        pnlXmlFrom = new Panel();
        btnRetrieveXmlJsonStructureFromFile = new Button();
        btnWebApiWatermark = new Button();
        lblTvXMLJsonFileFrom = new Label();
        chkXmlJsonShowParentNode = new CheckBox();
        chkXmlJsonlUseAttributes = new CheckBox();
        tvXMLJsonFileFrom = new TreeView();
        imgXMLJsonFileFrom = new ImageList(components);
        lblXmlFileFrom = new Label();
        cbXmlFileFrom = new ComboBox();
        tabPage5 = new TabPage();
        pnXmlFromWebInfo = new Panel();
        btnRequestDetail = new Button();
        btnGetWebXmlData = new Button();
        txtFromXMLUrl = new TextBox();
        lblFromXMLUrl = new Label();
        tabXmlTo = new TabPage();
        pnlXmlTo = new Panel();
        txtXmlTableElementTo = new TextBox();
        lblXmlTableElementTo = new Label();
        txtXmlRootElementTo = new TextBox();
        lblXmlRootElementTo = new Label();
        txtXmlFileTo = new TextBox();
        lblXmlFileTo = new Label();
        tabPage6 = new TabPage();
        lblQuerySalesforce = new Label();
        lblTableSalesforce = new Label();
        gbDataUpdateSalesforce = new GroupBox();
        lblSalesforceExternalIdColumnName = new Label();
        cbSalesforceExternalIdColumnName = new ComboBox();
        rbUpsertByExternalID = new RadioButton();
        rbUpsertBySalesforceID = new RadioButton();
        tabPage7 = new TabPage();
        lblTableOdata = new Label();
        txtDescription = new TextBox();
        lblDescription = new Label();
        txtMappingName = new TextBox();
        lblMappingName = new Label();
        dgvDetail = new DataGridView();
        colColumnPKFrom = new DataGridViewImageColumn();
        colColumnNameFrom = new DataGridViewComboBoxColumn();
        colColumnTypeFrom = new DataGridViewTextBoxColumn();
        colMappingTarget = new DataGridViewImageColumn();
        colColumnPKTo = new DataGridViewImageColumn();
        colColumnNameTo = new DataGridViewTextBoxColumn();
        colColumnTypeTo = new DataGridViewTextBoxColumn();
        btnRefresh = new Button();
        gbTo = new GroupBox();
        pnlToTableQueryFile = new Panel();
        label5 = new Label();
        pbLoading = new PictureBox();
        cbConnectionTo = new ComboBox();
        lblConnectionTo = new Label();
        btnSave = new Button();
        dataGridViewImageColumn1 = new DataGridViewImageColumn();
        dataGridViewImageColumn2 = new DataGridViewImageColumn();
        dataGridViewImageColumn3 = new DataGridViewImageColumn();
        btnTestMapping = new Button();
        btnExit = new Button();
        btnAdvancedSetting = new Button();
        lblGroup = new Label();
        cbGroup = new ComboBox();
        btnGroupMente = new Button();
        pnlBackground = new Panel();
        gbFrom.SuspendLayout();
        gbFromTypeSelect.SuspendLayout();
        tcFromType.SuspendLayout();
        tabTable.SuspendLayout();
        pnlWatermarkTimestamp.SuspendLayout();
        ((ISupportInitialize)numTimeOverlap).BeginInit();
        pnlWatermarkSCN.SuspendLayout();
        pnlTableFromIncremental.SuspendLayout();
        pnlFromTable.SuspendLayout();
        gbRetrievalMode.SuspendLayout();
        pnlTableFilterFrom.SuspendLayout();
        tabCustomSql.SuspendLayout();
        tabCsvFrom.SuspendLayout();
        pnlCSVFrom.SuspendLayout();
        tabExcelFrom.SuspendLayout();
        pnlExcelFrom.SuspendLayout();
        tabTemp.SuspendLayout();
        gbFromTypeFile.SuspendLayout();
        tabPage1.SuspendLayout();
        pnlCSVTo.SuspendLayout();
        tabPage2.SuspendLayout();
        pnlExcelTo.SuspendLayout();
        tabPage3.SuspendLayout();
        pnlToTable.SuspendLayout();
        gbDataUpdate.SuspendLayout();
        tabJsonFrom.SuspendLayout();
        pnlJsonFrom.SuspendLayout();
        tabJsonTo.SuspendLayout();
        pnlJsonTo.SuspendLayout();
        tabPage4.SuspendLayout();
        pnlXmlFrom.SuspendLayout();
        tabPage5.SuspendLayout();
        pnXmlFromWebInfo.SuspendLayout();
        tabXmlTo.SuspendLayout();
        pnlXmlTo.SuspendLayout();
        tabPage6.SuspendLayout();
        gbDataUpdateSalesforce.SuspendLayout();
        tabPage7.SuspendLayout();
        ((ISupportInitialize)dgvDetail).BeginInit();
        gbTo.SuspendLayout();
        ((ISupportInitialize)pbLoading).BeginInit();
        SuspendLayout();
        // 
        // gbFrom
        // 
        gbFrom.BackColor = Color.FromArgb(245, 250, 255);
        gbFrom.Controls.Add(pnlFromTableQueryFile);
        gbFrom.Controls.Add(label4);
        gbFrom.Controls.Add(btnViewDataFrom);
        gbFrom.Controls.Add(cbConnectionFrom);
        gbFrom.Controls.Add(lblConnectionFrom);
        gbFrom.Controls.Add(gbFromTypeSelect);
        resources.ApplyResources(gbFrom, "gbFrom");
        gbFrom.Name = "gbFrom";
        gbFrom.TabStop = false;
        // 
        // pnlFromTableQueryFile
        // 
        resources.ApplyResources(pnlFromTableQueryFile, "pnlFromTableQueryFile");
        pnlFromTableQueryFile.Name = "pnlFromTableQueryFile";
        // 
        // label4
        // 
        resources.ApplyResources(label4, "label4");
        label4.ForeColor = Color.FromArgb(15, 108, 189);
        label4.Name = "label4";
        // 
        // btnViewDataFrom
        // 
        resources.ApplyResources(btnViewDataFrom, "btnViewDataFrom");
        btnViewDataFrom.Name = "btnViewDataFrom";
        btnViewDataFrom.UseVisualStyleBackColor = true;
        btnViewDataFrom.Click += btnViewDataFrom_Click;
        // 
        // cbConnectionFrom
        // 
        cbConnectionFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbConnectionFrom, "cbConnectionFrom");
        cbConnectionFrom.FormattingEnabled = true;
        cbConnectionFrom.Name = "cbConnectionFrom";
        cbConnectionFrom.Tag = "";
        cbConnectionFrom.SelectedValueChanged += cbConnectionFrom_SelectedValueChanged;
        // 
        // lblConnectionFrom
        // 
        resources.ApplyResources(lblConnectionFrom, "lblConnectionFrom");
        lblConnectionFrom.Name = "lblConnectionFrom";
        lblConnectionFrom.Tag = "";
        // 
        // gbFromTypeSelect
        // 
        gbFromTypeSelect.Controls.Add(btnBindValueSource);
        gbFromTypeSelect.Controls.Add(lblFromType);
        gbFromTypeSelect.Controls.Add(rbCustomSql);
        gbFromTypeSelect.Controls.Add(rbTable);
        resources.ApplyResources(gbFromTypeSelect, "gbFromTypeSelect");
        gbFromTypeSelect.Name = "gbFromTypeSelect";
        gbFromTypeSelect.TabStop = false;
        gbFromTypeSelect.Tag = "";
        // 
        // btnBindValueSource
        // 
        resources.ApplyResources(btnBindValueSource, "btnBindValueSource");
        btnBindValueSource.Name = "btnBindValueSource";
        btnBindValueSource.Tag = "\t";
        btnBindValueSource.UseVisualStyleBackColor = true;
        btnBindValueSource.Click += btnBindValueSource_Click;
        // 
        // lblFromType
        // 
        resources.ApplyResources(lblFromType, "lblFromType");
        lblFromType.Name = "lblFromType";
        lblFromType.Tag = "";
        // 
        // rbCustomSql
        // 
        resources.ApplyResources(rbCustomSql, "rbCustomSql");
        rbCustomSql.Name = "rbCustomSql";
        rbCustomSql.TabStop = true;
        rbCustomSql.UseVisualStyleBackColor = true;
        // 
        // rbTable
        // 
        resources.ApplyResources(rbTable, "rbTable");
        rbTable.Checked = true;
        rbTable.Name = "rbTable";
        rbTable.TabStop = true;
        rbTable.UseVisualStyleBackColor = true;
        rbTable.CheckedChanged += rbTable_CheckedChanged;
        // 
        // tcFromType
        // 
        resources.ApplyResources(tcFromType, "tcFromType");
        tcFromType.Controls.Add(tabTable);
        tcFromType.Controls.Add(tabCustomSql);
        tcFromType.Controls.Add(tabCsvFrom);
        tcFromType.Controls.Add(tabExcelFrom);
        tcFromType.Controls.Add(tabTemp);
        tcFromType.Controls.Add(tabPage1);
        tcFromType.Controls.Add(tabPage2);
        tcFromType.Controls.Add(tabPage3);
        tcFromType.Controls.Add(tabJsonFrom);
        tcFromType.Controls.Add(tabJsonTo);
        tcFromType.Controls.Add(tabPage4);
        tcFromType.Controls.Add(tabPage5);
        tcFromType.Controls.Add(tabXmlTo);
        tcFromType.Controls.Add(tabPage6);
        tcFromType.Controls.Add(tabPage7);
        tcFromType.Name = "tcFromType";
        tcFromType.SelectedIndex = 0;
        // 
        // tabTable
        // 
        tabTable.BackColor = SystemColors.Control;
        tabTable.Controls.Add(pnlWatermarkTimestamp);
        tabTable.Controls.Add(pnlWatermarkSCN);
        tabTable.Controls.Add(pnlTableFromIncremental);
        tabTable.Controls.Add(pnlFromTable);
        resources.ApplyResources(tabTable, "tabTable");
        tabTable.Name = "tabTable";
        // 
        // pnlWatermarkTimestamp
        // 
        pnlWatermarkTimestamp.Controls.Add(label3);
        pnlWatermarkTimestamp.Controls.Add(numTimeOverlap);
        pnlWatermarkTimestamp.Controls.Add(label8);
        pnlWatermarkTimestamp.Controls.Add(lblLastWatermarkTimestampValue);
        pnlWatermarkTimestamp.Controls.Add(lblLastWatermark);
        resources.ApplyResources(pnlWatermarkTimestamp, "pnlWatermarkTimestamp");
        pnlWatermarkTimestamp.Name = "pnlWatermarkTimestamp";
        // 
        // label3
        // 
        resources.ApplyResources(label3, "label3");
        label3.Name = "label3";
        // 
        // numTimeOverlap
        // 
        numTimeOverlap.Increment = new decimal(new int[] { 30, 0, 0, 0 });
        resources.ApplyResources(numTimeOverlap, "numTimeOverlap");
        numTimeOverlap.Maximum = new decimal(new int[] { 864000, 0, 0, 0 });
        numTimeOverlap.Name = "numTimeOverlap";
        // 
        // label8
        // 
        resources.ApplyResources(label8, "label8");
        label8.Name = "label8";
        // 
        // lblLastWatermarkTimestampValue
        // 
        resources.ApplyResources(lblLastWatermarkTimestampValue, "lblLastWatermarkTimestampValue");
        lblLastWatermarkTimestampValue.BackColor = Color.White;
        lblLastWatermarkTimestampValue.BorderStyle = BorderStyle.Fixed3D;
        lblLastWatermarkTimestampValue.Name = "lblLastWatermarkTimestampValue";
        // 
        // lblLastWatermark
        // 
        resources.ApplyResources(lblLastWatermark, "lblLastWatermark");
        lblLastWatermark.Name = "lblLastWatermark";
        // 
        // pnlWatermarkSCN
        // 
        pnlWatermarkSCN.Controls.Add(lblLastWatermarkSCNValue);
        pnlWatermarkSCN.Controls.Add(lblLastWatermarkSCNSaveAt);
        pnlWatermarkSCN.Controls.Add(lblLastWatermarkSCN);
        pnlWatermarkSCN.Controls.Add(lblLastWatermarkSCNSaveAtCaption);
        resources.ApplyResources(pnlWatermarkSCN, "pnlWatermarkSCN");
        pnlWatermarkSCN.Name = "pnlWatermarkSCN";
        // 
        // lblLastWatermarkSCNValue
        // 
        resources.ApplyResources(lblLastWatermarkSCNValue, "lblLastWatermarkSCNValue");
        lblLastWatermarkSCNValue.BackColor = Color.White;
        lblLastWatermarkSCNValue.BorderStyle = BorderStyle.Fixed3D;
        lblLastWatermarkSCNValue.Name = "lblLastWatermarkSCNValue";
        // 
        // lblLastWatermarkSCNSaveAt
        // 
        resources.ApplyResources(lblLastWatermarkSCNSaveAt, "lblLastWatermarkSCNSaveAt");
        lblLastWatermarkSCNSaveAt.BackColor = Color.White;
        lblLastWatermarkSCNSaveAt.BorderStyle = BorderStyle.Fixed3D;
        lblLastWatermarkSCNSaveAt.Name = "lblLastWatermarkSCNSaveAt";
        // 
        // lblLastWatermarkSCN
        // 
        resources.ApplyResources(lblLastWatermarkSCN, "lblLastWatermarkSCN");
        lblLastWatermarkSCN.Name = "lblLastWatermarkSCN";
        // 
        // lblLastWatermarkSCNSaveAtCaption
        // 
        resources.ApplyResources(lblLastWatermarkSCNSaveAtCaption, "lblLastWatermarkSCNSaveAtCaption");
        lblLastWatermarkSCNSaveAtCaption.Name = "lblLastWatermarkSCNSaveAtCaption";
        // 
        // pnlTableFromIncremental
        // 
        pnlTableFromIncremental.Controls.Add(btnFilter);
        pnlTableFromIncremental.Controls.Add(cbFromIncrementalTimeZone);
        pnlTableFromIncremental.Controls.Add(btnSetUpdateDateTime);
        pnlTableFromIncremental.Controls.Add(lblFromIncrementalUpdatedColumns);
        pnlTableFromIncremental.Controls.Add(cbFromIncrementalUpdatedColumns);
        resources.ApplyResources(pnlTableFromIncremental, "pnlTableFromIncremental");
        pnlTableFromIncremental.Name = "pnlTableFromIncremental";
        // 
        // btnFilter
        // 
        resources.ApplyResources(btnFilter, "btnFilter");
        btnFilter.Name = "btnFilter";
        btnFilter.UseVisualStyleBackColor = true;
        btnFilter.Click += btnFilter_Click;
        // 
        // cbFromIncrementalTimeZone
        // 
        cbFromIncrementalTimeZone.DropDownStyle = ComboBoxStyle.DropDownList;
        cbFromIncrementalTimeZone.DropDownWidth = 280;
        resources.ApplyResources(cbFromIncrementalTimeZone, "cbFromIncrementalTimeZone");
        cbFromIncrementalTimeZone.FormattingEnabled = true;
        cbFromIncrementalTimeZone.Name = "cbFromIncrementalTimeZone";
        // 
        // btnSetUpdateDateTime
        // 
        resources.ApplyResources(btnSetUpdateDateTime, "btnSetUpdateDateTime");
        btnSetUpdateDateTime.Name = "btnSetUpdateDateTime";
        btnSetUpdateDateTime.UseVisualStyleBackColor = true;
        btnSetUpdateDateTime.Click += btnSetUpdateDateTime_Click;
        // 
        // lblFromIncrementalUpdatedColumns
        // 
        resources.ApplyResources(lblFromIncrementalUpdatedColumns, "lblFromIncrementalUpdatedColumns");
        lblFromIncrementalUpdatedColumns.Name = "lblFromIncrementalUpdatedColumns";
        // 
        // cbFromIncrementalUpdatedColumns
        // 
        cbFromIncrementalUpdatedColumns.DropDownStyle = ComboBoxStyle.DropDownList;
        cbFromIncrementalUpdatedColumns.DropDownWidth = 450;
        resources.ApplyResources(cbFromIncrementalUpdatedColumns, "cbFromIncrementalUpdatedColumns");
        cbFromIncrementalUpdatedColumns.FormattingEnabled = true;
        cbFromIncrementalUpdatedColumns.Name = "cbFromIncrementalUpdatedColumns";
        cbFromIncrementalUpdatedColumns.SelectedIndexChanged += cbFromIncrementalUpdatedColumns_SelectedIndexChanged;
        // 
        // rbTableFromAllData
        // 
        resources.ApplyResources(rbTableFromAllData, "rbTableFromAllData");
        rbTableFromAllData.Name = "rbTableFromAllData";
        rbTableFromAllData.UseVisualStyleBackColor = true;
        rbTableFromAllData.CheckedChanged += rbTableFromFilter_CheckedChanged;
        // 
        // pnlFromTable
        // 
        pnlFromTable.Controls.Add(gbRetrievalMode);
        pnlFromTable.Controls.Add(btnRefrshTableFrom);
        pnlFromTable.Controls.Add(cbTableFrom);
        pnlFromTable.Controls.Add(lblTableFrom);
        resources.ApplyResources(pnlFromTable, "pnlFromTable");
        pnlFromTable.Name = "pnlFromTable";
        // 
        // gbRetrievalMode
        // 
        gbRetrievalMode.Controls.Add(pnlTableFilterFrom);
        gbRetrievalMode.Controls.Add(rbTableFromAllData);
        gbRetrievalMode.Controls.Add(rbTableFromIncremental);
        gbRetrievalMode.Controls.Add(label1);
        gbRetrievalMode.Controls.Add(rbTableFromFilter);
        resources.ApplyResources(gbRetrievalMode, "gbRetrievalMode");
        gbRetrievalMode.Name = "gbRetrievalMode";
        gbRetrievalMode.TabStop = false;
        gbRetrievalMode.Tag = "";
        // 
        // pnlTableFilterFrom
        // 
        pnlTableFilterFrom.BackColor = Color.FromArgb(235, 244, 253);
        pnlTableFilterFrom.Controls.Add(btnCloseFilter);
        pnlTableFilterFrom.Controls.Add(label2);
        pnlTableFilterFrom.Controls.Add(txtTableFilterFrom);
        resources.ApplyResources(pnlTableFilterFrom, "pnlTableFilterFrom");
        pnlTableFilterFrom.Name = "pnlTableFilterFrom";
        // 
        // btnCloseFilter
        // 
        resources.ApplyResources(btnCloseFilter, "btnCloseFilter");
        btnCloseFilter.Name = "btnCloseFilter";
        btnCloseFilter.UseVisualStyleBackColor = true;
        btnCloseFilter.Click += btnCloseFilter_Click;
        // 
        // label2
        // 
        resources.ApplyResources(label2, "label2");
        label2.ForeColor = Color.FromArgb(64, 64, 64);
        label2.Name = "label2";
        // 
        // txtTableFilterFrom
        // 
        txtTableFilterFrom.BorderStyle = BorderStyle.None;
        resources.ApplyResources(txtTableFilterFrom, "txtTableFilterFrom");
        txtTableFilterFrom.Name = "txtTableFilterFrom";
        txtTableFilterFrom.TextChanged += txtCustomSqlFrom_TextChanged;
        // 
        // rbTableFromIncremental
        // 
        resources.ApplyResources(rbTableFromIncremental, "rbTableFromIncremental");
        rbTableFromIncremental.Name = "rbTableFromIncremental";
        rbTableFromIncremental.UseVisualStyleBackColor = true;
        rbTableFromIncremental.CheckedChanged += rbTableFromFilter_CheckedChanged;
        // 
        // label1
        // 
        resources.ApplyResources(label1, "label1");
        label1.Name = "label1";
        label1.Tag = "";
        // 
        // rbTableFromFilter
        // 
        resources.ApplyResources(rbTableFromFilter, "rbTableFromFilter");
        rbTableFromFilter.Checked = true;
        rbTableFromFilter.Name = "rbTableFromFilter";
        rbTableFromFilter.TabStop = true;
        rbTableFromFilter.UseVisualStyleBackColor = true;
        rbTableFromFilter.CheckedChanged += rbTableFromFilter_CheckedChanged;
        // 
        // btnRefrshTableFrom
        // 
        btnRefrshTableFrom.BackgroundImage = Properties.Resources.refresh;
        resources.ApplyResources(btnRefrshTableFrom, "btnRefrshTableFrom");
        btnRefrshTableFrom.Name = "btnRefrshTableFrom";
        btnRefrshTableFrom.UseVisualStyleBackColor = true;
        btnRefrshTableFrom.Click += btnRefrshTableFrom_Click;
        // 
        // cbTableFrom
        // 
        cbTableFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        cbTableFrom.DropDownWidth = 500;
        resources.ApplyResources(cbTableFrom, "cbTableFrom");
        cbTableFrom.FormattingEnabled = true;
        cbTableFrom.Name = "cbTableFrom";
        // 
        // lblTableFrom
        // 
        resources.ApplyResources(lblTableFrom, "lblTableFrom");
        lblTableFrom.Name = "lblTableFrom";
        lblTableFrom.Tag = "";
        // 
        // tabCustomSql
        // 
        tabCustomSql.Controls.Add(txtCustomSqlFrom);
        resources.ApplyResources(tabCustomSql, "tabCustomSql");
        tabCustomSql.Name = "tabCustomSql";
        tabCustomSql.UseVisualStyleBackColor = true;
        // 
        // txtCustomSqlFrom
        // 
        txtCustomSqlFrom.BorderStyle = BorderStyle.None;
        resources.ApplyResources(txtCustomSqlFrom, "txtCustomSqlFrom");
        txtCustomSqlFrom.Name = "txtCustomSqlFrom";
        txtCustomSqlFrom.Tag = "custom query";
        txtCustomSqlFrom.TextChanged += txtCustomSqlFrom_TextChanged;
        // 
        // tabCsvFrom
        // 
        tabCsvFrom.Controls.Add(pnlCSVFrom);
        tabCsvFrom.Controls.Add(cbCsvFileFrom);
        resources.ApplyResources(tabCsvFrom, "tabCsvFrom");
        tabCsvFrom.Name = "tabCsvFrom";
        tabCsvFrom.UseVisualStyleBackColor = true;
        // 
        // pnlCSVFrom
        // 
        pnlCSVFrom.Controls.Add(txtCsvStartRow);
        pnlCSVFrom.Controls.Add(lblCsvStartRow);
        pnlCSVFrom.Controls.Add(txtCsvExcelJsonXmlFileFrom);
        pnlCSVFrom.Controls.Add(btnRetrieveCsvXmlStructureFromFile);
        pnlCSVFrom.Controls.Add(lvCsvExcelColumns);
        pnlCSVFrom.Controls.Add(lblCsvExcelColumnList);
        pnlCSVFrom.Controls.Add(btnFileDetail);
        pnlCSVFrom.Controls.Add(chkCsvUseHeaderFrom);
        pnlCSVFrom.Controls.Add(txtCsvEncodeFrom);
        pnlCSVFrom.Controls.Add(lblCsvEncodeFrom);
        pnlCSVFrom.Controls.Add(lblCsvFileFrom);
        resources.ApplyResources(pnlCSVFrom, "pnlCSVFrom");
        pnlCSVFrom.Name = "pnlCSVFrom";
        pnlCSVFrom.VisibleChanged += pnFromWebInfo_VisibleChanged;
        // 
        // txtCsvStartRow
        // 
        resources.ApplyResources(txtCsvStartRow, "txtCsvStartRow");
        txtCsvStartRow.Name = "txtCsvStartRow";
        txtCsvStartRow.Tag = "";
        // 
        // lblCsvStartRow
        // 
        resources.ApplyResources(lblCsvStartRow, "lblCsvStartRow");
        lblCsvStartRow.Name = "lblCsvStartRow";
        // 
        // txtCsvExcelJsonXmlFileFrom
        // 
        resources.ApplyResources(txtCsvExcelJsonXmlFileFrom, "txtCsvExcelJsonXmlFileFrom");
        txtCsvExcelJsonXmlFileFrom.Name = "txtCsvExcelJsonXmlFileFrom";
        txtCsvExcelJsonXmlFileFrom.Tag = "マッピング名";
        // 
        // btnRetrieveCsvXmlStructureFromFile
        // 
        resources.ApplyResources(btnRetrieveCsvXmlStructureFromFile, "btnRetrieveCsvXmlStructureFromFile");
        btnRetrieveCsvXmlStructureFromFile.Name = "btnRetrieveCsvXmlStructureFromFile";
        btnRetrieveCsvXmlStructureFromFile.UseVisualStyleBackColor = true;
        btnRetrieveCsvXmlStructureFromFile.Click += btnRetrieveCsvXmlStructureFromFile_Click;
        // 
        // lvCsvExcelColumns
        // 
        lvCsvExcelColumns.BorderStyle = BorderStyle.None;
        lvCsvExcelColumns.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
        lvCsvExcelColumns.HeaderStyle = ColumnHeaderStyle.None;
        lvCsvExcelColumns.HideSelection = false;
        resources.ApplyResources(lvCsvExcelColumns, "lvCsvExcelColumns");
        lvCsvExcelColumns.Name = "lvCsvExcelColumns";
        lvCsvExcelColumns.UseCompatibleStateImageBehavior = false;
        lvCsvExcelColumns.View = View.Details;
        // 
        // columnHeader1
        // 
        resources.ApplyResources(columnHeader1, "columnHeader1");
        // 
        // lblCsvExcelColumnList
        // 
        resources.ApplyResources(lblCsvExcelColumnList, "lblCsvExcelColumnList");
        lblCsvExcelColumnList.Name = "lblCsvExcelColumnList";
        // 
        // btnFileDetail
        // 
        resources.ApplyResources(btnFileDetail, "btnFileDetail");
        btnFileDetail.Name = "btnFileDetail";
        btnFileDetail.UseVisualStyleBackColor = true;
        btnFileDetail.Click += btnFileDetail_Click;
        // 
        // chkCsvUseHeaderFrom
        // 
        resources.ApplyResources(chkCsvUseHeaderFrom, "chkCsvUseHeaderFrom");
        chkCsvUseHeaderFrom.Checked = true;
        chkCsvUseHeaderFrom.CheckState = CheckState.Checked;
        chkCsvUseHeaderFrom.Name = "chkCsvUseHeaderFrom";
        chkCsvUseHeaderFrom.UseVisualStyleBackColor = true;
        // 
        // txtCsvEncodeFrom
        // 
        resources.ApplyResources(txtCsvEncodeFrom, "txtCsvEncodeFrom");
        txtCsvEncodeFrom.Name = "txtCsvEncodeFrom";
        txtCsvEncodeFrom.Tag = "";
        // 
        // lblCsvEncodeFrom
        // 
        resources.ApplyResources(lblCsvEncodeFrom, "lblCsvEncodeFrom");
        lblCsvEncodeFrom.Name = "lblCsvEncodeFrom";
        // 
        // lblCsvFileFrom
        // 
        resources.ApplyResources(lblCsvFileFrom, "lblCsvFileFrom");
        lblCsvFileFrom.Name = "lblCsvFileFrom";
        lblCsvFileFrom.Tag = "";
        // 
        // cbCsvFileFrom
        // 
        cbCsvFileFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbCsvFileFrom, "cbCsvFileFrom");
        cbCsvFileFrom.FormattingEnabled = true;
        cbCsvFileFrom.Name = "cbCsvFileFrom";
        // 
        // tabExcelFrom
        // 
        tabExcelFrom.Controls.Add(pnlExcelFrom);
        tabExcelFrom.Controls.Add(cbExcelFileFrom);
        resources.ApplyResources(tabExcelFrom, "tabExcelFrom");
        tabExcelFrom.Name = "tabExcelFrom";
        tabExcelFrom.UseVisualStyleBackColor = true;
        // 
        // pnlExcelFrom
        // 
        pnlExcelFrom.Controls.Add(txtExcelStartRow);
        pnlExcelFrom.Controls.Add(lblExcelStartRow);
        pnlExcelFrom.Controls.Add(chkExcelUseHeaderFrom);
        pnlExcelFrom.Controls.Add(txtExcelEncodeFrom);
        pnlExcelFrom.Controls.Add(lblExcelEncodeFrom);
        pnlExcelFrom.Controls.Add(cbExcelSheetFrom);
        pnlExcelFrom.Controls.Add(lblExcelSheetFrom);
        pnlExcelFrom.Controls.Add(lblExcelFileFrom);
        resources.ApplyResources(pnlExcelFrom, "pnlExcelFrom");
        pnlExcelFrom.Name = "pnlExcelFrom";
        pnlExcelFrom.VisibleChanged += pnFromWebInfo_VisibleChanged;
        // 
        // txtExcelStartRow
        // 
        resources.ApplyResources(txtExcelStartRow, "txtExcelStartRow");
        txtExcelStartRow.Name = "txtExcelStartRow";
        txtExcelStartRow.Tag = "";
        // 
        // lblExcelStartRow
        // 
        resources.ApplyResources(lblExcelStartRow, "lblExcelStartRow");
        lblExcelStartRow.Name = "lblExcelStartRow";
        // 
        // chkExcelUseHeaderFrom
        // 
        resources.ApplyResources(chkExcelUseHeaderFrom, "chkExcelUseHeaderFrom");
        chkExcelUseHeaderFrom.Checked = true;
        chkExcelUseHeaderFrom.CheckState = CheckState.Checked;
        chkExcelUseHeaderFrom.Name = "chkExcelUseHeaderFrom";
        chkExcelUseHeaderFrom.UseVisualStyleBackColor = true;
        // 
        // txtExcelEncodeFrom
        // 
        resources.ApplyResources(txtExcelEncodeFrom, "txtExcelEncodeFrom");
        txtExcelEncodeFrom.Name = "txtExcelEncodeFrom";
        txtExcelEncodeFrom.Tag = "";
        // 
        // lblExcelEncodeFrom
        // 
        resources.ApplyResources(lblExcelEncodeFrom, "lblExcelEncodeFrom");
        lblExcelEncodeFrom.Name = "lblExcelEncodeFrom";
        // 
        // cbExcelSheetFrom
        // 
        cbExcelSheetFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbExcelSheetFrom, "cbExcelSheetFrom");
        cbExcelSheetFrom.FormattingEnabled = true;
        cbExcelSheetFrom.Items.AddRange(new object[] { resources.GetString("cbExcelSheetFrom.Items"), resources.GetString("cbExcelSheetFrom.Items1") });
        cbExcelSheetFrom.Name = "cbExcelSheetFrom";
        // 
        // lblExcelSheetFrom
        // 
        resources.ApplyResources(lblExcelSheetFrom, "lblExcelSheetFrom");
        lblExcelSheetFrom.Name = "lblExcelSheetFrom";
        // 
        // lblExcelFileFrom
        // 
        resources.ApplyResources(lblExcelFileFrom, "lblExcelFileFrom");
        lblExcelFileFrom.Name = "lblExcelFileFrom";
        lblExcelFileFrom.Tag = "";
        // 
        // cbExcelFileFrom
        // 
        cbExcelFileFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbExcelFileFrom, "cbExcelFileFrom");
        cbExcelFileFrom.FormattingEnabled = true;
        cbExcelFileFrom.Name = "cbExcelFileFrom";
        // 
        // tabTemp
        // 
        tabTemp.Controls.Add(lblJsonShowParentNodeCaption);
        tabTemp.Controls.Add(lblXmlShowParentNodeCaption);
        tabTemp.Controls.Add(lblTvJsonFileFromCaption);
        tabTemp.Controls.Add(lblTvXMLFileFromCaption);
        tabTemp.Controls.Add(gbFromTypeFile);
        resources.ApplyResources(tabTemp, "tabTemp");
        tabTemp.Name = "tabTemp";
        tabTemp.UseVisualStyleBackColor = true;
        // 
        // lblJsonShowParentNodeCaption
        // 
        resources.ApplyResources(lblJsonShowParentNodeCaption, "lblJsonShowParentNodeCaption");
        lblJsonShowParentNodeCaption.Name = "lblJsonShowParentNodeCaption";
        lblJsonShowParentNodeCaption.Tag = "";
        // 
        // lblXmlShowParentNodeCaption
        // 
        resources.ApplyResources(lblXmlShowParentNodeCaption, "lblXmlShowParentNodeCaption");
        lblXmlShowParentNodeCaption.Name = "lblXmlShowParentNodeCaption";
        lblXmlShowParentNodeCaption.Tag = "";
        // 
        // lblTvJsonFileFromCaption
        // 
        resources.ApplyResources(lblTvJsonFileFromCaption, "lblTvJsonFileFromCaption");
        lblTvJsonFileFromCaption.Name = "lblTvJsonFileFromCaption";
        lblTvJsonFileFromCaption.Tag = "";
        // 
        // lblTvXMLFileFromCaption
        // 
        resources.ApplyResources(lblTvXMLFileFromCaption, "lblTvXMLFileFromCaption");
        lblTvXMLFileFromCaption.Name = "lblTvXMLFileFromCaption";
        lblTvXMLFileFromCaption.Tag = "";
        // 
        // gbFromTypeFile
        // 
        gbFromTypeFile.Controls.Add(label9);
        gbFromTypeFile.Controls.Add(rbExcel);
        gbFromTypeFile.Controls.Add(rbCsv);
        resources.ApplyResources(gbFromTypeFile, "gbFromTypeFile");
        gbFromTypeFile.Name = "gbFromTypeFile";
        gbFromTypeFile.TabStop = false;
        gbFromTypeFile.Tag = "";
        // 
        // label9
        // 
        resources.ApplyResources(label9, "label9");
        label9.Name = "label9";
        label9.Tag = "";
        // 
        // rbExcel
        // 
        resources.ApplyResources(rbExcel, "rbExcel");
        rbExcel.Name = "rbExcel";
        rbExcel.TabStop = true;
        rbExcel.UseVisualStyleBackColor = true;
        rbExcel.CheckedChanged += rbTable_CheckedChanged;
        // 
        // rbCsv
        // 
        resources.ApplyResources(rbCsv, "rbCsv");
        rbCsv.Checked = true;
        rbCsv.Name = "rbCsv";
        rbCsv.TabStop = true;
        rbCsv.UseVisualStyleBackColor = true;
        rbCsv.CheckedChanged += rbTable_CheckedChanged;
        // 
        // tabPage1
        // 
        tabPage1.Controls.Add(pnlCSVTo);
        resources.ApplyResources(tabPage1, "tabPage1");
        tabPage1.Name = "tabPage1";
        tabPage1.UseVisualStyleBackColor = true;
        // 
        // pnlCSVTo
        // 
        pnlCSVTo.Controls.Add(txtCsvFileTo);
        pnlCSVTo.Controls.Add(chkCsvUseHeaderTo);
        pnlCSVTo.Controls.Add(cbCsvQuoteTo);
        pnlCSVTo.Controls.Add(lblCsvQuoteTo);
        pnlCSVTo.Controls.Add(cbCsvDelimiterTo);
        pnlCSVTo.Controls.Add(lblCsvDelimiterTo);
        pnlCSVTo.Controls.Add(txtCsvEncodeTo);
        pnlCSVTo.Controls.Add(lblCsvEncodeTo);
        pnlCSVTo.Controls.Add(lblCsvFileTo);
        resources.ApplyResources(pnlCSVTo, "pnlCSVTo");
        pnlCSVTo.Name = "pnlCSVTo";
        pnlCSVTo.VisibleChanged += pnlJsonTo_VisibleChanged;
        // 
        // txtCsvFileTo
        // 
        resources.ApplyResources(txtCsvFileTo, "txtCsvFileTo");
        txtCsvFileTo.Name = "txtCsvFileTo";
        txtCsvFileTo.Tag = "マッピング名";
        // 
        // chkCsvUseHeaderTo
        // 
        resources.ApplyResources(chkCsvUseHeaderTo, "chkCsvUseHeaderTo");
        chkCsvUseHeaderTo.Checked = true;
        chkCsvUseHeaderTo.CheckState = CheckState.Checked;
        chkCsvUseHeaderTo.Name = "chkCsvUseHeaderTo";
        chkCsvUseHeaderTo.UseVisualStyleBackColor = true;
        // 
        // cbCsvQuoteTo
        // 
        cbCsvQuoteTo.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbCsvQuoteTo, "cbCsvQuoteTo");
        cbCsvQuoteTo.FormattingEnabled = true;
        cbCsvQuoteTo.Items.AddRange(new object[] { resources.GetString("cbCsvQuoteTo.Items"), resources.GetString("cbCsvQuoteTo.Items1") });
        cbCsvQuoteTo.Name = "cbCsvQuoteTo";
        // 
        // lblCsvQuoteTo
        // 
        resources.ApplyResources(lblCsvQuoteTo, "lblCsvQuoteTo");
        lblCsvQuoteTo.Name = "lblCsvQuoteTo";
        // 
        // cbCsvDelimiterTo
        // 
        cbCsvDelimiterTo.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbCsvDelimiterTo, "cbCsvDelimiterTo");
        cbCsvDelimiterTo.FormattingEnabled = true;
        cbCsvDelimiterTo.Items.AddRange(new object[] { resources.GetString("cbCsvDelimiterTo.Items"), resources.GetString("cbCsvDelimiterTo.Items1") });
        cbCsvDelimiterTo.Name = "cbCsvDelimiterTo";
        // 
        // lblCsvDelimiterTo
        // 
        resources.ApplyResources(lblCsvDelimiterTo, "lblCsvDelimiterTo");
        lblCsvDelimiterTo.Name = "lblCsvDelimiterTo";
        // 
        // txtCsvEncodeTo
        // 
        resources.ApplyResources(txtCsvEncodeTo, "txtCsvEncodeTo");
        txtCsvEncodeTo.Name = "txtCsvEncodeTo";
        txtCsvEncodeTo.Tag = "";
        // 
        // lblCsvEncodeTo
        // 
        resources.ApplyResources(lblCsvEncodeTo, "lblCsvEncodeTo");
        lblCsvEncodeTo.Name = "lblCsvEncodeTo";
        // 
        // lblCsvFileTo
        // 
        resources.ApplyResources(lblCsvFileTo, "lblCsvFileTo");
        lblCsvFileTo.Name = "lblCsvFileTo";
        lblCsvFileTo.Tag = "";
        // 
        // tabPage2
        // 
        tabPage2.Controls.Add(pnlExcelTo);
        resources.ApplyResources(tabPage2, "tabPage2");
        tabPage2.Name = "tabPage2";
        tabPage2.UseVisualStyleBackColor = true;
        // 
        // pnlExcelTo
        // 
        pnlExcelTo.Controls.Add(txtExcelSheetNameTo);
        pnlExcelTo.Controls.Add(lblExcelSheetNameTo);
        pnlExcelTo.Controls.Add(txtExcelFileTo);
        pnlExcelTo.Controls.Add(lblExcelFileTo);
        resources.ApplyResources(pnlExcelTo, "pnlExcelTo");
        pnlExcelTo.Name = "pnlExcelTo";
        pnlExcelTo.VisibleChanged += pnlJsonTo_VisibleChanged;
        // 
        // txtExcelSheetNameTo
        // 
        resources.ApplyResources(txtExcelSheetNameTo, "txtExcelSheetNameTo");
        txtExcelSheetNameTo.Name = "txtExcelSheetNameTo";
        txtExcelSheetNameTo.Tag = "";
        // 
        // lblExcelSheetNameTo
        // 
        resources.ApplyResources(lblExcelSheetNameTo, "lblExcelSheetNameTo");
        lblExcelSheetNameTo.Name = "lblExcelSheetNameTo";
        // 
        // txtExcelFileTo
        // 
        resources.ApplyResources(txtExcelFileTo, "txtExcelFileTo");
        txtExcelFileTo.Name = "txtExcelFileTo";
        txtExcelFileTo.Tag = "マッピング名";
        // 
        // lblExcelFileTo
        // 
        resources.ApplyResources(lblExcelFileTo, "lblExcelFileTo");
        lblExcelFileTo.Name = "lblExcelFileTo";
        lblExcelFileTo.Tag = "";
        // 
        // tabPage3
        // 
        tabPage3.Controls.Add(lblDataUpdate);
        tabPage3.Controls.Add(lblQueryRDB);
        tabPage3.Controls.Add(lblTableRDB);
        tabPage3.Controls.Add(pnlToTable);
        resources.ApplyResources(tabPage3, "tabPage3");
        tabPage3.Name = "tabPage3";
        tabPage3.UseVisualStyleBackColor = true;
        // 
        // lblDataUpdate
        // 
        lblDataUpdate.BackColor = Color.Transparent;
        resources.ApplyResources(lblDataUpdate, "lblDataUpdate");
        lblDataUpdate.Name = "lblDataUpdate";
        // 
        // lblQueryRDB
        // 
        resources.ApplyResources(lblQueryRDB, "lblQueryRDB");
        lblQueryRDB.Name = "lblQueryRDB";
        lblQueryRDB.Tag = "Query";
        // 
        // lblTableRDB
        // 
        resources.ApplyResources(lblTableRDB, "lblTableRDB");
        lblTableRDB.Name = "lblTableRDB";
        lblTableRDB.Tag = "Table";
        // 
        // pnlToTable
        // 
        pnlToTable.Controls.Add(btnRefrshTableTo);
        pnlToTable.Controls.Add(cbTableTo);
        pnlToTable.Controls.Add(btnViewDataTo);
        pnlToTable.Controls.Add(lblDataUpdateWay);
        pnlToTable.Controls.Add(lblTableTo);
        pnlToTable.Controls.Add(gbDataUpdate);
        resources.ApplyResources(pnlToTable, "pnlToTable");
        pnlToTable.Name = "pnlToTable";
        // 
        // btnRefrshTableTo
        // 
        btnRefrshTableTo.BackgroundImage = Properties.Resources.refresh;
        resources.ApplyResources(btnRefrshTableTo, "btnRefrshTableTo");
        btnRefrshTableTo.Name = "btnRefrshTableTo";
        btnRefrshTableTo.UseVisualStyleBackColor = true;
        btnRefrshTableTo.Click += btnRefrshTableTo_Click;
        // 
        // cbTableTo
        // 
        cbTableTo.DropDownStyle = ComboBoxStyle.DropDownList;
        cbTableTo.DropDownWidth = 500;
        resources.ApplyResources(cbTableTo, "cbTableTo");
        cbTableTo.FormattingEnabled = true;
        cbTableTo.Name = "cbTableTo";
        // 
        // btnViewDataTo
        // 
        resources.ApplyResources(btnViewDataTo, "btnViewDataTo");
        btnViewDataTo.Name = "btnViewDataTo";
        btnViewDataTo.UseVisualStyleBackColor = true;
        btnViewDataTo.Click += btnViewDataTo_Click;
        // 
        // lblDataUpdateWay
        // 
        resources.ApplyResources(lblDataUpdateWay, "lblDataUpdateWay");
        lblDataUpdateWay.Name = "lblDataUpdateWay";
        lblDataUpdateWay.Tag = "";
        // 
        // lblTableTo
        // 
        resources.ApplyResources(lblTableTo, "lblTableTo");
        lblTableTo.Name = "lblTableTo";
        lblTableTo.Tag = "ターゲットテーブル";
        // 
        // gbDataUpdate
        // 
        gbDataUpdate.Controls.Add(btnCustom);
        gbDataUpdate.Controls.Add(btnMerge);
        gbDataUpdate.Controls.Add(rbCustom);
        gbDataUpdate.Controls.Add(rbAppend);
        gbDataUpdate.Controls.Add(rbMerge);
        resources.ApplyResources(gbDataUpdate, "gbDataUpdate");
        gbDataUpdate.Name = "gbDataUpdate";
        gbDataUpdate.TabStop = false;
        // 
        // btnCustom
        // 
        btnCustom.Image = Properties.Resources.gear;
        resources.ApplyResources(btnCustom, "btnCustom");
        btnCustom.Name = "btnCustom";
        btnCustom.UseVisualStyleBackColor = true;
        btnCustom.Click += btnCustom_Click;
        // 
        // btnMerge
        // 
        btnMerge.Image = Properties.Resources.processing;
        resources.ApplyResources(btnMerge, "btnMerge");
        btnMerge.Name = "btnMerge";
        btnMerge.UseVisualStyleBackColor = true;
        btnMerge.Click += btnMerge_Click;
        // 
        // rbCustom
        // 
        resources.ApplyResources(rbCustom, "rbCustom");
        rbCustom.Name = "rbCustom";
        rbCustom.UseVisualStyleBackColor = true;
        rbCustom.CheckedChanged += rbMerge_CheckedChanged;
        // 
        // rbAppend
        // 
        resources.ApplyResources(rbAppend, "rbAppend");
        rbAppend.Name = "rbAppend";
        rbAppend.UseVisualStyleBackColor = true;
        rbAppend.CheckedChanged += rbMerge_CheckedChanged;
        // 
        // rbMerge
        // 
        resources.ApplyResources(rbMerge, "rbMerge");
        rbMerge.Checked = true;
        rbMerge.Name = "rbMerge";
        rbMerge.TabStop = true;
        rbMerge.UseVisualStyleBackColor = true;
        rbMerge.CheckedChanged += rbMerge_CheckedChanged;
        // 
        // tabJsonFrom
        // 
        tabJsonFrom.Controls.Add(pnlJsonFrom);
        tabJsonFrom.Controls.Add(cbJsonFileFrom);
        resources.ApplyResources(tabJsonFrom, "tabJsonFrom");
        tabJsonFrom.Name = "tabJsonFrom";
        tabJsonFrom.UseVisualStyleBackColor = true;
        // 
        // pnlJsonFrom
        // 
        pnlJsonFrom.Controls.Add(lblJsonFileFrom);
        resources.ApplyResources(pnlJsonFrom, "pnlJsonFrom");
        pnlJsonFrom.Name = "pnlJsonFrom";
        pnlJsonFrom.VisibleChanged += pnFromWebInfo_VisibleChanged;
        // 
        // lblJsonFileFrom
        // 
        resources.ApplyResources(lblJsonFileFrom, "lblJsonFileFrom");
        lblJsonFileFrom.Name = "lblJsonFileFrom";
        lblJsonFileFrom.Tag = "";
        // 
        // cbJsonFileFrom
        // 
        cbJsonFileFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbJsonFileFrom, "cbJsonFileFrom");
        cbJsonFileFrom.FormattingEnabled = true;
        cbJsonFileFrom.Name = "cbJsonFileFrom";
        cbJsonFileFrom.SelectedIndexChanged += cbJsonFileFrom_SelectedIndexChanged;
        // 
        // tabJsonTo
        // 
        tabJsonTo.Controls.Add(lblDownloadRawFileFromWeb);
        tabJsonTo.Controls.Add(lblDownloadRawFileFromFile);
        tabJsonTo.Controls.Add(pnlJsonTo);
        resources.ApplyResources(tabJsonTo, "tabJsonTo");
        tabJsonTo.Name = "tabJsonTo";
        tabJsonTo.UseVisualStyleBackColor = true;
        // 
        // lblDownloadRawFileFromWeb
        // 
        resources.ApplyResources(lblDownloadRawFileFromWeb, "lblDownloadRawFileFromWeb");
        lblDownloadRawFileFromWeb.Name = "lblDownloadRawFileFromWeb";
        // 
        // lblDownloadRawFileFromFile
        // 
        resources.ApplyResources(lblDownloadRawFileFromFile, "lblDownloadRawFileFromFile");
        lblDownloadRawFileFromFile.Name = "lblDownloadRawFileFromFile";
        // 
        // pnlJsonTo
        // 
        pnlJsonTo.Controls.Add(chkFilenameSameAsSource);
        pnlJsonTo.Controls.Add(chkDownloadRawFile);
        pnlJsonTo.Controls.Add(txtJsonRootKeyTo);
        pnlJsonTo.Controls.Add(lblJsonRootKeyTo);
        pnlJsonTo.Controls.Add(txtJsonFileTo);
        pnlJsonTo.Controls.Add(lblJsonFileTo);
        resources.ApplyResources(pnlJsonTo, "pnlJsonTo");
        pnlJsonTo.Name = "pnlJsonTo";
        pnlJsonTo.VisibleChanged += pnlJsonTo_VisibleChanged;
        // 
        // chkFilenameSameAsSource
        // 
        resources.ApplyResources(chkFilenameSameAsSource, "chkFilenameSameAsSource");
        chkFilenameSameAsSource.Name = "chkFilenameSameAsSource";
        chkFilenameSameAsSource.UseVisualStyleBackColor = true;
        chkFilenameSameAsSource.CheckedChanged += chkFilenameSameAsSource_CheckedChanged;
        // 
        // chkDownloadRawFile
        // 
        resources.ApplyResources(chkDownloadRawFile, "chkDownloadRawFile");
        chkDownloadRawFile.Name = "chkDownloadRawFile";
        chkDownloadRawFile.UseVisualStyleBackColor = true;
        chkDownloadRawFile.CheckedChanged += chkJsonXMLDownloadRawFile_CheckedChanged;
        // 
        // txtJsonRootKeyTo
        // 
        resources.ApplyResources(txtJsonRootKeyTo, "txtJsonRootKeyTo");
        txtJsonRootKeyTo.Name = "txtJsonRootKeyTo";
        txtJsonRootKeyTo.Tag = "";
        // 
        // lblJsonRootKeyTo
        // 
        resources.ApplyResources(lblJsonRootKeyTo, "lblJsonRootKeyTo");
        lblJsonRootKeyTo.Name = "lblJsonRootKeyTo";
        // 
        // txtJsonFileTo
        // 
        resources.ApplyResources(txtJsonFileTo, "txtJsonFileTo");
        txtJsonFileTo.Name = "txtJsonFileTo";
        txtJsonFileTo.Tag = "マッピング名";
        // 
        // lblJsonFileTo
        // 
        resources.ApplyResources(lblJsonFileTo, "lblJsonFileTo");
        lblJsonFileTo.Name = "lblJsonFileTo";
        lblJsonFileTo.Tag = "";
        // 
        // tabPage4
        // 
        tabPage4.Controls.Add(pnlXmlFrom);
        tabPage4.Controls.Add(cbXmlFileFrom);
        resources.ApplyResources(tabPage4, "tabPage4");
        tabPage4.Name = "tabPage4";
        tabPage4.UseVisualStyleBackColor = true;
        // 
        // pnlXmlFrom
        // 
        pnlXmlFrom.Controls.Add(btnRetrieveXmlJsonStructureFromFile);
        pnlXmlFrom.Controls.Add(btnWebApiWatermark);
        resources.ApplyResources(btnWebApiWatermark, "btnWebApiWatermark");
        btnWebApiWatermark.Name = "btnWebApiWatermark";
        btnWebApiWatermark.Visible = false;
        btnWebApiWatermark.UseVisualStyleBackColor = true;
        btnWebApiWatermark.Click += btnWebApiWatermark_Click;
        pnlXmlFrom.Controls.Add(lblTvXMLJsonFileFrom);
        pnlXmlFrom.Controls.Add(chkXmlJsonShowParentNode);
        pnlXmlFrom.Controls.Add(chkXmlJsonlUseAttributes);
        pnlXmlFrom.Controls.Add(tvXMLJsonFileFrom);
        pnlXmlFrom.Controls.Add(lblXmlFileFrom);
        resources.ApplyResources(pnlXmlFrom, "pnlXmlFrom");
        pnlXmlFrom.Name = "pnlXmlFrom";
        pnlXmlFrom.VisibleChanged += pnFromWebInfo_VisibleChanged;
        // 
        // btnRetrieveXmlJsonStructureFromFile
        // 
        resources.ApplyResources(btnRetrieveXmlJsonStructureFromFile, "btnRetrieveXmlJsonStructureFromFile");
        btnRetrieveXmlJsonStructureFromFile.Name = "btnRetrieveXmlJsonStructureFromFile";
        btnRetrieveXmlJsonStructureFromFile.UseVisualStyleBackColor = true;
        btnRetrieveXmlJsonStructureFromFile.Click += btnRetrieveXmlJsonStructureFromFile_Click;
        // 
        // lblTvXMLJsonFileFrom
        // 
        resources.ApplyResources(lblTvXMLJsonFileFrom, "lblTvXMLJsonFileFrom");
        lblTvXMLJsonFileFrom.Name = "lblTvXMLJsonFileFrom";
        lblTvXMLJsonFileFrom.Tag = "";
        // 
        // chkXmlJsonShowParentNode
        // 
        resources.ApplyResources(chkXmlJsonShowParentNode, "chkXmlJsonShowParentNode");
        chkXmlJsonShowParentNode.Name = "chkXmlJsonShowParentNode";
        chkXmlJsonShowParentNode.UseVisualStyleBackColor = true;
        // 
        // chkXmlJsonlUseAttributes
        // 
        resources.ApplyResources(chkXmlJsonlUseAttributes, "chkXmlJsonlUseAttributes");
        chkXmlJsonlUseAttributes.Name = "chkXmlJsonlUseAttributes";
        chkXmlJsonlUseAttributes.UseVisualStyleBackColor = true;
        // 
        // tvXMLJsonFileFrom
        // 
        tvXMLJsonFileFrom.DrawMode = TreeViewDrawMode.OwnerDrawText;
        tvXMLJsonFileFrom.HideSelection = false;
        resources.ApplyResources(tvXMLJsonFileFrom, "tvXMLJsonFileFrom");
        tvXMLJsonFileFrom.ImageList = imgXMLJsonFileFrom;
        tvXMLJsonFileFrom.Name = "tvXMLJsonFileFrom";
        tvXMLJsonFileFrom.DrawNode += tvXMLJsonFileFrom_DrawNode;
        tvXMLJsonFileFrom.AfterSelect += tvXMLJsonFileFrom_AfterSelect;
        // 
        // imgXMLJsonFileFrom
        // 
        imgXMLJsonFileFrom.ImageStream = (ImageListStreamer)resources.GetObject("imgXMLJsonFileFrom.ImageStream");
        imgXMLJsonFileFrom.TransparentColor = Color.Transparent;
        imgXMLJsonFileFrom.Images.SetKeyName(0, "uncheck");
        imgXMLJsonFileFrom.Images.SetKeyName(1, "checked");
        // 
        // lblXmlFileFrom
        // 
        resources.ApplyResources(lblXmlFileFrom, "lblXmlFileFrom");
        lblXmlFileFrom.Name = "lblXmlFileFrom";
        lblXmlFileFrom.Tag = "";
        // 
        // cbXmlFileFrom
        // 
        cbXmlFileFrom.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbXmlFileFrom, "cbXmlFileFrom");
        cbXmlFileFrom.FormattingEnabled = true;
        cbXmlFileFrom.Name = "cbXmlFileFrom";
        cbXmlFileFrom.SelectedIndexChanged += cbXmlFileFrom_SelectedIndexChanged;
        // 
        // tabPage5
        // 
        tabPage5.Controls.Add(pnXmlFromWebInfo);
        resources.ApplyResources(tabPage5, "tabPage5");
        tabPage5.Name = "tabPage5";
        tabPage5.UseVisualStyleBackColor = true;
        // 
        // pnXmlFromWebInfo
        // 
        pnXmlFromWebInfo.Controls.Add(btnRequestDetail);
        pnXmlFromWebInfo.Controls.Add(btnGetWebXmlData);
        pnXmlFromWebInfo.Controls.Add(txtFromXMLUrl);
        pnXmlFromWebInfo.Controls.Add(lblFromXMLUrl);
        resources.ApplyResources(pnXmlFromWebInfo, "pnXmlFromWebInfo");
        pnXmlFromWebInfo.Name = "pnXmlFromWebInfo";
        pnXmlFromWebInfo.VisibleChanged += pnFromWebInfo_VisibleChanged;
        // 
        // btnRequestDetail
        // 
        resources.ApplyResources(btnRequestDetail, "btnRequestDetail");
        btnRequestDetail.Name = "btnRequestDetail";
        btnRequestDetail.UseVisualStyleBackColor = true;
        btnRequestDetail.Click += btnRequestDetail_Click;
        // 
        // btnGetWebXmlData
        // 
        btnGetWebXmlData.BackgroundImage = Properties.Resources.refresh;
        resources.ApplyResources(btnGetWebXmlData, "btnGetWebXmlData");
        btnGetWebXmlData.Name = "btnGetWebXmlData";
        btnGetWebXmlData.UseVisualStyleBackColor = true;
        btnGetWebXmlData.Click += btnGetWebXmlData_Click;
        // 
        // txtFromXMLUrl
        // 
        resources.ApplyResources(txtFromXMLUrl, "txtFromXMLUrl");
        txtFromXMLUrl.Name = "txtFromXMLUrl";
        txtFromXMLUrl.Tag = "Xml Url";
        // 
        // lblFromXMLUrl
        // 
        resources.ApplyResources(lblFromXMLUrl, "lblFromXMLUrl");
        lblFromXMLUrl.Name = "lblFromXMLUrl";
        lblFromXMLUrl.Tag = "";
        // 
        // tabXmlTo
        // 
        tabXmlTo.Controls.Add(pnlXmlTo);
        resources.ApplyResources(tabXmlTo, "tabXmlTo");
        tabXmlTo.Name = "tabXmlTo";
        tabXmlTo.UseVisualStyleBackColor = true;
        // 
        // pnlXmlTo
        // 
        pnlXmlTo.Controls.Add(txtXmlTableElementTo);
        pnlXmlTo.Controls.Add(lblXmlTableElementTo);
        pnlXmlTo.Controls.Add(txtXmlRootElementTo);
        pnlXmlTo.Controls.Add(lblXmlRootElementTo);
        pnlXmlTo.Controls.Add(txtXmlFileTo);
        pnlXmlTo.Controls.Add(lblXmlFileTo);
        resources.ApplyResources(pnlXmlTo, "pnlXmlTo");
        pnlXmlTo.Name = "pnlXmlTo";
        pnlXmlTo.VisibleChanged += pnlJsonTo_VisibleChanged;
        // 
        // txtXmlTableElementTo
        // 
        resources.ApplyResources(txtXmlTableElementTo, "txtXmlTableElementTo");
        txtXmlTableElementTo.Name = "txtXmlTableElementTo";
        txtXmlTableElementTo.Tag = "";
        // 
        // lblXmlTableElementTo
        // 
        resources.ApplyResources(lblXmlTableElementTo, "lblXmlTableElementTo");
        lblXmlTableElementTo.Name = "lblXmlTableElementTo";
        // 
        // txtXmlRootElementTo
        // 
        resources.ApplyResources(txtXmlRootElementTo, "txtXmlRootElementTo");
        txtXmlRootElementTo.Name = "txtXmlRootElementTo";
        txtXmlRootElementTo.Tag = "";
        // 
        // lblXmlRootElementTo
        // 
        resources.ApplyResources(lblXmlRootElementTo, "lblXmlRootElementTo");
        lblXmlRootElementTo.Name = "lblXmlRootElementTo";
        // 
        // txtXmlFileTo
        // 
        resources.ApplyResources(txtXmlFileTo, "txtXmlFileTo");
        txtXmlFileTo.Name = "txtXmlFileTo";
        txtXmlFileTo.Tag = "マッピング名";
        // 
        // lblXmlFileTo
        // 
        resources.ApplyResources(lblXmlFileTo, "lblXmlFileTo");
        lblXmlFileTo.Name = "lblXmlFileTo";
        lblXmlFileTo.Tag = "";
        // 
        // tabPage6
        // 
        tabPage6.Controls.Add(lblQuerySalesforce);
        tabPage6.Controls.Add(lblTableSalesforce);
        tabPage6.Controls.Add(gbDataUpdateSalesforce);
        resources.ApplyResources(tabPage6, "tabPage6");
        tabPage6.Name = "tabPage6";
        tabPage6.UseVisualStyleBackColor = true;
        // 
        // lblQuerySalesforce
        // 
        resources.ApplyResources(lblQuerySalesforce, "lblQuerySalesforce");
        lblQuerySalesforce.Name = "lblQuerySalesforce";
        lblQuerySalesforce.Tag = "SOQL";
        // 
        // lblTableSalesforce
        // 
        resources.ApplyResources(lblTableSalesforce, "lblTableSalesforce");
        lblTableSalesforce.Name = "lblTableSalesforce";
        lblTableSalesforce.Tag = "Object";
        // 
        // gbDataUpdateSalesforce
        // 
        gbDataUpdateSalesforce.Controls.Add(lblSalesforceExternalIdColumnName);
        gbDataUpdateSalesforce.Controls.Add(cbSalesforceExternalIdColumnName);
        gbDataUpdateSalesforce.Controls.Add(rbUpsertByExternalID);
        gbDataUpdateSalesforce.Controls.Add(rbUpsertBySalesforceID);
        resources.ApplyResources(gbDataUpdateSalesforce, "gbDataUpdateSalesforce");
        gbDataUpdateSalesforce.Name = "gbDataUpdateSalesforce";
        gbDataUpdateSalesforce.TabStop = false;
        // 
        // lblSalesforceExternalIdColumnName
        // 
        resources.ApplyResources(lblSalesforceExternalIdColumnName, "lblSalesforceExternalIdColumnName");
        lblSalesforceExternalIdColumnName.Name = "lblSalesforceExternalIdColumnName";
        // 
        // cbSalesforceExternalIdColumnName
        // 
        cbSalesforceExternalIdColumnName.DropDownStyle = ComboBoxStyle.DropDownList;
        cbSalesforceExternalIdColumnName.DropDownWidth = 450;
        resources.ApplyResources(cbSalesforceExternalIdColumnName, "cbSalesforceExternalIdColumnName");
        cbSalesforceExternalIdColumnName.FormattingEnabled = true;
        cbSalesforceExternalIdColumnName.Name = "cbSalesforceExternalIdColumnName";
        // 
        // rbUpsertByExternalID
        // 
        resources.ApplyResources(rbUpsertByExternalID, "rbUpsertByExternalID");
        rbUpsertByExternalID.Name = "rbUpsertByExternalID";
        rbUpsertByExternalID.UseVisualStyleBackColor = true;
        // 
        // rbUpsertBySalesforceID
        // 
        resources.ApplyResources(rbUpsertBySalesforceID, "rbUpsertBySalesforceID");
        rbUpsertBySalesforceID.Checked = true;
        rbUpsertBySalesforceID.Name = "rbUpsertBySalesforceID";
        rbUpsertBySalesforceID.TabStop = true;
        rbUpsertBySalesforceID.UseVisualStyleBackColor = true;
        rbUpsertBySalesforceID.CheckedChanged += rbUpsertBySalesforceID_CheckedChanged;
        // 
        // tabPage7
        // 
        tabPage7.Controls.Add(lblTableOdata);
        resources.ApplyResources(tabPage7, "tabPage7");
        tabPage7.Name = "tabPage7";
        tabPage7.UseVisualStyleBackColor = true;
        // 
        // lblTableOdata
        // 
        resources.ApplyResources(lblTableOdata, "lblTableOdata");
        lblTableOdata.Name = "lblTableOdata";
        lblTableOdata.Tag = "エンティティセット";
        // 
        // txtDescription
        // 
        txtDescription.AutoCompleteMode = AutoCompleteMode.Suggest;
        resources.ApplyResources(txtDescription, "txtDescription");
        txtDescription.Name = "txtDescription";
        // 
        // lblDescription
        // 
        resources.ApplyResources(lblDescription, "lblDescription");
        lblDescription.BackColor = Color.Transparent;
        lblDescription.Name = "lblDescription";
        // 
        // txtMappingName
        // 
        resources.ApplyResources(txtMappingName, "txtMappingName");
        txtMappingName.Name = "txtMappingName";
        txtMappingName.Tag = "マッピング名";
        // 
        // lblMappingName
        // 
        resources.ApplyResources(lblMappingName, "lblMappingName");
        lblMappingName.BackColor = Color.Transparent;
        lblMappingName.Name = "lblMappingName";
        // 
        // dgvDetail
        // 
        dgvDetail.AllowUserToAddRows = false;
        dgvDetail.BorderStyle = BorderStyle.None;
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.BackColor = SystemColors.Control;
        dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
        dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
        dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
        dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
        dgvDetail.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
        resources.ApplyResources(dgvDetail, "dgvDetail");
        dgvDetail.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgvDetail.Columns.AddRange(new DataGridViewColumn[] { colColumnPKFrom, colColumnNameFrom, colColumnTypeFrom, colMappingTarget, colColumnPKTo, colColumnNameTo, colColumnTypeTo });
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = SystemColors.Window;
        dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
        dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
        dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
        dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
        dgvDetail.DefaultCellStyle = dataGridViewCellStyle2;
        dgvDetail.EditMode = DataGridViewEditMode.EditOnEnter;
        dgvDetail.EnableHeadersVisualStyles = false;
        dgvDetail.Name = "dgvDetail";
        dgvDetail.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        dataGridViewCellStyle3.BackColor = SystemColors.Control;
        dgvDetail.RowsDefaultCellStyle = dataGridViewCellStyle3;
        dgvDetail.RowTemplate.Height = 24;
        dgvDetail.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvDetail.CellContentClick += dgvDetail_CellContentClick;
        dgvDetail.CellFormatting += dgvDetail_CellFormatting;
        dgvDetail.CellPainting += dgvDetail_CellPainting;
        dgvDetail.CellValidated += dgvDetail_CellValidated;
        dgvDetail.CellValueChanged += dgvDetail_CellValueChanged;
        dgvDetail.ColumnHeaderMouseClick += dgvDetail_ColumnHeaderMouseClick;
        dgvDetail.DataBindingComplete += dgvDetail_DataBindingComplete;
        dgvDetail.Leave += dgvDetail_Leave;
        // 
        // colColumnPKFrom
        // 
        resources.ApplyResources(colColumnPKFrom, "colColumnPKFrom");
        colColumnPKFrom.Image = Properties.Resources.key;
        colColumnPKFrom.Name = "colColumnPKFrom";
        // 
        // colColumnNameFrom
        // 
        dataGridViewCellStyle4.BackColor = Color.FromArgb(192, 255, 255);
        colColumnNameFrom.DefaultCellStyle = dataGridViewCellStyle4;
        colColumnNameFrom.FlatStyle = FlatStyle.Flat;
        resources.ApplyResources(colColumnNameFrom, "colColumnNameFrom");
        colColumnNameFrom.Name = "colColumnNameFrom";
        colColumnNameFrom.Resizable = DataGridViewTriState.True;
        colColumnNameFrom.SortMode = DataGridViewColumnSortMode.Automatic;
        // 
        // colColumnTypeFrom
        // 
        colColumnTypeFrom.DataPropertyName = "ColumnTypeFrom";
        resources.ApplyResources(colColumnTypeFrom, "colColumnTypeFrom");
        colColumnTypeFrom.Name = "colColumnTypeFrom";
        // 
        // colMappingTarget
        // 
        resources.ApplyResources(colMappingTarget, "colMappingTarget");
        colMappingTarget.Name = "colMappingTarget";
        colMappingTarget.Resizable = DataGridViewTriState.True;
        // 
        // colColumnPKTo
        // 
        resources.ApplyResources(colColumnPKTo, "colColumnPKTo");
        colColumnPKTo.Name = "colColumnPKTo";
        colColumnPKTo.Resizable = DataGridViewTriState.True;
        colColumnPKTo.SortMode = DataGridViewColumnSortMode.Automatic;
        // 
        // colColumnNameTo
        // 
        colColumnNameTo.DataPropertyName = "ColumnNameTo";
        resources.ApplyResources(colColumnNameTo, "colColumnNameTo");
        colColumnNameTo.Name = "colColumnNameTo";
        // 
        // colColumnTypeTo
        // 
        colColumnTypeTo.DataPropertyName = "ColumnTypeTo";
        resources.ApplyResources(colColumnTypeTo, "colColumnTypeTo");
        colColumnTypeTo.Name = "colColumnTypeTo";
        // 
        // btnRefresh
        // 
        btnRefresh.BackColor = Color.FromArgb(220, 235, 252);
        btnRefresh.FlatAppearance.BorderColor = Color.FromArgb(15, 108, 189);
        resources.ApplyResources(btnRefresh, "btnRefresh");
        btnRefresh.ForeColor = Color.FromArgb(15, 108, 189);
        btnRefresh.Name = "btnRefresh";
        btnRefresh.UseVisualStyleBackColor = false;
        btnRefresh.Click += btnRefresh_Click;
        // 
        // gbTo
        // 
        gbTo.BackColor = Color.FromArgb(202, 234, 230);
        gbTo.Controls.Add(pnlToTableQueryFile);
        gbTo.Controls.Add(label5);
        gbTo.Controls.Add(pbLoading);
        gbTo.Controls.Add(cbConnectionTo);
        gbTo.Controls.Add(lblConnectionTo);
        resources.ApplyResources(gbTo, "gbTo");
        gbTo.Name = "gbTo";
        gbTo.TabStop = false;
        // 
        // pnlToTableQueryFile
        // 
        resources.ApplyResources(pnlToTableQueryFile, "pnlToTableQueryFile");
        pnlToTableQueryFile.Name = "pnlToTableQueryFile";
        // 
        // label5
        // 
        resources.ApplyResources(label5, "label5");
        label5.ForeColor = Color.FromArgb(46, 125, 50);
        label5.Name = "label5";
        // 
        // pbLoading
        // 
        resources.ApplyResources(pbLoading, "pbLoading");
        pbLoading.Image = Resources.loading;
        pbLoading.Name = "pbLoading";
        pbLoading.TabStop = false;
        // 
        // cbConnectionTo
        // 
        cbConnectionTo.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbConnectionTo, "cbConnectionTo");
        cbConnectionTo.FormattingEnabled = true;
        cbConnectionTo.Name = "cbConnectionTo";
        cbConnectionTo.Tag = "target connection";
        cbConnectionTo.SelectedValueChanged += cbConnectionTo_SelectedValueChanged;
        // 
        // lblConnectionTo
        // 
        resources.ApplyResources(lblConnectionTo, "lblConnectionTo");
        lblConnectionTo.Name = "lblConnectionTo";
        lblConnectionTo.Tag = "";
        // 
        // btnSave
        // 
        resources.ApplyResources(btnSave, "btnSave");
        btnSave.Image = Properties.Resources.save;
        btnSave.Name = "btnSave";
        btnSave.UseVisualStyleBackColor = true;
        btnSave.Click += btnSave_Click;
        // 
        // dataGridViewImageColumn1
        // 
        dataGridViewImageColumn1.DataPropertyName = "MappingTarget";
        resources.ApplyResources(dataGridViewImageColumn1, "dataGridViewImageColumn1");
        dataGridViewImageColumn1.Image = Properties.Resources.key;
        dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
        dataGridViewImageColumn1.Resizable = DataGridViewTriState.True;
        // 
        // dataGridViewImageColumn2
        // 
        resources.ApplyResources(dataGridViewImageColumn2, "dataGridViewImageColumn2");
        dataGridViewImageColumn2.Image = Resources.blank;
        dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
        dataGridViewImageColumn2.Resizable = DataGridViewTriState.True;
        dataGridViewImageColumn2.SortMode = DataGridViewColumnSortMode.Automatic;
        // 
        // dataGridViewImageColumn3
        // 
        resources.ApplyResources(dataGridViewImageColumn3, "dataGridViewImageColumn3");
        dataGridViewImageColumn3.Image = Properties.Resources.key;
        dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
        // 
        // btnTestMapping
        // 
        resources.ApplyResources(btnTestMapping, "btnTestMapping");
        btnTestMapping.Name = "btnTestMapping";
        btnTestMapping.UseVisualStyleBackColor = true;
        btnTestMapping.Click += btnTestMapping_Click;
        // 
        // btnExit
        // 
        resources.ApplyResources(btnExit, "btnExit");
        btnExit.Name = "btnExit";
        btnExit.UseVisualStyleBackColor = true;
        btnExit.Click += btnExit_Click;
        // 
        // btnAdvancedSetting
        // 
        btnAdvancedSetting.BackColor = SystemColors.Control;
        btnAdvancedSetting.FlatAppearance.BorderColor = Color.Gray;
        resources.ApplyResources(btnAdvancedSetting, "btnAdvancedSetting");
        btnAdvancedSetting.Name = "btnAdvancedSetting";
        btnAdvancedSetting.UseVisualStyleBackColor = false;
        btnAdvancedSetting.Click += btnAdvancedSetting_Click;
        // 
        // lblGroup
        // 
        resources.ApplyResources(lblGroup, "lblGroup");
        lblGroup.BackColor = Color.Transparent;
        lblGroup.Name = "lblGroup";
        // 
        // cbGroup
        // 
        cbGroup.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(cbGroup, "cbGroup");
        cbGroup.FormattingEnabled = true;
        cbGroup.Name = "cbGroup";
        cbGroup.Tag = "target connection";
        cbGroup.SelectedIndexChanged += cbGroup_SelectedIndexChanged;
        // 
        // btnGroupMente
        // 
        btnGroupMente.BackgroundImage = Properties.Resources.edit;
        resources.ApplyResources(btnGroupMente, "btnGroupMente");
        btnGroupMente.Name = "btnGroupMente";
        btnGroupMente.UseVisualStyleBackColor = true;
        btnGroupMente.Click += btnGroupMente_Click;
        // 
        // pnlBackground
        // 
        pnlBackground.BackgroundImage = Properties.Resources.panelbackground;
        resources.ApplyResources(pnlBackground, "pnlBackground");
        pnlBackground.Name = "pnlBackground";
        // 
        // FrmMapping
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.WhiteSmoke;
        Controls.Add(pnlBackground);
        Controls.Add(btnGroupMente);
        Controls.Add(cbGroup);
        Controls.Add(lblGroup);
        Controls.Add(btnAdvancedSetting);
        Controls.Add(btnExit);
        Controls.Add(gbTo);
        Controls.Add(btnTestMapping);
        Controls.Add(btnSave);
        Controls.Add(tcFromType);
        Controls.Add(btnRefresh);
        Controls.Add(dgvDetail);
        Controls.Add(txtDescription);
        Controls.Add(lblDescription);
        Controls.Add(txtMappingName);
        Controls.Add(lblMappingName);
        Controls.Add(gbFrom);
        DoubleBuffered = true;
        Name = "FrmMapping";
        FormClosing += FrmMapping_FormClosing;
        FormClosed += FrmMapping_FormClosed;
        ResizeEnd += FrmMapping_ResizeEnd;
        SizeChanged += FrmMapping_SizeChanged;
        gbFrom.ResumeLayout(false);
        gbFrom.PerformLayout();
        gbFromTypeSelect.ResumeLayout(false);
        gbFromTypeSelect.PerformLayout();
        tcFromType.ResumeLayout(false);
        tabTable.ResumeLayout(false);
        tabTable.PerformLayout();
        pnlWatermarkTimestamp.ResumeLayout(false);
        pnlWatermarkTimestamp.PerformLayout();
        ((ISupportInitialize)numTimeOverlap).EndInit();
        pnlWatermarkSCN.ResumeLayout(false);
        pnlWatermarkSCN.PerformLayout();
        pnlTableFromIncremental.ResumeLayout(false);
        pnlTableFromIncremental.PerformLayout();
        pnlFromTable.ResumeLayout(false);
        pnlFromTable.PerformLayout();
        gbRetrievalMode.ResumeLayout(false);
        gbRetrievalMode.PerformLayout();
        pnlTableFilterFrom.ResumeLayout(false);
        pnlTableFilterFrom.PerformLayout();
        tabCustomSql.ResumeLayout(false);
        tabCsvFrom.ResumeLayout(false);
        pnlCSVFrom.ResumeLayout(false);
        pnlCSVFrom.PerformLayout();
        tabExcelFrom.ResumeLayout(false);
        pnlExcelFrom.ResumeLayout(false);
        pnlExcelFrom.PerformLayout();
        tabTemp.ResumeLayout(false);
        tabTemp.PerformLayout();
        gbFromTypeFile.ResumeLayout(false);
        gbFromTypeFile.PerformLayout();
        tabPage1.ResumeLayout(false);
        pnlCSVTo.ResumeLayout(false);
        pnlCSVTo.PerformLayout();
        tabPage2.ResumeLayout(false);
        pnlExcelTo.ResumeLayout(false);
        pnlExcelTo.PerformLayout();
        tabPage3.ResumeLayout(false);
        tabPage3.PerformLayout();
        pnlToTable.ResumeLayout(false);
        pnlToTable.PerformLayout();
        gbDataUpdate.ResumeLayout(false);
        gbDataUpdate.PerformLayout();
        tabJsonFrom.ResumeLayout(false);
        pnlJsonFrom.ResumeLayout(false);
        pnlJsonFrom.PerformLayout();
        tabJsonTo.ResumeLayout(false);
        tabJsonTo.PerformLayout();
        pnlJsonTo.ResumeLayout(false);
        pnlJsonTo.PerformLayout();
        tabPage4.ResumeLayout(false);
        pnlXmlFrom.ResumeLayout(false);
        pnlXmlFrom.PerformLayout();
        tabPage5.ResumeLayout(false);
        pnXmlFromWebInfo.ResumeLayout(false);
        pnXmlFromWebInfo.PerformLayout();
        tabXmlTo.ResumeLayout(false);
        pnlXmlTo.ResumeLayout(false);
        pnlXmlTo.PerformLayout();
        tabPage6.ResumeLayout(false);
        tabPage6.PerformLayout();
        gbDataUpdateSalesforce.ResumeLayout(false);
        gbDataUpdateSalesforce.PerformLayout();
        tabPage7.ResumeLayout(false);
        tabPage7.PerformLayout();
        ((ISupportInitialize)dgvDetail).EndInit();
        gbTo.ResumeLayout(false);
        gbTo.PerformLayout();
        ((ISupportInitialize)pbLoading).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
