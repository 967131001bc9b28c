namespace DataIntegratorStudio.setting
{
    partial class FrmConnection
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmConnection));
            this.cbDatabase = new System.Windows.Forms.ComboBox();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.lblConnectionName = new System.Windows.Forms.Label();
            this.txtConnectionName = new System.Windows.Forms.TextBox();
            this.gbLocation = new System.Windows.Forms.GroupBox();
            this.rbSaaS = new System.Windows.Forms.RadioButton();
            this.rbWebServiceApi = new System.Windows.Forms.RadioButton();
            this.rbFile = new System.Windows.Forms.RadioButton();
            this.rbRemote = new System.Windows.Forms.RadioButton();
            this.rbLocal = new System.Windows.Forms.RadioButton();
            this.pnlLocal = new System.Windows.Forms.Panel();
            this.txtOracleConnectionString = new System.Windows.Forms.RichTextBox();
            this.pnlRemote = new System.Windows.Forms.Panel();
            this.pcbCompressionCdbc = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.pcbEncryptionCdbc = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblSchemaCdbc = new System.Windows.Forms.Label();
            this.txtSchemaCdbc = new System.Windows.Forms.TextBox();
            this.txtEndpointAddressCdbc = new System.Windows.Forms.TextBox();
            this.lblEndpointAddressCdbc = new System.Windows.Forms.Label();
            this.lblCdbc = new System.Windows.Forms.Label();
            this.txtApplicationPskCdbc = new System.Windows.Forms.TextBox();
            this.lblApplicationPskCdbc = new System.Windows.Forms.Label();
            this.txtApplicationIdCdbc = new System.Windows.Forms.TextBox();
            this.lblApplicationIdCdbc = new System.Windows.Forms.Label();
            this.lblApplicationAuthMethod = new System.Windows.Forms.Label();
            this.cbApplicationAuthMethod = new System.Windows.Forms.ComboBox();
            this.txtUserPasswordCdbc = new System.Windows.Forms.TextBox();
            this.lblUserPasswordCdbc = new System.Windows.Forms.Label();
            this.txtUserPskCdbc = new System.Windows.Forms.TextBox();
            this.lblUserPskCdbc = new System.Windows.Forms.Label();
            this.txtUserIdCdbc = new System.Windows.Forms.TextBox();
            this.lblUserIdCdbc = new System.Windows.Forms.Label();
            this.txtRemoteConnectionString = new System.Windows.Forms.TextBox();
            this.lblRemoteConnectionString = new System.Windows.Forms.Label();
            this.lblUserAuthMethod = new System.Windows.Forms.Label();
            this.cbUserAuthMethod = new System.Windows.Forms.ComboBox();
            this.btnTestConnectionRemote = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblConnection = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.tcConnectionDetail = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabCDBC = new System.Windows.Forms.TabPage();
            this.tabOracleLocal = new System.Windows.Forms.TabPage();
            this.pnlOracleLocal = new System.Windows.Forms.Panel();
            this.pcbTransactionSupportOracle = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.lblTransactionSupportOracle = new System.Windows.Forms.Label();
            this.txtOraclePassword = new System.Windows.Forms.TextBox();
            this.txtOracleLoginScript = new System.Windows.Forms.RichTextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.lblOracleStartupScript = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.lblOracleSchema = new System.Windows.Forms.Label();
            this.txtOracleSchema = new System.Windows.Forms.TextBox();
            this.lblOracle = new System.Windows.Forms.Label();
            this.tcOracleConnection = new System.Windows.Forms.TabControl();
            this.tabOracleBasic = new System.Windows.Forms.TabPage();
            this.txtOracleServiceName = new System.Windows.Forms.TextBox();
            this.txtOracleSid = new System.Windows.Forms.TextBox();
            this.rbOracleServiceName = new System.Windows.Forms.RadioButton();
            this.rbOracleSid = new System.Windows.Forms.RadioButton();
            this.lblOraclePort = new System.Windows.Forms.Label();
            this.txtOraclePort = new System.Windows.Forms.TextBox();
            this.lblOracleHost = new System.Windows.Forms.Label();
            this.txtOracleHost = new System.Windows.Forms.TextBox();
            this.tabOracleOdpUrl = new System.Windows.Forms.TabPage();
            this.tabOracleCloudWallet = new System.Windows.Forms.TabPage();
            this.btnOracleOpenWalletDirectory = new System.Windows.Forms.Button();
            this.lblOracleADBService = new System.Windows.Forms.Label();
            this.txtOracleADBService = new System.Windows.Forms.TextBox();
            this.lblOracleADBWalletDir = new System.Windows.Forms.Label();
            this.txtOracleADBWalletDir = new System.Windows.Forms.TextBox();
            this.gbOracleAuthentication = new System.Windows.Forms.GroupBox();
            this.rbOracleCloudWallet = new System.Windows.Forms.RadioButton();
            this.rbOracleCustomeOdpUrl = new System.Windows.Forms.RadioButton();
            this.rbOracleBasic = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.lblOracleUserId = new System.Windows.Forms.Label();
            this.txtOracleUserId = new System.Windows.Forms.TextBox();
            this.lblOraclePassword = new System.Windows.Forms.Label();
            this.tabODBCLocal = new System.Windows.Forms.TabPage();
            this.pnlODBCLocal = new System.Windows.Forms.Panel();
            this.pcbTransactionSupportOdbc = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.lblTransactionSupportOdbc = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblODBCSchema = new System.Windows.Forms.Label();
            this.txtODBCPassword = new System.Windows.Forms.TextBox();
            this.txtODBCSchema = new System.Windows.Forms.TextBox();
            this.lblOdbc = new System.Windows.Forms.Label();
            this.txtODBCUserId = new System.Windows.Forms.TextBox();
            this.lblODBCPassword = new System.Windows.Forms.Label();
            this.tcODBCConnection = new System.Windows.Forms.TabControl();
            this.tabODBCBasic = new System.Windows.Forms.TabPage();
            this.lblODBCDSN = new System.Windows.Forms.Label();
            this.txtODBCDSN = new System.Windows.Forms.TextBox();
            this.tabODBCUrl = new System.Windows.Forms.TabPage();
            this.txtODBCConnectionString = new System.Windows.Forms.RichTextBox();
            this.gbODBCAuthentication = new System.Windows.Forms.GroupBox();
            this.rbODBCCustomeUrl = new System.Windows.Forms.RadioButton();
            this.rbODBCBasic = new System.Windows.Forms.RadioButton();
            this.lblODBCUserId = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.tabDB2Local = new System.Windows.Forms.TabPage();
            this.pnlDB2Local = new System.Windows.Forms.Panel();
            this.pcbTransactionSupportDb2 = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.lblTransactionSupportDb2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblDB2Schema = new System.Windows.Forms.Label();
            this.txtDB2Schema = new System.Windows.Forms.TextBox();
            this.lblDb2 = new System.Windows.Forms.Label();
            this.tcDB2Connection = new System.Windows.Forms.TabControl();
            this.tabDB2Basic = new System.Windows.Forms.TabPage();
            this.lblDB2Database = new System.Windows.Forms.Label();
            this.txtDB2Database = new System.Windows.Forms.TextBox();
            this.lblDB2Port = new System.Windows.Forms.Label();
            this.txtDB2Port = new System.Windows.Forms.TextBox();
            this.lblDB2Host = new System.Windows.Forms.Label();
            this.txtDB2Host = new System.Windows.Forms.TextBox();
            this.tabDB2Url = new System.Windows.Forms.TabPage();
            this.txtDB2ConnectionString = new System.Windows.Forms.RichTextBox();
            this.gbDB2Authentication = new System.Windows.Forms.GroupBox();
            this.rbDB2CustomeUrl = new System.Windows.Forms.RadioButton();
            this.rbDB2Basic = new System.Windows.Forms.RadioButton();
            this.label21 = new System.Windows.Forms.Label();
            this.txtDB2UserId = new System.Windows.Forms.TextBox();
            this.lblDB2UserId = new System.Windows.Forms.Label();
            this.txtDB2UserPassword = new System.Windows.Forms.TextBox();
            this.lblDB2UserPassword = new System.Windows.Forms.Label();
            this.tabSqlServer = new System.Windows.Forms.TabPage();
            this.pnlSqlServerLocal = new System.Windows.Forms.Panel();
            this.pcbTransactionSupportSqlServer = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.lblTransactionSupportSqlServer = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblSqlServerSchema = new System.Windows.Forms.Label();
            this.txtSqlServerSchema = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tcSqlServerConnection = new System.Windows.Forms.TabControl();
            this.tabSqlServerSqlAuth = new System.Windows.Forms.TabPage();
            this.lblSqlServerDatabase = new System.Windows.Forms.Label();
            this.txtSqlServerDatabase = new System.Windows.Forms.TextBox();
            this.lblSqlServerHost = new System.Windows.Forms.Label();
            this.txtSqlServerHost = new System.Windows.Forms.TextBox();
            this.tabSqlServerUrl = new System.Windows.Forms.TabPage();
            this.txtSqlServerConnectionString = new System.Windows.Forms.RichTextBox();
            this.gbSqlServerAuthentication = new System.Windows.Forms.GroupBox();
            this.rbSqlServerCustomeUrl = new System.Windows.Forms.RadioButton();
            this.rbSqlServerWindowsAuth = new System.Windows.Forms.RadioButton();
            this.rbSqlServerSqlAuth = new System.Windows.Forms.RadioButton();
            this.lblSqlServerAuthentication = new System.Windows.Forms.Label();
            this.txtSqlServerUserId = new System.Windows.Forms.TextBox();
            this.lblSqlServerUserId = new System.Windows.Forms.Label();
            this.txtSqlServerUserPassword = new System.Windows.Forms.TextBox();
            this.lblSqlServerUserPassword = new System.Windows.Forms.Label();
            this.tabMySql = new System.Windows.Forms.TabPage();
            this.pnlMySqlLocal = new System.Windows.Forms.Panel();
            this.pcbTransactionSupportMySql = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.lblTransactionSupportMySql = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblMySql = new System.Windows.Forms.Label();
            this.tcMySQLConnection = new System.Windows.Forms.TabControl();
            this.tabMySQLBasic = new System.Windows.Forms.TabPage();
            this.lblMySQLDatabase = new System.Windows.Forms.Label();
            this.txtMySQLDatabase = new System.Windows.Forms.TextBox();
            this.lblMySQLPort = new System.Windows.Forms.Label();
            this.txtMySQLPort = new System.Windows.Forms.TextBox();
            this.lblMySQLHost = new System.Windows.Forms.Label();
            this.txtMySQLHost = new System.Windows.Forms.TextBox();
            this.tabMySQLUrl = new System.Windows.Forms.TabPage();
            this.txtMySQLConnectionString = new System.Windows.Forms.RichTextBox();
            this.lblMySQLSchema = new System.Windows.Forms.Label();
            this.gbMySqlAuthentication = new System.Windows.Forms.GroupBox();
            this.rbMySQLCustomeUrl = new System.Windows.Forms.RadioButton();
            this.rbMySQLBasic = new System.Windows.Forms.RadioButton();
            this.txtMySQLSchema = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtMySQLUserId = new System.Windows.Forms.TextBox();
            this.lblMySQLUserId = new System.Windows.Forms.Label();
            this.txtMySQLUserPassword = new System.Windows.Forms.TextBox();
            this.lblMySQLUserPassword = new System.Windows.Forms.Label();
            this.tabPostgre = new System.Windows.Forms.TabPage();
            this.pnlPostgreSqlLocal = new System.Windows.Forms.Panel();
            this.pcbTransactionSupportPostgre = new DataIntegratorStudio.Components.PictureCheckBox(this.components);
            this.lblTransactionSupportPostgre = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblPostgreSQL = new System.Windows.Forms.Label();
            this.lblPostgreSQLSchema = new System.Windows.Forms.Label();
            this.tcPostgreSQLConnection = new System.Windows.Forms.TabControl();
            this.tabPostgreSQLBasic = new System.Windows.Forms.TabPage();
            this.lblPostgreSQLDatabase = new System.Windows.Forms.Label();
            this.txtPostgreSQLDatabase = new System.Windows.Forms.TextBox();
            this.lblPostgreSQLPort = new System.Windows.Forms.Label();
            this.txtPostgreSQLPort = new System.Windows.Forms.TextBox();
            this.lblPostgreSQLHost = new System.Windows.Forms.Label();
            this.txtPostgreSQLHost = new System.Windows.Forms.TextBox();
            this.tabPostgreSQLUrl = new System.Windows.Forms.TabPage();
            this.txtPostgreSQLConnectionString = new System.Windows.Forms.RichTextBox();
            this.txtPostgreSQLSchema = new System.Windows.Forms.TextBox();
            this.gbPostgreSQLAuthentication = new System.Windows.Forms.GroupBox();
            this.rbPostgreSQLUrl = new System.Windows.Forms.RadioButton();
            this.rbPostgreSQLBasic = new System.Windows.Forms.RadioButton();
            this.label13 = new System.Windows.Forms.Label();
            this.txtPostgreSQLUserId = new System.Windows.Forms.TextBox();
            this.lblPostgreSQLUserId = new System.Windows.Forms.Label();
            this.txtPostgreSQLUserPassword = new System.Windows.Forms.TextBox();
            this.lblPostgreSQLUserPassword = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.pnlFile = new System.Windows.Forms.Panel();
            this.tcFile = new System.Windows.Forms.TabControl();
            this.tabFileFileSystem = new System.Windows.Forms.TabPage();
            this.btnConfigFilePath = new System.Windows.Forms.Button();
            this.lblFilePath = new System.Windows.Forms.Label();
            this.txtFilePath = new System.Windows.Forms.TextBox();
            this.tabFileFTP = new System.Windows.Forms.TabPage();
            this.lblFileFTPFolder = new System.Windows.Forms.Label();
            this.txtFileFTPFolder = new System.Windows.Forms.TextBox();
            this.lblFileFTPPort = new System.Windows.Forms.Label();
            this.txtFileFTPPort = new System.Windows.Forms.TextBox();
            this.lblFileFTPHost = new System.Windows.Forms.Label();
            this.txtFileFTPHost = new System.Windows.Forms.TextBox();
            this.txtFileFTPUserId = new System.Windows.Forms.TextBox();
            this.lblFileFTPUserId = new System.Windows.Forms.Label();
            this.txtFileFTPUserPassword = new System.Windows.Forms.TextBox();
            this.lblFileFTPUserPassword = new System.Windows.Forms.Label();
            this.tabFileSFTP = new System.Windows.Forms.TabPage();
            this.btnFileSFTPPrivateKey = new System.Windows.Forms.Button();
            this.txtFileSFTPPrivateKeyPassPhrase = new System.Windows.Forms.TextBox();
            this.lblFileSFTPPrivateKeyPassPhrase = new System.Windows.Forms.Label();
            this.txtFileSFTPPrivateKey = new System.Windows.Forms.TextBox();
            this.rbFileSFTPKeyFilePassword = new System.Windows.Forms.RadioButton();
            this.rbFileSFTPPrivateKey = new System.Windows.Forms.RadioButton();
            this.lblFileSFTPFolder = new System.Windows.Forms.Label();
            this.txtFileSFTPFolder = new System.Windows.Forms.TextBox();
            this.lblFileSFTPPort = new System.Windows.Forms.Label();
            this.txtFileSFTPPort = new System.Windows.Forms.TextBox();
            this.lblFileSFTPHost = new System.Windows.Forms.Label();
            this.txtFileSFTPHost = new System.Windows.Forms.TextBox();
            this.txtFileSFTPUserId = new System.Windows.Forms.TextBox();
            this.lblFileSFTPUserId = new System.Windows.Forms.Label();
            this.txtFileSFTPKeyFilePassword = new System.Windows.Forms.TextBox();
            this.tabFileAWSS3 = new System.Windows.Forms.TabPage();
            this.btnFileAWSS3CredentialsFile = new System.Windows.Forms.Button();
            this.txtFileAWSS3Profile = new System.Windows.Forms.TextBox();
            this.lblFileAWSS3Profile = new System.Windows.Forms.Label();
            this.txtFileAWSS3CredentialsFile = new System.Windows.Forms.TextBox();
            this.lblFileAWSS3Folder = new System.Windows.Forms.Label();
            this.txtFileAWSS3Folder = new System.Windows.Forms.TextBox();
            this.lblFileAWSS3BucketName = new System.Windows.Forms.Label();
            this.txtFileAWSS3BucketName = new System.Windows.Forms.TextBox();
            this.lblFileAWSS3CredentialsFile = new System.Windows.Forms.Label();
            this.tabFileOCIOS = new System.Windows.Forms.TabPage();
            this.lblFileOCIOSNameSpace = new System.Windows.Forms.Label();
            this.txtFileOCIOSNameSpace = new System.Windows.Forms.TextBox();
            this.btnFileOCIOSCredentialsFile = new System.Windows.Forms.Button();
            this.txtFileOCIOSProfile = new System.Windows.Forms.TextBox();
            this.lblFileOCIOSProfile = new System.Windows.Forms.Label();
            this.txtFileOCIOSCredentialsFile = new System.Windows.Forms.TextBox();
            this.lblFileOCIOSFolder = new System.Windows.Forms.Label();
            this.txtFileOCIOSFolder = new System.Windows.Forms.TextBox();
            this.lblFileOCIOSBucketName = new System.Windows.Forms.Label();
            this.txtFileOCIOSBucketName = new System.Windows.Forms.TextBox();
            this.lblFileOCIOSCredentialsFile = new System.Windows.Forms.Label();
            this.tabFileWebServiceApi = new System.Windows.Forms.TabPage();
            this.lblWebBaseUrl = new System.Windows.Forms.Label();
            this.txtWebBaseUrl = new System.Windows.Forms.TextBox();
            this.tcWebAuth = new System.Windows.Forms.TabControl();
            this.tabWebAuthBasic = new System.Windows.Forms.TabPage();
            this.txtWebAuthBasicPassword = new System.Windows.Forms.TextBox();
            this.lblWebAuthBasicPassword = new System.Windows.Forms.Label();
            this.lblWebAuthBasicUsername = new System.Windows.Forms.Label();
            this.txtWebAuthBasicUsername = new System.Windows.Forms.TextBox();
            this.tcWebJWT = new System.Windows.Forms.TabPage();
            this.label20 = new System.Windows.Forms.Label();
            this.txtWebAuthScope = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.lblWebAuthJwtClientSecretOptional = new System.Windows.Forms.Label();
            this.lblWebAuthJwtClientIdOptional = new System.Windows.Forms.Label();
            this.txtWebAuthJwtClientSecret = new System.Windows.Forms.TextBox();
            this.lblWebAuthJwtClientSecret = new System.Windows.Forms.Label();
            this.lblWebAuthJwtClientId = new System.Windows.Forms.Label();
            this.txtWebAuthJwtClientId = new System.Windows.Forms.TextBox();
            this.lblWebAuthJwtTokenUrl = new System.Windows.Forms.Label();
            this.txtWebAuthJwtTokenUrl = new System.Windows.Forms.TextBox();
            this.txtWebAuthJwtPassword = new System.Windows.Forms.TextBox();
            this.lblWebAuthJwtPassword = new System.Windows.Forms.Label();
            this.lblWebAuthJwtUsername = new System.Windows.Forms.Label();
            this.txtWebAuthJwtUsername = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.gbWebJwtGrantType = new System.Windows.Forms.GroupBox();
            this.rbWebJwtPassword = new System.Windows.Forms.RadioButton();
            this.rbWebJwtClientCredentials = new System.Windows.Forms.RadioButton();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.lblWebAuthApiKeyHeaderName = new System.Windows.Forms.Label();
            this.txtWebAuthApiKeyHeaderName = new System.Windows.Forms.TextBox();
            this.lblWebAuthApiKey = new System.Windows.Forms.Label();
            this.txtWebAuthApiKey = new System.Windows.Forms.TextBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.txtWebAuthDigestPassword = new System.Windows.Forms.TextBox();
            this.lblWebAuthDigestPassword = new System.Windows.Forms.Label();
            this.lblWebAuthDigestUsername = new System.Windows.Forms.Label();
            this.txtWebAuthDigestUsername = new System.Windows.Forms.TextBox();
            this.lblWebAuth = new System.Windows.Forms.Label();
            this.gbWebAuth = new System.Windows.Forms.GroupBox();
            this.rbWebAuthDigest = new System.Windows.Forms.RadioButton();
            this.rbWebAuthAPIKey = new System.Windows.Forms.RadioButton();
            this.rbWebAuthJWT = new System.Windows.Forms.RadioButton();
            this.rbWebAuthBasic = new System.Windows.Forms.RadioButton();
            this.rbWebAuthAnonymous = new System.Windows.Forms.RadioButton();
            this.tabFileGcpCS = new System.Windows.Forms.TabPage();
            this.btnFileGcpCsCredentialsFile = new System.Windows.Forms.Button();
            this.txtFileGcpCsCredentialsFile = new System.Windows.Forms.TextBox();
            this.lblFileGcpCsFoldertName = new System.Windows.Forms.Label();
            this.txtFileGcpCsFoldertName = new System.Windows.Forms.TextBox();
            this.lblFileGcpCsBucketName = new System.Windows.Forms.Label();
            this.txtFileGcpCsBucketName = new System.Windows.Forms.TextBox();
            this.lblFileGcpCsCredentialsFile = new System.Windows.Forms.Label();
            this.tabFileAzureBs = new System.Windows.Forms.TabPage();
            this.txtFileAzureBsConnectionString = new System.Windows.Forms.TextBox();
            this.lblFileAzureBsFolderName = new System.Windows.Forms.Label();
            this.txtFileAzureBsFolderName = new System.Windows.Forms.TextBox();
            this.lblFileAzureBsContainerName = new System.Windows.Forms.Label();
            this.txtFileAzureBsContainerName = new System.Windows.Forms.TextBox();
            this.lblFileAzureBsConnectionString = new System.Windows.Forms.Label();
            this.gbFile = new System.Windows.Forms.GroupBox();
            this.rbFileAzureBs = new System.Windows.Forms.RadioButton();
            this.rbFileGcpCs = new System.Windows.Forms.RadioButton();
            this.rbFileOCIOS = new System.Windows.Forms.RadioButton();
            this.rbFileAWSS3 = new System.Windows.Forms.RadioButton();
            this.rbFileSFTP = new System.Windows.Forms.RadioButton();
            this.rbFileFTP = new System.Windows.Forms.RadioButton();
            this.rbFileFileSystem = new System.Windows.Forms.RadioButton();
            this.lblFileStorage = new System.Windows.Forms.Label();
            this.lblFile = new System.Windows.Forms.Label();
            this.tabSalesForce = new System.Windows.Forms.TabPage();
            this.pnlSalesForce = new System.Windows.Forms.Panel();
            this.txtSalesforceApiVersion = new System.Windows.Forms.TextBox();
            this.lblSalesforceApiVersion = new System.Windows.Forms.Label();
            this.tcSaleforceAuth = new System.Windows.Forms.TabControl();
            this.tabSalesforceJWTPiivatePEM = new System.Windows.Forms.TabPage();
            this.lblSalesforcePrivateKeyPemPassphrass = new System.Windows.Forms.Label();
            this.txtSalesforcePrivateKeyPem = new System.Windows.Forms.RichTextBox();
            this.lblSalesforceClientIdPrivatePem = new System.Windows.Forms.Label();
            this.txtSalesforceClientIdPrivatePem = new System.Windows.Forms.TextBox();
            this.lblSalesforceUsername = new System.Windows.Forms.Label();
            this.txtSalesforceUsername = new System.Windows.Forms.TextBox();
            this.lblSalesforcePrivateKeyPem = new System.Windows.Forms.Label();
            this.txtSalesforcePrivateKeyPemPassphrass = new System.Windows.Forms.TextBox();
            this.tabSalesforceJWTCertificate = new System.Windows.Forms.TabPage();
            this.lblSalesforceUsernameJWTCertificate = new System.Windows.Forms.Label();
            this.txtSalesforceUsernameJWTCertificate = new System.Windows.Forms.TextBox();
            this.lblSalesforceCertificatePassword = new System.Windows.Forms.Label();
            this.txtSalesforceCertificatePassword = new System.Windows.Forms.TextBox();
            this.btnSalesforceCertificateFile = new System.Windows.Forms.Button();
            this.lblSalesforceCertificateFile = new System.Windows.Forms.Label();
            this.txtSalesforceCertificateFile = new System.Windows.Forms.TextBox();
            this.lblSalesforceClientIdJWTCertificate = new System.Windows.Forms.Label();
            this.txtSalesforceClientIdJWTCertificate = new System.Windows.Forms.TextBox();
            this.tabSalesforceClientCredentials = new System.Windows.Forms.TabPage();
            this.lblSalesforceClientIdCredentials = new System.Windows.Forms.Label();
            this.txtSalesforceClientIdCredentials = new System.Windows.Forms.TextBox();
            this.txtSalesforceConsumerSecret = new System.Windows.Forms.TextBox();
            this.lblSalesforceConsumerSecret = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbSalesforceJWTCertificate = new System.Windows.Forms.RadioButton();
            this.rbSalesforceClientCredentials = new System.Windows.Forms.RadioButton();
            this.rbSalesforceJWTPiivatePEM = new System.Windows.Forms.RadioButton();
            this.lblSalesforceAuthDomain = new System.Windows.Forms.Label();
            this.txtSalesforceAuthDomain = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.cbGroup = new System.Windows.Forms.ComboBox();
            this.lblGroup = new System.Windows.Forms.Label();
            this.btnGroupMente = new System.Windows.Forms.Button();
            this.gbLocation.SuspendLayout();
            this.pnlRemote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCompressionCdbc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbEncryptionCdbc)).BeginInit();
            this.tcConnectionDetail.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabCDBC.SuspendLayout();
            this.tabOracleLocal.SuspendLayout();
            this.pnlOracleLocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportOracle)).BeginInit();
            this.tcOracleConnection.SuspendLayout();
            this.tabOracleBasic.SuspendLayout();
            this.tabOracleOdpUrl.SuspendLayout();
            this.tabOracleCloudWallet.SuspendLayout();
            this.gbOracleAuthentication.SuspendLayout();
            this.tabODBCLocal.SuspendLayout();
            this.pnlODBCLocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportOdbc)).BeginInit();
            this.tcODBCConnection.SuspendLayout();
            this.tabODBCBasic.SuspendLayout();
            this.tabODBCUrl.SuspendLayout();
            this.gbODBCAuthentication.SuspendLayout();
            this.tabDB2Local.SuspendLayout();
            this.pnlDB2Local.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportDb2)).BeginInit();
            this.tcDB2Connection.SuspendLayout();
            this.tabDB2Basic.SuspendLayout();
            this.tabDB2Url.SuspendLayout();
            this.gbDB2Authentication.SuspendLayout();
            this.tabSqlServer.SuspendLayout();
            this.pnlSqlServerLocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportSqlServer)).BeginInit();
            this.tcSqlServerConnection.SuspendLayout();
            this.tabSqlServerSqlAuth.SuspendLayout();
            this.tabSqlServerUrl.SuspendLayout();
            this.gbSqlServerAuthentication.SuspendLayout();
            this.tabMySql.SuspendLayout();
            this.pnlMySqlLocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportMySql)).BeginInit();
            this.tcMySQLConnection.SuspendLayout();
            this.tabMySQLBasic.SuspendLayout();
            this.tabMySQLUrl.SuspendLayout();
            this.gbMySqlAuthentication.SuspendLayout();
            this.tabPostgre.SuspendLayout();
            this.pnlPostgreSqlLocal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportPostgre)).BeginInit();
            this.tcPostgreSQLConnection.SuspendLayout();
            this.tabPostgreSQLBasic.SuspendLayout();
            this.tabPostgreSQLUrl.SuspendLayout();
            this.gbPostgreSQLAuthentication.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.pnlFile.SuspendLayout();
            this.tcFile.SuspendLayout();
            this.tabFileFileSystem.SuspendLayout();
            this.tabFileFTP.SuspendLayout();
            this.tabFileSFTP.SuspendLayout();
            this.tabFileAWSS3.SuspendLayout();
            this.tabFileOCIOS.SuspendLayout();
            this.tabFileWebServiceApi.SuspendLayout();
            this.tcWebAuth.SuspendLayout();
            this.tabWebAuthBasic.SuspendLayout();
            this.tcWebJWT.SuspendLayout();
            this.gbWebJwtGrantType.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.gbWebAuth.SuspendLayout();
            this.tabFileGcpCS.SuspendLayout();
            this.tabFileAzureBs.SuspendLayout();
            this.gbFile.SuspendLayout();
            this.tabSalesForce.SuspendLayout();
            this.pnlSalesForce.SuspendLayout();
            this.tcSaleforceAuth.SuspendLayout();
            this.tabSalesforceJWTPiivatePEM.SuspendLayout();
            this.tabSalesforceJWTCertificate.SuspendLayout();
            this.tabSalesforceClientCredentials.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbDatabase
            // 
            this.cbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbDatabase, "cbDatabase");
            this.cbDatabase.FormattingEnabled = true;
            this.cbDatabase.Name = "cbDatabase";
            this.cbDatabase.Tag = "データタイプ";
            this.cbDatabase.SelectedIndexChanged += new System.EventHandler(this.cbDatabase_SelectedIndexChanged);
            // 
            // lblDatabase
            // 
            resources.ApplyResources(this.lblDatabase, "lblDatabase");
            this.lblDatabase.Name = "lblDatabase";
            // 
            // lblLocation
            // 
            resources.ApplyResources(this.lblLocation, "lblLocation");
            this.lblLocation.Name = "lblLocation";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Image = global::DataIntegratorStudio.Properties.Resources.save;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lblConnectionName
            // 
            resources.ApplyResources(this.lblConnectionName, "lblConnectionName");
            this.lblConnectionName.Name = "lblConnectionName";
            // 
            // txtConnectionName
            // 
            resources.ApplyResources(this.txtConnectionName, "txtConnectionName");
            this.txtConnectionName.Name = "txtConnectionName";
            this.txtConnectionName.Tag = "";
            // 
            // gbLocation
            // 
            this.gbLocation.Controls.Add(this.rbSaaS);
            this.gbLocation.Controls.Add(this.rbWebServiceApi);
            this.gbLocation.Controls.Add(this.rbFile);
            this.gbLocation.Controls.Add(this.rbRemote);
            this.gbLocation.Controls.Add(this.rbLocal);
            resources.ApplyResources(this.gbLocation, "gbLocation");
            this.gbLocation.Name = "gbLocation";
            this.gbLocation.TabStop = false;
            this.gbLocation.Tag = "";
            // 
            // rbSaaS
            // 
            resources.ApplyResources(this.rbSaaS, "rbSaaS");
            this.rbSaaS.Name = "rbSaaS";
            this.rbSaaS.UseVisualStyleBackColor = true;
            this.rbSaaS.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // rbWebServiceApi
            // 
            resources.ApplyResources(this.rbWebServiceApi, "rbWebServiceApi");
            this.rbWebServiceApi.Name = "rbWebServiceApi";
            this.rbWebServiceApi.UseVisualStyleBackColor = true;
            this.rbWebServiceApi.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // rbFile
            // 
            resources.ApplyResources(this.rbFile, "rbFile");
            this.rbFile.Name = "rbFile";
            this.rbFile.UseVisualStyleBackColor = true;
            this.rbFile.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // rbRemote
            // 
            resources.ApplyResources(this.rbRemote, "rbRemote");
            this.rbRemote.Name = "rbRemote";
            this.rbRemote.UseVisualStyleBackColor = true;
            this.rbRemote.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // rbLocal
            // 
            resources.ApplyResources(this.rbLocal, "rbLocal");
            this.rbLocal.Name = "rbLocal";
            this.rbLocal.UseVisualStyleBackColor = true;
            this.rbLocal.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // pnlLocal
            // 
            this.pnlLocal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.pnlLocal, "pnlLocal");
            this.pnlLocal.Name = "pnlLocal";
            // 
            // txtOracleConnectionString
            // 
            resources.ApplyResources(this.txtOracleConnectionString, "txtOracleConnectionString");
            this.txtOracleConnectionString.Name = "txtOracleConnectionString";
            this.txtOracleConnectionString.Tag = "ODP URL";
            // 
            // pnlRemote
            // 
            this.pnlRemote.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlRemote.Controls.Add(this.pcbCompressionCdbc);
            this.pnlRemote.Controls.Add(this.pcbEncryptionCdbc);
            this.pnlRemote.Controls.Add(this.label4);
            this.pnlRemote.Controls.Add(this.label3);
            this.pnlRemote.Controls.Add(this.label8);
            this.pnlRemote.Controls.Add(this.lblSchemaCdbc);
            this.pnlRemote.Controls.Add(this.txtSchemaCdbc);
            this.pnlRemote.Controls.Add(this.txtEndpointAddressCdbc);
            this.pnlRemote.Controls.Add(this.lblEndpointAddressCdbc);
            this.pnlRemote.Controls.Add(this.lblCdbc);
            this.pnlRemote.Controls.Add(this.txtApplicationPskCdbc);
            this.pnlRemote.Controls.Add(this.lblApplicationPskCdbc);
            this.pnlRemote.Controls.Add(this.txtApplicationIdCdbc);
            this.pnlRemote.Controls.Add(this.lblApplicationIdCdbc);
            this.pnlRemote.Controls.Add(this.lblApplicationAuthMethod);
            this.pnlRemote.Controls.Add(this.cbApplicationAuthMethod);
            this.pnlRemote.Controls.Add(this.txtUserPasswordCdbc);
            this.pnlRemote.Controls.Add(this.lblUserPasswordCdbc);
            this.pnlRemote.Controls.Add(this.txtUserPskCdbc);
            this.pnlRemote.Controls.Add(this.lblUserPskCdbc);
            this.pnlRemote.Controls.Add(this.txtUserIdCdbc);
            this.pnlRemote.Controls.Add(this.lblUserIdCdbc);
            this.pnlRemote.Controls.Add(this.txtRemoteConnectionString);
            this.pnlRemote.Controls.Add(this.lblRemoteConnectionString);
            this.pnlRemote.Controls.Add(this.lblUserAuthMethod);
            this.pnlRemote.Controls.Add(this.cbUserAuthMethod);
            resources.ApplyResources(this.pnlRemote, "pnlRemote");
            this.pnlRemote.Name = "pnlRemote";
            this.pnlRemote.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlRemote_Paint);
            // 
            // pcbCompressionCdbc
            // 
            this.pcbCompressionCdbc.ChangeValueOnClick = true;
            this.pcbCompressionCdbc.Checked = true;
            resources.ApplyResources(this.pcbCompressionCdbc, "pcbCompressionCdbc");
            this.pcbCompressionCdbc.Name = "pcbCompressionCdbc";
            this.pcbCompressionCdbc.TabStop = false;
            // 
            // pcbEncryptionCdbc
            // 
            this.pcbEncryptionCdbc.ChangeValueOnClick = true;
            this.pcbEncryptionCdbc.Checked = true;
            resources.ApplyResources(this.pcbEncryptionCdbc, "pcbEncryptionCdbc");
            this.pcbEncryptionCdbc.Name = "pcbEncryptionCdbc";
            this.pcbEncryptionCdbc.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // lblSchemaCdbc
            // 
            resources.ApplyResources(this.lblSchemaCdbc, "lblSchemaCdbc");
            this.lblSchemaCdbc.Name = "lblSchemaCdbc";
            // 
            // txtSchemaCdbc
            // 
            resources.ApplyResources(this.txtSchemaCdbc, "txtSchemaCdbc");
            this.txtSchemaCdbc.Name = "txtSchemaCdbc";
            this.txtSchemaCdbc.Tag = "";
            // 
            // txtEndpointAddressCdbc
            // 
            resources.ApplyResources(this.txtEndpointAddressCdbc, "txtEndpointAddressCdbc");
            this.txtEndpointAddressCdbc.Name = "txtEndpointAddressCdbc";
            this.txtEndpointAddressCdbc.Tag = "";
            // 
            // lblEndpointAddressCdbc
            // 
            resources.ApplyResources(this.lblEndpointAddressCdbc, "lblEndpointAddressCdbc");
            this.lblEndpointAddressCdbc.Name = "lblEndpointAddressCdbc";
            // 
            // lblCdbc
            // 
            resources.ApplyResources(this.lblCdbc, "lblCdbc");
            this.lblCdbc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblCdbc.Name = "lblCdbc";
            // 
            // txtApplicationPskCdbc
            // 
            resources.ApplyResources(this.txtApplicationPskCdbc, "txtApplicationPskCdbc");
            this.txtApplicationPskCdbc.Name = "txtApplicationPskCdbc";
            this.txtApplicationPskCdbc.Tag = "ApplicationPsk";
            // 
            // lblApplicationPskCdbc
            // 
            resources.ApplyResources(this.lblApplicationPskCdbc, "lblApplicationPskCdbc");
            this.lblApplicationPskCdbc.Name = "lblApplicationPskCdbc";
            // 
            // txtApplicationIdCdbc
            // 
            resources.ApplyResources(this.txtApplicationIdCdbc, "txtApplicationIdCdbc");
            this.txtApplicationIdCdbc.Name = "txtApplicationIdCdbc";
            this.txtApplicationIdCdbc.Tag = "ApplicationId";
            // 
            // lblApplicationIdCdbc
            // 
            resources.ApplyResources(this.lblApplicationIdCdbc, "lblApplicationIdCdbc");
            this.lblApplicationIdCdbc.Name = "lblApplicationIdCdbc";
            // 
            // lblApplicationAuthMethod
            // 
            resources.ApplyResources(this.lblApplicationAuthMethod, "lblApplicationAuthMethod");
            this.lblApplicationAuthMethod.Name = "lblApplicationAuthMethod";
            // 
            // cbApplicationAuthMethod
            // 
            this.cbApplicationAuthMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbApplicationAuthMethod, "cbApplicationAuthMethod");
            this.cbApplicationAuthMethod.FormattingEnabled = true;
            this.cbApplicationAuthMethod.Name = "cbApplicationAuthMethod";
            this.cbApplicationAuthMethod.Tag = "application authentication method";
            this.cbApplicationAuthMethod.SelectedIndexChanged += new System.EventHandler(this.cbApplicationAuthMethod_SelectedIndexChanged);
            // 
            // txtUserPasswordCdbc
            // 
            resources.ApplyResources(this.txtUserPasswordCdbc, "txtUserPasswordCdbc");
            this.txtUserPasswordCdbc.Name = "txtUserPasswordCdbc";
            this.txtUserPasswordCdbc.Tag = "userPassword";
            // 
            // lblUserPasswordCdbc
            // 
            resources.ApplyResources(this.lblUserPasswordCdbc, "lblUserPasswordCdbc");
            this.lblUserPasswordCdbc.Name = "lblUserPasswordCdbc";
            // 
            // txtUserPskCdbc
            // 
            resources.ApplyResources(this.txtUserPskCdbc, "txtUserPskCdbc");
            this.txtUserPskCdbc.Name = "txtUserPskCdbc";
            this.txtUserPskCdbc.Tag = "userPsk";
            // 
            // lblUserPskCdbc
            // 
            resources.ApplyResources(this.lblUserPskCdbc, "lblUserPskCdbc");
            this.lblUserPskCdbc.Name = "lblUserPskCdbc";
            // 
            // txtUserIdCdbc
            // 
            resources.ApplyResources(this.txtUserIdCdbc, "txtUserIdCdbc");
            this.txtUserIdCdbc.Name = "txtUserIdCdbc";
            this.txtUserIdCdbc.Tag = "userId";
            // 
            // lblUserIdCdbc
            // 
            resources.ApplyResources(this.lblUserIdCdbc, "lblUserIdCdbc");
            this.lblUserIdCdbc.Name = "lblUserIdCdbc";
            // 
            // txtRemoteConnectionString
            // 
            resources.ApplyResources(this.txtRemoteConnectionString, "txtRemoteConnectionString");
            this.txtRemoteConnectionString.Name = "txtRemoteConnectionString";
            this.txtRemoteConnectionString.Tag = "";
            // 
            // lblRemoteConnectionString
            // 
            resources.ApplyResources(this.lblRemoteConnectionString, "lblRemoteConnectionString");
            this.lblRemoteConnectionString.Name = "lblRemoteConnectionString";
            // 
            // lblUserAuthMethod
            // 
            resources.ApplyResources(this.lblUserAuthMethod, "lblUserAuthMethod");
            this.lblUserAuthMethod.Name = "lblUserAuthMethod";
            // 
            // cbUserAuthMethod
            // 
            this.cbUserAuthMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbUserAuthMethod, "cbUserAuthMethod");
            this.cbUserAuthMethod.FormattingEnabled = true;
            this.cbUserAuthMethod.Name = "cbUserAuthMethod";
            this.cbUserAuthMethod.Tag = "";
            this.cbUserAuthMethod.SelectedIndexChanged += new System.EventHandler(this.cbUserAuthMethod_SelectedIndexChanged);
            // 
            // btnTestConnectionRemote
            // 
            resources.ApplyResources(this.btnTestConnectionRemote, "btnTestConnectionRemote");
            this.btnTestConnectionRemote.Name = "btnTestConnectionRemote";
            this.btnTestConnectionRemote.UseVisualStyleBackColor = true;
            this.btnTestConnectionRemote.Click += new System.EventHandler(this.btnTestConnectionRemote_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "connector.png");
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // tcConnectionDetail
            // 
            this.tcConnectionDetail.Controls.Add(this.tabPage1);
            this.tcConnectionDetail.Controls.Add(this.tabCDBC);
            this.tcConnectionDetail.Controls.Add(this.tabOracleLocal);
            this.tcConnectionDetail.Controls.Add(this.tabODBCLocal);
            this.tcConnectionDetail.Controls.Add(this.tabDB2Local);
            this.tcConnectionDetail.Controls.Add(this.tabSqlServer);
            this.tcConnectionDetail.Controls.Add(this.tabMySql);
            this.tcConnectionDetail.Controls.Add(this.tabPostgre);
            this.tcConnectionDetail.Controls.Add(this.tabPage2);
            this.tcConnectionDetail.Controls.Add(this.tabSalesForce);
            resources.ApplyResources(this.tcConnectionDetail, "tcConnectionDetail");
            this.tcConnectionDetail.Name = "tcConnectionDetail";
            this.tcConnectionDetail.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.pnlLocal);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabCDBC
            // 
            this.tabCDBC.Controls.Add(this.pnlRemote);
            resources.ApplyResources(this.tabCDBC, "tabCDBC");
            this.tabCDBC.Name = "tabCDBC";
            this.tabCDBC.UseVisualStyleBackColor = true;
            // 
            // tabOracleLocal
            // 
            this.tabOracleLocal.Controls.Add(this.pnlOracleLocal);
            resources.ApplyResources(this.tabOracleLocal, "tabOracleLocal");
            this.tabOracleLocal.Name = "tabOracleLocal";
            this.tabOracleLocal.UseVisualStyleBackColor = true;
            // 
            // pnlOracleLocal
            // 
            this.pnlOracleLocal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlOracleLocal.Controls.Add(this.pcbTransactionSupportOracle);
            this.pnlOracleLocal.Controls.Add(this.lblTransactionSupportOracle);
            this.pnlOracleLocal.Controls.Add(this.txtOraclePassword);
            this.pnlOracleLocal.Controls.Add(this.txtOracleLoginScript);
            this.pnlOracleLocal.Controls.Add(this.label15);
            this.pnlOracleLocal.Controls.Add(this.lblOracleStartupScript);
            this.pnlOracleLocal.Controls.Add(this.label17);
            this.pnlOracleLocal.Controls.Add(this.lblOracleSchema);
            this.pnlOracleLocal.Controls.Add(this.txtOracleSchema);
            this.pnlOracleLocal.Controls.Add(this.lblOracle);
            this.pnlOracleLocal.Controls.Add(this.tcOracleConnection);
            this.pnlOracleLocal.Controls.Add(this.gbOracleAuthentication);
            this.pnlOracleLocal.Controls.Add(this.label12);
            this.pnlOracleLocal.Controls.Add(this.lblOracleUserId);
            this.pnlOracleLocal.Controls.Add(this.txtOracleUserId);
            this.pnlOracleLocal.Controls.Add(this.lblOraclePassword);
            resources.ApplyResources(this.pnlOracleLocal, "pnlOracleLocal");
            this.pnlOracleLocal.Name = "pnlOracleLocal";
            this.pnlOracleLocal.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlOracleLocal_Paint);
            // 
            // pcbTransactionSupportOracle
            // 
            this.pcbTransactionSupportOracle.ChangeValueOnClick = true;
            this.pcbTransactionSupportOracle.Checked = true;
            resources.ApplyResources(this.pcbTransactionSupportOracle, "pcbTransactionSupportOracle");
            this.pcbTransactionSupportOracle.Name = "pcbTransactionSupportOracle";
            this.pcbTransactionSupportOracle.TabStop = false;
            // 
            // lblTransactionSupportOracle
            // 
            resources.ApplyResources(this.lblTransactionSupportOracle, "lblTransactionSupportOracle");
            this.lblTransactionSupportOracle.Name = "lblTransactionSupportOracle";
            // 
            // txtOraclePassword
            // 
            resources.ApplyResources(this.txtOraclePassword, "txtOraclePassword");
            this.txtOraclePassword.Name = "txtOraclePassword";
            this.txtOraclePassword.Tag = "";
            // 
            // txtOracleLoginScript
            // 
            resources.ApplyResources(this.txtOracleLoginScript, "txtOracleLoginScript");
            this.txtOracleLoginScript.Name = "txtOracleLoginScript";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // lblOracleStartupScript
            // 
            resources.ApplyResources(this.lblOracleStartupScript, "lblOracleStartupScript");
            this.lblOracleStartupScript.Name = "lblOracleStartupScript";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // lblOracleSchema
            // 
            resources.ApplyResources(this.lblOracleSchema, "lblOracleSchema");
            this.lblOracleSchema.Name = "lblOracleSchema";
            // 
            // txtOracleSchema
            // 
            resources.ApplyResources(this.txtOracleSchema, "txtOracleSchema");
            this.txtOracleSchema.Name = "txtOracleSchema";
            this.txtOracleSchema.Tag = "";
            // 
            // lblOracle
            // 
            resources.ApplyResources(this.lblOracle, "lblOracle");
            this.lblOracle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblOracle.Name = "lblOracle";
            // 
            // tcOracleConnection
            // 
            this.tcOracleConnection.Controls.Add(this.tabOracleBasic);
            this.tcOracleConnection.Controls.Add(this.tabOracleOdpUrl);
            this.tcOracleConnection.Controls.Add(this.tabOracleCloudWallet);
            resources.ApplyResources(this.tcOracleConnection, "tcOracleConnection");
            this.tcOracleConnection.Name = "tcOracleConnection";
            this.tcOracleConnection.SelectedIndex = 0;
            // 
            // tabOracleBasic
            // 
            this.tabOracleBasic.Controls.Add(this.txtOracleServiceName);
            this.tabOracleBasic.Controls.Add(this.txtOracleSid);
            this.tabOracleBasic.Controls.Add(this.rbOracleServiceName);
            this.tabOracleBasic.Controls.Add(this.rbOracleSid);
            this.tabOracleBasic.Controls.Add(this.lblOraclePort);
            this.tabOracleBasic.Controls.Add(this.txtOraclePort);
            this.tabOracleBasic.Controls.Add(this.lblOracleHost);
            this.tabOracleBasic.Controls.Add(this.txtOracleHost);
            resources.ApplyResources(this.tabOracleBasic, "tabOracleBasic");
            this.tabOracleBasic.Name = "tabOracleBasic";
            this.tabOracleBasic.UseVisualStyleBackColor = true;
            // 
            // txtOracleServiceName
            // 
            resources.ApplyResources(this.txtOracleServiceName, "txtOracleServiceName");
            this.txtOracleServiceName.Name = "txtOracleServiceName";
            this.txtOracleServiceName.Tag = "service name";
            // 
            // txtOracleSid
            // 
            resources.ApplyResources(this.txtOracleSid, "txtOracleSid");
            this.txtOracleSid.Name = "txtOracleSid";
            this.txtOracleSid.Tag = "sid";
            // 
            // rbOracleServiceName
            // 
            resources.ApplyResources(this.rbOracleServiceName, "rbOracleServiceName");
            this.rbOracleServiceName.Name = "rbOracleServiceName";
            this.rbOracleServiceName.UseVisualStyleBackColor = true;
            this.rbOracleServiceName.CheckedChanged += new System.EventHandler(this.rbOracleSid_CheckedChanged);
            // 
            // rbOracleSid
            // 
            resources.ApplyResources(this.rbOracleSid, "rbOracleSid");
            this.rbOracleSid.Checked = true;
            this.rbOracleSid.Name = "rbOracleSid";
            this.rbOracleSid.TabStop = true;
            this.rbOracleSid.UseVisualStyleBackColor = true;
            this.rbOracleSid.CheckedChanged += new System.EventHandler(this.rbOracleSid_CheckedChanged);
            // 
            // lblOraclePort
            // 
            resources.ApplyResources(this.lblOraclePort, "lblOraclePort");
            this.lblOraclePort.Name = "lblOraclePort";
            this.lblOraclePort.Click += new System.EventHandler(this.label14_Click);
            // 
            // txtOraclePort
            // 
            resources.ApplyResources(this.txtOraclePort, "txtOraclePort");
            this.txtOraclePort.Name = "txtOraclePort";
            this.txtOraclePort.Tag = "oracle port";
            this.txtOraclePort.TextChanged += new System.EventHandler(this.textBox4_TextChanged);
            // 
            // lblOracleHost
            // 
            resources.ApplyResources(this.lblOracleHost, "lblOracleHost");
            this.lblOracleHost.Name = "lblOracleHost";
            // 
            // txtOracleHost
            // 
            resources.ApplyResources(this.txtOracleHost, "txtOracleHost");
            this.txtOracleHost.Name = "txtOracleHost";
            this.txtOracleHost.Tag = "oracle host";
            // 
            // tabOracleOdpUrl
            // 
            this.tabOracleOdpUrl.Controls.Add(this.txtOracleConnectionString);
            resources.ApplyResources(this.tabOracleOdpUrl, "tabOracleOdpUrl");
            this.tabOracleOdpUrl.Name = "tabOracleOdpUrl";
            this.tabOracleOdpUrl.UseVisualStyleBackColor = true;
            // 
            // tabOracleCloudWallet
            // 
            this.tabOracleCloudWallet.Controls.Add(this.btnOracleOpenWalletDirectory);
            this.tabOracleCloudWallet.Controls.Add(this.lblOracleADBService);
            this.tabOracleCloudWallet.Controls.Add(this.txtOracleADBService);
            this.tabOracleCloudWallet.Controls.Add(this.lblOracleADBWalletDir);
            this.tabOracleCloudWallet.Controls.Add(this.txtOracleADBWalletDir);
            resources.ApplyResources(this.tabOracleCloudWallet, "tabOracleCloudWallet");
            this.tabOracleCloudWallet.Name = "tabOracleCloudWallet";
            this.tabOracleCloudWallet.UseVisualStyleBackColor = true;
            // 
            // btnOracleOpenWalletDirectory
            // 
            resources.ApplyResources(this.btnOracleOpenWalletDirectory, "btnOracleOpenWalletDirectory");
            this.btnOracleOpenWalletDirectory.Name = "btnOracleOpenWalletDirectory";
            this.btnOracleOpenWalletDirectory.UseVisualStyleBackColor = true;
            this.btnOracleOpenWalletDirectory.Click += new System.EventHandler(this.btnOracleOpenWalletDirectory_Click);
            // 
            // lblOracleADBService
            // 
            resources.ApplyResources(this.lblOracleADBService, "lblOracleADBService");
            this.lblOracleADBService.Name = "lblOracleADBService";
            // 
            // txtOracleADBService
            // 
            resources.ApplyResources(this.txtOracleADBService, "txtOracleADBService");
            this.txtOracleADBService.Name = "txtOracleADBService";
            this.txtOracleADBService.Tag = "";
            // 
            // lblOracleADBWalletDir
            // 
            resources.ApplyResources(this.lblOracleADBWalletDir, "lblOracleADBWalletDir");
            this.lblOracleADBWalletDir.Name = "lblOracleADBWalletDir";
            // 
            // txtOracleADBWalletDir
            // 
            resources.ApplyResources(this.txtOracleADBWalletDir, "txtOracleADBWalletDir");
            this.txtOracleADBWalletDir.Name = "txtOracleADBWalletDir";
            this.txtOracleADBWalletDir.Tag = "oracle host";
            // 
            // gbOracleAuthentication
            // 
            this.gbOracleAuthentication.Controls.Add(this.rbOracleCloudWallet);
            this.gbOracleAuthentication.Controls.Add(this.rbOracleCustomeOdpUrl);
            this.gbOracleAuthentication.Controls.Add(this.rbOracleBasic);
            resources.ApplyResources(this.gbOracleAuthentication, "gbOracleAuthentication");
            this.gbOracleAuthentication.Name = "gbOracleAuthentication";
            this.gbOracleAuthentication.TabStop = false;
            // 
            // rbOracleCloudWallet
            // 
            resources.ApplyResources(this.rbOracleCloudWallet, "rbOracleCloudWallet");
            this.rbOracleCloudWallet.Name = "rbOracleCloudWallet";
            this.rbOracleCloudWallet.UseVisualStyleBackColor = true;
            this.rbOracleCloudWallet.CheckedChanged += new System.EventHandler(this.rbBasicOracle_CheckedChanged);
            // 
            // rbOracleCustomeOdpUrl
            // 
            resources.ApplyResources(this.rbOracleCustomeOdpUrl, "rbOracleCustomeOdpUrl");
            this.rbOracleCustomeOdpUrl.Name = "rbOracleCustomeOdpUrl";
            this.rbOracleCustomeOdpUrl.UseVisualStyleBackColor = true;
            this.rbOracleCustomeOdpUrl.CheckedChanged += new System.EventHandler(this.rbBasicOracle_CheckedChanged);
            // 
            // rbOracleBasic
            // 
            resources.ApplyResources(this.rbOracleBasic, "rbOracleBasic");
            this.rbOracleBasic.Checked = true;
            this.rbOracleBasic.Name = "rbOracleBasic";
            this.rbOracleBasic.TabStop = true;
            this.rbOracleBasic.UseVisualStyleBackColor = true;
            this.rbOracleBasic.CheckedChanged += new System.EventHandler(this.rbBasicOracle_CheckedChanged);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // lblOracleUserId
            // 
            resources.ApplyResources(this.lblOracleUserId, "lblOracleUserId");
            this.lblOracleUserId.Name = "lblOracleUserId";
            // 
            // txtOracleUserId
            // 
            resources.ApplyResources(this.txtOracleUserId, "txtOracleUserId");
            this.txtOracleUserId.Name = "txtOracleUserId";
            this.txtOracleUserId.Tag = "ユーザー名";
            // 
            // lblOraclePassword
            // 
            resources.ApplyResources(this.lblOraclePassword, "lblOraclePassword");
            this.lblOraclePassword.Name = "lblOraclePassword";
            // 
            // tabODBCLocal
            // 
            this.tabODBCLocal.Controls.Add(this.pnlODBCLocal);
            resources.ApplyResources(this.tabODBCLocal, "tabODBCLocal");
            this.tabODBCLocal.Name = "tabODBCLocal";
            this.tabODBCLocal.UseVisualStyleBackColor = true;
            // 
            // pnlODBCLocal
            // 
            this.pnlODBCLocal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlODBCLocal.Controls.Add(this.pcbTransactionSupportOdbc);
            this.pnlODBCLocal.Controls.Add(this.lblTransactionSupportOdbc);
            this.pnlODBCLocal.Controls.Add(this.label7);
            this.pnlODBCLocal.Controls.Add(this.lblODBCSchema);
            this.pnlODBCLocal.Controls.Add(this.txtODBCPassword);
            this.pnlODBCLocal.Controls.Add(this.txtODBCSchema);
            this.pnlODBCLocal.Controls.Add(this.lblOdbc);
            this.pnlODBCLocal.Controls.Add(this.txtODBCUserId);
            this.pnlODBCLocal.Controls.Add(this.lblODBCPassword);
            this.pnlODBCLocal.Controls.Add(this.tcODBCConnection);
            this.pnlODBCLocal.Controls.Add(this.gbODBCAuthentication);
            this.pnlODBCLocal.Controls.Add(this.lblODBCUserId);
            this.pnlODBCLocal.Controls.Add(this.label16);
            resources.ApplyResources(this.pnlODBCLocal, "pnlODBCLocal");
            this.pnlODBCLocal.Name = "pnlODBCLocal";
            // 
            // pcbTransactionSupportOdbc
            // 
            this.pcbTransactionSupportOdbc.ChangeValueOnClick = true;
            this.pcbTransactionSupportOdbc.Checked = true;
            resources.ApplyResources(this.pcbTransactionSupportOdbc, "pcbTransactionSupportOdbc");
            this.pcbTransactionSupportOdbc.Name = "pcbTransactionSupportOdbc";
            this.pcbTransactionSupportOdbc.TabStop = false;
            // 
            // lblTransactionSupportOdbc
            // 
            resources.ApplyResources(this.lblTransactionSupportOdbc, "lblTransactionSupportOdbc");
            this.lblTransactionSupportOdbc.Name = "lblTransactionSupportOdbc";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // lblODBCSchema
            // 
            resources.ApplyResources(this.lblODBCSchema, "lblODBCSchema");
            this.lblODBCSchema.Name = "lblODBCSchema";
            // 
            // txtODBCPassword
            // 
            resources.ApplyResources(this.txtODBCPassword, "txtODBCPassword");
            this.txtODBCPassword.Name = "txtODBCPassword";
            this.txtODBCPassword.Tag = "パスワード";
            // 
            // txtODBCSchema
            // 
            resources.ApplyResources(this.txtODBCSchema, "txtODBCSchema");
            this.txtODBCSchema.Name = "txtODBCSchema";
            this.txtODBCSchema.Tag = "";
            // 
            // lblOdbc
            // 
            resources.ApplyResources(this.lblOdbc, "lblOdbc");
            this.lblOdbc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblOdbc.Name = "lblOdbc";
            // 
            // txtODBCUserId
            // 
            this.txtODBCUserId.AcceptsReturn = true;
            resources.ApplyResources(this.txtODBCUserId, "txtODBCUserId");
            this.txtODBCUserId.Name = "txtODBCUserId";
            this.txtODBCUserId.Tag = "";
            // 
            // lblODBCPassword
            // 
            resources.ApplyResources(this.lblODBCPassword, "lblODBCPassword");
            this.lblODBCPassword.Name = "lblODBCPassword";
            // 
            // tcODBCConnection
            // 
            this.tcODBCConnection.Controls.Add(this.tabODBCBasic);
            this.tcODBCConnection.Controls.Add(this.tabODBCUrl);
            resources.ApplyResources(this.tcODBCConnection, "tcODBCConnection");
            this.tcODBCConnection.Name = "tcODBCConnection";
            this.tcODBCConnection.SelectedIndex = 0;
            // 
            // tabODBCBasic
            // 
            this.tabODBCBasic.Controls.Add(this.lblODBCDSN);
            this.tabODBCBasic.Controls.Add(this.txtODBCDSN);
            resources.ApplyResources(this.tabODBCBasic, "tabODBCBasic");
            this.tabODBCBasic.Name = "tabODBCBasic";
            this.tabODBCBasic.UseVisualStyleBackColor = true;
            // 
            // lblODBCDSN
            // 
            resources.ApplyResources(this.lblODBCDSN, "lblODBCDSN");
            this.lblODBCDSN.Name = "lblODBCDSN";
            // 
            // txtODBCDSN
            // 
            resources.ApplyResources(this.txtODBCDSN, "txtODBCDSN");
            this.txtODBCDSN.Name = "txtODBCDSN";
            this.txtODBCDSN.Tag = "DSN";
            // 
            // tabODBCUrl
            // 
            this.tabODBCUrl.Controls.Add(this.txtODBCConnectionString);
            resources.ApplyResources(this.tabODBCUrl, "tabODBCUrl");
            this.tabODBCUrl.Name = "tabODBCUrl";
            this.tabODBCUrl.UseVisualStyleBackColor = true;
            // 
            // txtODBCConnectionString
            // 
            resources.ApplyResources(this.txtODBCConnectionString, "txtODBCConnectionString");
            this.txtODBCConnectionString.Name = "txtODBCConnectionString";
            this.txtODBCConnectionString.Tag = "";
            // 
            // gbODBCAuthentication
            // 
            this.gbODBCAuthentication.Controls.Add(this.rbODBCCustomeUrl);
            this.gbODBCAuthentication.Controls.Add(this.rbODBCBasic);
            resources.ApplyResources(this.gbODBCAuthentication, "gbODBCAuthentication");
            this.gbODBCAuthentication.Name = "gbODBCAuthentication";
            this.gbODBCAuthentication.TabStop = false;
            // 
            // rbODBCCustomeUrl
            // 
            resources.ApplyResources(this.rbODBCCustomeUrl, "rbODBCCustomeUrl");
            this.rbODBCCustomeUrl.Name = "rbODBCCustomeUrl";
            this.rbODBCCustomeUrl.UseVisualStyleBackColor = true;
            this.rbODBCCustomeUrl.CheckedChanged += new System.EventHandler(this.rbODBCBasic_CheckedChanged);
            // 
            // rbODBCBasic
            // 
            this.rbODBCBasic.Checked = true;
            resources.ApplyResources(this.rbODBCBasic, "rbODBCBasic");
            this.rbODBCBasic.Name = "rbODBCBasic";
            this.rbODBCBasic.TabStop = true;
            this.rbODBCBasic.UseVisualStyleBackColor = true;
            this.rbODBCBasic.CheckedChanged += new System.EventHandler(this.rbODBCBasic_CheckedChanged);
            // 
            // lblODBCUserId
            // 
            resources.ApplyResources(this.lblODBCUserId, "lblODBCUserId");
            this.lblODBCUserId.Name = "lblODBCUserId";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // tabDB2Local
            // 
            this.tabDB2Local.Controls.Add(this.pnlDB2Local);
            resources.ApplyResources(this.tabDB2Local, "tabDB2Local");
            this.tabDB2Local.Name = "tabDB2Local";
            this.tabDB2Local.UseVisualStyleBackColor = true;
            // 
            // pnlDB2Local
            // 
            this.pnlDB2Local.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlDB2Local.Controls.Add(this.pcbTransactionSupportDb2);
            this.pnlDB2Local.Controls.Add(this.lblTransactionSupportDb2);
            this.pnlDB2Local.Controls.Add(this.label5);
            this.pnlDB2Local.Controls.Add(this.lblDB2Schema);
            this.pnlDB2Local.Controls.Add(this.txtDB2Schema);
            this.pnlDB2Local.Controls.Add(this.lblDb2);
            this.pnlDB2Local.Controls.Add(this.tcDB2Connection);
            this.pnlDB2Local.Controls.Add(this.gbDB2Authentication);
            this.pnlDB2Local.Controls.Add(this.label21);
            this.pnlDB2Local.Controls.Add(this.txtDB2UserId);
            this.pnlDB2Local.Controls.Add(this.lblDB2UserId);
            this.pnlDB2Local.Controls.Add(this.txtDB2UserPassword);
            this.pnlDB2Local.Controls.Add(this.lblDB2UserPassword);
            resources.ApplyResources(this.pnlDB2Local, "pnlDB2Local");
            this.pnlDB2Local.Name = "pnlDB2Local";
            // 
            // pcbTransactionSupportDb2
            // 
            this.pcbTransactionSupportDb2.ChangeValueOnClick = true;
            this.pcbTransactionSupportDb2.Checked = true;
            resources.ApplyResources(this.pcbTransactionSupportDb2, "pcbTransactionSupportDb2");
            this.pcbTransactionSupportDb2.Name = "pcbTransactionSupportDb2";
            this.pcbTransactionSupportDb2.TabStop = false;
            // 
            // lblTransactionSupportDb2
            // 
            resources.ApplyResources(this.lblTransactionSupportDb2, "lblTransactionSupportDb2");
            this.lblTransactionSupportDb2.Name = "lblTransactionSupportDb2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lblDB2Schema
            // 
            resources.ApplyResources(this.lblDB2Schema, "lblDB2Schema");
            this.lblDB2Schema.Name = "lblDB2Schema";
            // 
            // txtDB2Schema
            // 
            resources.ApplyResources(this.txtDB2Schema, "txtDB2Schema");
            this.txtDB2Schema.Name = "txtDB2Schema";
            this.txtDB2Schema.Tag = "";
            // 
            // lblDb2
            // 
            resources.ApplyResources(this.lblDb2, "lblDb2");
            this.lblDb2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblDb2.Name = "lblDb2";
            // 
            // tcDB2Connection
            // 
            this.tcDB2Connection.Controls.Add(this.tabDB2Basic);
            this.tcDB2Connection.Controls.Add(this.tabDB2Url);
            resources.ApplyResources(this.tcDB2Connection, "tcDB2Connection");
            this.tcDB2Connection.Name = "tcDB2Connection";
            this.tcDB2Connection.SelectedIndex = 0;
            // 
            // tabDB2Basic
            // 
            this.tabDB2Basic.Controls.Add(this.lblDB2Database);
            this.tabDB2Basic.Controls.Add(this.txtDB2Database);
            this.tabDB2Basic.Controls.Add(this.lblDB2Port);
            this.tabDB2Basic.Controls.Add(this.txtDB2Port);
            this.tabDB2Basic.Controls.Add(this.lblDB2Host);
            this.tabDB2Basic.Controls.Add(this.txtDB2Host);
            resources.ApplyResources(this.tabDB2Basic, "tabDB2Basic");
            this.tabDB2Basic.Name = "tabDB2Basic";
            this.tabDB2Basic.UseVisualStyleBackColor = true;
            // 
            // lblDB2Database
            // 
            resources.ApplyResources(this.lblDB2Database, "lblDB2Database");
            this.lblDB2Database.Name = "lblDB2Database";
            // 
            // txtDB2Database
            // 
            resources.ApplyResources(this.txtDB2Database, "txtDB2Database");
            this.txtDB2Database.Name = "txtDB2Database";
            this.txtDB2Database.Tag = "";
            // 
            // lblDB2Port
            // 
            resources.ApplyResources(this.lblDB2Port, "lblDB2Port");
            this.lblDB2Port.Name = "lblDB2Port";
            // 
            // txtDB2Port
            // 
            resources.ApplyResources(this.txtDB2Port, "txtDB2Port");
            this.txtDB2Port.Name = "txtDB2Port";
            this.txtDB2Port.Tag = "";
            // 
            // lblDB2Host
            // 
            resources.ApplyResources(this.lblDB2Host, "lblDB2Host");
            this.lblDB2Host.Name = "lblDB2Host";
            // 
            // txtDB2Host
            // 
            resources.ApplyResources(this.txtDB2Host, "txtDB2Host");
            this.txtDB2Host.Name = "txtDB2Host";
            this.txtDB2Host.Tag = "";
            // 
            // tabDB2Url
            // 
            this.tabDB2Url.Controls.Add(this.txtDB2ConnectionString);
            resources.ApplyResources(this.tabDB2Url, "tabDB2Url");
            this.tabDB2Url.Name = "tabDB2Url";
            this.tabDB2Url.UseVisualStyleBackColor = true;
            // 
            // txtDB2ConnectionString
            // 
            resources.ApplyResources(this.txtDB2ConnectionString, "txtDB2ConnectionString");
            this.txtDB2ConnectionString.Name = "txtDB2ConnectionString";
            this.txtDB2ConnectionString.Tag = "ODP URL";
            // 
            // gbDB2Authentication
            // 
            this.gbDB2Authentication.Controls.Add(this.rbDB2CustomeUrl);
            this.gbDB2Authentication.Controls.Add(this.rbDB2Basic);
            resources.ApplyResources(this.gbDB2Authentication, "gbDB2Authentication");
            this.gbDB2Authentication.Name = "gbDB2Authentication";
            this.gbDB2Authentication.TabStop = false;
            // 
            // rbDB2CustomeUrl
            // 
            resources.ApplyResources(this.rbDB2CustomeUrl, "rbDB2CustomeUrl");
            this.rbDB2CustomeUrl.Name = "rbDB2CustomeUrl";
            this.rbDB2CustomeUrl.UseVisualStyleBackColor = true;
            this.rbDB2CustomeUrl.CheckedChanged += new System.EventHandler(this.rbDB2Basic_CheckedChanged);
            // 
            // rbDB2Basic
            // 
            resources.ApplyResources(this.rbDB2Basic, "rbDB2Basic");
            this.rbDB2Basic.Checked = true;
            this.rbDB2Basic.Name = "rbDB2Basic";
            this.rbDB2Basic.TabStop = true;
            this.rbDB2Basic.UseVisualStyleBackColor = true;
            this.rbDB2Basic.CheckedChanged += new System.EventHandler(this.rbDB2Basic_CheckedChanged);
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // txtDB2UserId
            // 
            resources.ApplyResources(this.txtDB2UserId, "txtDB2UserId");
            this.txtDB2UserId.Name = "txtDB2UserId";
            this.txtDB2UserId.Tag = "ユーザー名";
            // 
            // lblDB2UserId
            // 
            resources.ApplyResources(this.lblDB2UserId, "lblDB2UserId");
            this.lblDB2UserId.Name = "lblDB2UserId";
            // 
            // txtDB2UserPassword
            // 
            resources.ApplyResources(this.txtDB2UserPassword, "txtDB2UserPassword");
            this.txtDB2UserPassword.Name = "txtDB2UserPassword";
            this.txtDB2UserPassword.Tag = "";
            // 
            // lblDB2UserPassword
            // 
            resources.ApplyResources(this.lblDB2UserPassword, "lblDB2UserPassword");
            this.lblDB2UserPassword.Name = "lblDB2UserPassword";
            // 
            // tabSqlServer
            // 
            this.tabSqlServer.Controls.Add(this.pnlSqlServerLocal);
            resources.ApplyResources(this.tabSqlServer, "tabSqlServer");
            this.tabSqlServer.Name = "tabSqlServer";
            this.tabSqlServer.UseVisualStyleBackColor = true;
            // 
            // pnlSqlServerLocal
            // 
            this.pnlSqlServerLocal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSqlServerLocal.Controls.Add(this.pcbTransactionSupportSqlServer);
            this.pnlSqlServerLocal.Controls.Add(this.lblTransactionSupportSqlServer);
            this.pnlSqlServerLocal.Controls.Add(this.label14);
            this.pnlSqlServerLocal.Controls.Add(this.lblSqlServerSchema);
            this.pnlSqlServerLocal.Controls.Add(this.txtSqlServerSchema);
            this.pnlSqlServerLocal.Controls.Add(this.label2);
            this.pnlSqlServerLocal.Controls.Add(this.tcSqlServerConnection);
            this.pnlSqlServerLocal.Controls.Add(this.gbSqlServerAuthentication);
            this.pnlSqlServerLocal.Controls.Add(this.lblSqlServerAuthentication);
            this.pnlSqlServerLocal.Controls.Add(this.txtSqlServerUserId);
            this.pnlSqlServerLocal.Controls.Add(this.lblSqlServerUserId);
            this.pnlSqlServerLocal.Controls.Add(this.txtSqlServerUserPassword);
            this.pnlSqlServerLocal.Controls.Add(this.lblSqlServerUserPassword);
            resources.ApplyResources(this.pnlSqlServerLocal, "pnlSqlServerLocal");
            this.pnlSqlServerLocal.Name = "pnlSqlServerLocal";
            // 
            // pcbTransactionSupportSqlServer
            // 
            this.pcbTransactionSupportSqlServer.ChangeValueOnClick = true;
            this.pcbTransactionSupportSqlServer.Checked = true;
            resources.ApplyResources(this.pcbTransactionSupportSqlServer, "pcbTransactionSupportSqlServer");
            this.pcbTransactionSupportSqlServer.Name = "pcbTransactionSupportSqlServer";
            this.pcbTransactionSupportSqlServer.TabStop = false;
            // 
            // lblTransactionSupportSqlServer
            // 
            resources.ApplyResources(this.lblTransactionSupportSqlServer, "lblTransactionSupportSqlServer");
            this.lblTransactionSupportSqlServer.Name = "lblTransactionSupportSqlServer";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // lblSqlServerSchema
            // 
            resources.ApplyResources(this.lblSqlServerSchema, "lblSqlServerSchema");
            this.lblSqlServerSchema.Name = "lblSqlServerSchema";
            // 
            // txtSqlServerSchema
            // 
            resources.ApplyResources(this.txtSqlServerSchema, "txtSqlServerSchema");
            this.txtSqlServerSchema.Name = "txtSqlServerSchema";
            this.txtSqlServerSchema.Tag = "";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label2.Name = "label2";
            // 
            // tcSqlServerConnection
            // 
            this.tcSqlServerConnection.Controls.Add(this.tabSqlServerSqlAuth);
            this.tcSqlServerConnection.Controls.Add(this.tabSqlServerUrl);
            resources.ApplyResources(this.tcSqlServerConnection, "tcSqlServerConnection");
            this.tcSqlServerConnection.Name = "tcSqlServerConnection";
            this.tcSqlServerConnection.SelectedIndex = 0;
            // 
            // tabSqlServerSqlAuth
            // 
            this.tabSqlServerSqlAuth.Controls.Add(this.lblSqlServerDatabase);
            this.tabSqlServerSqlAuth.Controls.Add(this.txtSqlServerDatabase);
            this.tabSqlServerSqlAuth.Controls.Add(this.lblSqlServerHost);
            this.tabSqlServerSqlAuth.Controls.Add(this.txtSqlServerHost);
            resources.ApplyResources(this.tabSqlServerSqlAuth, "tabSqlServerSqlAuth");
            this.tabSqlServerSqlAuth.Name = "tabSqlServerSqlAuth";
            this.tabSqlServerSqlAuth.UseVisualStyleBackColor = true;
            // 
            // lblSqlServerDatabase
            // 
            resources.ApplyResources(this.lblSqlServerDatabase, "lblSqlServerDatabase");
            this.lblSqlServerDatabase.Name = "lblSqlServerDatabase";
            // 
            // txtSqlServerDatabase
            // 
            resources.ApplyResources(this.txtSqlServerDatabase, "txtSqlServerDatabase");
            this.txtSqlServerDatabase.Name = "txtSqlServerDatabase";
            this.txtSqlServerDatabase.Tag = "";
            // 
            // lblSqlServerHost
            // 
            resources.ApplyResources(this.lblSqlServerHost, "lblSqlServerHost");
            this.lblSqlServerHost.Name = "lblSqlServerHost";
            // 
            // txtSqlServerHost
            // 
            resources.ApplyResources(this.txtSqlServerHost, "txtSqlServerHost");
            this.txtSqlServerHost.Name = "txtSqlServerHost";
            this.txtSqlServerHost.Tag = "oracle host";
            // 
            // tabSqlServerUrl
            // 
            this.tabSqlServerUrl.Controls.Add(this.txtSqlServerConnectionString);
            resources.ApplyResources(this.tabSqlServerUrl, "tabSqlServerUrl");
            this.tabSqlServerUrl.Name = "tabSqlServerUrl";
            this.tabSqlServerUrl.UseVisualStyleBackColor = true;
            // 
            // txtSqlServerConnectionString
            // 
            resources.ApplyResources(this.txtSqlServerConnectionString, "txtSqlServerConnectionString");
            this.txtSqlServerConnectionString.Name = "txtSqlServerConnectionString";
            this.txtSqlServerConnectionString.Tag = "ODP URL";
            // 
            // gbSqlServerAuthentication
            // 
            this.gbSqlServerAuthentication.Controls.Add(this.rbSqlServerCustomeUrl);
            this.gbSqlServerAuthentication.Controls.Add(this.rbSqlServerWindowsAuth);
            this.gbSqlServerAuthentication.Controls.Add(this.rbSqlServerSqlAuth);
            resources.ApplyResources(this.gbSqlServerAuthentication, "gbSqlServerAuthentication");
            this.gbSqlServerAuthentication.Name = "gbSqlServerAuthentication";
            this.gbSqlServerAuthentication.TabStop = false;
            // 
            // rbSqlServerCustomeUrl
            // 
            resources.ApplyResources(this.rbSqlServerCustomeUrl, "rbSqlServerCustomeUrl");
            this.rbSqlServerCustomeUrl.Name = "rbSqlServerCustomeUrl";
            this.rbSqlServerCustomeUrl.UseVisualStyleBackColor = true;
            this.rbSqlServerCustomeUrl.CheckedChanged += new System.EventHandler(this.rbSqlServerSqlAuth_CheckedChanged);
            // 
            // rbSqlServerWindowsAuth
            // 
            resources.ApplyResources(this.rbSqlServerWindowsAuth, "rbSqlServerWindowsAuth");
            this.rbSqlServerWindowsAuth.Name = "rbSqlServerWindowsAuth";
            this.rbSqlServerWindowsAuth.UseVisualStyleBackColor = true;
            this.rbSqlServerWindowsAuth.CheckedChanged += new System.EventHandler(this.rbSqlServerSqlAuth_CheckedChanged);
            // 
            // rbSqlServerSqlAuth
            // 
            resources.ApplyResources(this.rbSqlServerSqlAuth, "rbSqlServerSqlAuth");
            this.rbSqlServerSqlAuth.Checked = true;
            this.rbSqlServerSqlAuth.Name = "rbSqlServerSqlAuth";
            this.rbSqlServerSqlAuth.TabStop = true;
            this.rbSqlServerSqlAuth.UseVisualStyleBackColor = true;
            this.rbSqlServerSqlAuth.CheckedChanged += new System.EventHandler(this.rbSqlServerSqlAuth_CheckedChanged);
            // 
            // lblSqlServerAuthentication
            // 
            resources.ApplyResources(this.lblSqlServerAuthentication, "lblSqlServerAuthentication");
            this.lblSqlServerAuthentication.Name = "lblSqlServerAuthentication";
            // 
            // txtSqlServerUserId
            // 
            resources.ApplyResources(this.txtSqlServerUserId, "txtSqlServerUserId");
            this.txtSqlServerUserId.Name = "txtSqlServerUserId";
            this.txtSqlServerUserId.Tag = "";
            // 
            // lblSqlServerUserId
            // 
            resources.ApplyResources(this.lblSqlServerUserId, "lblSqlServerUserId");
            this.lblSqlServerUserId.Name = "lblSqlServerUserId";
            // 
            // txtSqlServerUserPassword
            // 
            resources.ApplyResources(this.txtSqlServerUserPassword, "txtSqlServerUserPassword");
            this.txtSqlServerUserPassword.Name = "txtSqlServerUserPassword";
            this.txtSqlServerUserPassword.Tag = "";
            // 
            // lblSqlServerUserPassword
            // 
            resources.ApplyResources(this.lblSqlServerUserPassword, "lblSqlServerUserPassword");
            this.lblSqlServerUserPassword.Name = "lblSqlServerUserPassword";
            // 
            // tabMySql
            // 
            this.tabMySql.Controls.Add(this.pnlMySqlLocal);
            resources.ApplyResources(this.tabMySql, "tabMySql");
            this.tabMySql.Name = "tabMySql";
            this.tabMySql.UseVisualStyleBackColor = true;
            // 
            // pnlMySqlLocal
            // 
            this.pnlMySqlLocal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlMySqlLocal.Controls.Add(this.pcbTransactionSupportMySql);
            this.pnlMySqlLocal.Controls.Add(this.lblTransactionSupportMySql);
            this.pnlMySqlLocal.Controls.Add(this.label11);
            this.pnlMySqlLocal.Controls.Add(this.lblMySql);
            this.pnlMySqlLocal.Controls.Add(this.tcMySQLConnection);
            this.pnlMySqlLocal.Controls.Add(this.lblMySQLSchema);
            this.pnlMySqlLocal.Controls.Add(this.gbMySqlAuthentication);
            this.pnlMySqlLocal.Controls.Add(this.txtMySQLSchema);
            this.pnlMySqlLocal.Controls.Add(this.label10);
            this.pnlMySqlLocal.Controls.Add(this.txtMySQLUserId);
            this.pnlMySqlLocal.Controls.Add(this.lblMySQLUserId);
            this.pnlMySqlLocal.Controls.Add(this.txtMySQLUserPassword);
            this.pnlMySqlLocal.Controls.Add(this.lblMySQLUserPassword);
            resources.ApplyResources(this.pnlMySqlLocal, "pnlMySqlLocal");
            this.pnlMySqlLocal.Name = "pnlMySqlLocal";
            // 
            // pcbTransactionSupportMySql
            // 
            this.pcbTransactionSupportMySql.ChangeValueOnClick = true;
            this.pcbTransactionSupportMySql.Checked = true;
            resources.ApplyResources(this.pcbTransactionSupportMySql, "pcbTransactionSupportMySql");
            this.pcbTransactionSupportMySql.Name = "pcbTransactionSupportMySql";
            this.pcbTransactionSupportMySql.TabStop = false;
            // 
            // lblTransactionSupportMySql
            // 
            resources.ApplyResources(this.lblTransactionSupportMySql, "lblTransactionSupportMySql");
            this.lblTransactionSupportMySql.Name = "lblTransactionSupportMySql";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // lblMySql
            // 
            resources.ApplyResources(this.lblMySql, "lblMySql");
            this.lblMySql.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblMySql.Name = "lblMySql";
            // 
            // tcMySQLConnection
            // 
            this.tcMySQLConnection.Controls.Add(this.tabMySQLBasic);
            this.tcMySQLConnection.Controls.Add(this.tabMySQLUrl);
            resources.ApplyResources(this.tcMySQLConnection, "tcMySQLConnection");
            this.tcMySQLConnection.Name = "tcMySQLConnection";
            this.tcMySQLConnection.SelectedIndex = 0;
            // 
            // tabMySQLBasic
            // 
            this.tabMySQLBasic.Controls.Add(this.lblMySQLDatabase);
            this.tabMySQLBasic.Controls.Add(this.txtMySQLDatabase);
            this.tabMySQLBasic.Controls.Add(this.lblMySQLPort);
            this.tabMySQLBasic.Controls.Add(this.txtMySQLPort);
            this.tabMySQLBasic.Controls.Add(this.lblMySQLHost);
            this.tabMySQLBasic.Controls.Add(this.txtMySQLHost);
            resources.ApplyResources(this.tabMySQLBasic, "tabMySQLBasic");
            this.tabMySQLBasic.Name = "tabMySQLBasic";
            this.tabMySQLBasic.UseVisualStyleBackColor = true;
            // 
            // lblMySQLDatabase
            // 
            resources.ApplyResources(this.lblMySQLDatabase, "lblMySQLDatabase");
            this.lblMySQLDatabase.Name = "lblMySQLDatabase";
            // 
            // txtMySQLDatabase
            // 
            resources.ApplyResources(this.txtMySQLDatabase, "txtMySQLDatabase");
            this.txtMySQLDatabase.Name = "txtMySQLDatabase";
            this.txtMySQLDatabase.Tag = "";
            // 
            // lblMySQLPort
            // 
            resources.ApplyResources(this.lblMySQLPort, "lblMySQLPort");
            this.lblMySQLPort.Name = "lblMySQLPort";
            // 
            // txtMySQLPort
            // 
            resources.ApplyResources(this.txtMySQLPort, "txtMySQLPort");
            this.txtMySQLPort.Name = "txtMySQLPort";
            this.txtMySQLPort.Tag = "";
            // 
            // lblMySQLHost
            // 
            resources.ApplyResources(this.lblMySQLHost, "lblMySQLHost");
            this.lblMySQLHost.Name = "lblMySQLHost";
            // 
            // txtMySQLHost
            // 
            resources.ApplyResources(this.txtMySQLHost, "txtMySQLHost");
            this.txtMySQLHost.Name = "txtMySQLHost";
            this.txtMySQLHost.Tag = "oracle host";
            // 
            // tabMySQLUrl
            // 
            this.tabMySQLUrl.Controls.Add(this.txtMySQLConnectionString);
            resources.ApplyResources(this.tabMySQLUrl, "tabMySQLUrl");
            this.tabMySQLUrl.Name = "tabMySQLUrl";
            this.tabMySQLUrl.UseVisualStyleBackColor = true;
            // 
            // txtMySQLConnectionString
            // 
            resources.ApplyResources(this.txtMySQLConnectionString, "txtMySQLConnectionString");
            this.txtMySQLConnectionString.Name = "txtMySQLConnectionString";
            this.txtMySQLConnectionString.Tag = "";
            // 
            // lblMySQLSchema
            // 
            resources.ApplyResources(this.lblMySQLSchema, "lblMySQLSchema");
            this.lblMySQLSchema.Name = "lblMySQLSchema";
            // 
            // gbMySqlAuthentication
            // 
            this.gbMySqlAuthentication.Controls.Add(this.rbMySQLCustomeUrl);
            this.gbMySqlAuthentication.Controls.Add(this.rbMySQLBasic);
            resources.ApplyResources(this.gbMySqlAuthentication, "gbMySqlAuthentication");
            this.gbMySqlAuthentication.Name = "gbMySqlAuthentication";
            this.gbMySqlAuthentication.TabStop = false;
            // 
            // rbMySQLCustomeUrl
            // 
            resources.ApplyResources(this.rbMySQLCustomeUrl, "rbMySQLCustomeUrl");
            this.rbMySQLCustomeUrl.Name = "rbMySQLCustomeUrl";
            this.rbMySQLCustomeUrl.UseVisualStyleBackColor = true;
            // 
            // rbMySQLBasic
            // 
            resources.ApplyResources(this.rbMySQLBasic, "rbMySQLBasic");
            this.rbMySQLBasic.Checked = true;
            this.rbMySQLBasic.Name = "rbMySQLBasic";
            this.rbMySQLBasic.TabStop = true;
            this.rbMySQLBasic.UseVisualStyleBackColor = true;
            this.rbMySQLBasic.CheckedChanged += new System.EventHandler(this.rbMySQLBasic_CheckedChanged);
            // 
            // txtMySQLSchema
            // 
            resources.ApplyResources(this.txtMySQLSchema, "txtMySQLSchema");
            this.txtMySQLSchema.Name = "txtMySQLSchema";
            this.txtMySQLSchema.Tag = "";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // txtMySQLUserId
            // 
            resources.ApplyResources(this.txtMySQLUserId, "txtMySQLUserId");
            this.txtMySQLUserId.Name = "txtMySQLUserId";
            this.txtMySQLUserId.Tag = "ユーザー名";
            // 
            // lblMySQLUserId
            // 
            resources.ApplyResources(this.lblMySQLUserId, "lblMySQLUserId");
            this.lblMySQLUserId.Name = "lblMySQLUserId";
            // 
            // txtMySQLUserPassword
            // 
            resources.ApplyResources(this.txtMySQLUserPassword, "txtMySQLUserPassword");
            this.txtMySQLUserPassword.Name = "txtMySQLUserPassword";
            this.txtMySQLUserPassword.Tag = "";
            // 
            // lblMySQLUserPassword
            // 
            resources.ApplyResources(this.lblMySQLUserPassword, "lblMySQLUserPassword");
            this.lblMySQLUserPassword.Name = "lblMySQLUserPassword";
            // 
            // tabPostgre
            // 
            this.tabPostgre.Controls.Add(this.pnlPostgreSqlLocal);
            resources.ApplyResources(this.tabPostgre, "tabPostgre");
            this.tabPostgre.Name = "tabPostgre";
            this.tabPostgre.UseVisualStyleBackColor = true;
            // 
            // pnlPostgreSqlLocal
            // 
            this.pnlPostgreSqlLocal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlPostgreSqlLocal.Controls.Add(this.pcbTransactionSupportPostgre);
            this.pnlPostgreSqlLocal.Controls.Add(this.lblTransactionSupportPostgre);
            this.pnlPostgreSqlLocal.Controls.Add(this.label9);
            this.pnlPostgreSqlLocal.Controls.Add(this.lblPostgreSQL);
            this.pnlPostgreSqlLocal.Controls.Add(this.lblPostgreSQLSchema);
            this.pnlPostgreSqlLocal.Controls.Add(this.tcPostgreSQLConnection);
            this.pnlPostgreSqlLocal.Controls.Add(this.txtPostgreSQLSchema);
            this.pnlPostgreSqlLocal.Controls.Add(this.gbPostgreSQLAuthentication);
            this.pnlPostgreSqlLocal.Controls.Add(this.label13);
            this.pnlPostgreSqlLocal.Controls.Add(this.txtPostgreSQLUserId);
            this.pnlPostgreSqlLocal.Controls.Add(this.lblPostgreSQLUserId);
            this.pnlPostgreSqlLocal.Controls.Add(this.txtPostgreSQLUserPassword);
            this.pnlPostgreSqlLocal.Controls.Add(this.lblPostgreSQLUserPassword);
            resources.ApplyResources(this.pnlPostgreSqlLocal, "pnlPostgreSqlLocal");
            this.pnlPostgreSqlLocal.Name = "pnlPostgreSqlLocal";
            // 
            // pcbTransactionSupportPostgre
            // 
            this.pcbTransactionSupportPostgre.ChangeValueOnClick = true;
            this.pcbTransactionSupportPostgre.Checked = true;
            resources.ApplyResources(this.pcbTransactionSupportPostgre, "pcbTransactionSupportPostgre");
            this.pcbTransactionSupportPostgre.Name = "pcbTransactionSupportPostgre";
            this.pcbTransactionSupportPostgre.TabStop = false;
            // 
            // lblTransactionSupportPostgre
            // 
            resources.ApplyResources(this.lblTransactionSupportPostgre, "lblTransactionSupportPostgre");
            this.lblTransactionSupportPostgre.Name = "lblTransactionSupportPostgre";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // lblPostgreSQL
            // 
            resources.ApplyResources(this.lblPostgreSQL, "lblPostgreSQL");
            this.lblPostgreSQL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblPostgreSQL.Name = "lblPostgreSQL";
            // 
            // lblPostgreSQLSchema
            // 
            resources.ApplyResources(this.lblPostgreSQLSchema, "lblPostgreSQLSchema");
            this.lblPostgreSQLSchema.Name = "lblPostgreSQLSchema";
            // 
            // tcPostgreSQLConnection
            // 
            this.tcPostgreSQLConnection.Controls.Add(this.tabPostgreSQLBasic);
            this.tcPostgreSQLConnection.Controls.Add(this.tabPostgreSQLUrl);
            resources.ApplyResources(this.tcPostgreSQLConnection, "tcPostgreSQLConnection");
            this.tcPostgreSQLConnection.Name = "tcPostgreSQLConnection";
            this.tcPostgreSQLConnection.SelectedIndex = 0;
            // 
            // tabPostgreSQLBasic
            // 
            this.tabPostgreSQLBasic.Controls.Add(this.lblPostgreSQLDatabase);
            this.tabPostgreSQLBasic.Controls.Add(this.txtPostgreSQLDatabase);
            this.tabPostgreSQLBasic.Controls.Add(this.lblPostgreSQLPort);
            this.tabPostgreSQLBasic.Controls.Add(this.txtPostgreSQLPort);
            this.tabPostgreSQLBasic.Controls.Add(this.lblPostgreSQLHost);
            this.tabPostgreSQLBasic.Controls.Add(this.txtPostgreSQLHost);
            resources.ApplyResources(this.tabPostgreSQLBasic, "tabPostgreSQLBasic");
            this.tabPostgreSQLBasic.Name = "tabPostgreSQLBasic";
            this.tabPostgreSQLBasic.UseVisualStyleBackColor = true;
            // 
            // lblPostgreSQLDatabase
            // 
            resources.ApplyResources(this.lblPostgreSQLDatabase, "lblPostgreSQLDatabase");
            this.lblPostgreSQLDatabase.Name = "lblPostgreSQLDatabase";
            // 
            // txtPostgreSQLDatabase
            // 
            resources.ApplyResources(this.txtPostgreSQLDatabase, "txtPostgreSQLDatabase");
            this.txtPostgreSQLDatabase.Name = "txtPostgreSQLDatabase";
            this.txtPostgreSQLDatabase.Tag = "";
            // 
            // lblPostgreSQLPort
            // 
            resources.ApplyResources(this.lblPostgreSQLPort, "lblPostgreSQLPort");
            this.lblPostgreSQLPort.Name = "lblPostgreSQLPort";
            // 
            // txtPostgreSQLPort
            // 
            resources.ApplyResources(this.txtPostgreSQLPort, "txtPostgreSQLPort");
            this.txtPostgreSQLPort.Name = "txtPostgreSQLPort";
            this.txtPostgreSQLPort.Tag = "";
            // 
            // lblPostgreSQLHost
            // 
            resources.ApplyResources(this.lblPostgreSQLHost, "lblPostgreSQLHost");
            this.lblPostgreSQLHost.Name = "lblPostgreSQLHost";
            // 
            // txtPostgreSQLHost
            // 
            resources.ApplyResources(this.txtPostgreSQLHost, "txtPostgreSQLHost");
            this.txtPostgreSQLHost.Name = "txtPostgreSQLHost";
            this.txtPostgreSQLHost.Tag = "oracle host";
            // 
            // tabPostgreSQLUrl
            // 
            this.tabPostgreSQLUrl.Controls.Add(this.txtPostgreSQLConnectionString);
            resources.ApplyResources(this.tabPostgreSQLUrl, "tabPostgreSQLUrl");
            this.tabPostgreSQLUrl.Name = "tabPostgreSQLUrl";
            this.tabPostgreSQLUrl.UseVisualStyleBackColor = true;
            // 
            // txtPostgreSQLConnectionString
            // 
            resources.ApplyResources(this.txtPostgreSQLConnectionString, "txtPostgreSQLConnectionString");
            this.txtPostgreSQLConnectionString.Name = "txtPostgreSQLConnectionString";
            this.txtPostgreSQLConnectionString.Tag = "";
            // 
            // txtPostgreSQLSchema
            // 
            resources.ApplyResources(this.txtPostgreSQLSchema, "txtPostgreSQLSchema");
            this.txtPostgreSQLSchema.Name = "txtPostgreSQLSchema";
            this.txtPostgreSQLSchema.Tag = "";
            // 
            // gbPostgreSQLAuthentication
            // 
            this.gbPostgreSQLAuthentication.Controls.Add(this.rbPostgreSQLUrl);
            this.gbPostgreSQLAuthentication.Controls.Add(this.rbPostgreSQLBasic);
            resources.ApplyResources(this.gbPostgreSQLAuthentication, "gbPostgreSQLAuthentication");
            this.gbPostgreSQLAuthentication.Name = "gbPostgreSQLAuthentication";
            this.gbPostgreSQLAuthentication.TabStop = false;
            // 
            // rbPostgreSQLUrl
            // 
            resources.ApplyResources(this.rbPostgreSQLUrl, "rbPostgreSQLUrl");
            this.rbPostgreSQLUrl.Name = "rbPostgreSQLUrl";
            this.rbPostgreSQLUrl.UseVisualStyleBackColor = true;
            // 
            // rbPostgreSQLBasic
            // 
            resources.ApplyResources(this.rbPostgreSQLBasic, "rbPostgreSQLBasic");
            this.rbPostgreSQLBasic.Checked = true;
            this.rbPostgreSQLBasic.Name = "rbPostgreSQLBasic";
            this.rbPostgreSQLBasic.TabStop = true;
            this.rbPostgreSQLBasic.UseVisualStyleBackColor = true;
            this.rbPostgreSQLBasic.CheckedChanged += new System.EventHandler(this.rbPostgreSQLBasic_CheckedChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // txtPostgreSQLUserId
            // 
            resources.ApplyResources(this.txtPostgreSQLUserId, "txtPostgreSQLUserId");
            this.txtPostgreSQLUserId.Name = "txtPostgreSQLUserId";
            this.txtPostgreSQLUserId.Tag = "ユーザー名";
            // 
            // lblPostgreSQLUserId
            // 
            resources.ApplyResources(this.lblPostgreSQLUserId, "lblPostgreSQLUserId");
            this.lblPostgreSQLUserId.Name = "lblPostgreSQLUserId";
            // 
            // txtPostgreSQLUserPassword
            // 
            resources.ApplyResources(this.txtPostgreSQLUserPassword, "txtPostgreSQLUserPassword");
            this.txtPostgreSQLUserPassword.Name = "txtPostgreSQLUserPassword";
            this.txtPostgreSQLUserPassword.Tag = "";
            // 
            // lblPostgreSQLUserPassword
            // 
            resources.ApplyResources(this.lblPostgreSQLUserPassword, "lblPostgreSQLUserPassword");
            this.lblPostgreSQLUserPassword.Name = "lblPostgreSQLUserPassword";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.pnlFile);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // pnlFile
            // 
            this.pnlFile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlFile.Controls.Add(this.tcFile);
            this.pnlFile.Controls.Add(this.gbFile);
            this.pnlFile.Controls.Add(this.lblFileStorage);
            this.pnlFile.Controls.Add(this.lblFile);
            resources.ApplyResources(this.pnlFile, "pnlFile");
            this.pnlFile.Name = "pnlFile";
            // 
            // tcFile
            // 
            this.tcFile.Controls.Add(this.tabFileFileSystem);
            this.tcFile.Controls.Add(this.tabFileFTP);
            this.tcFile.Controls.Add(this.tabFileSFTP);
            this.tcFile.Controls.Add(this.tabFileAWSS3);
            this.tcFile.Controls.Add(this.tabFileOCIOS);
            this.tcFile.Controls.Add(this.tabFileWebServiceApi);
            this.tcFile.Controls.Add(this.tabFileGcpCS);
            this.tcFile.Controls.Add(this.tabFileAzureBs);
            resources.ApplyResources(this.tcFile, "tcFile");
            this.tcFile.Name = "tcFile";
            this.tcFile.SelectedIndex = 0;
            // 
            // tabFileFileSystem
            // 
            this.tabFileFileSystem.Controls.Add(this.btnConfigFilePath);
            this.tabFileFileSystem.Controls.Add(this.lblFilePath);
            this.tabFileFileSystem.Controls.Add(this.txtFilePath);
            resources.ApplyResources(this.tabFileFileSystem, "tabFileFileSystem");
            this.tabFileFileSystem.Name = "tabFileFileSystem";
            this.tabFileFileSystem.UseVisualStyleBackColor = true;
            // 
            // btnConfigFilePath
            // 
            resources.ApplyResources(this.btnConfigFilePath, "btnConfigFilePath");
            this.btnConfigFilePath.Name = "btnConfigFilePath";
            this.btnConfigFilePath.UseVisualStyleBackColor = true;
            this.btnConfigFilePath.Click += new System.EventHandler(this.btnConfigFilePath_Click);
            // 
            // lblFilePath
            // 
            resources.ApplyResources(this.lblFilePath, "lblFilePath");
            this.lblFilePath.Name = "lblFilePath";
            // 
            // txtFilePath
            // 
            resources.ApplyResources(this.txtFilePath, "txtFilePath");
            this.txtFilePath.Name = "txtFilePath";
            // 
            // tabFileFTP
            // 
            this.tabFileFTP.Controls.Add(this.lblFileFTPFolder);
            this.tabFileFTP.Controls.Add(this.txtFileFTPFolder);
            this.tabFileFTP.Controls.Add(this.lblFileFTPPort);
            this.tabFileFTP.Controls.Add(this.txtFileFTPPort);
            this.tabFileFTP.Controls.Add(this.lblFileFTPHost);
            this.tabFileFTP.Controls.Add(this.txtFileFTPHost);
            this.tabFileFTP.Controls.Add(this.txtFileFTPUserId);
            this.tabFileFTP.Controls.Add(this.lblFileFTPUserId);
            this.tabFileFTP.Controls.Add(this.txtFileFTPUserPassword);
            this.tabFileFTP.Controls.Add(this.lblFileFTPUserPassword);
            resources.ApplyResources(this.tabFileFTP, "tabFileFTP");
            this.tabFileFTP.Name = "tabFileFTP";
            this.tabFileFTP.UseVisualStyleBackColor = true;
            // 
            // lblFileFTPFolder
            // 
            resources.ApplyResources(this.lblFileFTPFolder, "lblFileFTPFolder");
            this.lblFileFTPFolder.Name = "lblFileFTPFolder";
            // 
            // txtFileFTPFolder
            // 
            resources.ApplyResources(this.txtFileFTPFolder, "txtFileFTPFolder");
            this.txtFileFTPFolder.Name = "txtFileFTPFolder";
            this.txtFileFTPFolder.Tag = "";
            // 
            // lblFileFTPPort
            // 
            resources.ApplyResources(this.lblFileFTPPort, "lblFileFTPPort");
            this.lblFileFTPPort.Name = "lblFileFTPPort";
            // 
            // txtFileFTPPort
            // 
            resources.ApplyResources(this.txtFileFTPPort, "txtFileFTPPort");
            this.txtFileFTPPort.Name = "txtFileFTPPort";
            this.txtFileFTPPort.Tag = "";
            // 
            // lblFileFTPHost
            // 
            resources.ApplyResources(this.lblFileFTPHost, "lblFileFTPHost");
            this.lblFileFTPHost.Name = "lblFileFTPHost";
            // 
            // txtFileFTPHost
            // 
            resources.ApplyResources(this.txtFileFTPHost, "txtFileFTPHost");
            this.txtFileFTPHost.Name = "txtFileFTPHost";
            this.txtFileFTPHost.Tag = "oracle host";
            // 
            // txtFileFTPUserId
            // 
            resources.ApplyResources(this.txtFileFTPUserId, "txtFileFTPUserId");
            this.txtFileFTPUserId.Name = "txtFileFTPUserId";
            this.txtFileFTPUserId.Tag = "ユーザー名";
            // 
            // lblFileFTPUserId
            // 
            resources.ApplyResources(this.lblFileFTPUserId, "lblFileFTPUserId");
            this.lblFileFTPUserId.Name = "lblFileFTPUserId";
            // 
            // txtFileFTPUserPassword
            // 
            resources.ApplyResources(this.txtFileFTPUserPassword, "txtFileFTPUserPassword");
            this.txtFileFTPUserPassword.Name = "txtFileFTPUserPassword";
            this.txtFileFTPUserPassword.Tag = "";
            // 
            // lblFileFTPUserPassword
            // 
            resources.ApplyResources(this.lblFileFTPUserPassword, "lblFileFTPUserPassword");
            this.lblFileFTPUserPassword.Name = "lblFileFTPUserPassword";
            // 
            // tabFileSFTP
            // 
            this.tabFileSFTP.Controls.Add(this.btnFileSFTPPrivateKey);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPPrivateKeyPassPhrase);
            this.tabFileSFTP.Controls.Add(this.lblFileSFTPPrivateKeyPassPhrase);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPPrivateKey);
            this.tabFileSFTP.Controls.Add(this.rbFileSFTPKeyFilePassword);
            this.tabFileSFTP.Controls.Add(this.rbFileSFTPPrivateKey);
            this.tabFileSFTP.Controls.Add(this.lblFileSFTPFolder);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPFolder);
            this.tabFileSFTP.Controls.Add(this.lblFileSFTPPort);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPPort);
            this.tabFileSFTP.Controls.Add(this.lblFileSFTPHost);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPHost);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPUserId);
            this.tabFileSFTP.Controls.Add(this.lblFileSFTPUserId);
            this.tabFileSFTP.Controls.Add(this.txtFileSFTPKeyFilePassword);
            resources.ApplyResources(this.tabFileSFTP, "tabFileSFTP");
            this.tabFileSFTP.Name = "tabFileSFTP";
            this.tabFileSFTP.UseVisualStyleBackColor = true;
            // 
            // btnFileSFTPPrivateKey
            // 
            resources.ApplyResources(this.btnFileSFTPPrivateKey, "btnFileSFTPPrivateKey");
            this.btnFileSFTPPrivateKey.Name = "btnFileSFTPPrivateKey";
            this.btnFileSFTPPrivateKey.UseVisualStyleBackColor = true;
            this.btnFileSFTPPrivateKey.Click += new System.EventHandler(this.btnFileSFTPPrivateKey_Click);
            // 
            // txtFileSFTPPrivateKeyPassPhrase
            // 
            resources.ApplyResources(this.txtFileSFTPPrivateKeyPassPhrase, "txtFileSFTPPrivateKeyPassPhrase");
            this.txtFileSFTPPrivateKeyPassPhrase.Name = "txtFileSFTPPrivateKeyPassPhrase";
            this.txtFileSFTPPrivateKeyPassPhrase.Tag = "";
            // 
            // lblFileSFTPPrivateKeyPassPhrase
            // 
            resources.ApplyResources(this.lblFileSFTPPrivateKeyPassPhrase, "lblFileSFTPPrivateKeyPassPhrase");
            this.lblFileSFTPPrivateKeyPassPhrase.Name = "lblFileSFTPPrivateKeyPassPhrase";
            // 
            // txtFileSFTPPrivateKey
            // 
            resources.ApplyResources(this.txtFileSFTPPrivateKey, "txtFileSFTPPrivateKey");
            this.txtFileSFTPPrivateKey.Name = "txtFileSFTPPrivateKey";
            this.txtFileSFTPPrivateKey.Tag = "";
            // 
            // rbFileSFTPKeyFilePassword
            // 
            resources.ApplyResources(this.rbFileSFTPKeyFilePassword, "rbFileSFTPKeyFilePassword");
            this.rbFileSFTPKeyFilePassword.Name = "rbFileSFTPKeyFilePassword";
            this.rbFileSFTPKeyFilePassword.UseVisualStyleBackColor = true;
            this.rbFileSFTPKeyFilePassword.CheckedChanged += new System.EventHandler(this.rbOracleSid_CheckedChanged);
            // 
            // rbFileSFTPPrivateKey
            // 
            resources.ApplyResources(this.rbFileSFTPPrivateKey, "rbFileSFTPPrivateKey");
            this.rbFileSFTPPrivateKey.Checked = true;
            this.rbFileSFTPPrivateKey.Name = "rbFileSFTPPrivateKey";
            this.rbFileSFTPPrivateKey.TabStop = true;
            this.rbFileSFTPPrivateKey.UseVisualStyleBackColor = true;
            this.rbFileSFTPPrivateKey.CheckedChanged += new System.EventHandler(this.rbOracleSid_CheckedChanged);
            // 
            // lblFileSFTPFolder
            // 
            resources.ApplyResources(this.lblFileSFTPFolder, "lblFileSFTPFolder");
            this.lblFileSFTPFolder.Name = "lblFileSFTPFolder";
            // 
            // txtFileSFTPFolder
            // 
            resources.ApplyResources(this.txtFileSFTPFolder, "txtFileSFTPFolder");
            this.txtFileSFTPFolder.Name = "txtFileSFTPFolder";
            this.txtFileSFTPFolder.Tag = "";
            // 
            // lblFileSFTPPort
            // 
            resources.ApplyResources(this.lblFileSFTPPort, "lblFileSFTPPort");
            this.lblFileSFTPPort.Name = "lblFileSFTPPort";
            // 
            // txtFileSFTPPort
            // 
            resources.ApplyResources(this.txtFileSFTPPort, "txtFileSFTPPort");
            this.txtFileSFTPPort.Name = "txtFileSFTPPort";
            this.txtFileSFTPPort.Tag = "";
            // 
            // lblFileSFTPHost
            // 
            resources.ApplyResources(this.lblFileSFTPHost, "lblFileSFTPHost");
            this.lblFileSFTPHost.Name = "lblFileSFTPHost";
            // 
            // txtFileSFTPHost
            // 
            resources.ApplyResources(this.txtFileSFTPHost, "txtFileSFTPHost");
            this.txtFileSFTPHost.Name = "txtFileSFTPHost";
            this.txtFileSFTPHost.Tag = "oracle host";
            // 
            // txtFileSFTPUserId
            // 
            resources.ApplyResources(this.txtFileSFTPUserId, "txtFileSFTPUserId");
            this.txtFileSFTPUserId.Name = "txtFileSFTPUserId";
            this.txtFileSFTPUserId.Tag = "ユーザー名";
            // 
            // lblFileSFTPUserId
            // 
            resources.ApplyResources(this.lblFileSFTPUserId, "lblFileSFTPUserId");
            this.lblFileSFTPUserId.Name = "lblFileSFTPUserId";
            // 
            // txtFileSFTPKeyFilePassword
            // 
            resources.ApplyResources(this.txtFileSFTPKeyFilePassword, "txtFileSFTPKeyFilePassword");
            this.txtFileSFTPKeyFilePassword.Name = "txtFileSFTPKeyFilePassword";
            this.txtFileSFTPKeyFilePassword.Tag = "";
            // 
            // tabFileAWSS3
            // 
            this.tabFileAWSS3.Controls.Add(this.btnFileAWSS3CredentialsFile);
            this.tabFileAWSS3.Controls.Add(this.txtFileAWSS3Profile);
            this.tabFileAWSS3.Controls.Add(this.lblFileAWSS3Profile);
            this.tabFileAWSS3.Controls.Add(this.txtFileAWSS3CredentialsFile);
            this.tabFileAWSS3.Controls.Add(this.lblFileAWSS3Folder);
            this.tabFileAWSS3.Controls.Add(this.txtFileAWSS3Folder);
            this.tabFileAWSS3.Controls.Add(this.lblFileAWSS3BucketName);
            this.tabFileAWSS3.Controls.Add(this.txtFileAWSS3BucketName);
            this.tabFileAWSS3.Controls.Add(this.lblFileAWSS3CredentialsFile);
            resources.ApplyResources(this.tabFileAWSS3, "tabFileAWSS3");
            this.tabFileAWSS3.Name = "tabFileAWSS3";
            this.tabFileAWSS3.UseVisualStyleBackColor = true;
            // 
            // btnFileAWSS3CredentialsFile
            // 
            resources.ApplyResources(this.btnFileAWSS3CredentialsFile, "btnFileAWSS3CredentialsFile");
            this.btnFileAWSS3CredentialsFile.Name = "btnFileAWSS3CredentialsFile";
            this.btnFileAWSS3CredentialsFile.UseVisualStyleBackColor = true;
            this.btnFileAWSS3CredentialsFile.Click += new System.EventHandler(this.btnFileAWSS3CredentialsFile_Click);
            // 
            // txtFileAWSS3Profile
            // 
            resources.ApplyResources(this.txtFileAWSS3Profile, "txtFileAWSS3Profile");
            this.txtFileAWSS3Profile.Name = "txtFileAWSS3Profile";
            this.txtFileAWSS3Profile.Tag = "";
            // 
            // lblFileAWSS3Profile
            // 
            resources.ApplyResources(this.lblFileAWSS3Profile, "lblFileAWSS3Profile");
            this.lblFileAWSS3Profile.Name = "lblFileAWSS3Profile";
            // 
            // txtFileAWSS3CredentialsFile
            // 
            resources.ApplyResources(this.txtFileAWSS3CredentialsFile, "txtFileAWSS3CredentialsFile");
            this.txtFileAWSS3CredentialsFile.Name = "txtFileAWSS3CredentialsFile";
            this.txtFileAWSS3CredentialsFile.Tag = "";
            // 
            // lblFileAWSS3Folder
            // 
            resources.ApplyResources(this.lblFileAWSS3Folder, "lblFileAWSS3Folder");
            this.lblFileAWSS3Folder.Name = "lblFileAWSS3Folder";
            // 
            // txtFileAWSS3Folder
            // 
            resources.ApplyResources(this.txtFileAWSS3Folder, "txtFileAWSS3Folder");
            this.txtFileAWSS3Folder.Name = "txtFileAWSS3Folder";
            this.txtFileAWSS3Folder.Tag = "";
            // 
            // lblFileAWSS3BucketName
            // 
            resources.ApplyResources(this.lblFileAWSS3BucketName, "lblFileAWSS3BucketName");
            this.lblFileAWSS3BucketName.Name = "lblFileAWSS3BucketName";
            // 
            // txtFileAWSS3BucketName
            // 
            resources.ApplyResources(this.txtFileAWSS3BucketName, "txtFileAWSS3BucketName");
            this.txtFileAWSS3BucketName.Name = "txtFileAWSS3BucketName";
            this.txtFileAWSS3BucketName.Tag = "oracle host";
            // 
            // lblFileAWSS3CredentialsFile
            // 
            resources.ApplyResources(this.lblFileAWSS3CredentialsFile, "lblFileAWSS3CredentialsFile");
            this.lblFileAWSS3CredentialsFile.Name = "lblFileAWSS3CredentialsFile";
            // 
            // tabFileOCIOS
            // 
            this.tabFileOCIOS.Controls.Add(this.lblFileOCIOSNameSpace);
            this.tabFileOCIOS.Controls.Add(this.txtFileOCIOSNameSpace);
            this.tabFileOCIOS.Controls.Add(this.btnFileOCIOSCredentialsFile);
            this.tabFileOCIOS.Controls.Add(this.txtFileOCIOSProfile);
            this.tabFileOCIOS.Controls.Add(this.lblFileOCIOSProfile);
            this.tabFileOCIOS.Controls.Add(this.txtFileOCIOSCredentialsFile);
            this.tabFileOCIOS.Controls.Add(this.lblFileOCIOSFolder);
            this.tabFileOCIOS.Controls.Add(this.txtFileOCIOSFolder);
            this.tabFileOCIOS.Controls.Add(this.lblFileOCIOSBucketName);
            this.tabFileOCIOS.Controls.Add(this.txtFileOCIOSBucketName);
            this.tabFileOCIOS.Controls.Add(this.lblFileOCIOSCredentialsFile);
            resources.ApplyResources(this.tabFileOCIOS, "tabFileOCIOS");
            this.tabFileOCIOS.Name = "tabFileOCIOS";
            this.tabFileOCIOS.UseVisualStyleBackColor = true;
            // 
            // lblFileOCIOSNameSpace
            // 
            resources.ApplyResources(this.lblFileOCIOSNameSpace, "lblFileOCIOSNameSpace");
            this.lblFileOCIOSNameSpace.Name = "lblFileOCIOSNameSpace";
            // 
            // txtFileOCIOSNameSpace
            // 
            resources.ApplyResources(this.txtFileOCIOSNameSpace, "txtFileOCIOSNameSpace");
            this.txtFileOCIOSNameSpace.Name = "txtFileOCIOSNameSpace";
            this.txtFileOCIOSNameSpace.Tag = "oracle host";
            // 
            // btnFileOCIOSCredentialsFile
            // 
            resources.ApplyResources(this.btnFileOCIOSCredentialsFile, "btnFileOCIOSCredentialsFile");
            this.btnFileOCIOSCredentialsFile.Name = "btnFileOCIOSCredentialsFile";
            this.btnFileOCIOSCredentialsFile.UseVisualStyleBackColor = true;
            this.btnFileOCIOSCredentialsFile.Click += new System.EventHandler(this.btnFileOCIOSCredentialsFile_Click);
            // 
            // txtFileOCIOSProfile
            // 
            resources.ApplyResources(this.txtFileOCIOSProfile, "txtFileOCIOSProfile");
            this.txtFileOCIOSProfile.Name = "txtFileOCIOSProfile";
            this.txtFileOCIOSProfile.Tag = "";
            // 
            // lblFileOCIOSProfile
            // 
            resources.ApplyResources(this.lblFileOCIOSProfile, "lblFileOCIOSProfile");
            this.lblFileOCIOSProfile.Name = "lblFileOCIOSProfile";
            // 
            // txtFileOCIOSCredentialsFile
            // 
            resources.ApplyResources(this.txtFileOCIOSCredentialsFile, "txtFileOCIOSCredentialsFile");
            this.txtFileOCIOSCredentialsFile.Name = "txtFileOCIOSCredentialsFile";
            this.txtFileOCIOSCredentialsFile.Tag = "";
            // 
            // lblFileOCIOSFolder
            // 
            resources.ApplyResources(this.lblFileOCIOSFolder, "lblFileOCIOSFolder");
            this.lblFileOCIOSFolder.Name = "lblFileOCIOSFolder";
            // 
            // txtFileOCIOSFolder
            // 
            resources.ApplyResources(this.txtFileOCIOSFolder, "txtFileOCIOSFolder");
            this.txtFileOCIOSFolder.Name = "txtFileOCIOSFolder";
            this.txtFileOCIOSFolder.Tag = "";
            // 
            // lblFileOCIOSBucketName
            // 
            resources.ApplyResources(this.lblFileOCIOSBucketName, "lblFileOCIOSBucketName");
            this.lblFileOCIOSBucketName.Name = "lblFileOCIOSBucketName";
            // 
            // txtFileOCIOSBucketName
            // 
            resources.ApplyResources(this.txtFileOCIOSBucketName, "txtFileOCIOSBucketName");
            this.txtFileOCIOSBucketName.Name = "txtFileOCIOSBucketName";
            this.txtFileOCIOSBucketName.Tag = "oracle host";
            // 
            // lblFileOCIOSCredentialsFile
            // 
            resources.ApplyResources(this.lblFileOCIOSCredentialsFile, "lblFileOCIOSCredentialsFile");
            this.lblFileOCIOSCredentialsFile.Name = "lblFileOCIOSCredentialsFile";
            // 
            // tabFileWebServiceApi
            // 
            this.tabFileWebServiceApi.Controls.Add(this.lblWebBaseUrl);
            this.tabFileWebServiceApi.Controls.Add(this.txtWebBaseUrl);
            this.tabFileWebServiceApi.Controls.Add(this.tcWebAuth);
            this.tabFileWebServiceApi.Controls.Add(this.lblWebAuth);
            this.tabFileWebServiceApi.Controls.Add(this.gbWebAuth);
            resources.ApplyResources(this.tabFileWebServiceApi, "tabFileWebServiceApi");
            this.tabFileWebServiceApi.Name = "tabFileWebServiceApi";
            this.tabFileWebServiceApi.UseVisualStyleBackColor = true;
            // 
            // lblWebBaseUrl
            // 
            resources.ApplyResources(this.lblWebBaseUrl, "lblWebBaseUrl");
            this.lblWebBaseUrl.Name = "lblWebBaseUrl";
            // 
            // txtWebBaseUrl
            // 
            resources.ApplyResources(this.txtWebBaseUrl, "txtWebBaseUrl");
            this.txtWebBaseUrl.Name = "txtWebBaseUrl";
            // 
            // tcWebAuth
            // 
            this.tcWebAuth.Controls.Add(this.tabWebAuthBasic);
            this.tcWebAuth.Controls.Add(this.tcWebJWT);
            this.tcWebAuth.Controls.Add(this.tabPage3);
            this.tcWebAuth.Controls.Add(this.tabPage4);
            resources.ApplyResources(this.tcWebAuth, "tcWebAuth");
            this.tcWebAuth.Name = "tcWebAuth";
            this.tcWebAuth.SelectedIndex = 0;
            this.tcWebAuth.SelectedIndexChanged += new System.EventHandler(this.rbWebAuthBasic_CheckedChanged);
            // 
            // tabWebAuthBasic
            // 
            this.tabWebAuthBasic.Controls.Add(this.txtWebAuthBasicPassword);
            this.tabWebAuthBasic.Controls.Add(this.lblWebAuthBasicPassword);
            this.tabWebAuthBasic.Controls.Add(this.lblWebAuthBasicUsername);
            this.tabWebAuthBasic.Controls.Add(this.txtWebAuthBasicUsername);
            resources.ApplyResources(this.tabWebAuthBasic, "tabWebAuthBasic");
            this.tabWebAuthBasic.Name = "tabWebAuthBasic";
            this.tabWebAuthBasic.UseVisualStyleBackColor = true;
            // 
            // txtWebAuthBasicPassword
            // 
            resources.ApplyResources(this.txtWebAuthBasicPassword, "txtWebAuthBasicPassword");
            this.txtWebAuthBasicPassword.Name = "txtWebAuthBasicPassword";
            this.txtWebAuthBasicPassword.Tag = "";
            // 
            // lblWebAuthBasicPassword
            // 
            resources.ApplyResources(this.lblWebAuthBasicPassword, "lblWebAuthBasicPassword");
            this.lblWebAuthBasicPassword.Name = "lblWebAuthBasicPassword";
            // 
            // lblWebAuthBasicUsername
            // 
            resources.ApplyResources(this.lblWebAuthBasicUsername, "lblWebAuthBasicUsername");
            this.lblWebAuthBasicUsername.Name = "lblWebAuthBasicUsername";
            // 
            // txtWebAuthBasicUsername
            // 
            resources.ApplyResources(this.txtWebAuthBasicUsername, "txtWebAuthBasicUsername");
            this.txtWebAuthBasicUsername.Name = "txtWebAuthBasicUsername";
            this.txtWebAuthBasicUsername.Tag = "oracle host";
            // 
            // tcWebJWT
            // 
            this.tcWebJWT.Controls.Add(this.label20);
            this.tcWebJWT.Controls.Add(this.txtWebAuthScope);
            this.tcWebJWT.Controls.Add(this.label18);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtClientSecretOptional);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtClientIdOptional);
            this.tcWebJWT.Controls.Add(this.txtWebAuthJwtClientSecret);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtClientSecret);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtClientId);
            this.tcWebJWT.Controls.Add(this.txtWebAuthJwtClientId);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtTokenUrl);
            this.tcWebJWT.Controls.Add(this.txtWebAuthJwtTokenUrl);
            this.tcWebJWT.Controls.Add(this.txtWebAuthJwtPassword);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtPassword);
            this.tcWebJWT.Controls.Add(this.lblWebAuthJwtUsername);
            this.tcWebJWT.Controls.Add(this.txtWebAuthJwtUsername);
            this.tcWebJWT.Controls.Add(this.label6);
            this.tcWebJWT.Controls.Add(this.gbWebJwtGrantType);
            resources.ApplyResources(this.tcWebJWT, "tcWebJWT");
            this.tcWebJWT.Name = "tcWebJWT";
            this.tcWebJWT.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // txtWebAuthScope
            // 
            resources.ApplyResources(this.txtWebAuthScope, "txtWebAuthScope");
            this.txtWebAuthScope.Name = "txtWebAuthScope";
            this.txtWebAuthScope.Tag = "oracle host";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // lblWebAuthJwtClientSecretOptional
            // 
            resources.ApplyResources(this.lblWebAuthJwtClientSecretOptional, "lblWebAuthJwtClientSecretOptional");
            this.lblWebAuthJwtClientSecretOptional.Name = "lblWebAuthJwtClientSecretOptional";
            // 
            // lblWebAuthJwtClientIdOptional
            // 
            resources.ApplyResources(this.lblWebAuthJwtClientIdOptional, "lblWebAuthJwtClientIdOptional");
            this.lblWebAuthJwtClientIdOptional.Name = "lblWebAuthJwtClientIdOptional";
            // 
            // txtWebAuthJwtClientSecret
            // 
            resources.ApplyResources(this.txtWebAuthJwtClientSecret, "txtWebAuthJwtClientSecret");
            this.txtWebAuthJwtClientSecret.Name = "txtWebAuthJwtClientSecret";
            this.txtWebAuthJwtClientSecret.Tag = "";
            // 
            // lblWebAuthJwtClientSecret
            // 
            resources.ApplyResources(this.lblWebAuthJwtClientSecret, "lblWebAuthJwtClientSecret");
            this.lblWebAuthJwtClientSecret.Name = "lblWebAuthJwtClientSecret";
            // 
            // lblWebAuthJwtClientId
            // 
            resources.ApplyResources(this.lblWebAuthJwtClientId, "lblWebAuthJwtClientId");
            this.lblWebAuthJwtClientId.Name = "lblWebAuthJwtClientId";
            // 
            // txtWebAuthJwtClientId
            // 
            resources.ApplyResources(this.txtWebAuthJwtClientId, "txtWebAuthJwtClientId");
            this.txtWebAuthJwtClientId.Name = "txtWebAuthJwtClientId";
            this.txtWebAuthJwtClientId.Tag = "oracle host";
            // 
            // lblWebAuthJwtTokenUrl
            // 
            resources.ApplyResources(this.lblWebAuthJwtTokenUrl, "lblWebAuthJwtTokenUrl");
            this.lblWebAuthJwtTokenUrl.Name = "lblWebAuthJwtTokenUrl";
            // 
            // txtWebAuthJwtTokenUrl
            // 
            resources.ApplyResources(this.txtWebAuthJwtTokenUrl, "txtWebAuthJwtTokenUrl");
            this.txtWebAuthJwtTokenUrl.Name = "txtWebAuthJwtTokenUrl";
            // 
            // txtWebAuthJwtPassword
            // 
            resources.ApplyResources(this.txtWebAuthJwtPassword, "txtWebAuthJwtPassword");
            this.txtWebAuthJwtPassword.Name = "txtWebAuthJwtPassword";
            this.txtWebAuthJwtPassword.Tag = "";
            // 
            // lblWebAuthJwtPassword
            // 
            resources.ApplyResources(this.lblWebAuthJwtPassword, "lblWebAuthJwtPassword");
            this.lblWebAuthJwtPassword.Name = "lblWebAuthJwtPassword";
            // 
            // lblWebAuthJwtUsername
            // 
            resources.ApplyResources(this.lblWebAuthJwtUsername, "lblWebAuthJwtUsername");
            this.lblWebAuthJwtUsername.Name = "lblWebAuthJwtUsername";
            // 
            // txtWebAuthJwtUsername
            // 
            resources.ApplyResources(this.txtWebAuthJwtUsername, "txtWebAuthJwtUsername");
            this.txtWebAuthJwtUsername.Name = "txtWebAuthJwtUsername";
            this.txtWebAuthJwtUsername.Tag = "oracle host";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // gbWebJwtGrantType
            // 
            this.gbWebJwtGrantType.Controls.Add(this.rbWebJwtPassword);
            this.gbWebJwtGrantType.Controls.Add(this.rbWebJwtClientCredentials);
            resources.ApplyResources(this.gbWebJwtGrantType, "gbWebJwtGrantType");
            this.gbWebJwtGrantType.Name = "gbWebJwtGrantType";
            this.gbWebJwtGrantType.TabStop = false;
            // 
            // rbWebJwtPassword
            // 
            resources.ApplyResources(this.rbWebJwtPassword, "rbWebJwtPassword");
            this.rbWebJwtPassword.Name = "rbWebJwtPassword";
            this.rbWebJwtPassword.UseVisualStyleBackColor = true;
            // 
            // rbWebJwtClientCredentials
            // 
            resources.ApplyResources(this.rbWebJwtClientCredentials, "rbWebJwtClientCredentials");
            this.rbWebJwtClientCredentials.Checked = true;
            this.rbWebJwtClientCredentials.Name = "rbWebJwtClientCredentials";
            this.rbWebJwtClientCredentials.TabStop = true;
            this.rbWebJwtClientCredentials.UseVisualStyleBackColor = true;
            this.rbWebJwtClientCredentials.CheckedChanged += new System.EventHandler(this.rbWebJwtClientCredentials_CheckedChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.lblWebAuthApiKeyHeaderName);
            this.tabPage3.Controls.Add(this.txtWebAuthApiKeyHeaderName);
            this.tabPage3.Controls.Add(this.lblWebAuthApiKey);
            this.tabPage3.Controls.Add(this.txtWebAuthApiKey);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // lblWebAuthApiKeyHeaderName
            // 
            resources.ApplyResources(this.lblWebAuthApiKeyHeaderName, "lblWebAuthApiKeyHeaderName");
            this.lblWebAuthApiKeyHeaderName.Name = "lblWebAuthApiKeyHeaderName";
            // 
            // txtWebAuthApiKeyHeaderName
            // 
            resources.ApplyResources(this.txtWebAuthApiKeyHeaderName, "txtWebAuthApiKeyHeaderName");
            this.txtWebAuthApiKeyHeaderName.Name = "txtWebAuthApiKeyHeaderName";
            // 
            // lblWebAuthApiKey
            // 
            resources.ApplyResources(this.lblWebAuthApiKey, "lblWebAuthApiKey");
            this.lblWebAuthApiKey.Name = "lblWebAuthApiKey";
            // 
            // txtWebAuthApiKey
            // 
            resources.ApplyResources(this.txtWebAuthApiKey, "txtWebAuthApiKey");
            this.txtWebAuthApiKey.Name = "txtWebAuthApiKey";
            this.txtWebAuthApiKey.UseSystemPasswordChar = true;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.txtWebAuthDigestPassword);
            this.tabPage4.Controls.Add(this.lblWebAuthDigestPassword);
            this.tabPage4.Controls.Add(this.lblWebAuthDigestUsername);
            this.tabPage4.Controls.Add(this.txtWebAuthDigestUsername);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // txtWebAuthDigestPassword
            // 
            resources.ApplyResources(this.txtWebAuthDigestPassword, "txtWebAuthDigestPassword");
            this.txtWebAuthDigestPassword.Name = "txtWebAuthDigestPassword";
            this.txtWebAuthDigestPassword.Tag = "";
            // 
            // lblWebAuthDigestPassword
            // 
            resources.ApplyResources(this.lblWebAuthDigestPassword, "lblWebAuthDigestPassword");
            this.lblWebAuthDigestPassword.Name = "lblWebAuthDigestPassword";
            // 
            // lblWebAuthDigestUsername
            // 
            resources.ApplyResources(this.lblWebAuthDigestUsername, "lblWebAuthDigestUsername");
            this.lblWebAuthDigestUsername.Name = "lblWebAuthDigestUsername";
            // 
            // txtWebAuthDigestUsername
            // 
            resources.ApplyResources(this.txtWebAuthDigestUsername, "txtWebAuthDigestUsername");
            this.txtWebAuthDigestUsername.Name = "txtWebAuthDigestUsername";
            this.txtWebAuthDigestUsername.Tag = "oracle host";
            // 
            // lblWebAuth
            // 
            resources.ApplyResources(this.lblWebAuth, "lblWebAuth");
            this.lblWebAuth.Name = "lblWebAuth";
            // 
            // gbWebAuth
            // 
            this.gbWebAuth.Controls.Add(this.rbWebAuthDigest);
            this.gbWebAuth.Controls.Add(this.rbWebAuthAPIKey);
            this.gbWebAuth.Controls.Add(this.rbWebAuthJWT);
            this.gbWebAuth.Controls.Add(this.rbWebAuthBasic);
            this.gbWebAuth.Controls.Add(this.rbWebAuthAnonymous);
            resources.ApplyResources(this.gbWebAuth, "gbWebAuth");
            this.gbWebAuth.Name = "gbWebAuth";
            this.gbWebAuth.TabStop = false;
            // 
            // rbWebAuthDigest
            // 
            resources.ApplyResources(this.rbWebAuthDigest, "rbWebAuthDigest");
            this.rbWebAuthDigest.Name = "rbWebAuthDigest";
            this.rbWebAuthDigest.UseVisualStyleBackColor = true;
            this.rbWebAuthDigest.CheckedChanged += new System.EventHandler(this.rbWebAuthBasic_CheckedChanged);
            // 
            // rbWebAuthAPIKey
            // 
            resources.ApplyResources(this.rbWebAuthAPIKey, "rbWebAuthAPIKey");
            this.rbWebAuthAPIKey.Name = "rbWebAuthAPIKey";
            this.rbWebAuthAPIKey.UseVisualStyleBackColor = true;
            this.rbWebAuthAPIKey.CheckedChanged += new System.EventHandler(this.rbWebAuthBasic_CheckedChanged);
            // 
            // rbWebAuthJWT
            // 
            resources.ApplyResources(this.rbWebAuthJWT, "rbWebAuthJWT");
            this.rbWebAuthJWT.Name = "rbWebAuthJWT";
            this.rbWebAuthJWT.UseVisualStyleBackColor = true;
            this.rbWebAuthJWT.CheckedChanged += new System.EventHandler(this.rbWebAuthBasic_CheckedChanged);
            // 
            // rbWebAuthBasic
            // 
            resources.ApplyResources(this.rbWebAuthBasic, "rbWebAuthBasic");
            this.rbWebAuthBasic.Name = "rbWebAuthBasic";
            this.rbWebAuthBasic.UseVisualStyleBackColor = true;
            this.rbWebAuthBasic.CheckedChanged += new System.EventHandler(this.rbWebAuthBasic_CheckedChanged);
            // 
            // rbWebAuthAnonymous
            // 
            resources.ApplyResources(this.rbWebAuthAnonymous, "rbWebAuthAnonymous");
            this.rbWebAuthAnonymous.Checked = true;
            this.rbWebAuthAnonymous.Name = "rbWebAuthAnonymous";
            this.rbWebAuthAnonymous.TabStop = true;
            this.rbWebAuthAnonymous.UseVisualStyleBackColor = true;
            this.rbWebAuthAnonymous.CheckedChanged += new System.EventHandler(this.rbWebAuthBasic_CheckedChanged);
            // 
            // tabFileGcpCS
            // 
            this.tabFileGcpCS.Controls.Add(this.btnFileGcpCsCredentialsFile);
            this.tabFileGcpCS.Controls.Add(this.txtFileGcpCsCredentialsFile);
            this.tabFileGcpCS.Controls.Add(this.lblFileGcpCsFoldertName);
            this.tabFileGcpCS.Controls.Add(this.txtFileGcpCsFoldertName);
            this.tabFileGcpCS.Controls.Add(this.lblFileGcpCsBucketName);
            this.tabFileGcpCS.Controls.Add(this.txtFileGcpCsBucketName);
            this.tabFileGcpCS.Controls.Add(this.lblFileGcpCsCredentialsFile);
            resources.ApplyResources(this.tabFileGcpCS, "tabFileGcpCS");
            this.tabFileGcpCS.Name = "tabFileGcpCS";
            this.tabFileGcpCS.UseVisualStyleBackColor = true;
            // 
            // btnFileGcpCsCredentialsFile
            // 
            resources.ApplyResources(this.btnFileGcpCsCredentialsFile, "btnFileGcpCsCredentialsFile");
            this.btnFileGcpCsCredentialsFile.Name = "btnFileGcpCsCredentialsFile";
            this.btnFileGcpCsCredentialsFile.UseVisualStyleBackColor = true;
            this.btnFileGcpCsCredentialsFile.Click += new System.EventHandler(this.btnFileGcpCsCredentialsFile_Click);
            // 
            // txtFileGcpCsCredentialsFile
            // 
            resources.ApplyResources(this.txtFileGcpCsCredentialsFile, "txtFileGcpCsCredentialsFile");
            this.txtFileGcpCsCredentialsFile.Name = "txtFileGcpCsCredentialsFile";
            this.txtFileGcpCsCredentialsFile.Tag = "";
            // 
            // lblFileGcpCsFoldertName
            // 
            resources.ApplyResources(this.lblFileGcpCsFoldertName, "lblFileGcpCsFoldertName");
            this.lblFileGcpCsFoldertName.Name = "lblFileGcpCsFoldertName";
            // 
            // txtFileGcpCsFoldertName
            // 
            resources.ApplyResources(this.txtFileGcpCsFoldertName, "txtFileGcpCsFoldertName");
            this.txtFileGcpCsFoldertName.Name = "txtFileGcpCsFoldertName";
            this.txtFileGcpCsFoldertName.Tag = "";
            // 
            // lblFileGcpCsBucketName
            // 
            resources.ApplyResources(this.lblFileGcpCsBucketName, "lblFileGcpCsBucketName");
            this.lblFileGcpCsBucketName.Name = "lblFileGcpCsBucketName";
            // 
            // txtFileGcpCsBucketName
            // 
            resources.ApplyResources(this.txtFileGcpCsBucketName, "txtFileGcpCsBucketName");
            this.txtFileGcpCsBucketName.Name = "txtFileGcpCsBucketName";
            this.txtFileGcpCsBucketName.Tag = "oracle host";
            // 
            // lblFileGcpCsCredentialsFile
            // 
            resources.ApplyResources(this.lblFileGcpCsCredentialsFile, "lblFileGcpCsCredentialsFile");
            this.lblFileGcpCsCredentialsFile.Name = "lblFileGcpCsCredentialsFile";
            // 
            // tabFileAzureBs
            // 
            this.tabFileAzureBs.Controls.Add(this.txtFileAzureBsConnectionString);
            this.tabFileAzureBs.Controls.Add(this.lblFileAzureBsFolderName);
            this.tabFileAzureBs.Controls.Add(this.txtFileAzureBsFolderName);
            this.tabFileAzureBs.Controls.Add(this.lblFileAzureBsContainerName);
            this.tabFileAzureBs.Controls.Add(this.txtFileAzureBsContainerName);
            this.tabFileAzureBs.Controls.Add(this.lblFileAzureBsConnectionString);
            resources.ApplyResources(this.tabFileAzureBs, "tabFileAzureBs");
            this.tabFileAzureBs.Name = "tabFileAzureBs";
            this.tabFileAzureBs.UseVisualStyleBackColor = true;
            // 
            // txtFileAzureBsConnectionString
            // 
            resources.ApplyResources(this.txtFileAzureBsConnectionString, "txtFileAzureBsConnectionString");
            this.txtFileAzureBsConnectionString.Name = "txtFileAzureBsConnectionString";
            this.txtFileAzureBsConnectionString.Tag = "";
            // 
            // lblFileAzureBsFolderName
            // 
            resources.ApplyResources(this.lblFileAzureBsFolderName, "lblFileAzureBsFolderName");
            this.lblFileAzureBsFolderName.Name = "lblFileAzureBsFolderName";
            // 
            // txtFileAzureBsFolderName
            // 
            resources.ApplyResources(this.txtFileAzureBsFolderName, "txtFileAzureBsFolderName");
            this.txtFileAzureBsFolderName.Name = "txtFileAzureBsFolderName";
            this.txtFileAzureBsFolderName.Tag = "";
            // 
            // lblFileAzureBsContainerName
            // 
            resources.ApplyResources(this.lblFileAzureBsContainerName, "lblFileAzureBsContainerName");
            this.lblFileAzureBsContainerName.Name = "lblFileAzureBsContainerName";
            // 
            // txtFileAzureBsContainerName
            // 
            resources.ApplyResources(this.txtFileAzureBsContainerName, "txtFileAzureBsContainerName");
            this.txtFileAzureBsContainerName.Name = "txtFileAzureBsContainerName";
            this.txtFileAzureBsContainerName.Tag = "oracle host";
            // 
            // lblFileAzureBsConnectionString
            // 
            resources.ApplyResources(this.lblFileAzureBsConnectionString, "lblFileAzureBsConnectionString");
            this.lblFileAzureBsConnectionString.Name = "lblFileAzureBsConnectionString";
            // 
            // gbFile
            // 
            this.gbFile.Controls.Add(this.rbFileAzureBs);
            this.gbFile.Controls.Add(this.rbFileGcpCs);
            this.gbFile.Controls.Add(this.rbFileOCIOS);
            this.gbFile.Controls.Add(this.rbFileAWSS3);
            this.gbFile.Controls.Add(this.rbFileSFTP);
            this.gbFile.Controls.Add(this.rbFileFTP);
            this.gbFile.Controls.Add(this.rbFileFileSystem);
            resources.ApplyResources(this.gbFile, "gbFile");
            this.gbFile.Name = "gbFile";
            this.gbFile.TabStop = false;
            // 
            // rbFileAzureBs
            // 
            resources.ApplyResources(this.rbFileAzureBs, "rbFileAzureBs");
            this.rbFileAzureBs.Name = "rbFileAzureBs";
            this.rbFileAzureBs.UseVisualStyleBackColor = true;
            this.rbFileAzureBs.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // rbFileGcpCs
            // 
            resources.ApplyResources(this.rbFileGcpCs, "rbFileGcpCs");
            this.rbFileGcpCs.Name = "rbFileGcpCs";
            this.rbFileGcpCs.UseVisualStyleBackColor = true;
            this.rbFileGcpCs.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // rbFileOCIOS
            // 
            resources.ApplyResources(this.rbFileOCIOS, "rbFileOCIOS");
            this.rbFileOCIOS.Name = "rbFileOCIOS";
            this.rbFileOCIOS.UseVisualStyleBackColor = true;
            this.rbFileOCIOS.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // rbFileAWSS3
            // 
            resources.ApplyResources(this.rbFileAWSS3, "rbFileAWSS3");
            this.rbFileAWSS3.Name = "rbFileAWSS3";
            this.rbFileAWSS3.UseVisualStyleBackColor = true;
            this.rbFileAWSS3.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // rbFileSFTP
            // 
            resources.ApplyResources(this.rbFileSFTP, "rbFileSFTP");
            this.rbFileSFTP.Name = "rbFileSFTP";
            this.rbFileSFTP.UseVisualStyleBackColor = true;
            this.rbFileSFTP.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // rbFileFTP
            // 
            resources.ApplyResources(this.rbFileFTP, "rbFileFTP");
            this.rbFileFTP.Name = "rbFileFTP";
            this.rbFileFTP.UseVisualStyleBackColor = true;
            this.rbFileFTP.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // rbFileFileSystem
            // 
            resources.ApplyResources(this.rbFileFileSystem, "rbFileFileSystem");
            this.rbFileFileSystem.Checked = true;
            this.rbFileFileSystem.Name = "rbFileFileSystem";
            this.rbFileFileSystem.TabStop = true;
            this.rbFileFileSystem.UseVisualStyleBackColor = true;
            this.rbFileFileSystem.CheckedChanged += new System.EventHandler(this.rbFileFileSystem_CheckedChanged);
            // 
            // lblFileStorage
            // 
            resources.ApplyResources(this.lblFileStorage, "lblFileStorage");
            this.lblFileStorage.Name = "lblFileStorage";
            // 
            // lblFile
            // 
            resources.ApplyResources(this.lblFile, "lblFile");
            this.lblFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblFile.Name = "lblFile";
            // 
            // tabSalesForce
            // 
            this.tabSalesForce.Controls.Add(this.pnlSalesForce);
            resources.ApplyResources(this.tabSalesForce, "tabSalesForce");
            this.tabSalesForce.Name = "tabSalesForce";
            this.tabSalesForce.UseVisualStyleBackColor = true;
            // 
            // pnlSalesForce
            // 
            this.pnlSalesForce.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSalesForce.Controls.Add(this.txtSalesforceApiVersion);
            this.pnlSalesForce.Controls.Add(this.lblSalesforceApiVersion);
            this.pnlSalesForce.Controls.Add(this.tcSaleforceAuth);
            this.pnlSalesForce.Controls.Add(this.label19);
            this.pnlSalesForce.Controls.Add(this.groupBox1);
            this.pnlSalesForce.Controls.Add(this.lblSalesforceAuthDomain);
            this.pnlSalesForce.Controls.Add(this.txtSalesforceAuthDomain);
            this.pnlSalesForce.Controls.Add(this.label1);
            resources.ApplyResources(this.pnlSalesForce, "pnlSalesForce");
            this.pnlSalesForce.Name = "pnlSalesForce";
            // 
            // txtSalesforceApiVersion
            // 
            resources.ApplyResources(this.txtSalesforceApiVersion, "txtSalesforceApiVersion");
            this.txtSalesforceApiVersion.Name = "txtSalesforceApiVersion";
            // 
            // lblSalesforceApiVersion
            // 
            resources.ApplyResources(this.lblSalesforceApiVersion, "lblSalesforceApiVersion");
            this.lblSalesforceApiVersion.Name = "lblSalesforceApiVersion";
            // 
            // tcSaleforceAuth
            // 
            this.tcSaleforceAuth.Controls.Add(this.tabSalesforceJWTPiivatePEM);
            this.tcSaleforceAuth.Controls.Add(this.tabSalesforceJWTCertificate);
            this.tcSaleforceAuth.Controls.Add(this.tabSalesforceClientCredentials);
            resources.ApplyResources(this.tcSaleforceAuth, "tcSaleforceAuth");
            this.tcSaleforceAuth.Name = "tcSaleforceAuth";
            this.tcSaleforceAuth.SelectedIndex = 0;
            // 
            // tabSalesforceJWTPiivatePEM
            // 
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.lblSalesforcePrivateKeyPemPassphrass);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.txtSalesforcePrivateKeyPem);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.lblSalesforceClientIdPrivatePem);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.txtSalesforceClientIdPrivatePem);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.lblSalesforceUsername);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.txtSalesforceUsername);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.lblSalesforcePrivateKeyPem);
            this.tabSalesforceJWTPiivatePEM.Controls.Add(this.txtSalesforcePrivateKeyPemPassphrass);
            resources.ApplyResources(this.tabSalesforceJWTPiivatePEM, "tabSalesforceJWTPiivatePEM");
            this.tabSalesforceJWTPiivatePEM.Name = "tabSalesforceJWTPiivatePEM";
            this.tabSalesforceJWTPiivatePEM.UseVisualStyleBackColor = true;
            // 
            // lblSalesforcePrivateKeyPemPassphrass
            // 
            resources.ApplyResources(this.lblSalesforcePrivateKeyPemPassphrass, "lblSalesforcePrivateKeyPemPassphrass");
            this.lblSalesforcePrivateKeyPemPassphrass.Name = "lblSalesforcePrivateKeyPemPassphrass";
            // 
            // txtSalesforcePrivateKeyPem
            // 
            this.txtSalesforcePrivateKeyPem.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtSalesforcePrivateKeyPem, "txtSalesforcePrivateKeyPem");
            this.txtSalesforcePrivateKeyPem.Name = "txtSalesforcePrivateKeyPem";
            // 
            // lblSalesforceClientIdPrivatePem
            // 
            resources.ApplyResources(this.lblSalesforceClientIdPrivatePem, "lblSalesforceClientIdPrivatePem");
            this.lblSalesforceClientIdPrivatePem.Name = "lblSalesforceClientIdPrivatePem";
            // 
            // txtSalesforceClientIdPrivatePem
            // 
            resources.ApplyResources(this.txtSalesforceClientIdPrivatePem, "txtSalesforceClientIdPrivatePem");
            this.txtSalesforceClientIdPrivatePem.Name = "txtSalesforceClientIdPrivatePem";
            this.txtSalesforceClientIdPrivatePem.Tag = "oracle host";
            // 
            // lblSalesforceUsername
            // 
            resources.ApplyResources(this.lblSalesforceUsername, "lblSalesforceUsername");
            this.lblSalesforceUsername.Name = "lblSalesforceUsername";
            // 
            // txtSalesforceUsername
            // 
            resources.ApplyResources(this.txtSalesforceUsername, "txtSalesforceUsername");
            this.txtSalesforceUsername.Name = "txtSalesforceUsername";
            // 
            // lblSalesforcePrivateKeyPem
            // 
            resources.ApplyResources(this.lblSalesforcePrivateKeyPem, "lblSalesforcePrivateKeyPem");
            this.lblSalesforcePrivateKeyPem.Name = "lblSalesforcePrivateKeyPem";
            // 
            // txtSalesforcePrivateKeyPemPassphrass
            // 
            resources.ApplyResources(this.txtSalesforcePrivateKeyPemPassphrass, "txtSalesforcePrivateKeyPemPassphrass");
            this.txtSalesforcePrivateKeyPemPassphrass.Name = "txtSalesforcePrivateKeyPemPassphrass";
            // 
            // tabSalesforceJWTCertificate
            // 
            this.tabSalesforceJWTCertificate.Controls.Add(this.lblSalesforceUsernameJWTCertificate);
            this.tabSalesforceJWTCertificate.Controls.Add(this.txtSalesforceUsernameJWTCertificate);
            this.tabSalesforceJWTCertificate.Controls.Add(this.lblSalesforceCertificatePassword);
            this.tabSalesforceJWTCertificate.Controls.Add(this.txtSalesforceCertificatePassword);
            this.tabSalesforceJWTCertificate.Controls.Add(this.btnSalesforceCertificateFile);
            this.tabSalesforceJWTCertificate.Controls.Add(this.lblSalesforceCertificateFile);
            this.tabSalesforceJWTCertificate.Controls.Add(this.txtSalesforceCertificateFile);
            this.tabSalesforceJWTCertificate.Controls.Add(this.lblSalesforceClientIdJWTCertificate);
            this.tabSalesforceJWTCertificate.Controls.Add(this.txtSalesforceClientIdJWTCertificate);
            resources.ApplyResources(this.tabSalesforceJWTCertificate, "tabSalesforceJWTCertificate");
            this.tabSalesforceJWTCertificate.Name = "tabSalesforceJWTCertificate";
            this.tabSalesforceJWTCertificate.UseVisualStyleBackColor = true;
            // 
            // lblSalesforceUsernameJWTCertificate
            // 
            resources.ApplyResources(this.lblSalesforceUsernameJWTCertificate, "lblSalesforceUsernameJWTCertificate");
            this.lblSalesforceUsernameJWTCertificate.Name = "lblSalesforceUsernameJWTCertificate";
            // 
            // txtSalesforceUsernameJWTCertificate
            // 
            resources.ApplyResources(this.txtSalesforceUsernameJWTCertificate, "txtSalesforceUsernameJWTCertificate");
            this.txtSalesforceUsernameJWTCertificate.Name = "txtSalesforceUsernameJWTCertificate";
            // 
            // lblSalesforceCertificatePassword
            // 
            resources.ApplyResources(this.lblSalesforceCertificatePassword, "lblSalesforceCertificatePassword");
            this.lblSalesforceCertificatePassword.Name = "lblSalesforceCertificatePassword";
            // 
            // txtSalesforceCertificatePassword
            // 
            resources.ApplyResources(this.txtSalesforceCertificatePassword, "txtSalesforceCertificatePassword");
            this.txtSalesforceCertificatePassword.Name = "txtSalesforceCertificatePassword";
            // 
            // btnSalesforceCertificateFile
            // 
            resources.ApplyResources(this.btnSalesforceCertificateFile, "btnSalesforceCertificateFile");
            this.btnSalesforceCertificateFile.Name = "btnSalesforceCertificateFile";
            this.btnSalesforceCertificateFile.UseVisualStyleBackColor = true;
            this.btnSalesforceCertificateFile.Click += new System.EventHandler(this.btnSalesforceCertificateFile_Click);
            // 
            // lblSalesforceCertificateFile
            // 
            resources.ApplyResources(this.lblSalesforceCertificateFile, "lblSalesforceCertificateFile");
            this.lblSalesforceCertificateFile.Name = "lblSalesforceCertificateFile";
            // 
            // txtSalesforceCertificateFile
            // 
            resources.ApplyResources(this.txtSalesforceCertificateFile, "txtSalesforceCertificateFile");
            this.txtSalesforceCertificateFile.Name = "txtSalesforceCertificateFile";
            this.txtSalesforceCertificateFile.Tag = "";
            // 
            // lblSalesforceClientIdJWTCertificate
            // 
            resources.ApplyResources(this.lblSalesforceClientIdJWTCertificate, "lblSalesforceClientIdJWTCertificate");
            this.lblSalesforceClientIdJWTCertificate.Name = "lblSalesforceClientIdJWTCertificate";
            // 
            // txtSalesforceClientIdJWTCertificate
            // 
            resources.ApplyResources(this.txtSalesforceClientIdJWTCertificate, "txtSalesforceClientIdJWTCertificate");
            this.txtSalesforceClientIdJWTCertificate.Name = "txtSalesforceClientIdJWTCertificate";
            this.txtSalesforceClientIdJWTCertificate.Tag = "";
            // 
            // tabSalesforceClientCredentials
            // 
            this.tabSalesforceClientCredentials.Controls.Add(this.lblSalesforceClientIdCredentials);
            this.tabSalesforceClientCredentials.Controls.Add(this.txtSalesforceClientIdCredentials);
            this.tabSalesforceClientCredentials.Controls.Add(this.txtSalesforceConsumerSecret);
            this.tabSalesforceClientCredentials.Controls.Add(this.lblSalesforceConsumerSecret);
            resources.ApplyResources(this.tabSalesforceClientCredentials, "tabSalesforceClientCredentials");
            this.tabSalesforceClientCredentials.Name = "tabSalesforceClientCredentials";
            this.tabSalesforceClientCredentials.UseVisualStyleBackColor = true;
            // 
            // lblSalesforceClientIdCredentials
            // 
            resources.ApplyResources(this.lblSalesforceClientIdCredentials, "lblSalesforceClientIdCredentials");
            this.lblSalesforceClientIdCredentials.Name = "lblSalesforceClientIdCredentials";
            // 
            // txtSalesforceClientIdCredentials
            // 
            resources.ApplyResources(this.txtSalesforceClientIdCredentials, "txtSalesforceClientIdCredentials");
            this.txtSalesforceClientIdCredentials.Name = "txtSalesforceClientIdCredentials";
            this.txtSalesforceClientIdCredentials.Tag = "oracle host";
            // 
            // txtSalesforceConsumerSecret
            // 
            resources.ApplyResources(this.txtSalesforceConsumerSecret, "txtSalesforceConsumerSecret");
            this.txtSalesforceConsumerSecret.Name = "txtSalesforceConsumerSecret";
            this.txtSalesforceConsumerSecret.Tag = "";
            // 
            // lblSalesforceConsumerSecret
            // 
            resources.ApplyResources(this.lblSalesforceConsumerSecret, "lblSalesforceConsumerSecret");
            this.lblSalesforceConsumerSecret.Name = "lblSalesforceConsumerSecret";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbSalesforceJWTCertificate);
            this.groupBox1.Controls.Add(this.rbSalesforceClientCredentials);
            this.groupBox1.Controls.Add(this.rbSalesforceJWTPiivatePEM);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbSalesforceJWTCertificate
            // 
            resources.ApplyResources(this.rbSalesforceJWTCertificate, "rbSalesforceJWTCertificate");
            this.rbSalesforceJWTCertificate.Name = "rbSalesforceJWTCertificate";
            this.rbSalesforceJWTCertificate.UseVisualStyleBackColor = true;
            this.rbSalesforceJWTCertificate.CheckedChanged += new System.EventHandler(this.rbSalesforceJWTPiivatePEM_CheckedChanged);
            // 
            // rbSalesforceClientCredentials
            // 
            resources.ApplyResources(this.rbSalesforceClientCredentials, "rbSalesforceClientCredentials");
            this.rbSalesforceClientCredentials.Name = "rbSalesforceClientCredentials";
            this.rbSalesforceClientCredentials.UseVisualStyleBackColor = true;
            this.rbSalesforceClientCredentials.CheckedChanged += new System.EventHandler(this.rbSalesforceJWTPiivatePEM_CheckedChanged);
            // 
            // rbSalesforceJWTPiivatePEM
            // 
            resources.ApplyResources(this.rbSalesforceJWTPiivatePEM, "rbSalesforceJWTPiivatePEM");
            this.rbSalesforceJWTPiivatePEM.Checked = true;
            this.rbSalesforceJWTPiivatePEM.Name = "rbSalesforceJWTPiivatePEM";
            this.rbSalesforceJWTPiivatePEM.TabStop = true;
            this.rbSalesforceJWTPiivatePEM.UseVisualStyleBackColor = true;
            this.rbSalesforceJWTPiivatePEM.CheckedChanged += new System.EventHandler(this.rbSalesforceJWTPiivatePEM_CheckedChanged);
            // 
            // lblSalesforceAuthDomain
            // 
            resources.ApplyResources(this.lblSalesforceAuthDomain, "lblSalesforceAuthDomain");
            this.lblSalesforceAuthDomain.Name = "lblSalesforceAuthDomain";
            // 
            // txtSalesforceAuthDomain
            // 
            resources.ApplyResources(this.txtSalesforceAuthDomain, "txtSalesforceAuthDomain");
            this.txtSalesforceAuthDomain.Name = "txtSalesforceAuthDomain";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label1.Name = "label1";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.ShowNewFolderButton = false;
            // 
            // cbGroup
            // 
            this.cbGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbGroup, "cbGroup");
            this.cbGroup.FormattingEnabled = true;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Tag = "target connection";
            // 
            // lblGroup
            // 
            resources.ApplyResources(this.lblGroup, "lblGroup");
            this.lblGroup.BackColor = System.Drawing.Color.Transparent;
            this.lblGroup.Name = "lblGroup";
            // 
            // btnGroupMente
            // 
            this.btnGroupMente.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.edit;
            resources.ApplyResources(this.btnGroupMente, "btnGroupMente");
            this.btnGroupMente.Name = "btnGroupMente";
            this.btnGroupMente.UseVisualStyleBackColor = true;
            this.btnGroupMente.Click += new System.EventHandler(this.btnGroupMente_Click);
            // 
            // FrmConnection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnGroupMente);
            this.Controls.Add(this.cbGroup);
            this.Controls.Add(this.lblGroup);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.tcConnectionDetail);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.gbLocation);
            this.Controls.Add(this.txtConnectionName);
            this.Controls.Add(this.btnTestConnectionRemote);
            this.Controls.Add(this.lblConnectionName);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.cbDatabase);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.Name = "FrmConnection";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmConnection_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmConnection_FormClosed);
            this.Load += new System.EventHandler(this.frmConnection_Load);
            this.gbLocation.ResumeLayout(false);
            this.gbLocation.PerformLayout();
            this.pnlRemote.ResumeLayout(false);
            this.pnlRemote.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCompressionCdbc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbEncryptionCdbc)).EndInit();
            this.tcConnectionDetail.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabCDBC.ResumeLayout(false);
            this.tabOracleLocal.ResumeLayout(false);
            this.pnlOracleLocal.ResumeLayout(false);
            this.pnlOracleLocal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportOracle)).EndInit();
            this.tcOracleConnection.ResumeLayout(false);
            this.tabOracleBasic.ResumeLayout(false);
            this.tabOracleBasic.PerformLayout();
            this.tabOracleOdpUrl.ResumeLayout(false);
            this.tabOracleCloudWallet.ResumeLayout(false);
            this.tabOracleCloudWallet.PerformLayout();
            this.gbOracleAuthentication.ResumeLayout(false);
            this.gbOracleAuthentication.PerformLayout();
            this.tabODBCLocal.ResumeLayout(false);
            this.pnlODBCLocal.ResumeLayout(false);
            this.pnlODBCLocal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportOdbc)).EndInit();
            this.tcODBCConnection.ResumeLayout(false);
            this.tabODBCBasic.ResumeLayout(false);
            this.tabODBCBasic.PerformLayout();
            this.tabODBCUrl.ResumeLayout(false);
            this.gbODBCAuthentication.ResumeLayout(false);
            this.tabDB2Local.ResumeLayout(false);
            this.pnlDB2Local.ResumeLayout(false);
            this.pnlDB2Local.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportDb2)).EndInit();
            this.tcDB2Connection.ResumeLayout(false);
            this.tabDB2Basic.ResumeLayout(false);
            this.tabDB2Basic.PerformLayout();
            this.tabDB2Url.ResumeLayout(false);
            this.gbDB2Authentication.ResumeLayout(false);
            this.gbDB2Authentication.PerformLayout();
            this.tabSqlServer.ResumeLayout(false);
            this.pnlSqlServerLocal.ResumeLayout(false);
            this.pnlSqlServerLocal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportSqlServer)).EndInit();
            this.tcSqlServerConnection.ResumeLayout(false);
            this.tabSqlServerSqlAuth.ResumeLayout(false);
            this.tabSqlServerSqlAuth.PerformLayout();
            this.tabSqlServerUrl.ResumeLayout(false);
            this.gbSqlServerAuthentication.ResumeLayout(false);
            this.gbSqlServerAuthentication.PerformLayout();
            this.tabMySql.ResumeLayout(false);
            this.pnlMySqlLocal.ResumeLayout(false);
            this.pnlMySqlLocal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportMySql)).EndInit();
            this.tcMySQLConnection.ResumeLayout(false);
            this.tabMySQLBasic.ResumeLayout(false);
            this.tabMySQLBasic.PerformLayout();
            this.tabMySQLUrl.ResumeLayout(false);
            this.gbMySqlAuthentication.ResumeLayout(false);
            this.gbMySqlAuthentication.PerformLayout();
            this.tabPostgre.ResumeLayout(false);
            this.pnlPostgreSqlLocal.ResumeLayout(false);
            this.pnlPostgreSqlLocal.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbTransactionSupportPostgre)).EndInit();
            this.tcPostgreSQLConnection.ResumeLayout(false);
            this.tabPostgreSQLBasic.ResumeLayout(false);
            this.tabPostgreSQLBasic.PerformLayout();
            this.tabPostgreSQLUrl.ResumeLayout(false);
            this.gbPostgreSQLAuthentication.ResumeLayout(false);
            this.gbPostgreSQLAuthentication.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.pnlFile.ResumeLayout(false);
            this.pnlFile.PerformLayout();
            this.tcFile.ResumeLayout(false);
            this.tabFileFileSystem.ResumeLayout(false);
            this.tabFileFileSystem.PerformLayout();
            this.tabFileFTP.ResumeLayout(false);
            this.tabFileFTP.PerformLayout();
            this.tabFileSFTP.ResumeLayout(false);
            this.tabFileSFTP.PerformLayout();
            this.tabFileAWSS3.ResumeLayout(false);
            this.tabFileAWSS3.PerformLayout();
            this.tabFileOCIOS.ResumeLayout(false);
            this.tabFileOCIOS.PerformLayout();
            this.tabFileWebServiceApi.ResumeLayout(false);
            this.tabFileWebServiceApi.PerformLayout();
            this.tcWebAuth.ResumeLayout(false);
            this.tabWebAuthBasic.ResumeLayout(false);
            this.tabWebAuthBasic.PerformLayout();
            this.tcWebJWT.ResumeLayout(false);
            this.tcWebJWT.PerformLayout();
            this.gbWebJwtGrantType.ResumeLayout(false);
            this.gbWebJwtGrantType.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.gbWebAuth.ResumeLayout(false);
            this.gbWebAuth.PerformLayout();
            this.tabFileGcpCS.ResumeLayout(false);
            this.tabFileGcpCS.PerformLayout();
            this.tabFileAzureBs.ResumeLayout(false);
            this.tabFileAzureBs.PerformLayout();
            this.gbFile.ResumeLayout(false);
            this.gbFile.PerformLayout();
            this.tabSalesForce.ResumeLayout(false);
            this.pnlSalesForce.ResumeLayout(false);
            this.pnlSalesForce.PerformLayout();
            this.tcSaleforceAuth.ResumeLayout(false);
            this.tabSalesforceJWTPiivatePEM.ResumeLayout(false);
            this.tabSalesforceJWTPiivatePEM.PerformLayout();
            this.tabSalesforceJWTCertificate.ResumeLayout(false);
            this.tabSalesforceJWTCertificate.PerformLayout();
            this.tabSalesforceClientCredentials.ResumeLayout(false);
            this.tabSalesforceClientCredentials.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
