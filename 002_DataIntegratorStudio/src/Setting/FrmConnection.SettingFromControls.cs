/*
 * Builds a ConnectionTaskSetting from the current values of the connection form's controls.
 * GetConnectionTaskSetting can run CheckInput first, then keeps or creates the connection ID on
 * the form's own _ConnectionTaskSetting. It then branches on the checked access-way radio button:
 * local database (split further by DbType), remote Cdbc, file or web service API (built by
 * GetFileStorageSetting), or SaaS (Salesforce only). Every secret goes through a Set… method
 * together with the system id from StudioUtils.SystemSettings instead of being assigned directly.
 * It can also ask a ConnectionTask for the product name, and it can stamp the update time.
 */
using System;
using DataIntegratorCommon.Setting;
using log4net;
using DataIntegratorStudio.Common;

using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Common;

using System.Timers;
using System.Windows.Forms;

namespace DataIntegratorStudio.setting
{
    public partial class FrmConnection : Form
    {
        /// <summary>
        /// Returns null only when isCheckInput is true and CheckInput reports failure. Otherwise it
        /// returns a newly built object, even when fields are blank or invalid. withProductName
        /// makes a ConnectionTask and calls GetProductName on its DbAccess. That happens only in
        /// the local branch and in the Salesforce SaaS branch.
        /// </summary>
        public ConnectionTaskSetting GetConnectionTaskSetting(bool isCheckInput, bool withUpdateDate, bool withProductName)
        {
            // With isCheckInput false, the && skips CheckInput entirely, so unvalidated control
            // text is copied into the result as-is.
            if(isCheckInput && !CheckInput())
            { 
                return null;
            }

            ConnectionTaskSetting retVal = new ConnectionTaskSetting();
            // The generated ID is written back to the form's _ConnectionTaskSetting before it is
            // copied. Later calls on the same form then reuse that ID instead of generating a
            // fresh one each time, for example when a test build is followed by a save build.
            if (string.IsNullOrEmpty(_ConnectionTaskSetting.ConnectionID))
            {
                _ConnectionTaskSetting.ConnectionID = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.Connection);
            }
            retVal.ConnectionID = _ConnectionTaskSetting.ConnectionID;

            // Name and description are copied exactly as typed, with no trimming or empty check
            // here.
            retVal.ConnectionName = txtConnectionName.Text;
            retVal.ConnectionDescription = txtDescription.Text;
            retVal.GroupID = GetGroupID();


            // DbType is set before the branches because both the local and SaaS branches test it.
            // If the combo text maps to a type that no local branch handles, the local path sets
            // only DbAccessWay and leaves every type-specific field at its default.
            retVal.DbType = StudioUtils.GetDatabaseTypeFromString(cbDatabase.Text);

