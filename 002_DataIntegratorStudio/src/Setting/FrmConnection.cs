/*
 * Backs a Windows Forms dialog for editing one connection setting: the user picks a target type in
 * cbDatabase, chooses local, remote or one of the file, web API and SaaS branches, and fills in
 * the fields on that branch's panel and tabs. The constructor fixes the order: InitializeComponent
 * creates every control, a password visibility toggle is attached, IniComponentsValue fills the
 * combo boxes and wraps each per-target tab control in a TabPageManager, then positions and
 * visibility are applied and a snapshot of the resulting setting is taken. Assigning
 * ConnTaskSetting pushes an existing setting into the controls, and GetConnectionTaskSetting reads
 * them back. Changing the target type re-runs the same visibility pass, so the shown controls
 * follow the current selection.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Component;
using DataIntegratorStudio.Common;
using System.ComponentModel;

namespace DataIntegratorStudio.setting
{
    public partial class FrmConnection : Form
    {
        /// <summary>
        /// Public and created with a new FormEditInfo, so it is never null unless a caller assigns
        /// null to it; callers may replace it before showing the form.
        /// </summary>
        public FormEditInfo EditInfo = new FormEditInfo();
        private ConnectionTaskSetting _ConnectionTaskSetting = new ConnectionTaskSetting();
        /// <summary>
        /// Has no initializer, so it stays null until something assigns it; the shown constructor
        /// path reaches LoadGroupList before cbGroup is reset. BindingList&lt;T&gt; raises
        /// ListChanged when items are added or removed, which is what lets a control bound to it
        /// refresh.
        /// </summary>
        private BindingList<GroupSetting> LstGroupSetting;

        /// <summary>
        /// Each manager below wraps exactly one tab control and has no initializer, so all nine are
        /// null until IniComponentsValue assigns them; any code that uses them must run after that
        /// call in the constructor.
        /// </summary>
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerOracle;
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerODBC;
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerDB2;
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerSqlServer;
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerMySql;
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerPostgreSql;
        private DataIntegratorStudio.Component.TabPageManager tabPageManagerFile;
        /// <summary>
        /// The web auth and Salesforce managers follow a different naming pattern from the seven
        /// above but are handled the same way: each is created from its own tab control and then
        /// passed to its own Show method.
        /// </summary>
        private DataIntegratorStudio.Component.TabPageManager tabPageWebAuth;
        private DataIntegratorStudio.Component.TabPageManager tabPageSalesforceAuth;

        /// <summary>
        /// Write-only property: there is no getter, and the setter itself stores nothing but hands
        /// the value straight to LoadConnectionTaskSetting. Because an object initializer or later
        /// assignment runs only after the constructor, a loaded setting is applied on top of the
        /// defaults, including the rbLocal choice made in IniComponentsValue. To read the edited
        /// values back, use GetConnectionTaskSetting.
        /// </summary>
        public ConnectionTaskSetting ConnTaskSetting
        {
            set { LoadConnectionTaskSetting(value); }
        }

        /// <summary>
        /// The initializer's instance is discarded: the constructor overwrites this field with
        /// whatever GetConnectionTaskSetting(false, false, false) reads from the controls once all
        /// defaults, positions and visibility are in place. It therefore holds the form's starting
        /// state, not any setting later assigned through ConnTaskSetting.
        /// </summary>
        private ConnectionTaskSetting SavedConnectionTaskSetting = new ConnectionTaskSetting();

        /// <summary>
        /// The call order matters: each later step works on controls that only exist after
        /// InitializeComponent, and the final snapshot has to see the finished default state.
        /// </summary>
        public FrmConnection()
        {
            InitializeComponent();
            // Receives the form, the location group box and the database combo box, so it can only
            // run after InitializeComponent has created them.
            Common.PasswordVisibilityToggle.AddInHeader(this, gbLocation, cbDatabase);
            // Fills the combo boxes and creates the tab page managers; the positioning and
            // visibility steps that follow run on controls already set up by this call.
            IniComponentsValue();
            IniComponentsPosition();
            // Runs once here so the first view already matches the default selections;
            // cbDatabase_SelectedIndexChanged calls it again on every change of target type.
            SetComponentsVisible();
            // Taken last, so the snapshot includes every value set by IniComponentsValue,
            // including the rbLocal default, and the layout from the two calls above.
            SavedConnectionTaskSetting = GetConnectionTaskSetting(false, false, false);
        }
        /// <summary>
        /// Fires on each change of cbDatabase's selection, including a change made from code while
        /// loading a setting, and repeats the constructor's visibility pass.
        /// </summary>
        private void cbDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComponentsVisible();
        }
        private void frmConnection_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Runs once from the constructor. It resets and fills the combo boxes, builds one
        /// TabPageManager per per-target tab control, runs each branch's Show method, applies the
        /// shared form defaults and selects the local location.
        /// </summary>
        private void IniComponentsValue()
        {
            // The database and both auth method combo boxes go through the same default setup
            // before any items are added to them.
            Common.StudioUtils.SetDefaultCmboBox(cbDatabase);
            Common.StudioUtils.SetDefaultCmboBox(cbUserAuthMethod);
            Common.StudioUtils.SetDefaultCmboBox(cbApplicationAuthMethod);
            // Runs before cbGroup gets its default setup on the next line, so the group list is
            // loaded first and the combo box is reset afterwards.
            LoadGroupList();
            Common.StudioUtils.SetDefaultCmboBox(cbGroup);

            // For both auth method combo boxes, each ComboItem takes the enum member name as both
            // its first and second argument, so what the user sees and what the item holds are the
            // same string, for example "UserPsk" for CdbcUserAuthMethod.UserPsk.
            cbUserAuthMethod.Items.Add(new Component.ComboItem(CommonEnums.CdbcUserAuthMethod.Basic.ToString(), CommonEnums.CdbcUserAuthMethod.Basic.ToString()));
            cbUserAuthMethod.Items.Add(new Component.ComboItem(CommonEnums.CdbcUserAuthMethod.None.ToString(), CommonEnums.CdbcUserAuthMethod.None.ToString()));
            // The order of these Add calls sets the order of the list; the user auth combo ends up
            // holding three entries: Basic, None, UserPsk.
            cbUserAuthMethod.Items.Add(new Component.ComboItem(CommonEnums.CdbcUserAuthMethod.UserPsk.ToString(), CommonEnums.CdbcUserAuthMethod.UserPsk.ToString()));

            // cbApplicationAuthMethod is passed through SetDefaultCmboBox a second time here,
            // right before its two items are added.
            Common.StudioUtils.SetDefaultCmboBox(cbApplicationAuthMethod);
            // The application auth combo ends up with two entries in this order: ApplicationPsk,
            // then None.
            cbApplicationAuthMethod.Items.Add(new Component.ComboItem(CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk.ToString(), CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk.ToString()));
            cbApplicationAuthMethod.Items.Add(new Component.ComboItem(CommonEnums.CdbcApplicationAuthMethod.None.ToString(), CommonEnums.CdbcApplicationAuthMethod.None.ToString()));
            
            // Each manager is built from the tab control that holds one branch's alternative tab
            // pages, such as Oracle basic, custom ODP URL and cloud wallet. They must exist before
            // the Show calls below, which run right after them.
            tabPageManagerOracle = new DataIntegratorStudio.Component.TabPageManager(tcOracleConnection);
            tabPageManagerODBC = new DataIntegratorStudio.Component.TabPageManager(tcODBCConnection);
            tabPageManagerDB2 = new DataIntegratorStudio.Component.TabPageManager(tcDB2Connection);
            tabPageManagerSqlServer = new DataIntegratorStudio.Component.TabPageManager(tcSqlServerConnection);
            tabPageManagerMySql = new DataIntegratorStudio.Component.TabPageManager(tcMySQLConnection);
            tabPageManagerPostgreSql = new DataIntegratorStudio.Component.TabPageManager(tcPostgreSQLConnection);
            tabPageManagerFile = new DataIntegratorStudio.Component.TabPageManager(tcFile);
            tabPageWebAuth = new DataIntegratorStudio.Component.TabPageManager(tcWebAuth);
            tabPageSalesforceAuth = new DataIntegratorStudio.Component.TabPageManager(tcSaleforceAuth);

            // One Show call per manager, in the same order the managers were created, so each
            // branch's tab control starts from a defined state before any setting is loaded.
            ShowOracleConnectionInfo();
            ShowODBCConnectionInfo();
            ShowDB2ConnectionInfo();
            ShowSqlServerConnectionInfo();
            ShowMySqlConnectionInfo();
            ShowPostgreSqlConnectionInfo();
            ShowFileConnectionInfo();
            ShowWebAuthInfo();
            ShowSalesforceAuth();

            // Applied after all branch setup, so the shared form defaults are the last general
            // settings before the location choice.
            Common.StudioUtils.SetDefaultForm(this, false);
            // Checking rbLocal makes local the starting location; as a RadioButton in the same
            // container, rbRemote is cleared automatically. A setting loaded later through
            // ConnTaskSetting can change this.
            rbLocal.Checked = true;
            
        }

        /// <summary>
        /// Designer container for components that are not controls, such as the image list and
        /// folder browser dialog declared below.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The target-type selector. The password toggle is attached next to it in the constructor,
        /// and every change of its selection re-runs SetComponentsVisible.
        /// </summary>
        private System.Windows.Forms.ComboBox cbDatabase;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label lblConnectionName;
        private System.Windows.Forms.TextBox txtConnectionName;
        /// <summary>
        /// Holds the rbLocal and rbRemote choice and is the group box the password visibility
        /// toggle is attached to in the constructor.
        /// </summary>
        private System.Windows.Forms.GroupBox gbLocation;
        private System.Windows.Forms.RadioButton rbRemote;
        private System.Windows.Forms.RadioButton rbLocal;
        /// <summary>
        /// Local connection controls sit on pnlLocal and remote connection controls on pnlRemote,
        /// matching the rbLocal and rbRemote choice.
        /// </summary>
        private System.Windows.Forms.Panel pnlLocal;
        private System.Windows.Forms.RichTextBox txtOracleConnectionString;
        private System.Windows.Forms.Panel pnlRemote;
        /// <summary>
        /// The fields that end in Cdbc belong to the remote branch: the endpoint, connection
        /// string, user and application credentials, and the two auth method combo boxes filled in
        /// IniComponentsValue.
        /// </summary>
        private System.Windows.Forms.TextBox txtUserPasswordCdbc;
        private System.Windows.Forms.Label lblUserPasswordCdbc;
        private System.Windows.Forms.TextBox txtUserPskCdbc;
        private System.Windows.Forms.Label lblUserPskCdbc;
        private System.Windows.Forms.TextBox txtUserIdCdbc;
        private System.Windows.Forms.Label lblUserIdCdbc;
        private System.Windows.Forms.TextBox txtRemoteConnectionString;
        private System.Windows.Forms.Label lblRemoteConnectionString;
        private System.Windows.Forms.Label lblUserAuthMethod;
        private System.Windows.Forms.ComboBox cbUserAuthMethod;
        private System.Windows.Forms.Button btnTestConnectionRemote;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.TextBox txtApplicationPskCdbc;
        private System.Windows.Forms.Label lblApplicationPskCdbc;
        private System.Windows.Forms.TextBox txtApplicationIdCdbc;
        private System.Windows.Forms.Label lblApplicationIdCdbc;
        private System.Windows.Forms.Label lblApplicationAuthMethod;
        private System.Windows.Forms.ComboBox cbApplicationAuthMethod;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblDescription;
        /// <summary>
        /// Holds one tab page per target type: CDBC, Oracle, ODBC, DB2, SQL Server, MySQL,
        /// PostgreSQL, file and Salesforce.
        /// </summary>
        private System.Windows.Forms.TabControl tcConnectionDetail;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabCDBC;
        private System.Windows.Forms.TabPage tabOracleLocal;
        private System.Windows.Forms.TextBox txtOraclePassword;
        private System.Windows.Forms.Label lblOraclePassword;
        private System.Windows.Forms.TextBox txtOracleUserId;
        private System.Windows.Forms.Label lblOracleUserId;
        private System.Windows.Forms.Panel pnlOracleLocal;
        /// <summary>
        /// Wrapped by tabPageManagerOracle. Its basic, ODP URL and cloud wallet pages match the
        /// rbOracleBasic, rbOracleCustomeOdpUrl and rbOracleCloudWallet choices in
        /// gbOracleAuthentication.
        /// </summary>
        private System.Windows.Forms.TabControl tcOracleConnection;
        private System.Windows.Forms.TabPage tabOracleBasic;
        private System.Windows.Forms.TabPage tabOracleOdpUrl;
        private System.Windows.Forms.GroupBox gbOracleAuthentication;
        private System.Windows.Forms.RadioButton rbOracleCustomeOdpUrl;
        private System.Windows.Forms.RadioButton rbOracleBasic;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtOracleServiceName;
        private System.Windows.Forms.TextBox txtOracleSid;
        /// <summary>
        /// Within the Oracle basic page, rbOracleSid and rbOracleServiceName pick which of
        /// txtOracleSid and txtOracleServiceName identifies the database.
        /// </summary>
        private System.Windows.Forms.RadioButton rbOracleServiceName;
        private System.Windows.Forms.RadioButton rbOracleSid;
        private System.Windows.Forms.Label lblOraclePort;
        private System.Windows.Forms.TextBox txtOraclePort;
        private System.Windows.Forms.Label lblOracleHost;
        private System.Windows.Forms.TextBox txtOracleHost;
        private System.Windows.Forms.TabPage tabODBCLocal;
        private System.Windows.Forms.Panel pnlODBCLocal;
        /// <summary>
        /// Wrapped by tabPageManagerODBC; its basic and URL pages match rbODBCBasic and
        /// rbODBCCustomeUrl.
        /// </summary>
        private System.Windows.Forms.TabControl tcODBCConnection;
        private System.Windows.Forms.TabPage tabODBCBasic;
        private System.Windows.Forms.TextBox txtODBCDSN;
        private System.Windows.Forms.Label lblODBCPassword;
        private System.Windows.Forms.Label lblODBCUserId;
        private System.Windows.Forms.TabPage tabODBCUrl;
        private System.Windows.Forms.RichTextBox txtODBCConnectionString;
        private System.Windows.Forms.GroupBox gbODBCAuthentication;
        private System.Windows.Forms.RadioButton rbODBCCustomeUrl;
        private System.Windows.Forms.RadioButton rbODBCBasic;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label lblODBCDSN;
        private System.Windows.Forms.TextBox txtODBCPassword;
        private System.Windows.Forms.TextBox txtODBCUserId;
        private System.Windows.Forms.Label lblCdbc;
        private System.Windows.Forms.Label lblOracle;
        private System.Windows.Forms.Label lblOdbc;
        private System.Windows.Forms.TabPage tabDB2Local;
        private System.Windows.Forms.Panel pnlDB2Local;
        private System.Windows.Forms.Label lblDb2;
        /// <summary>
        /// Wrapped by tabPageManagerDB2; its basic and URL pages match rbDB2Basic and
        /// rbDB2CustomeUrl.
        /// </summary>
        private System.Windows.Forms.TabControl tcDB2Connection;
        private System.Windows.Forms.TabPage tabDB2Basic;
        private System.Windows.Forms.Label lblDB2Port;
        private System.Windows.Forms.TextBox txtDB2Port;
        private System.Windows.Forms.Label lblDB2Host;
        private System.Windows.Forms.TextBox txtDB2Host;
        private System.Windows.Forms.TabPage tabDB2Url;
        private System.Windows.Forms.RichTextBox txtDB2ConnectionString;
        private System.Windows.Forms.GroupBox gbDB2Authentication;
        private System.Windows.Forms.RadioButton rbDB2CustomeUrl;
        private System.Windows.Forms.RadioButton rbDB2Basic;
        private System.Windows.Forms.TextBox txtDB2UserPassword;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label lblDB2UserId;
        private System.Windows.Forms.TextBox txtDB2UserId;
        private System.Windows.Forms.Label lblDB2UserPassword;
        private System.Windows.Forms.TextBox txtDB2Database;
        private System.Windows.Forms.Label lblDB2Database;
        private System.Windows.Forms.Label lblDB2Schema;
        private System.Windows.Forms.TextBox txtDB2Schema;
        private System.Windows.Forms.TextBox txtEndpointAddressCdbc;
        private System.Windows.Forms.Label lblEndpointAddressCdbc;
        private System.Windows.Forms.TabPage tabOracleCloudWallet;
        private System.Windows.Forms.Label lblOracleADBService;
        private System.Windows.Forms.TextBox txtOracleADBService;
        private System.Windows.Forms.Label lblOracleADBWalletDir;
        private System.Windows.Forms.TextBox txtOracleADBWalletDir;
        private System.Windows.Forms.RadioButton rbOracleCloudWallet;
        /// <summary>
        /// Next to txtOracleADBWalletDir, with folderBrowserDialog1 below as the shared folder
        /// picker on this form.
        /// </summary>
        private System.Windows.Forms.Button btnOracleOpenWalletDirectory;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TabPage tabSqlServer;
        private System.Windows.Forms.Panel pnlSqlServerLocal;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Wrapped by tabPageManagerSqlServer; unlike the other databases it has three radio
        /// choices: SQL auth, Windows auth and custom URL.
        /// </summary>
        private System.Windows.Forms.TabControl tcSqlServerConnection;
        private System.Windows.Forms.TabPage tabSqlServerSqlAuth;
        private System.Windows.Forms.Label lblSqlServerDatabase;
        private System.Windows.Forms.TextBox txtSqlServerDatabase;
        private System.Windows.Forms.Label lblSqlServerHost;
        private System.Windows.Forms.TextBox txtSqlServerHost;
        private System.Windows.Forms.TabPage tabSqlServerUrl;
        private System.Windows.Forms.RichTextBox txtSqlServerConnectionString;
        private System.Windows.Forms.GroupBox gbSqlServerAuthentication;
        private System.Windows.Forms.RadioButton rbSqlServerCustomeUrl;
        private System.Windows.Forms.RadioButton rbSqlServerWindowsAuth;
        private System.Windows.Forms.RadioButton rbSqlServerSqlAuth;
        private System.Windows.Forms.Label lblSqlServerAuthentication;
        private System.Windows.Forms.TextBox txtSqlServerUserId;
        private System.Windows.Forms.Label lblSqlServerUserId;
        private System.Windows.Forms.TextBox txtSqlServerUserPassword;
        private System.Windows.Forms.Label lblSqlServerUserPassword;
        private System.Windows.Forms.TabPage tabMySql;
        private System.Windows.Forms.Panel pnlMySqlLocal;
        private System.Windows.Forms.Label lblMySql;
        /// <summary>
        /// Wrapped by tabPageManagerMySql; its basic and URL pages match rbMySQLBasic and
        /// rbMySQLCustomeUrl.
        /// </summary>
        private System.Windows.Forms.TabControl tcMySQLConnection;
        private System.Windows.Forms.TabPage tabMySQLBasic;
        private System.Windows.Forms.Label lblMySQLSchema;
        private System.Windows.Forms.TextBox txtMySQLSchema;
        private System.Windows.Forms.Label lblMySQLPort;
        private System.Windows.Forms.TextBox txtMySQLPort;
        private System.Windows.Forms.Label lblMySQLHost;
        private System.Windows.Forms.TextBox txtMySQLHost;
        private System.Windows.Forms.TabPage tabMySQLUrl;
        private System.Windows.Forms.RichTextBox txtMySQLConnectionString;
        private System.Windows.Forms.GroupBox gbMySqlAuthentication;
        private System.Windows.Forms.RadioButton rbMySQLCustomeUrl;
        private System.Windows.Forms.RadioButton rbMySQLBasic;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtMySQLUserId;
        private System.Windows.Forms.Label lblMySQLUserId;
        private System.Windows.Forms.TextBox txtMySQLUserPassword;
        private System.Windows.Forms.Label lblMySQLUserPassword;
        private System.Windows.Forms.Label lblMySQLDatabase;
        private System.Windows.Forms.TextBox txtMySQLDatabase;
        private System.Windows.Forms.TabPage tabPostgre;
        private System.Windows.Forms.Panel pnlPostgreSqlLocal;
        private System.Windows.Forms.Label lblPostgreSQL;
        /// <summary>
        /// Wrapped by tabPageManagerPostgreSql; its basic and URL pages match rbPostgreSQLBasic and
        /// rbPostgreSQLUrl.
        /// </summary>
        private System.Windows.Forms.TabControl tcPostgreSQLConnection;
        private System.Windows.Forms.TabPage tabPostgreSQLBasic;
        private System.Windows.Forms.Label lblPostgreSQLDatabase;
        private System.Windows.Forms.TextBox txtPostgreSQLDatabase;
        private System.Windows.Forms.Label lblPostgreSQLSchema;
        private System.Windows.Forms.TextBox txtPostgreSQLSchema;
        private System.Windows.Forms.Label lblPostgreSQLPort;
        private System.Windows.Forms.TextBox txtPostgreSQLPort;
        private System.Windows.Forms.Label lblPostgreSQLHost;
        private System.Windows.Forms.TextBox txtPostgreSQLHost;
        private System.Windows.Forms.TabPage tabPostgreSQLUrl;
        private System.Windows.Forms.RichTextBox txtPostgreSQLConnectionString;
        private System.Windows.Forms.GroupBox gbPostgreSQLAuthentication;
        private System.Windows.Forms.RadioButton rbPostgreSQLUrl;
        private System.Windows.Forms.RadioButton rbPostgreSQLBasic;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtPostgreSQLUserId;
        private System.Windows.Forms.Label lblPostgreSQLUserId;
        private System.Windows.Forms.TextBox txtPostgreSQLUserPassword;
        private System.Windows.Forms.Label lblPostgreSQLUserPassword;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Panel pnlFile;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.TextBox txtFileFTPUserId;
        private System.Windows.Forms.Label lblFileFTPUserId;
        private System.Windows.Forms.TextBox txtFileFTPUserPassword;
        private System.Windows.Forms.Label lblFileFTPUserPassword;
        private System.Windows.Forms.Label lblFilePath;
        private System.Windows.Forms.TextBox txtFilePath;
        private System.Windows.Forms.Button btnConfigFilePath;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblODBCSchema;
        private System.Windows.Forms.TextBox txtODBCSchema;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lblSqlServerSchema;
        private System.Windows.Forms.TextBox txtSqlServerSchema;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label lblOracleSchema;
        private System.Windows.Forms.TextBox txtOracleSchema;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblSchemaCdbc;
        private System.Windows.Forms.TextBox txtSchemaCdbc;
        private System.Windows.Forms.RadioButton rbFile;
        /// <summary>
        /// Wrapped by tabPageManagerFile. Its pages for file system, FTP, SFTP, AWS S3, OCI object
        /// storage, GCP cloud storage and Azure blob storage pair with the storage radio buttons
        /// declared around it.
        /// </summary>
        private System.Windows.Forms.TabControl tcFile;
        private System.Windows.Forms.TabPage tabFileFileSystem;
        private System.Windows.Forms.TabPage tabFileFTP;
        private System.Windows.Forms.GroupBox gbFile;
        private System.Windows.Forms.RadioButton rbFileFTP;
        private System.Windows.Forms.RadioButton rbFileFileSystem;
        private System.Windows.Forms.Label lblFileStorage;
        private System.Windows.Forms.Label lblFileFTPPort;
        private System.Windows.Forms.TextBox txtFileFTPPort;
        private System.Windows.Forms.Label lblFileFTPHost;
        private System.Windows.Forms.TextBox txtFileFTPHost;
        private System.Windows.Forms.Label lblFileFTPFolder;
        private System.Windows.Forms.TextBox txtFileFTPFolder;
        private System.Windows.Forms.TabPage tabFileSFTP;
        private System.Windows.Forms.Button btnFileSFTPPrivateKey;
        private System.Windows.Forms.TextBox txtFileSFTPPrivateKeyPassPhrase;
        private System.Windows.Forms.Label lblFileSFTPPrivateKeyPassPhrase;
        private System.Windows.Forms.TextBox txtFileSFTPPrivateKey;
        /// <summary>
        /// SFTP sign-in uses either a key file with a passphrase or a password, chosen by these two
        /// radio buttons.
        /// </summary>
        private System.Windows.Forms.RadioButton rbFileSFTPKeyFilePassword;
        private System.Windows.Forms.RadioButton rbFileSFTPPrivateKey;
        private System.Windows.Forms.Label lblFileSFTPFolder;
        private System.Windows.Forms.TextBox txtFileSFTPFolder;
        private System.Windows.Forms.Label lblFileSFTPPort;
        private System.Windows.Forms.TextBox txtFileSFTPPort;
        private System.Windows.Forms.Label lblFileSFTPHost;
        private System.Windows.Forms.TextBox txtFileSFTPHost;
        private System.Windows.Forms.TextBox txtFileSFTPUserId;
        private System.Windows.Forms.Label lblFileSFTPUserId;
        private System.Windows.Forms.TextBox txtFileSFTPKeyFilePassword;
        private System.Windows.Forms.RadioButton rbFileSFTP;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// PictureCheckBox is a custom check box type; these two hold the CDBC encryption and
        /// compression options.
        /// </summary>
        private DataIntegratorStudio.Components.PictureCheckBox pcbEncryptionCdbc;
        private DataIntegratorStudio.Components.PictureCheckBox pcbCompressionCdbc;
        private System.Windows.Forms.RadioButton rbFileOCIOS;
        private System.Windows.Forms.RadioButton rbFileAWSS3;
        private System.Windows.Forms.TabPage tabFileAWSS3;
        private System.Windows.Forms.TabPage tabFileOCIOS;
        private System.Windows.Forms.Button btnFileAWSS3CredentialsFile;
        private System.Windows.Forms.TextBox txtFileAWSS3Profile;
        private System.Windows.Forms.Label lblFileAWSS3Profile;
        private System.Windows.Forms.TextBox txtFileAWSS3CredentialsFile;
        private System.Windows.Forms.Label lblFileAWSS3Folder;
        private System.Windows.Forms.TextBox txtFileAWSS3Folder;
        private System.Windows.Forms.Label lblFileAWSS3BucketName;
        private System.Windows.Forms.TextBox txtFileAWSS3BucketName;
        private System.Windows.Forms.Label lblFileAWSS3CredentialsFile;
        private System.Windows.Forms.Label lblFileOCIOSNameSpace;
        private System.Windows.Forms.TextBox txtFileOCIOSNameSpace;
        private System.Windows.Forms.Button btnFileOCIOSCredentialsFile;
        private System.Windows.Forms.TextBox txtFileOCIOSProfile;
        private System.Windows.Forms.Label lblFileOCIOSProfile;
        private System.Windows.Forms.TextBox txtFileOCIOSCredentialsFile;
        private System.Windows.Forms.Label lblFileOCIOSFolder;
        private System.Windows.Forms.TextBox txtFileOCIOSFolder;
        private System.Windows.Forms.Label lblFileOCIOSBucketName;
        private System.Windows.Forms.TextBox txtFileOCIOSBucketName;
        private System.Windows.Forms.Label lblFileOCIOSCredentialsFile;
        /// <summary>
        /// The ODBC transaction option; the matching PictureCheckBox fields for Oracle, SQL Server,
        /// MySQL, PostgreSQL and DB2 are declared further down.
        /// </summary>
        private DataIntegratorStudio.Components.PictureCheckBox pcbTransactionSupportOdbc;
        private System.Windows.Forms.Label lblTransactionSupportOdbc;
        private System.Windows.Forms.TabPage tabFileWebServiceApi;
        private System.Windows.Forms.Label lblWebAuth;
        private System.Windows.Forms.GroupBox gbWebAuth;
        private System.Windows.Forms.RadioButton rbWebAuthJWT;
        private System.Windows.Forms.RadioButton rbWebAuthBasic;
        private System.Windows.Forms.RadioButton rbWebAuthAnonymous;
        private System.Windows.Forms.RadioButton rbWebAuthAPIKey;
        /// <summary>
        /// Wrapped by tabPageWebAuth. Its pages hold the fields for basic, JWT, API key and digest
        /// auth, chosen in gbWebAuth, which also offers anonymous.
        /// </summary>
        private System.Windows.Forms.TabControl tcWebAuth;
        private System.Windows.Forms.TabPage tabWebAuthBasic;
        private System.Windows.Forms.TextBox txtWebAuthBasicPassword;
        private System.Windows.Forms.Label lblWebAuthBasicPassword;
        private System.Windows.Forms.Label lblWebAuthBasicUsername;
        private System.Windows.Forms.TextBox txtWebAuthBasicUsername;
        private System.Windows.Forms.Label lblWebBaseUrl;
        private System.Windows.Forms.TextBox txtWebBaseUrl;
        private System.Windows.Forms.TabPage tcWebJWT;
        private System.Windows.Forms.RadioButton rbWebAuthDigest;
        /// <summary>
        /// The JWT grant type group picks between password and client credentials for the token
        /// request sent to txtWebAuthJwtTokenUrl.
        /// </summary>
        private System.Windows.Forms.GroupBox gbWebJwtGrantType;
        private System.Windows.Forms.RadioButton rbWebJwtPassword;
        private System.Windows.Forms.RadioButton rbWebJwtClientCredentials;
        private System.Windows.Forms.TextBox txtWebAuthJwtPassword;
        private System.Windows.Forms.Label lblWebAuthJwtPassword;
        private System.Windows.Forms.Label lblWebAuthJwtUsername;
        private System.Windows.Forms.TextBox txtWebAuthJwtUsername;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtWebAuthJwtClientSecret;
        private System.Windows.Forms.Label lblWebAuthJwtClientSecret;
        private System.Windows.Forms.Label lblWebAuthJwtClientId;
        private System.Windows.Forms.TextBox txtWebAuthJwtClientId;
        private System.Windows.Forms.Label lblWebAuthJwtTokenUrl;
        private System.Windows.Forms.TextBox txtWebAuthJwtTokenUrl;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Label lblWebAuthApiKey;
        private System.Windows.Forms.TextBox txtWebAuthApiKey;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TextBox txtWebAuthDigestPassword;
        private System.Windows.Forms.Label lblWebAuthDigestPassword;
        private System.Windows.Forms.Label lblWebAuthDigestUsername;
        private System.Windows.Forms.TextBox txtWebAuthDigestUsername;
        private System.Windows.Forms.Label lblWebAuthJwtClientSecretOptional;
        private System.Windows.Forms.Label lblWebAuthJwtClientIdOptional;
        private System.Windows.Forms.Label lblWebAuthApiKeyHeaderName;
        private System.Windows.Forms.TextBox txtWebAuthApiKeyHeaderName;
        private System.Windows.Forms.Label lblOracleStartupScript;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.RichTextBox txtOracleLoginScript;
        private System.Windows.Forms.RadioButton rbWebServiceApi;
        private System.Windows.Forms.TabPage tabSalesForce;
        /// <summary>
        /// Selects the SaaS branch, whose controls sit on pnlSalesForce on the Salesforce tab.
        /// </summary>
        private System.Windows.Forms.RadioButton rbSaaS;
        private System.Windows.Forms.Panel pnlSalesForce;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbSalesforceClientCredentials;
        private System.Windows.Forms.RadioButton rbSalesforceJWTPiivatePEM;
        private System.Windows.Forms.Label lblSalesforceAuthDomain;
        private System.Windows.Forms.TextBox txtSalesforceAuthDomain;
        /// <summary>
        /// Wrapped by tabPageSalesforceAuth; its pages match the three Salesforce choices: JWT with
        /// a private PEM key, client credentials, and JWT with a certificate file.
        /// </summary>
        private System.Windows.Forms.TabControl tcSaleforceAuth;
        private System.Windows.Forms.TabPage tabSalesforceJWTPiivatePEM;
        private System.Windows.Forms.Label lblSalesforceUsername;
        private System.Windows.Forms.TextBox txtSalesforceUsername;
        private System.Windows.Forms.Label lblSalesforcePrivateKeyPem;
        private System.Windows.Forms.TextBox txtSalesforcePrivateKeyPemPassphrass;
        private System.Windows.Forms.TabPage tabSalesforceClientCredentials;
        private System.Windows.Forms.Label lblSalesforceClientIdCredentials;
        private System.Windows.Forms.TextBox txtSalesforceClientIdCredentials;
        private System.Windows.Forms.TextBox txtSalesforceConsumerSecret;
        private System.Windows.Forms.Label lblSalesforceConsumerSecret;
        private System.Windows.Forms.RadioButton rbSalesforceJWTCertificate;
        private System.Windows.Forms.Label lblSalesforceApiVersion;
        private System.Windows.Forms.TextBox txtSalesforceApiVersion;
        private System.Windows.Forms.TabPage tabSalesforceJWTCertificate;
        private System.Windows.Forms.Label lblSalesforceClientIdPrivatePem;
        private System.Windows.Forms.TextBox txtSalesforceClientIdPrivatePem;
        private System.Windows.Forms.RichTextBox txtSalesforcePrivateKeyPem;
        private System.Windows.Forms.Label lblSalesforcePrivateKeyPemPassphrass;
        private System.Windows.Forms.Label lblSalesforceClientIdJWTCertificate;
        private System.Windows.Forms.TextBox txtSalesforceClientIdJWTCertificate;
        private System.Windows.Forms.Label lblSalesforceCertificatePassword;
        private System.Windows.Forms.TextBox txtSalesforceCertificatePassword;
        private System.Windows.Forms.Button btnSalesforceCertificateFile;
        private System.Windows.Forms.Label lblSalesforceCertificateFile;
        private System.Windows.Forms.TextBox txtSalesforceCertificateFile;
        private System.Windows.Forms.Label lblSalesforceUsernameJWTCertificate;
        private System.Windows.Forms.TextBox txtSalesforceUsernameJWTCertificate;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtWebAuthScope;
        private System.Windows.Forms.Label label18;
        /// <summary>
        /// One transaction option per database target, each paired with its label.
        /// </summary>
        private DataIntegratorStudio.Components.PictureCheckBox pcbTransactionSupportOracle;
        private System.Windows.Forms.Label lblTransactionSupportOracle;
        private DataIntegratorStudio.Components.PictureCheckBox pcbTransactionSupportSqlServer;
        private System.Windows.Forms.Label lblTransactionSupportSqlServer;
        private DataIntegratorStudio.Components.PictureCheckBox pcbTransactionSupportMySql;
        private System.Windows.Forms.Label lblTransactionSupportMySql;
        private DataIntegratorStudio.Components.PictureCheckBox pcbTransactionSupportPostgre;
        private System.Windows.Forms.Label lblTransactionSupportPostgre;
        private DataIntegratorStudio.Components.PictureCheckBox pcbTransactionSupportDb2;
        private System.Windows.Forms.Label lblTransactionSupportDb2;
        /// <summary>
        /// Azure blob storage and GCP cloud storage are the last two file storage choices, each
        /// with its own page on tcFile.
        /// </summary>
        private System.Windows.Forms.RadioButton rbFileAzureBs;
        private System.Windows.Forms.RadioButton rbFileGcpCs;
        private System.Windows.Forms.TabPage tabFileGcpCS;
        private System.Windows.Forms.TextBox txtFileGcpCsCredentialsFile;
        private System.Windows.Forms.Label lblFileGcpCsFoldertName;
        private System.Windows.Forms.TextBox txtFileGcpCsFoldertName;
        private System.Windows.Forms.Label lblFileGcpCsBucketName;
        private System.Windows.Forms.TextBox txtFileGcpCsBucketName;
        private System.Windows.Forms.Label lblFileGcpCsCredentialsFile;
        private System.Windows.Forms.Button btnFileGcpCsCredentialsFile;
        private System.Windows.Forms.TabPage tabFileAzureBs;
        private System.Windows.Forms.TextBox txtFileAzureBsConnectionString;
        private System.Windows.Forms.Label lblFileAzureBsFolderName;
        private System.Windows.Forms.TextBox txtFileAzureBsFolderName;
        private System.Windows.Forms.Label lblFileAzureBsContainerName;
        private System.Windows.Forms.TextBox txtFileAzureBsContainerName;
        private System.Windows.Forms.Label lblFileAzureBsConnectionString;
        /// <summary>
        /// Filled through LoadGroupList and given the default combo box setup in
        /// IniComponentsValue.
        /// </summary>
        private System.Windows.Forms.ComboBox cbGroup;
        private System.Windows.Forms.Label lblGroup;
        /// <summary>
        /// Sits next to cbGroup.
        /// </summary>
        private System.Windows.Forms.Button btnGroupMente;
    }
}
