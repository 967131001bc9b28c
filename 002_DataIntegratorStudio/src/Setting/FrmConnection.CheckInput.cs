/*
 * Validates the connection dialog before a connection is accepted, stopping at the first missing
 * or malformed value. CheckInput walks the form in a fixed order: connection name, a location
 * radio button and the database combo first. It then checks the fields for the chosen location
 * and, inside it, the chosen database type, storage kind or authentication mode. Each check hands
 * a StudioUtils helper a control and a message built from a resource format string and the caption
 * of the matching label, radio button or tab. A false result from any helper ends the method with
 * false.
 */
using System.Windows.Forms;

using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;

using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.setting
{
    public partial class FrmConnection : Form
    {
        /// <summary>
        /// Returns true only when every check that applies to the current radio and combo
        /// selections passes. Checks run top to bottom and stop at the first failure, so only the
        /// first problem met is reported on each call.
        /// </summary>
        bool CheckInput()
        {
            //● Name / ● Location / ● Database

            if (!StudioUtils.IsTextBoxEntried(txtConnectionName, string.Format(Resources.MsgNotInput, lblConnectionName.Text))) return false;

            // Unlike the other checks, this one is done inline: when none of the five location
            // buttons is checked, the message names the location label and focus moves to the
            // group box.
            if (rbLocal.Checked == false && rbRemote.Checked == false && rbFile.Checked == false && rbWebServiceApi.Checked == false && rbSaaS.Checked == false) {
                StudioUtils.ShowInfoMsg(string.Format(Resources.MsgNotSelect, lblLocation.Text));
                gbLocation.Focus();
                return false;
            }

            // This check runs before any location branch, so the database combo must have a
            // selection for every location, web service API and SaaS included. Its text is parsed
            // again by the local and file branches.
            if (!StudioUtils.IsComboBoxSelected(cbDatabase, string.Format(Resources.MsgNotSelect, lblDatabase.Text))) return false;

            // For the local location the required fields depend on the database type parsed from
            // the combo text. A type other than the six handled below needs nothing beyond the
            // name and the combo.
            if (rbLocal.Checked)
            {
                CommonEnums.DatabaseType databaseType = StudioUtils.GetDatabaseTypeFromString(cbDatabase.Text);
                if (databaseType == CommonEnums.DatabaseType.Oracle)
                {
                    // Oracle user id and password are required in every Oracle connection mode,
                    // before any mode-specific field is looked at.
                    if (!StudioUtils.IsTextBoxEntried(txtOracleUserId, string.Format(Resources.MsgNotInput, lblOracleUserId.Text))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtOraclePassword, string.Format(Resources.MsgNotInput, lblOraclePassword.Text))) return false;

                    // Basic mode needs a host, a numeric port and either a SID or a service name.
                    if (rbOracleBasic.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtOracleHost, string.Format(Resources.MsgNotInput, lblOracleHost.Text))) return false;
                        
                        // Emptiness is checked before the numeric test, so a blank port gets the
                        // not-input message rather than the not-number one. Every port field below
                        // follows the same order.
                        if (!StudioUtils.IsTextBoxEntried(txtOraclePort, string.Format(Resources.MsgNotInput, lblOraclePort.Text))) return false;
                        if (!StudioUtils.IsTextBoxNumber(txtOraclePort, string.Format(Resources.MsgNotNumber, lblOraclePort.Text))) return false;
                        
                        // Only the box whose radio button is checked is required, and its message
                        // uses that radio button's caption.
                        if (rbOracleSid.Checked && !StudioUtils.IsTextBoxEntried(txtOracleSid, string.Format(Resources.MsgNotInput, rbOracleSid.Text))) return false;
                        if (rbOracleServiceName.Checked && !StudioUtils.IsTextBoxEntried(txtOracleServiceName, string.Format(Resources.MsgNotInput, rbOracleServiceName.Text))) return false;
                    }
                    // The custom ODP URL and cloud wallet cases are separate ifs outside the basic
                    // block. The URL sits in a rich text box, so the rich-text helper checks it,
                    // and the tab's caption names it in the message.
                    if (rbOracleCustomeOdpUrl.Checked && !StudioUtils.IsRichTextBoxEntried(txtOracleConnectionString, string.Format(Resources.MsgNotInput, tabOracleOdpUrl.Text))) return false;
                    if (rbOracleCloudWallet.Checked) {
                        // The wallet directory must be non-empty and then must exist. The
                        // not-exists message is formatted with both the entered path and the label
                        // caption.
                        if (!StudioUtils.IsTextBoxEntried(txtOracleADBWalletDir, string.Format(Resources.MsgNotInput, lblOracleADBWalletDir.Text))) return false;
                        if (!StudioUtils.IsDirectoryExists(txtOracleADBWalletDir, string.Format(Resources.MsgDirectoryNotExists, txtOracleADBWalletDir.Text, lblOracleADBWalletDir.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtOracleADBService, string.Format(Resources.MsgNotInput, lblOracleADBService.Text))) return false;
                    }
                }
                else if (databaseType == CommonEnums.DatabaseType.SQLServer)      
                {
                    // SQL Server credentials are required for SQL authentication and for a custom
                    // URL. Windows authentication skips them.
                    if (rbSqlServerSqlAuth.Checked || rbSqlServerCustomeUrl.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtSqlServerUserId, string.Format(Resources.MsgNotInput, lblSqlServerUserId.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtSqlServerUserPassword, string.Format(Resources.MsgNotInput, lblSqlServerUserPassword.Text))) return false;
                    }
                    // Host and database are needed for SQL or Windows authentication. A custom URL
                    // instead needs the connection-string box, on top of the credentials checked
                    // above.
                    if (rbSqlServerSqlAuth.Checked || rbSqlServerWindowsAuth.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtSqlServerHost, string.Format(Resources.MsgNotInput, lblSqlServerHost.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtSqlServerDatabase, string.Format(Resources.MsgNotInput, lblSqlServerDatabase.Text))) return false;
                    }
                    else if (rbSqlServerCustomeUrl.Checked && !StudioUtils.IsRichTextBoxEntried(txtSqlServerConnectionString, string.Format(Resources.MsgNotInput, rbSqlServerCustomeUrl.Text))) return false;
                }
                else if (databaseType == CommonEnums.DatabaseType.ODBC)      
                {
                    // ODBC basic mode needs only a DSN. Custom URL mode needs the connection
                    // string. With neither checked, nothing more is required.
                    if (rbODBCBasic.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtODBCDSN, string.Format(Resources.MsgNotInput, lblODBCDSN.Text))) return false;
                    }
                    else if (rbODBCCustomeUrl.Checked && !StudioUtils.IsRichTextBoxEntried(txtODBCConnectionString, string.Format(Resources.MsgNotInput, tabODBCUrl.Text))) return false;
                }
                else if (databaseType == CommonEnums.DatabaseType.DB2)      
                {
                    // DB2 basic mode needs user, password, host, a numeric port and a database, in
                    // that order. Custom URL mode needs only the connection string.
                    if (rbDB2Basic.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtDB2UserId, string.Format(Resources.MsgNotInput, lblODBCUserId.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtDB2UserPassword, string.Format(Resources.MsgNotInput, lblDB2UserPassword.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtDB2Host, string.Format(Resources.MsgNotInput, lblDB2Host.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtDB2Port, string.Format(Resources.MsgNotInput, lblDB2Port.Text))) return false;
                        if (!StudioUtils.IsTextBoxNumber(txtDB2Port, string.Format(Resources.MsgNotNumber, lblDB2Port.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtDB2Database, string.Format(Resources.MsgNotInput, lblDB2Database.Text))) return false;
                    }
                    else if (rbDB2CustomeUrl.Checked && !StudioUtils.IsRichTextBoxEntried(txtDB2ConnectionString, string.Format(Resources.MsgNotInput, rbDB2CustomeUrl.Text))) return false;
                }
                else if (databaseType == CommonEnums.DatabaseType.MySQL)
                {
                    // MySQL follows the same pattern as DB2: the full set of basic fields, or only
                    // the connection string for the custom URL mode.
                    if (rbMySQLBasic.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtMySQLUserId, string.Format(Resources.MsgNotInput, lblMySQLUserId.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtMySQLUserPassword, string.Format(Resources.MsgNotInput, lblMySQLUserPassword.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtMySQLHost, string.Format(Resources.MsgNotInput, lblMySQLHost.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtMySQLPort, string.Format(Resources.MsgNotInput, lblMySQLPort.Text))) return false;
                        if (!StudioUtils.IsTextBoxNumber(txtMySQLPort, string.Format(Resources.MsgNotNumber, lblMySQLPort.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtMySQLDatabase, string.Format(Resources.MsgNotInput, lblMySQLDatabase.Text))) return false;
                    }
                    else if (rbMySQLCustomeUrl.Checked && !StudioUtils.IsRichTextBoxEntried(txtMySQLConnectionString, string.Format(Resources.MsgNotInput, tabMySQLUrl.Text))) return false;
                }
                else if (databaseType == CommonEnums.DatabaseType.PostgreSQL)
                {
                    // PostgreSQL uses the same basic-or-URL split. Its URL radio button is
                    // rbPostgreSQLUrl, and its message caption comes from the URL tab.
                    if (rbPostgreSQLBasic.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtPostgreSQLUserId, string.Format(Resources.MsgNotInput, lblPostgreSQLUserId.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtPostgreSQLUserPassword, string.Format(Resources.MsgNotInput, lblPostgreSQLUserPassword.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtPostgreSQLHost, string.Format(Resources.MsgNotInput, lblPostgreSQLHost.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtPostgreSQLPort, string.Format(Resources.MsgNotInput, lblPostgreSQLPort.Text))) return false;
                        if (!StudioUtils.IsTextBoxNumber(txtPostgreSQLPort, string.Format(Resources.MsgNotNumber, lblPostgreSQLPort.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtPostgreSQLDatabase, string.Format(Resources.MsgNotInput, lblPostgreSQLDatabase.Text))) return false;
                    }
                    else if (rbPostgreSQLUrl.Checked && !StudioUtils.IsRichTextBoxEntried(txtPostgreSQLConnectionString, string.Format(Resources.MsgNotInput, tabPostgreSQLUrl.Text))) return false;
                }
            }
            // The remote location checks the endpoint, the user auth method, the application auth
            // method and the connection string, in that order.
            if (rbRemote.Checked)
            {             
                if (!StudioUtils.IsTextBoxEntried(txtEndpointAddressCdbc, string.Format(Resources.MsgNotInput, lblEndpointAddressCdbc.Text))) return false;

                // The combo must have a selection before its text is compared below.
                if (!StudioUtils.IsComboBoxSelected(cbUserAuthMethod, string.Format(Resources.MsgNotSelect, lblUserAuthMethod.Text))) return false;
                // The method is chosen by matching the combo text against the enum member's
                // ToString, so the items must spell the member names exactly. For example, text
                // "Basic" requires user id and password, and "UserPsk" requires user id and the
                // PSK box. Any other text adds no fields.
                if (cbUserAuthMethod.Text == CommonEnums.CdbcUserAuthMethod.Basic.ToString()) {
                    if (!StudioUtils.IsTextBoxEntried(txtUserIdCdbc, string.Format(Resources.MsgNotInput, lblUserIdCdbc.Text))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtUserPasswordCdbc, string.Format(Resources.MsgNotInput, lblUserPasswordCdbc.Text))) return false;
                } else if (cbUserAuthMethod.Text == CommonEnums.CdbcUserAuthMethod.UserPsk.ToString()) {
                    if (!StudioUtils.IsTextBoxEntried(txtUserIdCdbc, string.Format(Resources.MsgNotInput, lblUserIdCdbc.Text))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtUserPskCdbc, string.Format(Resources.MsgNotInput, lblUserPskCdbc.Text))) return false;
                }

                // An application auth method must be selected. Only ApplicationPsk adds fields:
                // the application id and its PSK.
                if (!StudioUtils.IsComboBoxSelected(cbApplicationAuthMethod, string.Format(Resources.MsgNotSelect, lblApplicationAuthMethod.Text))) return false;
                if (cbApplicationAuthMethod.Text == CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk.ToString()) {
                    if (!StudioUtils.IsTextBoxEntried(txtApplicationIdCdbc, string.Format(Resources.MsgNotInput, lblApplicationIdCdbc.Text))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtApplicationPskCdbc, string.Format(Resources.MsgNotInput, lblApplicationPskCdbc.Text))) return false;
                }

                // The remote connection string is required for every auth combination and is
                // checked last.
                if (!StudioUtils.IsTextBoxEntried(txtRemoteConnectionString, string.Format(Resources.MsgNotInput, lblRemoteConnectionString.Text))) return false;
            }       
            // The checks for each location are separate if blocks rather than an else-if chain.
            // Each block runs only when its own location button is checked; the file block also
            // holds the web service API checks.
            if (rbFile.Checked || rbWebServiceApi.Checked)
            {
                // Storage settings are checked only for the file location when the selected source
                // parses to a file type. For any other source under this location, none of the
                // storage fields below are required.
                if (!rbWebServiceApi.Checked && DataIntegratorUtils.IsDatabaseTypeFile(StudioUtils.GetDatabaseTypeFromString(cbDatabase.Text)))
                {
                    // Only the branch for the checked storage button runs. If no storage button is
                    // checked, no storage field is required.
                    if (rbFileFileSystem.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtFilePath, string.Format(Resources.MsgNotInput, lblFilePath.Text))) return false;
                        // The path is checked for emptiness first, then that it names an existing
                        // directory.
                        if (!StudioUtils.IsDirectoryExists(txtFilePath, string.Format(Resources.MsgDirectoryNotExists, txtFilePath.Text, lblFilePath.Text))) return false;
                    }
                    else if (rbFileFTP.Checked)
                    {
                        // FTP needs user id, password, host and a numeric port. No file or
                        // directory is checked.
                        if (!StudioUtils.IsTextBoxEntried(txtFileFTPUserId, string.Format(Resources.MsgNotInput, lblFileFTPUserId.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileFTPUserPassword, string.Format(Resources.MsgNotInput, lblFileFTPUserPassword.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileFTPHost, string.Format(Resources.MsgNotInput, lblFileFTPHost.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileFTPPort, string.Format(Resources.MsgNotInput, lblFileFTPPort.Text))) return false;
                        if (!StudioUtils.IsTextBoxNumber(txtFileFTPPort, string.Format(Resources.MsgNotNumber, lblFileFTPPort.Text))) return false;
                    }
                    else if (rbFileSFTP.Checked)
                    {
                        if (!StudioUtils.IsTextBoxEntried(txtFileSFTPUserId, string.Format(Resources.MsgNotInput, lblFileSFTPUserId.Text))) return false;
                        // A private key must be entered and must exist as a file. The
                        // key-file-password option only needs its box to be non-empty.
                        if (rbFileSFTPPrivateKey.Checked)
                        {
                            if (!StudioUtils.IsTextBoxEntried(txtFileSFTPPrivateKey, string.Format(Resources.MsgNotInput, rbFileSFTPPrivateKey.Text))) return false;
                            if (!StudioUtils.IsFileExists(txtFileSFTPPrivateKey, string.Format(Resources.MsgFileNotExists, txtFileSFTPPrivateKey.Text, rbFileSFTPPrivateKey.Text))) return false;
                        }
                        else if (rbFileSFTPKeyFilePassword.Checked && !StudioUtils.IsTextBoxEntried(txtFileSFTPKeyFilePassword, string.Format(Resources.MsgNotInput, rbFileSFTPKeyFilePassword.Text))) return false;

                        if (!StudioUtils.IsTextBoxEntried(txtFileSFTPUserId, string.Format(Resources.MsgNotInput, lblFileSFTPUserId.Text))) return false;
                        // Host and a numeric port are required in every SFTP key mode, after the
                        // key checks.
                        if (!StudioUtils.IsTextBoxEntried(txtFileSFTPHost, string.Format(Resources.MsgNotInput, lblFileSFTPHost.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileSFTPPort, string.Format(Resources.MsgNotInput, lblFileSFTPPort.Text))) return false;
                        if (!StudioUtils.IsTextBoxNumber(txtFileSFTPPort, string.Format(Resources.MsgNotNumber, lblFileSFTPPort.Text))) return false;
                    }
                    else if (rbFileAWSS3.Checked)
                    {
                        // S3 needs a credentials file that exists, a profile and a bucket name.
                        if (!StudioUtils.IsTextBoxEntried(txtFileAWSS3CredentialsFile, string.Format(Resources.MsgNotInput, lblFileAWSS3CredentialsFile.Text))) return false;
                        if (!StudioUtils.IsFileExists(txtFileAWSS3CredentialsFile, string.Format(Resources.MsgFileNotExists, txtFileAWSS3CredentialsFile.Text, lblFileAWSS3CredentialsFile.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileAWSS3Profile, string.Format(Resources.MsgNotInput, lblFileAWSS3Profile.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileAWSS3BucketName, string.Format(Resources.MsgNotInput, lblFileAWSS3BucketName.Text))) return false;
                    }
                    else if (rbFileOCIOS.Checked)
                    {
                        // OCI object storage needs an existing credentials file, a profile, a
                        // namespace and a bucket name.
                        if (!StudioUtils.IsTextBoxEntried(txtFileOCIOSCredentialsFile, string.Format(Resources.MsgNotInput, lblFileOCIOSCredentialsFile.Text))) return false;
                        if (!StudioUtils.IsFileExists(txtFileOCIOSCredentialsFile, string.Format(Resources.MsgFileNotExists, txtFileOCIOSCredentialsFile.Text, lblFileOCIOSCredentialsFile.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileOCIOSProfile, string.Format(Resources.MsgNotInput, lblFileOCIOSProfile.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileOCIOSNameSpace, string.Format(Resources.MsgNotInput, lblFileOCIOSNameSpace.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileOCIOSBucketName, string.Format(Resources.MsgNotInput, lblFileOCIOSBucketName.Text))) return false;
                    }
                    else if (rbFileGcpCs.Checked)
                    {
                        // GCP storage needs an existing credentials file, a bucket name and a
                        // folder name.
                        if (!StudioUtils.IsTextBoxEntried(txtFileGcpCsCredentialsFile, string.Format(Resources.MsgNotInput, lblFileGcpCsCredentialsFile.Text))) return false;
                        if (!StudioUtils.IsFileExists(txtFileGcpCsCredentialsFile, string.Format(Resources.MsgFileNotExists, txtFileGcpCsCredentialsFile.Text, lblFileGcpCsCredentialsFile.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileGcpCsBucketName, string.Format(Resources.MsgNotInput, lblFileGcpCsBucketName.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileGcpCsFoldertName, string.Format(Resources.MsgNotInput, lblFileGcpCsFoldertName.Text))) return false;
                    }
                    else if (rbFileAzureBs.Checked)
                    {
                        // Azure blob storage takes its settings as text only, a connection string
                        // and a container name, so no file existence is checked.
                        if (!StudioUtils.IsTextBoxEntried(txtFileAzureBsConnectionString, string.Format(Resources.MsgNotInput, lblFileAzureBsConnectionString.Text))) return false;
                        if (!StudioUtils.IsTextBoxEntried(txtFileAzureBsContainerName, string.Format(Resources.MsgNotInput, lblFileAzureBsContainerName.Text))) return false;
                    }
                }
                else if (rbWebServiceApi.Checked)
                {
                    // The base URL is required in every web auth mode, anonymous included.
                    if (!StudioUtils.IsTextBoxEntried(txtWebBaseUrl, string.Format(Resources.MsgNotInput, lblWebBaseUrl.Text))) return false;
                    // Anonymous needs nothing further. If a mode button not handled below is
                    // checked, nothing further is required either.
                    if (!rbWebAuthAnonymous.Checked)
                    {
                        if (rbWebAuthBasic.Checked)
                        {
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthBasicUsername, string.Format(Resources.MsgNotInput, lblWebAuthBasicUsername.Text))) return false;
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthBasicPassword, string.Format(Resources.MsgNotInput, lblWebAuthBasicPassword.Text))) return false;
                        }
                        else if (rbWebAuthAPIKey.Checked)
                        {
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthApiKeyHeaderName, string.Format(Resources.MsgNotInput, lblWebAuthApiKeyHeaderName.Text))) return false;
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthApiKey, string.Format(Resources.MsgNotInput, lblWebAuthApiKey.Text))) return false;
                        }
                        else if (rbWebAuthJWT.Checked)
                        {
                            rbWebAuthJWT.Checked = true;
                            // The token URL is required for JWT whatever the grant. Then client
                            // credentials needs an id and secret, and the password grant needs a
                            // username and password.
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthJwtTokenUrl, string.Format(Resources.MsgNotInput, lblWebAuthJwtTokenUrl.Text))) return false;
                            if (rbWebJwtClientCredentials.Checked)
                            {
                                if (!StudioUtils.IsTextBoxEntried(txtWebAuthJwtClientId, string.Format(Resources.MsgNotInput, lblWebAuthJwtClientId.Text))) return false;
                                if (!StudioUtils.IsTextBoxEntried(txtWebAuthJwtClientSecret, string.Format(Resources.MsgNotInput, lblWebAuthJwtClientSecret.Text))) return false;
                            }
                            else if (rbWebJwtPassword.Checked)
                            {
                                if (!StudioUtils.IsTextBoxEntried(txtWebAuthJwtUsername, string.Format(Resources.MsgNotInput, lblWebAuthJwtUsername.Text))) return false;
                                if (!StudioUtils.IsTextBoxEntried(txtWebAuthJwtPassword, string.Format(Resources.MsgNotInput, lblWebAuthJwtPassword.Text))) return false;
                            }
                        }
                        else if (rbWebAuthDigest.Checked)
                        {
                            // Digest authentication needs a username and password, the same pair
                            // as basic but from its own boxes.
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthDigestUsername, string.Format(Resources.MsgNotInput, lblWebAuthDigestUsername.Text))) return false;
                            if (!StudioUtils.IsTextBoxEntried(txtWebAuthDigestPassword, string.Format(Resources.MsgNotInput, lblWebAuthDigestPassword.Text))) return false;
                        }
                    }
                }
            }
            // The SaaS block checks Salesforce fields. Auth domain and API version are required
            // before any auth-mode field.
            if (rbSaaS.Checked)
            {
                if (!StudioUtils.IsTextBoxEntried(txtSalesforceAuthDomain, string.Format(Resources.MsgNotInput, lblSalesforceAuthDomain.Text))) return false;
                if (!StudioUtils.IsTextBoxEntried(txtSalesforceApiVersion, string.Format(Resources.MsgNotInput, lblSalesforceApiVersion.Text))) return false;

                // The PEM-key mode needs a username, a client id and the private key, which sits
                // in a rich text box.
                if (rbSalesforceJWTPiivatePEM.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceUsername, string.Format(Resources.MsgNotInput, lblSalesforceUsername.Text))) return false;                    
                    // Here the label caption goes through DataIntegratorUtils.GetFirstLine before
                    // formatting, unlike most captions in this method.
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceClientIdPrivatePem, string.Format(Resources.MsgNotInput, DataIntegratorUtils.GetFirstLine(lblSalesforceClientIdPrivatePem.Text)))) return false;
                    if (!StudioUtils.IsRichTextBoxEntried(txtSalesforcePrivateKeyPem, string.Format(Resources.MsgNotInput, lblSalesforcePrivateKeyPem.Text))) return false;
                }
                else if (rbSalesforceJWTCertificate.Checked)
                {
                    // Certificate mode needs a username, a client id and a certificate path, and
                    // that path must exist as a file.
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceUsernameJWTCertificate, string.Format(Resources.MsgNotInput, lblSalesforceUsernameJWTCertificate.Text))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceClientIdJWTCertificate, string.Format(Resources.MsgNotInput, DataIntegratorUtils.GetFirstLine(lblSalesforceClientIdJWTCertificate.Text)))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceCertificateFile, string.Format(Resources.MsgNotInput, DataIntegratorUtils.GetFirstLine(lblSalesforceCertificateFile.Text)))) return false;
                    // The not-exists message receives both the entered path and the label caption
                    // after GetFirstLine.
                    if (!StudioUtils.IsFileExists(txtSalesforceCertificateFile, string.Format(Resources.MsgFileNotExists, txtSalesforceCertificateFile.Text, DataIntegratorUtils.GetFirstLine(lblSalesforceCertificateFile.Text)))) return false;
                }
                else if (rbSalesforceClientCredentials.Checked)
                {
                    // Client credentials mode needs only a client id and a consumer secret. With
                    // no Salesforce mode checked, only domain and version are required.
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceClientIdCredentials, string.Format(Resources.MsgNotInput, DataIntegratorUtils.GetFirstLine(lblSalesforceClientIdCredentials.Text)))) return false;
                    if (!StudioUtils.IsTextBoxEntried(txtSalesforceConsumerSecret, string.Format(Resources.MsgNotInput, lblSalesforceConsumerSecret.Text))) return false;
                }
            }

            // Reached only when no applicable check returned false.
            return true;
        }
    }
}