            // The access-way radio buttons are tested in this order. If none is checked, retVal
            // keeps the DbAccessWay it was constructed with, and only the ID, name, description,
            // group and DbType are filled.
            if (this.rbLocal.Checked)
            {
                retVal.DbAccessWay = CommonEnums.AccessWay.Local;
                if( retVal.DbType == CommonEnums.DatabaseType.Oracle)
                {
                    retVal.ORACLE_UserId = this.txtOracleUserId.Text;
                    // The Oracle user ID and password are set before the sub-mode test, so they
                    // are kept for Basic, URL and CloudWallet alike.
                    retVal.SetORACLEUserPassword(this.txtOraclePassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                
                    // If none of the three Oracle sub-mode radios is checked, ORACLE_connectionWay
                    // keeps its default, but schema, login script and transaction flag below are
                    // still copied.
                    if(this.rbOracleBasic.Checked)
                    {
                        retVal.ORACLE_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic;
                        retVal.ORACLE_HOST = this.txtOracleHost.Text;
                        // A port that fails int.TryParse leaves ORACLE_PORT at its default with no
                        // error. For example "1521" sets 1521, while "", "abc" or "99999999999"
                        // change nothing. The same pattern is used for every port in this file.
                        if(int.TryParse(this.txtOraclePort.Text, out int _port))
                        { retVal.ORACLE_PORT = _port; }
                        // Only the selected one of SID or service name is copied; the other keeps
                        // the default value of the new object.
                        if(this.rbOracleSid.Checked)
                        { retVal.ORACLE_SID = this.txtOracleSid.Text; }
                        else if(this.rbOracleServiceName.Checked)
                        { retVal.ORACLE_SERVICENAME = this.txtOracleServiceName.Text; }
                    }
                    else if(this.rbOracleCustomeOdpUrl.Checked)
                    {
                        retVal.ORACLE_connectionWay = CommonEnums.LocalDatabaseConnectionSet.URL;
                        retVal.ORACLE_local_ConnectionString = this.txtOracleConnectionString.Text;
                    }
                    else if(this.rbOracleCloudWallet.Checked)
                    {
                        retVal.ORACLE_connectionWay = CommonEnums.LocalDatabaseConnectionSet.CloudWallet;
                        retVal.ORACLE_CloudWallet_Path = this.txtOracleADBWalletDir.Text;
                        retVal.ORACLE_CloudWallet_service = this.txtOracleADBService.Text;
                    }
                    // These three values are copied for every Oracle sub-mode, including the
                    // custom URL and cloud wallet modes.
                    retVal.ORACLE_SCHEMA = this.txtOracleSchema.Text;
                    retVal.ORACLE_LOGINSCRIPT = this.txtOracleLoginScript.Text;
                    retVal.UseTransaction = this.pcbTransactionSupportOracle.Checked;
                }
                else if(retVal.DbType == CommonEnums.DatabaseType.ODBC)
                {
                    // ODBC has only DSN and custom-URL modes. If neither is checked,
                    // ODBC_connectionWay keeps its default while user, password, schema and
                    // transaction flag are still set.
                    if (this.rbODBCBasic.Checked)
                    {
                        retVal.ODBC_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic;
                        retVal.ODBC_DSN = this.txtODBCDSN.Text;
                    }
                    else if (this.rbODBCCustomeUrl.Checked)
                    {
                        retVal.ODBC_connectionWay = CommonEnums.LocalDatabaseConnectionSet.URL;
                        retVal.ODBC_local_ConnectionString = this.txtODBCConnectionString.Text;
                    }
                    // User ID and password are copied in both ODBC modes, so a custom connection
                    // string can be paired with stored credentials.
                    retVal.ODBC_UserId = this.txtODBCUserId.Text;
                    retVal.SetODBCUserPassword(this.txtODBCPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    retVal.ODBC_SCHEMA = this.txtODBCSchema.Text;
                    retVal.UseTransaction = this.pcbTransactionSupportOdbc.Checked;
                }
                else if(retVal.DbType == CommonEnums.DatabaseType.DB2)
                {
                    // DB2 Basic copies host, port and database. The URL mode copies only the
                    // connection string. Schema, user and password below apply to both.
                    if (this.rbDB2Basic.Checked)
                    {
                        retVal.DB2_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic;
                        retVal.DB2_HOST = this.txtDB2Host.Text;
                        if (int.TryParse(this.txtDB2Port.Text, out int _port))
                        { retVal.DB2_PORT = _port; }
                        retVal.DB2_DATABASE = this.txtDB2Database.Text;
                    }
                    else if (this.rbDB2CustomeUrl.Checked)
                    {
                        retVal.DB2_connectionWay = CommonEnums.LocalDatabaseConnectionSet.URL;
                        retVal.DB2_local_ConnectionString = this.txtDB2ConnectionString.Text;
                    }
                    retVal.DB2_SCHEMA = this.txtDB2Schema.Text;
                    retVal.DB2_UserId = this.txtDB2UserId.Text;
                    retVal.SetDB2UserPassword(this.txtDB2UserPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    retVal.UseTransaction = this.pcbTransactionSupportDb2.Checked;
                }
                else if(retVal.DbType == CommonEnums.DatabaseType.SQLServer)
                {
                    // SQL Server takes no port from the form. SQL authentication and Windows
                    // authentication copy the same host and database and differ only in the
                    // connectionWay value they record.
                    if (this.rbSqlServerSqlAuth.Checked)
                    {
                        retVal.SQLServer_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic;
                        retVal.SQLServer_HOST = this.txtSqlServerHost.Text;
                        retVal.SQLServer_DATABASE = this.txtSqlServerDatabase.Text;
                    }
                    else if (this.rbSqlServerWindowsAuth.Checked)
                    {
                        retVal.SQLServer_connectionWay = CommonEnums.LocalDatabaseConnectionSet.WindowsAuthentication;
                        retVal.SQLServer_HOST = this.txtSqlServerHost.Text;
                        retVal.SQLServer_DATABASE = this.txtSqlServerDatabase.Text;
                    }
                    else if (this.rbSqlServerCustomeUrl.Checked)
                    {
                        retVal.SQLServer_connectionWay = CommonEnums.LocalDatabaseConnectionSet.URL;
                        retVal.SQLServer_local_ConnectionString = this.txtSqlServerConnectionString.Text;
                    }
                    retVal.SQLServer_SCHEMA = this.txtSqlServerSchema.Text;
                    // User ID and password are copied for every SQL Server mode, including Windows
                    // authentication, where the radio choice alone decides how they are used.
                    retVal.SQLServer_UserId = this.txtSqlServerUserId.Text;
                    retVal.SetSQLServerUserPassword(this.txtSqlServerUserPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    retVal.UseTransaction = this.pcbTransactionSupportSqlServer.Checked;
                }
                else if(retVal.DbType == CommonEnums.DatabaseType.MySQL)
                {
                    // MySQL follows the same Basic-or-URL shape as DB2: host, parsed port and
                    // database for Basic, a raw connection string for URL.
                    if (this.rbMySQLBasic.Checked)
                    {
                        retVal.MySQL_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic;
                        retVal.MySQL_HOST = this.txtMySQLHost.Text;
                        if (int.TryParse(this.txtMySQLPort.Text, out int _port))
                        { retVal.MySQL_PORT = _port; }
                        retVal.MySQL_DATABASE = this.txtMySQLDatabase.Text;
                    }
                    else if (this.rbMySQLCustomeUrl.Checked)
                    {
                        retVal.MySQL_connectionWay = CommonEnums.LocalDatabaseConnectionSet.URL;
                        retVal.MySQL_local_ConnectionString = this.txtMySQLConnectionString.Text;
                    }
                    retVal.MySQL_SCHEMA = this.txtMySQLSchema.Text;
                    retVal.MySQL_UserId = this.txtMySQLUserId.Text;
                    retVal.SetMySQLUserPassword(this.txtMySQLUserPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    retVal.UseTransaction = this.pcbTransactionSupportMySql.Checked;
                }
                else if(retVal.DbType == CommonEnums.DatabaseType.PostgreSQL)
                { 
                    // PostgreSQL uses its own radio name for the URL mode, but the fields it fills
                    // match the MySQL and DB2 branches.
                    if (this.rbPostgreSQLBasic.Checked)
                    {
                        retVal.PostgreSQL_connectionWay = CommonEnums.LocalDatabaseConnectionSet.Basic;
                        retVal.PostgreSQL_HOST = this.txtPostgreSQLHost.Text;
                        if (int.TryParse(this.txtPostgreSQLPort.Text, out int _port))
                        { retVal.PostgreSQL_PORT = _port; }
                        retVal.PostgreSQL_DATABASE = this.txtPostgreSQLDatabase.Text;
                    }
                    else if (this.rbPostgreSQLUrl.Checked)
                    {
                        retVal.PostgreSQL_connectionWay = CommonEnums.LocalDatabaseConnectionSet.URL;
                        retVal.PostgreSQL_local_ConnectionString = this.txtPostgreSQLConnectionString.Text;
                    }
                    retVal.PostgreSQL_SCHEMA = this.txtPostgreSQLSchema.Text;
                    retVal.PostgreSQL_UserId = this.txtPostgreSQLUserId.Text;
                    retVal.SetPostgreSQLUserPassword(this.txtPostgreSQLUserPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    retVal.UseTransaction = this.pcbTransactionSupportPostgre.Checked;
                }

                // The ConnectionTask is built from retVal after all local fields above are set, so
                // the product-name query sees the finished local settings. A failure is shown to
                // the user and DbProductName stays unset, but retVal is still returned rather than
                // null.
                if (withProductName)
                {
                    ConnectionTask _ConnectionTask = new ConnectionTask(retVal, StudioUtils.SystemSettings);
                    try
                    {
                        retVal.DbProductName = _ConnectionTask.DbAccess.GetProductName();
                    }
                    catch (Exception ex)
                    {
                        StudioUtils.ShowErrorMsg(ex.Message);
                    }
                }
            }
            else if (this.rbRemote.Checked)
            {
                // Remote mode records AccessWay.Cdbc. DbType still comes from the combo box, so it
                // travels with the remote settings.
                retVal.DbAccessWay = CommonEnums.AccessWay.Cdbc;
                retVal.CDBC_EndpointAddress = this.txtEndpointAddressCdbc.Text;

                // The combo text is compared to enum member names through ToString, so items must
                // match those names exactly. For example, "Basic" selects Basic and "UserPsk"
                // selects UserPsk. Any other text, including an empty selection, falls to None.
                if (this.cbUserAuthMethod.Text == CommonEnums.CdbcUserAuthMethod.Basic.ToString()) 
                {
                    retVal.CDBC_UserAuthMethod = CommonEnums.CdbcUserAuthMethod.Basic;
                    retVal.CDBC_UserId = this.txtUserIdCdbc.Text;
                    // Basic stores a password and UserPsk stores a pre-shared key. Each branch
                    // calls only its own setter, so the other secret is left as the new object
                    // holds it.
                    retVal.SetCDBCUserPassword(this.txtUserPasswordCdbc.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else if (this.cbUserAuthMethod.Text == CommonEnums.CdbcUserAuthMethod.UserPsk.ToString())
                {
                    retVal.CDBC_UserAuthMethod = CommonEnums.CdbcUserAuthMethod.UserPsk;
                    retVal.CDBC_UserId = this.txtUserIdCdbc.Text;
                    retVal.SetCDBCUserPsk(this.txtUserPskCdbc.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else
                { 
                    // None writes an empty user ID and null secrets explicitly instead of leaving
                    // them to whatever the constructor sets.
                    retVal.CDBC_UserAuthMethod = CommonEnums.CdbcUserAuthMethod.None;
                    retVal.CDBC_UserId = string.Empty;
                    retVal.CDBC_UserPsk = null;
                    retVal.CDBC_UserPassword = null;
                }

                // Only ApplicationPsk is recognised by name. Every other combo text, including
                // empty, is recorded as None with an empty application ID and a null key.
                if (this.cbApplicationAuthMethod.Text == CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk.ToString())
                {
                    retVal.CDBC_ApplicationAuthMethod = CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk;
                    retVal.CDBC_ApplicationId = this.txtApplicationIdCdbc.Text;
                    retVal.SetCDBCApplicationPsk(this.txtApplicationPskCdbc.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else
                { 
                    retVal.CDBC_ApplicationAuthMethod = CommonEnums.CdbcApplicationAuthMethod.None;
                    retVal.CDBC_ApplicationId = string.Empty;
                    retVal.CDBC_ApplicationPsk = null;
                }

                // Encryption, compression, connection string and schema are copied whatever user
                // and application authentication was chosen.
                retVal.CDBC_Encryption = this.pcbEncryptionCdbc.Checked;
                retVal.CDBC_Compression = this.pcbCompressionCdbc.Checked;
                retVal.CDBC_ConnectionString = this.txtRemoteConnectionString.Text;
                retVal.CDBC_SCHEMA = this.txtSchemaCdbc.Text;
            }
            else if (this.rbFile.Checked || this.rbWebServiceApi.Checked)
            {
                FileStorageSetting fileStorageSetting = GetFileStorageSetting();
                
                retVal.DbAccessWay = CommonEnums.AccessWay.File;
                retVal.FileStorageConfig = fileStorageSetting;
            }
            else if (this.rbSaaS.Checked)
            {
                // Only Salesforce is handled under SaaS. Any other DbType here records
                // AccessWay.SaaS and leaves SalesforceConfig unset.
                retVal.DbAccessWay = CommonEnums.AccessWay.SaaS;
                if (retVal.DbType == CommonEnums.DatabaseType.Salesforce)
                {
                    SalesforceSetting salesforceSetting = new SalesforceSetting();
                    salesforceSetting.AuthDomain = this.txtSalesforceAuthDomain.Text;
                    salesforceSetting.ApiVersion = this.txtSalesforceApiVersion.Text;

                    // Each auth type creates only its own settings object. The other two stay as a
                    // new SalesforceSetting holds them, and if no radio is checked, AuthType keeps
                    // its default.
                    if(this.rbSalesforceJWTPiivatePEM.Checked)
                    {
                        salesforceSetting.AuthType = CommonEnums.SalesforceAuthType.JwtPrivatePem;
                        salesforceSetting.JwtPrivatePem = new JwtPrivatePemSettings();
                        salesforceSetting.JwtPrivatePem.UserName = this.txtSalesforceUsername.Text;
                        salesforceSetting.JwtPrivatePem.ConsumerKey = this.txtSalesforceClientIdPrivatePem.Text;
                        // The private key text and its passphrase are both passed through setters
                        // with the system id, like every other secret in this file.
                        salesforceSetting.JwtPrivatePem.SetPrivateKeyPem(this.txtSalesforcePrivateKeyPem.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        salesforceSetting.JwtPrivatePem.SetPassphrase(this.txtSalesforcePrivateKeyPemPassphrass.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    }
                    else if(this.rbSalesforceJWTCertificate.Checked)
                    {
                        salesforceSetting.AuthType = CommonEnums.SalesforceAuthType.JwtCertificate;
                        salesforceSetting.JwtCertificate = new JwtCertificateSettings();
                        salesforceSetting.JwtCertificate.UserName = this.txtSalesforceUsernameJWTCertificate.Text;
                        salesforceSetting.JwtCertificate.ConsumerKey = this.txtSalesforceClientIdJWTCertificate.Text;
                        // The certificate is referenced by file path; only its password goes
                        // through a setter.
                        salesforceSetting.JwtCertificate.CertificateFilePath = this.txtSalesforceCertificateFile.Text;
                        salesforceSetting.JwtCertificate.SetCertificatePassword(this.txtSalesforceCertificatePassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    }
                    else if(this.rbSalesforceClientCredentials.Checked)
                    {
                        salesforceSetting.AuthType = CommonEnums.SalesforceAuthType.ClientCredentials;
                        salesforceSetting.ClientCredentials = new ClientCredentialsSettings();
                        salesforceSetting.ClientCredentials.ConsumerKey = this.txtSalesforceClientIdCredentials.Text;
                        salesforceSetting.ClientCredentials.SetConsumerSecret(this.txtSalesforceConsumerSecret.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    }

                    // A product-name failure here is likewise shown to the user, and the setting
                    // is still returned.
                    if (withProductName)
                    {
                        ConnectionTask _ConnectionTask = new ConnectionTask(retVal, StudioUtils.SystemSettings);
                        try
                        {
                            retVal.DbProductName = _ConnectionTask.DbAccess.GetProductName();
                        }
                        catch (Exception ex)
                        {
                            StudioUtils.ShowErrorMsg(ex.Message);
                        }
                    }

                    retVal.SalesforceConfig = salesforceSetting;
                }
            }

            // Written through the GardetraSettings base type, using local time. A call with
            // withUpdateDate false leaves the timestamp as the new object holds it.
            if(withUpdateDate) { ((GardetraSettings)retVal).LastUpdateTime = DateTime.Now; }
            return retVal;
        }

        /// <summary>
        /// Tests rbWebServiceApi first, so the file-storage radios are read only when web service
        /// API is not selected. If nothing matches, the returned object keeps its default
        /// FileStorageType and has no storage sub-setting attached.
        /// </summary>
        private FileStorageSetting GetFileStorageSetting()
        {
            FileStorageSetting fileStorageSetting = new FileStorageSetting();
            
            if (this.rbWebServiceApi.Checked)
            {
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.WEBSERVICEAPI;
                WebServiceApiSetting webSetting = new WebServiceApiSetting();

                webSetting.BaseUrl = txtWebBaseUrl.Text;

                // Each authentication mode fills only its own fields. If no auth radio is checked,
                // the way is recorded as Unknown and only BaseUrl is set.
                if (this.rbWebAuthAnonymous.Checked)
                {
                    webSetting.AuthenticationWay = CommonEnums.GardetraWebServiceApiAuthentication.Anonymous;
                }
                else if (this.rbWebAuthBasic.Checked)
                {
                    webSetting.AuthenticationWay = CommonEnums.GardetraWebServiceApiAuthentication.Basic;
                    webSetting.Username = txtWebAuthBasicUsername.Text;
                    // Basic, JWT and Digest all write to the same Username and SetPassword on
                    // webSetting, each reading from its own pair of text boxes.
                    webSetting.SetPassword(this.txtWebAuthBasicPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else if (this.rbWebAuthJWT.Checked)
                {
                    webSetting.AuthenticationWay = CommonEnums.GardetraWebServiceApiAuthentication.JWT;
                    // If neither grant-type radio is checked, JWTGrantType keeps its default, but
                    // the token URL, client and user fields below are still copied.
                    if (this.rbWebJwtClientCredentials.Checked)
                    {
                        webSetting.JWTGrantType = CommonEnums.GardetraWebServiceApiJwtGrantType.client_credentials;
                    }
                    else if (this.rbWebJwtPassword.Checked)
                    {
                        webSetting.JWTGrantType = CommonEnums.GardetraWebServiceApiJwtGrantType.password;
                    }
                    
                    // All JWT fields are copied for both grant types. Client secret, user name and
                    // password are stored whichever grant type is chosen.
                    webSetting.JWTTokenUrl = this.txtWebAuthJwtTokenUrl.Text;
                    webSetting.ClientId = this.txtWebAuthJwtClientId.Text;
                    webSetting.SetClientSecret(this.txtWebAuthJwtClientSecret.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    webSetting.Username = this.txtWebAuthJwtUsername.Text;
                    webSetting.SetPassword(this.txtWebAuthJwtPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    webSetting.Scope = this.txtWebAuthScope.Text;
                }
                else if (this.rbWebAuthAPIKey.Checked)
                {
                    webSetting.AuthenticationWay = CommonEnums.GardetraWebServiceApiAuthentication.ApiKey;
                    webSetting.ApiKeyHeaderName = this.txtWebAuthApiKeyHeaderName.Text;
                    // The API key header name is stored as plain text; only the key itself goes
                    // through SetApiKey.
                    webSetting.SetApiKey(this.txtWebAuthApiKey.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else if (this.rbWebAuthDigest.Checked)
                {
                    webSetting.AuthenticationWay = CommonEnums.GardetraWebServiceApiAuthentication.Digest;
                    webSetting.Username = this.txtWebAuthDigestUsername.Text;
                    webSetting.SetPassword(this.txtWebAuthDigestPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else
                {
                    webSetting.AuthenticationWay = CommonEnums.GardetraWebServiceApiAuthentication.Unknown;
                }
               

                fileStorageSetting.File_WebServiceApiSetting = webSetting;
            }
            else if (this.rbFileFileSystem.Checked)
            {
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.FileSystem;
                fileStorageSetting.File_FilePath = this.txtFilePath.Text;
            }
            else if (this.rbFileFTP.Checked)
            {
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.FTP;
                FtpSetting ftpSetting = new FtpSetting();
                ftpSetting.FTP_HOST= this.txtFileFTPHost.Text;
                // As with the database ports, an FTP port that cannot be parsed leaves FTP_PORT at
                // its default without any message.
                if (int.TryParse(this.txtFileFTPPort.Text, out int _port))
                { ftpSetting.FTP_PORT = _port; }
                ftpSetting.FTP_UserId= this.txtFileFTPUserId.Text;
                ftpSetting.SetFTPUserPassword(this.txtFileFTPUserPassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                ftpSetting.FTP_FOLDER=this.txtFileFTPFolder.Text;

                fileStorageSetting.File_FtpSetting = ftpSetting;
            }
            else if (this.rbFileSFTP.Checked)
            {
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.SFTP;
                SshSetting sshSetting = new SshSetting();
                sshSetting.SSH_HOST = this.txtFileSFTPHost.Text;
                if (int.TryParse(this.txtFileSFTPPort.Text, out int _port))
                { sshSetting.SSH_PORT = _port; }
                sshSetting.SSH_UserId = this.txtFileSFTPUserId.Text;
                // With a private key chosen, UseKeyFile is true and only the key path and
                // passphrase are stored. Otherwise UseKeyFile is false and only the user password
                // is set. One of the two secret setters is called, never both.
                if(this.rbFileSFTPPrivateKey.Checked)
                {
                    sshSetting.UseKeyFile = true;
                    sshSetting.SSH_keyFilePath = this.txtFileSFTPPrivateKey.Text;
                    sshSetting.SetSSHKeyPassPhrase(this.txtFileSFTPPrivateKeyPassPhrase.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else
                {
                    sshSetting.UseKeyFile = false;
                    sshSetting.SetSSHUserPassword(this.txtFileSFTPKeyFilePassword.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                // The SFTP folder is copied in both key-file and password modes.
                sshSetting.SSH_FOLDER = this.txtFileSFTPFolder.Text;

                fileStorageSetting.File_SshSetting = sshSetting;
            }
            else if (this.rbFileAWSS3.Checked)
            {
                // The S3 setting stores a credentials file path, a profile, a bucket and a folder;
                // no secret value is passed from the form here.
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.AWSS3;
                AwsS3Setting awsS3 = new AwsS3Setting();
                awsS3.ConfigFileFullPath = this.txtFileAWSS3CredentialsFile.Text;
                awsS3.Profile = this.txtFileAWSS3Profile.Text;
                awsS3.BucketName = this.txtFileAWSS3BucketName.Text;
                awsS3.FolderName = this.txtFileAWSS3Folder.Text;
                fileStorageSetting.File_AwsS3Setting = awsS3;
            }
            else if (this.rbFileOCIOS.Checked)
            {
                // OCI Object Storage also needs a namespace name in addition to the file, profile,
                // bucket and folder that S3 uses.
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.OCIOS;
                OciOsSetting ociOS = new OciOsSetting();
                ociOS.ConfigFileFullPath = this.txtFileOCIOSCredentialsFile.Text;
                ociOS.Profile = this.txtFileOCIOSProfile.Text;
                ociOS.BucketName = this.txtFileOCIOSBucketName.Text;
                ociOS.NamespaceName = this.txtFileOCIOSNameSpace.Text;
                ociOS.FolderName = this.txtFileOCIOSFolder.Text;
                fileStorageSetting.File_OciOsSetting = ociOS;
            }
            else if (this.rbFileGcpCs.Checked)
            {
                // GCP Cloud Storage takes a credentials file path, bucket and folder, with no
                // profile field.
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.GCPCS;
                GcpCloudStorageSetting gcpCS = new GcpCloudStorageSetting();
                gcpCS.ConfigFileFullPath = this.txtFileGcpCsCredentialsFile.Text;
                gcpCS.BucketName = this.txtFileGcpCsBucketName.Text;
                gcpCS.FolderName = this.txtFileGcpCsFoldertName.Text;
                fileStorageSetting.File_GcpCloudStorageSetting = gcpCS;
            }
            else if (this.rbFileAzureBs.Checked)
            {
                fileStorageSetting.FileStorageType = CommonEnums.GardetraFileStorageType.AZUREBS;
                AzureBlobStorageSetting azureBS = new AzureBlobStorageSetting();
                // The Azure connection string is the only storage value in these cloud branches
                // passed through a setter with the system id. Container and folder names are
                // assigned directly.
                azureBS.SetConnectionString(this.txtFileAzureBsConnectionString.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                azureBS.ContainerName = this.txtFileAzureBsContainerName.Text;
                azureBS.FolderName = this.txtFileAzureBsFolderName.Text;
                fileStorageSetting.File_AzureBlobStorageSetting = azureBS;
            }

            // The result is always a new FileStorageSetting, and only the sub-setting matching the
            // chosen type is attached.
            return fileStorageSetting;
        }

    }
}
