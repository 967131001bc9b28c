/*
 * Fills the connection form's controls from a connection task setting, switches tab pages as the
 * connection-way radio buttons change, runs a connection test and guards closing against unsaved
 * edits. LoadConnectionTaskSetting branches on access way (Local, Cdbc, File, SaaS), then on
 * database type, storage type or auth type, and then on the connection way, writing each field
 * into its matching control. Secrets are read through getter methods that take the system ID from
 * StudioUtils.SystemSettings. At the end it snapshots GetConnectionTaskSetting(false, false,
 * false) into SavedConnectionTaskSetting, and IsDataEdited compares that snapshot's string form
 * with a fresh read of the form. FormClosing uses that comparison to offer a save, and FormClosed
 * reports DialogResult.OK once EditInfo says the data was saved.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DataIntegratorStudio.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Common;

using System.Data.SqlClient;
using Cdbc;
using DataIntegratorStudio.Component;
using System.IO;
using System.Security.Cryptography;

namespace DataIntegratorStudio.setting
{
    /// <summary>
    /// Form for add or edit a database connection
    /// </summary>
    public partial class FrmConnection : Form
    {
        /// <summary>
        /// Load the connection task setting to the form
        /// </summary>
        /// <param name="connTaskSetting"></param>
        private void LoadConnectionTaskSetting(ConnectionTaskSetting connTaskSetting)
        {
            // Keeps a Clone of the incoming setting in _ConnectionTaskSetting instead of holding
            // the caller's reference; every control below is still filled from the argument
            // itself.
            _ConnectionTaskSetting = connTaskSetting.Clone();
            this.txtConnectionName.Text = connTaskSetting.ConnectionName;
            this.txtDescription.Text = connTaskSetting.ConnectionDescription;
            // SetComboBoxValue picks the group entry whose value matches GroupID; the same helper
            // later selects the database type and the Cdbc user auth method.
            StudioUtils.SetComboBoxValue(cbGroup, connTaskSetting.GroupID);

            // Access way decides which control set is filled: Local, Cdbc, File and SaaS each have
            // a branch. Any other value leaves the access-way radios and fields as they were, but
            // the closing snapshot is still taken.
            if (connTaskSetting.DbAccessWay == CommonEnums.AccessWay.Local)
            {
                // The database combo is set from DbType.ToString(), which gives the enum member
                // name. The combo's item values must therefore match those names for the selection
                // to land on the right item.
                this.rbLocal.Checked = true;
                StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                if (connTaskSetting.DbType == CommonEnums.DatabaseType.Oracle)
                {
                    this.txtOracleUserId.Text = connTaskSetting.ORACLE_UserId;
                    // The password comes from GetORACLEUserPassword with the system ID, not from a
                    // plain property like the user ID; the same pattern holds for every secret
                    // loaded in this method.
                    this.txtOraclePassword.Text = connTaskSetting.GetORACLEUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    this.txtOracleSchema.Text = connTaskSetting.ORACLE_SCHEMA;
                    this.txtOracleLoginScript.Text = connTaskSetting.ORACLE_LOGINSCRIPT;
                    this.pcbTransactionSupportOracle.Checked = connTaskSetting.UseTransaction;
                    // Oracle has three connection ways. Basic fills host, port and either SID or
                    // service name; URL fills the custom connection string; CloudWallet fills the
                    // wallet directory and service. Any other value checks none of these radios.
                    if (connTaskSetting.ORACLE_connectionWay == CommonEnums.LocalDatabaseConnectionSet.Basic)
                    {
                        this.rbOracleBasic.Checked = true;
                        this.txtOracleHost.Text = connTaskSetting.ORACLE_HOST;
                        this.txtOraclePort.Text = connTaskSetting.ORACLE_PORT.ToString();
                        // SID takes priority over service name. For example, SID "ORCL" with a
                        // service name also set shows only "ORCL" and checks rbOracleSid. If both
                        // are null or empty, neither radio changes and both boxes keep their
                        // previous text.
                        if (connTaskSetting.ORACLE_SID != null && connTaskSetting.ORACLE_SID != string.Empty)
                        {
                            this.txtOracleSid.Text = connTaskSetting.ORACLE_SID;
                            this.rbOracleSid.Checked = true;
                        }
                        else if (connTaskSetting.ORACLE_SERVICENAME != null && connTaskSetting.ORACLE_SERVICENAME != string.Empty)
                        {
                            this.txtOracleServiceName.Text = connTaskSetting.ORACLE_SERVICENAME;
                            this.rbOracleServiceName.Checked = true;
                        }
                        // A Basic load blanks the custom connection-string box, so no URL text
                        // from an earlier state stays visible next to the host and port fields.
                        this.txtOracleConnectionString.Text = string.Empty;
                    }
                    else if (connTaskSetting.ORACLE_connectionWay == CommonEnums.LocalDatabaseConnectionSet.URL)
                    {
                        this.rbOracleCustomeOdpUrl.Checked = true;
                        this.txtOracleConnectionString.Text = connTaskSetting.ORACLE_local_ConnectionString;
                    }
                    else if (connTaskSetting.ORACLE_connectionWay == CommonEnums.LocalDatabaseConnectionSet.CloudWallet)
                    {
                        this.rbOracleCloudWallet.Checked = true;
                        // btnOracleOpenWalletDirectory_Click later uses this directory text to
                        // seed its folder dialog, as long as the path still exists.
                        this.txtOracleADBWalletDir.Text = connTaskSetting.ORACLE_CloudWallet_Path;
                        this.txtOracleADBService.Text = connTaskSetting.ORACLE_CloudWallet_service;
                    }
                }
                else if (connTaskSetting.DbType == CommonEnums.DatabaseType.ODBC)
                {
                    StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                    this.txtODBCUserId.Text = connTaskSetting.ODBC_UserId;
                    this.txtODBCPassword.Text = connTaskSetting.GetODBCUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    this.txtODBCSchema.Text = connTaskSetting.ODBC_SCHEMA;
                    // ODBC Basic uses only the DSN name and blanks the connection-string box; URL
                    // uses only the connection string. The transaction checkbox is set after
                    // either branch.
                    if (connTaskSetting.ODBC_connectionWay == CommonEnums.LocalDatabaseConnectionSet.Basic)
                    {
                        this.rbODBCBasic.Checked = true;
                        this.txtODBCDSN.Text = connTaskSetting.ODBC_DSN;
                        this.txtODBCConnectionString.Text = string.Empty;
                    }
                    else if (connTaskSetting.ODBC_connectionWay == CommonEnums.LocalDatabaseConnectionSet.URL)
                    {
                        this.rbODBCCustomeUrl.Checked = true;
                        this.txtODBCConnectionString.Text = connTaskSetting.ODBC_local_ConnectionString;
                    }
                    this.pcbTransactionSupportOdbc.Checked = connTaskSetting.UseTransaction;
                }
                else if (connTaskSetting.DbType == CommonEnums.DatabaseType.DB2)
                {
                    StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                    this.txtDB2UserId.Text = connTaskSetting.DB2_UserId;
                    this.txtDB2UserPassword.Text = connTaskSetting.GetDB2UserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    this.txtDB2Schema.Text = connTaskSetting.DB2_SCHEMA;
                    this.pcbTransactionSupportDb2.Checked = connTaskSetting.UseTransaction;
                    // DB2 Basic takes host, port and database name, and the port number is shown
                    // through ToString. URL mode loads only the custom connection string.
                    if (connTaskSetting.DB2_connectionWay == CommonEnums.LocalDatabaseConnectionSet.Basic)
                    {
                        rbDB2Basic.Checked = true;
                        this.txtDB2Host.Text = connTaskSetting.DB2_HOST;
                        this.txtDB2Port.Text = connTaskSetting.DB2_PORT.ToString();
                        this.txtDB2Database.Text = connTaskSetting.DB2_DATABASE;
                        this.txtDB2ConnectionString.Text = string.Empty;
                    }
                    else if (connTaskSetting.DB2_connectionWay == CommonEnums.LocalDatabaseConnectionSet.URL)
                    {
                        this.rbDB2CustomeUrl.Checked = true;
                        this.txtDB2ConnectionString.Text = connTaskSetting.DB2_local_ConnectionString;
                    }
                }
                else if (connTaskSetting.DbType == CommonEnums.DatabaseType.SQLServer)
                {
                    StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                    this.txtSqlServerUserId.Text = connTaskSetting.SQLServer_UserId;
                    this.txtSqlServerUserPassword.Text = connTaskSetting.GetSQLServerUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    this.txtSqlServerSchema.Text = connTaskSetting.SQLServer_SCHEMA;

                    this.pcbTransactionSupportSqlServer.Checked = connTaskSetting.UseTransaction;

                    // For SQL Server, Basic means SQL authentication. Windows authentication
                    // reuses the same host and database boxes, and ShowSqlServerConnectionInfo
                    // hides the user ID and password controls for it. Neither mode has a port box
                    // here.
                    if (connTaskSetting.SQLServer_connectionWay == CommonEnums.LocalDatabaseConnectionSet.Basic)
                    {
                        this.rbSqlServerSqlAuth.Checked = true;
                        this.txtSqlServerHost.Text = connTaskSetting.SQLServer_HOST;
                        this.txtSqlServerDatabase.Text = connTaskSetting.SQLServer_DATABASE;
                        this.txtSqlServerConnectionString.Text = string.Empty;
                    }
                    else if (connTaskSetting.SQLServer_connectionWay == CommonEnums.LocalDatabaseConnectionSet.WindowsAuthentication)
                    {
                        this.rbSqlServerWindowsAuth.Checked = true;
                        this.txtSqlServerHost.Text = connTaskSetting.SQLServer_HOST;
                        this.txtSqlServerDatabase.Text = connTaskSetting.SQLServer_DATABASE;
                    }
                    else if (connTaskSetting.SQLServer_connectionWay == CommonEnums.LocalDatabaseConnectionSet.URL)
                    {
                        this.rbSqlServerCustomeUrl.Checked = true;
                        this.txtSqlServerConnectionString.Text = connTaskSetting.SQLServer_local_ConnectionString;
                    }
                }
                else if (connTaskSetting.DbType == CommonEnums.DatabaseType.MySQL)
                {
                    StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                    this.txtMySQLUserId.Text = connTaskSetting.MySQL_UserId;
                    this.txtMySQLUserPassword.Text = connTaskSetting.GetMySQLUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    this.txtMySQLSchema.Text = connTaskSetting.MySQL_SCHEMA;
                    this.pcbTransactionSupportMySql.Checked = connTaskSetting.UseTransaction;
                    // MySQL follows the same two-way pattern as DB2: Basic fills host, port and
                    // database and blanks the connection string; URL fills only the connection
                    // string.
                    if (connTaskSetting.MySQL_connectionWay == CommonEnums.LocalDatabaseConnectionSet.Basic)
                    {
                        this.rbMySQLBasic.Checked = true;
                        this.txtMySQLHost.Text = connTaskSetting.MySQL_HOST;
                        this.txtMySQLPort.Text = connTaskSetting.MySQL_PORT.ToString();
                        this.txtMySQLDatabase.Text = connTaskSetting.MySQL_DATABASE;
                        this.txtMySQLConnectionString.Text = string.Empty;
                    }
                    else if (connTaskSetting.MySQL_connectionWay == CommonEnums.LocalDatabaseConnectionSet.URL)
                    {
                        this.rbMySQLCustomeUrl.Checked = true;
                        this.txtMySQLConnectionString.Text = connTaskSetting.MySQL_local_ConnectionString;
                    }

                }
                else if (connTaskSetting.DbType == CommonEnums.DatabaseType.PostgreSQL)
                {
                    StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                    this.txtPostgreSQLUserId.Text = connTaskSetting.PostgreSQL_UserId;
                    this.txtPostgreSQLUserPassword.Text = connTaskSetting.GetPostgreSQLUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    this.txtPostgreSQLSchema.Text = connTaskSetting.PostgreSQL_SCHEMA;
                    this.pcbTransactionSupportPostgre.Checked = connTaskSetting.UseTransaction;
                    // PostgreSQL uses the same Basic and URL split, with its own tab manager
                    // driven by ShowPostgreSqlConnectionInfo.
                    if (connTaskSetting.PostgreSQL_connectionWay == CommonEnums.LocalDatabaseConnectionSet.Basic)
                    {
                        this.rbPostgreSQLBasic.Checked = true;
                        this.txtPostgreSQLHost.Text = connTaskSetting.PostgreSQL_HOST;
                        this.txtPostgreSQLPort.Text = connTaskSetting.PostgreSQL_PORT.ToString();
                        this.txtPostgreSQLDatabase.Text = connTaskSetting.PostgreSQL_DATABASE;
                        this.txtPostgreSQLConnectionString.Text = string.Empty;
                    }
                    else if (connTaskSetting.PostgreSQL_connectionWay == CommonEnums.LocalDatabaseConnectionSet.URL)
                    {
                        this.rbPostgreSQLUrl.Checked = true;
                        this.txtPostgreSQLConnectionString.Text = connTaskSetting.PostgreSQL_local_ConnectionString;
                    }
                }
            }
            else if (connTaskSetting.DbAccessWay == CommonEnums.AccessWay.Cdbc)
            {
                // Cdbc access fills the endpoint address and selects the user auth method by its
                // enum member name before the method-specific fields are loaded.
                this.rbRemote.Checked = true;
                StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                this.txtEndpointAddressCdbc.Text = connTaskSetting.CDBC_EndpointAddress;
                StudioUtils.SetComboBoxValue(cbUserAuthMethod, connTaskSetting.CDBC_UserAuthMethod.ToString());           
                // Basic loads a user ID and password, while UserPsk loads a user ID and a
                // pre-shared key into a separate box. Other auth methods leave the user ID,
                // password and key boxes untouched.
                if (connTaskSetting.CDBC_UserAuthMethod == CommonEnums.CdbcUserAuthMethod.Basic)
                {
                    this.txtUserIdCdbc.Text = connTaskSetting.CDBC_UserId;
                    this.txtUserPasswordCdbc.Text = connTaskSetting.GetCDBCUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                else if(connTaskSetting.CDBC_UserAuthMethod == CommonEnums.CdbcUserAuthMethod.UserPsk)
                {
                    this.txtUserIdCdbc.Text = connTaskSetting.CDBC_UserId;
                    this.txtUserPskCdbc.Text = connTaskSetting.GetCDBCUserPsk(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                // The application auth method is written straight into the combo's Text as the
                // enum name instead of going through SetComboBoxValue. Only ApplicationPsk loads
                // an application ID and key.
                this.cbApplicationAuthMethod.Text = connTaskSetting.CDBC_ApplicationAuthMethod.ToString();
                if (connTaskSetting.CDBC_ApplicationAuthMethod == CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk)
                {
                    this.txtApplicationIdCdbc.Text = connTaskSetting.CDBC_ApplicationId;
                    this.txtApplicationPskCdbc.Text = connTaskSetting.GetCDBCApplicationPsk(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                }
                this.pcbEncryptionCdbc.Checked = connTaskSetting.CDBC_Encryption;
                this.pcbCompressionCdbc.Checked = connTaskSetting.CDBC_Compression;
                this.txtRemoteConnectionString.Text = connTaskSetting.CDBC_ConnectionString;
                this.txtSchemaCdbc.Text = connTaskSetting.CDBC_SCHEMA;
            }
            else if (connTaskSetting.DbAccessWay == CommonEnums.AccessWay.File)
            {
                // File access selects the database type, then reads FileStorageConfig only when
                // DataIntegratorUtils.IsDatabaseTypeFile accepts that type. Otherwise only the
                // radio and combo are set.
                this.rbFile.Checked = true;
                StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                if (DataIntegratorUtils.IsDatabaseTypeFile(connTaskSetting.DbType))
                {
                    StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                    // The storage type checks one radio, and ShowFileConnectionInfo maps each
                    // radio to a tab: FileSystem 0, FTP 1, SFTP 2, AWSS3 3, OCIOS 4, WEBSERVICEAPI
                    // 5, GCPCS 6 and AZUREBS 7.
                    if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
                    {
                        this.rbFileFileSystem.Checked = true;
                        this.txtFilePath.Text = connTaskSetting.FileStorageConfig.File_FilePath;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
                    {
                        this.rbFileFTP.Checked = true;
                        this.txtFileFTPHost.Text = connTaskSetting.FileStorageConfig.File_FtpSetting.FTP_HOST;
                        // The numeric port is shown through ToString, so the text box always
                        // receives a value for FTP, even when no port was set in the
                        // configuration.
                        this.txtFileFTPPort.Text = connTaskSetting.FileStorageConfig.File_FtpSetting.FTP_PORT.ToString();
                        this.txtFileFTPUserId.Text = connTaskSetting.FileStorageConfig.File_FtpSetting.FTP_UserId;
                        this.txtFileFTPUserPassword.Text = connTaskSetting.FileStorageConfig.File_FtpSetting.GetFTPUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        this.txtFileFTPFolder.Text = connTaskSetting.FileStorageConfig.File_FtpSetting.FTP_FOLDER;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
                    {
                        this.rbFileSFTP.Checked = true;
                        this.txtFileSFTPHost.Text = connTaskSetting.FileStorageConfig.File_SshSetting.SSH_HOST;
                        this.txtFileSFTPPort.Text = connTaskSetting.FileStorageConfig.File_SshSetting.SSH_PORT.ToString();
                        this.txtFileSFTPUserId.Text = connTaskSetting.FileStorageConfig.File_SshSetting.SSH_UserId;
                        // UseKeyFile chooses between key-file login, which loads the key path and
                        // its passphrase, and password login. In the password case, the SSH user
                        // password goes into txtFileSFTPKeyFilePassword.
                        if (connTaskSetting.FileStorageConfig.File_SshSetting.UseKeyFile)
                        {
                            this.rbFileSFTPPrivateKey.Checked = true;
                            this.txtFileSFTPPrivateKey.Text = connTaskSetting.FileStorageConfig.File_SshSetting.SSH_keyFilePath;
                            this.txtFileSFTPPrivateKeyPassPhrase.Text = connTaskSetting.FileStorageConfig.File_SshSetting.GetSSHKeyPassPhrase(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        }
                        else
                        {
                            this.rbFileSFTPKeyFilePassword.Checked = true;
                            this.txtFileSFTPKeyFilePassword.Text = connTaskSetting.FileStorageConfig.File_SshSetting.GetSSHUserPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        }
                        // The SFTP folder is loaded after the key-or-password branch, so it is
                        // filled in both login modes.
                        this.txtFileSFTPFolder.Text = connTaskSetting.FileStorageConfig.File_SshSetting.SSH_FOLDER;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
                    {
                        this.rbFileAWSS3.Checked = true;
                        // For AWSS3 the form holds a credentials file path and profile name rather
                        // than any key material; bucket and folder complete the location.
                        this.txtFileAWSS3CredentialsFile.Text = connTaskSetting.FileStorageConfig.File_AwsS3Setting.ConfigFileFullPath;
                        this.txtFileAWSS3Profile.Text = connTaskSetting.FileStorageConfig.File_AwsS3Setting.Profile;
                        this.txtFileAWSS3BucketName.Text = connTaskSetting.FileStorageConfig.File_AwsS3Setting.BucketName;
                        this.txtFileAWSS3Folder.Text = connTaskSetting.FileStorageConfig.File_AwsS3Setting.FolderName;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
                    {
                        this.rbFileOCIOS.Checked = true;
                        // OCIOS adds a namespace to the credentials file, profile, bucket and
                        // folder set used for AWSS3.
                        this.txtFileOCIOSCredentialsFile.Text = connTaskSetting.FileStorageConfig.File_OciOsSetting.ConfigFileFullPath;
                        this.txtFileOCIOSProfile.Text = connTaskSetting.FileStorageConfig.File_OciOsSetting.Profile;
                        this.txtFileOCIOSNameSpace.Text = connTaskSetting.FileStorageConfig.File_OciOsSetting.NamespaceName;
                        this.txtFileOCIOSBucketName.Text = connTaskSetting.FileStorageConfig.File_OciOsSetting.BucketName;
                        this.txtFileOCIOSFolder.Text = connTaskSetting.FileStorageConfig.File_OciOsSetting.FolderName;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
                    {
                        this.rbFileGcpCs.Checked = true;
                        this.txtFileGcpCsCredentialsFile.Text = connTaskSetting.FileStorageConfig.File_GcpCloudStorageSetting.ConfigFileFullPath;
                        this.txtFileGcpCsBucketName.Text = connTaskSetting.FileStorageConfig.File_GcpCloudStorageSetting.BucketName;
                        this.txtFileGcpCsFoldertName.Text = connTaskSetting.FileStorageConfig.File_GcpCloudStorageSetting.FolderName;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
                    {
                        this.rbFileAzureBs.Checked = true;
                        // The Azure connection string comes from a getter that takes the system
                        // ID, like the passwords, rather than from a plain property.
                        this.txtFileAzureBsConnectionString.Text = connTaskSetting.FileStorageConfig.File_AzureBlobStorageSetting.GetConnectionString(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        this.txtFileAzureBsContainerName.Text = connTaskSetting.FileStorageConfig.File_AzureBlobStorageSetting.ContainerName;
                        this.txtFileAzureBsFolderName.Text = connTaskSetting.FileStorageConfig.File_AzureBlobStorageSetting.FolderName;
                    }
                    else if (connTaskSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.WEBSERVICEAPI)
                    {
                        // Web API storage loads its base URL, then checks one authentication
                        // radio: Anonymous, Basic, ApiKey, JWT or Digest. Anonymous loads nothing
                        // beyond the radio itself.
                        this.rbWebServiceApi.Checked = true;
                        StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                        // fsType holds the authentication way and apiSetting the whole web API
                        // setting. Both come from the same File_WebServiceApiSetting that the
                        // branches below read.
                        var fsType = connTaskSetting.FileStorageConfig.File_WebServiceApiSetting.AuthenticationWay;
                        var apiSetting = connTaskSetting.FileStorageConfig.File_WebServiceApiSetting;
                        this.txtWebBaseUrl.Text = connTaskSetting.FileStorageConfig.File_WebServiceApiSetting.BaseUrl;
                        if (fsType == CommonEnums.GardetraWebServiceApiAuthentication.Anonymous)
                        {
                            this.rbWebAuthAnonymous.Checked = true;
                        }
                        else if (fsType == CommonEnums.GardetraWebServiceApiAuthentication.Basic)
                        {
                            this.rbWebAuthBasic.Checked = true;
                            this.txtWebAuthBasicUsername.Text = apiSetting.Username;
                            this.txtWebAuthBasicPassword.Text = apiSetting.GetPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        }
                        else if (fsType == CommonEnums.GardetraWebServiceApiAuthentication.ApiKey)
                        {
                            this.rbWebAuthAPIKey.Checked = true;
                            // ApiKey mode loads the header name as plain text and the key itself
                            // through GetApiKey with the system ID.
                            this.txtWebAuthApiKeyHeaderName.Text = apiSetting.ApiKeyHeaderName;
                            this.txtWebAuthApiKey.Text = apiSetting.GetApiKey(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        }
                        else if (fsType == CommonEnums.GardetraWebServiceApiAuthentication.JWT)
                        {
                            this.rbWebAuthJWT.Checked = true;
                            // The grant type only chooses a radio. Every JWT field, including
                            // username and password, is loaded whether the grant is
                            // client_credentials or password.
                            if (apiSetting.JWTGrantType == CommonEnums.GardetraWebServiceApiJwtGrantType.client_credentials)
                            {
                                this.rbWebJwtClientCredentials.Checked = true;
                            }
                            else if (apiSetting.JWTGrantType == CommonEnums.GardetraWebServiceApiJwtGrantType.password)
                            {
                                this.rbWebJwtPassword.Checked = true;
                            }
                            this.txtWebAuthJwtTokenUrl.Text = apiSetting.JWTTokenUrl;
                            this.txtWebAuthJwtClientId.Text = apiSetting.ClientId;
                            this.txtWebAuthJwtClientSecret.Text = apiSetting.GetClientSecret(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                            this.txtWebAuthJwtUsername.Text = apiSetting.Username;
                            this.txtWebAuthJwtPassword.Text = apiSetting.GetPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                            this.txtWebAuthScope.Text = apiSetting.Scope;
                        }
                        else if (fsType == CommonEnums.GardetraWebServiceApiAuthentication.Digest)
                        {
                            this.rbWebAuthDigest.Checked = true;
                            this.txtWebAuthDigestUsername.Text = apiSetting.Username;
                            this.txtWebAuthDigestPassword.Text = apiSetting.GetPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        }
                    }
                }
            }
            else if (connTaskSetting.DbAccessWay == CommonEnums.AccessWay.SaaS)
            {
                // SaaS access handles only the Salesforce type here. Any other DbType selects the
                // radio and combo but loads no fields.
                this.rbSaaS.Checked = true;
                StudioUtils.SetComboBoxValue(cbDatabase, connTaskSetting.DbType.ToString());
                if (connTaskSetting.DbType == CommonEnums.DatabaseType.Salesforce)
                {
                    SalesforceSetting sf = connTaskSetting.SalesforceConfig;
                    txtSalesforceAuthDomain.Text = sf.AuthDomain;
                    txtSalesforceApiVersion.Text = sf.ApiVersion;
                    // Auth domain and API version are shared by all Salesforce auth types, and
                    // AuthType then chooses between JwtPrivatePem, JwtCertificate and
                    // ClientCredentials.
                    if (sf.AuthType == CommonEnums.SalesforceAuthType.JwtPrivatePem)
                    {
                        rbSalesforceJWTPiivatePEM.Checked = true;
                        txtSalesforceUsername.Text = sf.JwtPrivatePem.UserName;
                        txtSalesforceClientIdPrivatePem.Text = sf.JwtPrivatePem.ConsumerKey;
                        // Both the PEM key text and its passphrase are read through getters with
                        // the system ID, so they appear in plain form in the text boxes.
                        txtSalesforcePrivateKeyPem.Text = sf.JwtPrivatePem.GetPrivateKeyPem(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                        txtSalesforcePrivateKeyPemPassphrass.Text = sf.JwtPrivatePem.GetPassphrase(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    }
                    else if (sf.AuthType == CommonEnums.SalesforceAuthType.JwtCertificate)
                    {
                        rbSalesforceJWTCertificate.Checked = true;
                        this.txtSalesforceClientIdJWTCertificate.Text = sf.JwtCertificate.ConsumerKey;
                        // The certificate is referenced by file path, while its password goes
                        // through a getter with the system ID like the other secrets.
                        this.txtSalesforceCertificateFile.Text = sf.JwtCertificate.CertificateFilePath;
                        this.txtSalesforceUsernameJWTCertificate.Text = sf.JwtCertificate.UserName;
                        this.txtSalesforceCertificatePassword.Text = sf.JwtCertificate.GetCertificatePassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());

                    }
                    else if (sf.AuthType == CommonEnums.SalesforceAuthType.ClientCredentials)
                    {
                        rbSalesforceClientCredentials.Checked = true;
                        this.txtSalesforceClientIdCredentials.Text = sf.ClientCredentials.ConsumerKey;
                        // Client-credentials mode needs only the consumer key and secret; no
                        // username is loaded for it.
                        this.txtSalesforceConsumerSecret.Text = sf.ClientCredentials.GetConsumerSecret(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
                    }
                }
            }

            //Save connection task setting to check if it's edited
            SavedConnectionTaskSetting = GetConnectionTaskSetting(false, false, false);
        }

        /// <summary>
        /// Test connection remote
        /// 测试远程数据库连接
        /// </summary>
        private void btnTestConnectionRemote_Click(object sender, EventArgs e)
        {
            // A failed CheckInput returns inside the try block, so the finally block still runs
            // and clears the busy state.
            try
            {
                if (!CheckInput())
                {
                    return;
                }

                // The busy state is set only after input passes the check, and the finally block
                // releases it on success, on failure and on the early return.
                StudioUtils.SetBusy(this, true);
                // The setting is built with the first two flags true, unlike the all-false reads
                // used for the edit snapshot. It is passed with the system settings into a new
                // ConnectionTask whose DbAccess performs the test.
                ConnectionTask conTask = new ConnectionTask(GetConnectionTaskSetting(true, true, false), StudioUtils.SystemSettings);
                conTask.DbAccess.ConnectionTest();
                // The success message is reached only when ConnectionTest returns without
                // throwing; any exception skips it.
                StudioUtils.ShowInfoMsg(Properties.Resources.MsgTestConnectionOk);
            }
            catch (Exception ex)
            {
                StudioUtils.SetBusy(this, false);
                // Only the exception's Message is shown to the user, so inner exceptions and stack
                // traces do not appear.
                StudioUtils.ShowErrorMsg(ex.Message);
            }
            finally
            {
                StudioUtils.SetBusy(this, false);
            }

        }

        /// <summary>
        /// Handle event "Ok" button clicked
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The bool returned by SaveData is not used here. FormClosing does use it, to keep the
            // form open when a save fails.
            this.SaveData();
        }

        #region Events handling

        /// <summary>
        /// when oracle connection type is changed, interface should be changed
        /// </summary>
        private void rbBasicOracle_CheckedChanged(object sender, EventArgs e)
        {
            // Tab selection is recomputed from the current radio states rather than from sender,
            // so the result is the same whichever Oracle radio raised the event.
            ShowOracleConnectionInfo();
        }
        private void ShowOracleConnectionInfo()
        {
            // Tab 0 is basic, 1 is the custom URL and 2 is the cloud wallet. If no radio is
            // checked, the current tab page stays as it is.
            if (this.rbOracleBasic.Checked)
            {
                this.tabPageManagerOracle.ShowSingleTabPage(0);
            }
            else if (this.rbOracleCustomeOdpUrl.Checked)
            {
                this.tabPageManagerOracle.ShowSingleTabPage(1);
            }
            else if (this.rbOracleCloudWallet.Checked)
            {
                this.tabPageManagerOracle.ShowSingleTabPage(2);
            }

        }


        /// <summary>
        /// when odbc connection type is changed, interface should be changed
        /// </summary>
        private void rbODBCBasic_CheckedChanged(object sender, EventArgs e)
        {
            ShowODBCConnectionInfo();
        }

        private void ShowODBCConnectionInfo()
        {
            // Any state other than Basic, including no radio checked, shows the URL tab at index
            // 1.
            if (this.rbODBCBasic.Checked)
            {
                this.tabPageManagerODBC.ShowSingleTabPage(0);
            }
            else
            {
                this.tabPageManagerODBC.ShowSingleTabPage(1);
            }
        }

        private void label14_Click(object sender, EventArgs e)
        {

        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {

        }

        private void rbOracleSid_CheckedChanged(object sender, EventArgs e)
        {
            this.SetComponentsVisible();
        }

        #endregion

        #region Events Handling

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so leaving through this button still triggers the
            // unsaved-edit prompt.
            Close();
        }
        #endregion

        private void pnlOracleLocal_Paint(object sender, PaintEventArgs e)
        {

        }

        #region Events

        #region rbDB2Basic_CheckedChanged

        private void rbDB2Basic_CheckedChanged(object sender, EventArgs e)
        {
            ShowDB2ConnectionInfo();
        }

        private void ShowDB2ConnectionInfo()
        {
            // DB2 uses the same two-tab rule as ODBC: Basic shows tab 0 and anything else shows
            // tab 1.
            if (this.rbDB2Basic.Checked)
            {
                this.tabPageManagerDB2.ShowSingleTabPage(0);
            }
            else
            {
                this.tabPageManagerDB2.ShowSingleTabPage(1);
            }
        }
        #endregion


        #region SqlServer
        private void ShowSqlServerConnectionInfo()
        {
            // The user ID and password labels and boxes are hidden only for Windows
            // authentication. All four flags are recomputed on every call, so switching back shows
            // them again.
            this.lblSqlServerUserId.Visible = !rbSqlServerWindowsAuth.Checked;
            this.lblSqlServerUserPassword.Visible = !rbSqlServerWindowsAuth.Checked;
            this.txtSqlServerUserId.Visible = !rbSqlServerWindowsAuth.Checked;
            this.txtSqlServerUserPassword.Visible = !rbSqlServerWindowsAuth.Checked;

            if (this.rbSqlServerSqlAuth.Checked)
            {
                this.tabPageManagerSqlServer.ShowSingleTabPage(0);
                // SQL authentication and Windows authentication share tab 0. The tab caption is
                // renamed to the checked radio's text so the shared page names the chosen mode.
                this.tabSqlServerSqlAuth.Text = rbSqlServerSqlAuth.Text;
                return;
            }
            else if (this.rbSqlServerCustomeUrl.Checked)
            {
                this.tabPageManagerSqlServer.ShowSingleTabPage(1);
                return;
            }
            else if (this.rbSqlServerWindowsAuth.Checked)
            {
                this.tabPageManagerSqlServer.ShowSingleTabPage(0);
                this.tabSqlServerSqlAuth.Text = rbSqlServerWindowsAuth.Text;
                return;
            }
        }
        #endregion

        #region MySql
        private void ShowMySqlConnectionInfo()
        {
            // Only Basic shows tab 0; the return makes the else branch the sole path to tab 1.
            if (this.rbMySQLBasic.Checked)
            {
                this.tabPageManagerMySql.ShowSingleTabPage(0);
                return;
            }
            else
            {
                this.tabPageManagerMySql.ShowSingleTabPage(1);
            }
        }
        #endregion

        #region PostgreSQL
        private void ShowPostgreSqlConnectionInfo()
        {
            // PostgreSQL mirrors MySQL: Basic shows tab 0, and any other state shows tab 1.
            if (this.rbPostgreSQLBasic.Checked)
            {
                this.tabPageManagerPostgreSql.ShowSingleTabPage(0);
                return;
            }
            else
            {
                this.tabPageManagerPostgreSql.ShowSingleTabPage(1);
            }
        }
        #endregion
        #endregion
        
        #region file
        private void ShowFileConnectionInfo()
        {
            // The web API radio is tested first and goes to tab 5. The tab indexes do not follow
            // the order of the checks, and if no radio is checked the tab stays unchanged.
            if (this.rbWebServiceApi.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(5);
                return;
            }
            if (this.rbFileFileSystem.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(0);
                return;
            }
            else if (this.rbFileFTP.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(1);
                return;
            }
            else if (this.rbFileSFTP.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(2);
                return;
            }
            else if (this.rbFileAWSS3.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(3);
                return;
            }
            else if (this.rbFileOCIOS.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(4);
                return;
            }
            else if (this.rbFileGcpCs.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(6);
                return;
            }
            else if (this.rbFileAzureBs.Checked)
            {
                this.tabPageManagerFile.ShowSingleTabPage(7);
                return;
            }
        }

        private void btnOracleOpenWalletDirectory_Click(object sender, EventArgs e)
        {
            // The dialog is seeded only with a non-empty path that still exists; otherwise it
            // opens at whatever SelectedPath it already had.
            if (!string.IsNullOrEmpty(this.txtOracleADBWalletDir.Text) && Directory.Exists(this.txtOracleADBWalletDir.Text))
            {
                this.folderBrowserDialog1.SelectedPath = this.txtOracleADBWalletDir.Text;
            }
            // Cancelling the dialog leaves the wallet directory text unchanged.
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                this.txtOracleADBWalletDir.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }
        #endregion

        private void FrmConnection_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs only after closing was not cancelled. The result becomes OK when EditInfo
            // reports saved data; otherwise the result left by closing is kept.
            if (this.EditInfo.IsDataSaved)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void FrmConnection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A form with no detected edits closes without any prompt.
            if (IsDataEdited())
            {
                // Cancel keeps the form open. Yes saves and also keeps the form open if SaveData
                // returns false. No closes the form and drops the edits.
                DialogResult dlgResult = StudioUtils.ShowConfirmMsgYesNoCancel(Properties.Resources.MsgQuitWithoutSave);
                if (dlgResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (dlgResult == DialogResult.Yes)
                {
                    if (!this.SaveData())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private bool IsDataEdited()
        {
            // Edits are detected by comparing ToString output, so only differences that appear in
            // that string count. A null SavedConnectionTaskSetting makes this call throw.
            string strSavedConnTaskSetting = SavedConnectionTaskSetting.ToString();
            // This uses the same flags as the snapshot taken in LoadConnectionTaskSetting, so a
            // form left untouched since loading produces an identical string and reports no edits.
            string strConnTaskSetting = GetConnectionTaskSetting(false, false, false).ToString();

            return strConnTaskSetting != strSavedConnTaskSetting;
        }

        private void rbSqlServerSqlAuth_CheckedChanged(object sender, EventArgs e)
        {
            // This delegates to ShowSqlServerConnectionInfo, which reads all three SQL Server
            // radios, so the handler gives the same result whichever of them changed.
            ShowSqlServerConnectionInfo();
        }

        private void rbMySQLBasic_CheckedChanged(object sender, EventArgs e)
        {
            // This delegates to ShowMySqlConnectionInfo, which decides the tab only from whether
            // rbMySQLBasic is checked.
            ShowMySqlConnectionInfo();
        }
    }
}
