/*
 * Builds, from one connection setting, the connection object and the matching database-access
 * object that later code uses to reach a data source. The constructor branches first on the access
 * way (CDBC service, local driver, file, SaaS) and then on the database type. It composes a
 * provider-specific connection string whose secrets come from getters keyed by the system id fixed
 * at the start of construction. Nothing is opened here: the connection is only configured and
 * handed to the access object, which also receives the schema name and the system settings.
 * Dispose releases the connection object, which only the CDBC and local branches create.
 */
using Cdbc.CdbcService;
using Cdbc.Data.Client;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using IBM.Data.DB2;
using log4net;
using MySql.Data.MySqlClient;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;

/// <summary>
/// DbAccess is built on the same instance stored in DatabaseConnection, so disposing this object
/// also disposes the connection that DbAccess was given.
/// </summary>
public class ConnectionTask : IDisposable
{
    /// <summary>
    /// データベース接続
    /// </summary>
    public DbConnection DatabaseConnection { get; set; }
    /// <summary>
    /// 接続先データベースの種類。」
    /// SQLServer,PostgreSQL,Oracle,etc
    /// </summary>
    public CommonEnums.DatabaseType DbType { get; set; }
    /// <summary>
    /// The whole setting is kept here. DbType and DbAccessWay are copies of two of its values taken
    /// in the constructor.
    /// </summary>
    public ConnectionTaskSetting ConnTaskSetting { get; set; }
    /// <summary>
    /// 接続方法
    /// Local : 直接接続,CDBC : CDBC経由接続
    /// </summary>
    public CommonEnums.AccessWay DbAccessWay { get; set; }
    /// <summary>
    /// データベースアクセスクラス。SQLを流したりする窓口
    /// </summary>
    public DatabaseAccess DbAccess { get; set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="setting"></param>
    public ConnectionTask(ConnectionTaskSetting setting, GardetraSystemSettings SystemSettings)
    {
        // 先に systemId を確定させておく（以降の参照はこのスナップショットを使う）
        SystemSettings.MappingExecutionSettings.RequireSystemId();

        // These assignments come before the branching because every branch below tests DbType and
        // DbAccessWay through the properties.
        this.DbType = setting.DbType;
        this.DbAccessWay = setting.DbAccessWay;
        this.ConnTaskSetting = setting;

        if (DbAccessWay == CommonEnums.AccessWay.Cdbc)
        {
            // CDBC経由接続
            CdbcConnection connection = new CdbcConnection();
            connection.DatabaseProduct = setting.DbType;

            // All five credential fields start empty, so the fields not used by the chosen
            // authentication methods are sent as empty strings rather than left unset.
            connection.ApplicationId = String.Empty;
            connection.ApplicationPsk = String.Empty;
            connection.UserId = String.Empty;
            connection.UserPassword = String.Empty;
            connection.UserPsk = String.Empty;

            // GetValueOrDefault maps an unset (null) method to the enum's default value.
            // Application and user authentication are chosen independently, so both PSK branches
            // can apply to the same connection.
            if (setting.CDBC_ApplicationAuthMethod.GetValueOrDefault() == CommonEnums.CdbcApplicationAuthMethod.ApplicationPsk)
            {
                connection.ApplicationId = setting.CDBC_ApplicationId;
                // Each secret getter in this constructor receives the system id that was made
                // required at its start.
                connection.ApplicationPsk = setting.GetCDBCApplicationPsk(SystemSettings.MappingExecutionSettings.GetSystemId());
            }

            // UserPsk fills UserPsk and Basic fills UserPassword. Any other method leaves the user
            // id and both user secrets empty.
            if (setting.CDBC_UserAuthMethod.GetValueOrDefault() == CommonEnums.CdbcUserAuthMethod.UserPsk)
            {
                connection.UserId = setting.CDBC_UserId;
                connection.UserPsk = setting.GetCDBCUserPsk(SystemSettings.MappingExecutionSettings.GetSystemId());
            }
            else if (setting.CDBC_UserAuthMethod.GetValueOrDefault() == CommonEnums.CdbcUserAuthMethod.Basic)
            {
                connection.UserId = setting.CDBC_UserId;
                connection.UserPassword = setting.GetCDBCUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId()); ;
            }

            connection.ConnectionString = setting.CDBC_ConnectionString;

            // StartsWith here is a case-sensitive prefix test, so an address beginning with
            // "HTTPS" takes the plain branch. An https address selects the ".ssl" client
            // configuration and forces Encrypt off; only a non-https address honours
            // CDBC_Encryption.
            if (setting.CDBC_EndpointAddress.StartsWith("https"))
            {
                connection.ServiceClient = new CdbcServiceClient("CdbcService.ICdbcService.ssl", setting.CDBC_EndpointAddress);
                connection.Encrypt = false;
            }
            else
            {
                connection.ServiceClient = new CdbcServiceClient("CdbcService.ICdbcService", setting.CDBC_EndpointAddress);
                connection.Encrypt = setting.CDBC_Encryption;
            }

            connection.Compress = setting.CDBC_Compression;

            this.DatabaseConnection = connection;
            // The schema name for CDBC comes from its own setting field, not from any
            // local-provider field.
            this.DbAccess = new DatabaseAccessCdbc(this.DatabaseConnection, setting.DbType);
            this.DbAccess.SchemaName = setting.CDBC_SCHEMA;

        }
        else if (DbAccessWay == CommonEnums.AccessWay.Local)
        {
            // ローカル直接接続
            // 各データベースごとの、操作用クラスを作成
            if (this.DbType == CommonEnums.DatabaseType.Oracle)
            {
                OracleConnection connection = new OracleConnection();

                // In this template {0} is the host, {1} the port, {2} the connect-data key name
                // and {3} its value; it is filled in only in Basic mode.
                string connectionString = " Data Source = (DESCRIPTION = (ADDRESS_LIST = (ADDRESS = (PROTOCOL = TCP)";
                connectionString += "(HOST = {0})(PORT = {1})))";
                connectionString += "(CONNECT_DATA = (SERVER = DEDICATED)({2} = {3})));";
                // In Basic mode a non-empty SID wins over the service name. For example, host
                // "db1", port 1521 and SID "ORCL" yield "...(HOST = db1)(PORT =
                // 1521)))(CONNECT_DATA = (SERVER = DEDICATED)(SID = ORCL)));".
                if (setting.ORACLE_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.Basic)
                {
                    if (!String.IsNullOrEmpty(setting.ORACLE_SID))
                    {
                        connectionString = string.Format(connectionString,
                            setting.ORACLE_HOST,
                            setting.ORACLE_PORT,
                            "SID",
                            setting.ORACLE_SID);
                    }
                    else if (!String.IsNullOrEmpty(setting.ORACLE_SERVICENAME))
                    {
                        connectionString = string.Format(connectionString,
                            setting.ORACLE_HOST,
                            setting.ORACLE_PORT,
                            "SERVICE_NAME",
                            setting.ORACLE_SERVICENAME);
                    }

                }
                else if (setting.ORACLE_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.URL)
                {
                    // In URL mode the stored string replaces the template entirely. Only the
                    // credential prefix added below is combined with it.
                    connectionString = setting.ORACLE_local_ConnectionString;
                }
                else if (setting.ORACLE_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.CloudWallet)
                {
                    // Cloud wallet mode names only the service in Data Source and points both
                    // TnsAdmin and WalletLocation at the same wallet directory.
                    connectionString = string.Format("Data Source = {0};",
                        setting.ORACLE_CloudWallet_service);
                    connection.TnsAdmin = setting.ORACLE_CloudWallet_Path;
                    connection.WalletLocation = setting.ORACLE_CloudWallet_Path;
                }

                // The credentials are prepended in every mode, ahead of the Data Source part built
                // above. Validate Connection=true makes the managed provider validate pooled
                // connections when it takes them from the pool.
                connectionString = string.Format("User Id={0}; Password={1};Validate Connection=true;",
                    setting.ORACLE_UserId,
                    setting.GetORACLEUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId())) + connectionString;

                connection.ConnectionString = connectionString;

                this.DatabaseConnection = connection;
                this.DbAccess = new DatabaseAccessLocalOracle(this.DatabaseConnection, setting.DbType);
                this.DbAccess.SchemaName = setting.ORACLE_SCHEMA;
                // Among the local types, only Oracle receives a login script.
                this.DbAccess.LoginScript = setting.ORACLE_LOGINSCRIPT;
                // The access object keeps the final string, credential prefix included.
                this.DbAccess.ConnectionString = connectionString;
            }
            else if (this.DbType == CommonEnums.DatabaseType.ODBC)
            {
                string connectionString = "DSN={0};";
                if (setting.ODBC_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.Basic)
                {
                    connectionString = string.Format(connectionString,
                        setting.ODBC_DSN,
                        setting.ODBC_UserId,
                        setting.ODBC_UserPassword);
                }
                else if (setting.ODBC_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.URL)
                {
                    connectionString = setting.ODBC_local_ConnectionString;
                }
                // The credential prefix goes in front of the DSN part. For example, DSN "Sales"
                // and user "u" give "UID=u;PWD=<password>;DSN=Sales;".
                connectionString = string.Format("UID={0};PWD={1};",
                        setting.ODBC_UserId,
                        setting.GetODBCUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId())) + connectionString;

                OdbcConnection connection = new OdbcConnection(connectionString);
                // The ODBC timeout comes from the system-wide execution settings, not from this
                // connection setting. No other provider here sets a timeout.
                connection.ConnectionTimeout = SystemSettings.MappingExecutionSettings.GetOdbcConnectionTimeout;
                this.DatabaseConnection = connection;
                this.DbAccess = new DatabaseAccessOdbc(this.DatabaseConnection, setting.DbType);
                this.DbAccess.SchemaName = setting.ODBC_SCHEMA;
                this.DbAccess.ConnectionString = connectionString;
            }
            else if (this.DbType == CommonEnums.DatabaseType.DB2)
            {
                string connectionString = "Server={0}:{1}; Database={2};";
                if (setting.DB2_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.Basic)
                {
                    connectionString = string.Format(connectionString,
                        setting.DB2_HOST,
                        setting.DB2_PORT,
                        setting.DB2_DATABASE);

                    // CurrentSchema is added only in Basic mode and only when DB2_SCHEMA is set.
                    // For example, host "h", port 50000, database "SAMPLE" and schema "S" end up
                    // as "User Id=u;Password=p;Server=h:50000; Database=SAMPLE;CurrentSchema=S;".
                    if (!String.IsNullOrEmpty(setting.DB2_SCHEMA))
                    {
                        connectionString += string.Format("CurrentSchema={0};",
                            setting.DB2_SCHEMA);
                    }
                }
                else if (setting.DB2_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.URL)
                {
                    // URL mode uses the stored string as it is, so any current schema must already
                    // be part of it. DB2_SCHEMA still reaches DbAccess.SchemaName below.
                    connectionString = setting.DB2_local_ConnectionString;
                }

                connectionString = string.Format("User Id={0};Password={1};",
                setting.DB2_UserId,
                setting.GetDB2UserPassword(SystemSettings.MappingExecutionSettings.GetSystemId())) + connectionString;

                DB2Connection connection = new DB2Connection(connectionString);
                this.DatabaseConnection = connection;
                this.DbAccess = new DatabaseAccessDb2(this.DatabaseConnection, setting.DbType);
                this.DbAccess.SchemaName = setting.DB2_SCHEMA;
                this.DbAccess.ConnectionString = connectionString;
            }
            else if (this.DbType == CommonEnums.DatabaseType.SQLServer)
            {
                string connectionString = String.Empty;
                if (setting.SQLServer_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.Basic)
                {
                    // Unlike the other providers, SQL Server places the credentials inside each
                    // mode's own string instead of a shared prefix.
                    connectionString = "Data Source={0};Initial Catalog={1};User ID={2};Password={3}";
                    connectionString = string.Format(connectionString,
                        setting.SQLServer_HOST,
                        setting.SQLServer_DATABASE,
                        setting.SQLServer_UserId,
                        setting.GetSQLServerUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId()));
                }
                else if (setting.SQLServer_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.URL)
                {
                    // The credential suffix is appended directly after the stored string, so that
                    // string needs a trailing ";" for "Persist Security Info" to start a new key.
                    connectionString = "Persist Security Info=true;User ID={0};Password={1}";
                    connectionString = setting.SQLServer_local_ConnectionString +
                        string.Format(connectionString,
                        setting.SQLServer_UserId,
                        setting.GetSQLServerUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId()));

                }
                else if (setting.SQLServer_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.WindowsAuthentication)
                {
                    // Windows authentication sends no user id or password. The stored local
                    // string, if any, is placed in front of the generated Data Source, Initial
                    // Catalog and Integrated Security keys.
                    connectionString = "Data Source={0};Initial Catalog={1};Integrated Security=True;";
                    connectionString = setting.SQLServer_local_ConnectionString +
                        string.Format(connectionString,
                        setting.SQLServer_HOST,
                        setting.SQLServer_DATABASE);
                }

                SqlConnection connection = new SqlConnection(connectionString);
                this.DatabaseConnection = connection;
                this.DbAccess = new DatabaseAccessLocalSQLServer(this.DatabaseConnection, setting.DbType);
                this.DbAccess.SchemaName = setting.SQLServer_SCHEMA;
                this.DbAccess.ConnectionString = connectionString;
            }
            else if (this.DbType == CommonEnums.DatabaseType.MySQL)
            {
                string connectionString = String.Empty;
                if (setting.MySQL_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.Basic)
                {
                    // After the prefix below, Basic mode gives for example "Uid=u;Pwd=p;Server=h;
                    // Port=3306;Database=d;".
                    connectionString = "Server={0}; Port={1};Database={2};";
                    connectionString = string.Format(connectionString,
                         setting.MySQL_HOST,
                         setting.MySQL_PORT,
                         setting.MySQL_DATABASE);
                }
                else if (setting.MySQL_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.URL)
                {
                    connectionString = setting.MySQL_local_ConnectionString;
                }

                connectionString = string.Format("Uid={0};Pwd={1};",
                    setting.MySQL_UserId,
                    setting.GetMySQLUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId())) + connectionString;

                MySqlConnection connection = new MySqlConnection(connectionString);
                this.DatabaseConnection = connection;
                this.DbAccess = new DatabaseAccessLocalMySql(this.DatabaseConnection, setting.DbType);
                this.DbAccess.SchemaName = setting.MySQL_SCHEMA;
                this.DbAccess.ConnectionString = connectionString;
            }
            else if (this.DbType == CommonEnums.DatabaseType.PostgreSQL)
            {
                string connectionString = String.Empty;
                if (setting.PostgreSQL_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.Basic)
                {
                    // PostgreSQL uses the same host/port/database template as MySQL, but its
                    // prefix keys are Username and Password.
                    connectionString = "Server={0}; Port={1};Database={2};";
                    connectionString = string.Format(connectionString,
                         setting.PostgreSQL_HOST,
                         setting.PostgreSQL_PORT,
                         setting.PostgreSQL_DATABASE);
                }
                else if (setting.PostgreSQL_connectionWay.GetValueOrDefault() == CommonEnums.LocalDatabaseConnectionSet.URL)
                {
                    connectionString = setting.PostgreSQL_local_ConnectionString;
                }

                connectionString = string.Format("Username={0};Password={1};",
                    setting.PostgreSQL_UserId,
                    setting.GetPostgreSQLUserPassword(SystemSettings.MappingExecutionSettings.GetSystemId())) + connectionString;

                NpgsqlConnection connection = new NpgsqlConnection(connectionString);
                this.DatabaseConnection = connection;
                this.DbAccess = new DatabaseAccessLocalNpgsql(this.DatabaseConnection, setting.DbType);
                this.DbAccess.SchemaName = setting.PostgreSQL_SCHEMA;
                this.DbAccess.ConnectionString = connectionString;
            }

            // ローカル直接接続を前提にしたプロパティ
            this.DbAccess.DbProductName = setting.DbProductName;
            this.DbAccess.UseTransaction = setting.UseTransaction;
        }
        else if (DbAccessWay == CommonEnums.AccessWay.File)
        {
            // ファイルアクセス
            if (this.DbType == CommonEnums.DatabaseType.CSV)
            {
                // Each file-based type follows the same three steps: an access object built with a
                // null connection, the setting's FileStorageConfig, and the system id as
                // SystemEncryptionKey. DatabaseConnection stays null for these types, so Dispose
                // has nothing to release.
                this.DbAccess = new DatabaseAccessCsv(null, setting.DbType);
                this.DbAccess.FileStorageConfig = setting.FileStorageConfig;
                this.DbAccess.SystemEncryptionKey = SystemSettings.MappingExecutionSettings.GetSystemId();
            }
            else if (this.DbType == CommonEnums.DatabaseType.Excel)
            {
                this.DbAccess = new DatabaseAccessExcel(null, setting.DbType);
                this.DbAccess.FileStorageConfig = setting.FileStorageConfig;
                this.DbAccess.SystemEncryptionKey = SystemSettings.MappingExecutionSettings.GetSystemId();
            }
            else if (this.DbType == CommonEnums.DatabaseType.JSON)
            {
                this.DbAccess = new DatabaseAccessJson(null, setting.DbType);
                this.DbAccess.FileStorageConfig = setting.FileStorageConfig;
                this.DbAccess.SystemEncryptionKey = SystemSettings.MappingExecutionSettings.GetSystemId();
            }
            else if (this.DbType == CommonEnums.DatabaseType.XML)
            {
                this.DbAccess = new DatabaseAccessXml(null, setting.DbType);
                this.DbAccess.FileStorageConfig = setting.FileStorageConfig;
                this.DbAccess.SystemEncryptionKey = SystemSettings.MappingExecutionSettings.GetSystemId();
            }
            else if (this.DbType == CommonEnums.DatabaseType.OData)
            {
                this.DbAccess = new DatabaseAccessOdata(null, setting.DbType);
                this.DbAccess.FileStorageConfig = setting.FileStorageConfig;
                this.DbAccess.SystemEncryptionKey = SystemSettings.MappingExecutionSettings.GetSystemId();
            }
        }
        else if (DbAccessWay == CommonEnums.AccessWay.SaaS)
        {
            // SaaS接続
            if (this.DbType == CommonEnums.DatabaseType.Salesforce)
            {
                // Salesforce follows the file pattern, but it receives SalesforceConfig instead of
                // a file storage configuration.
                this.DbAccess = new DatabaseAccessSalesforce(null, setting.DbType);
                this.DbAccess.SalesforceConfig = setting.SalesforceConfig;
                this.DbAccess.SystemEncryptionKey = SystemSettings.MappingExecutionSettings.GetSystemId();
            }
        }

        // DbAccess is still null when the type matches no branch of its access way, so the system
        // settings are attached only when an access object exists.
        if (this.DbAccess != null)
        {
            this.DbAccess.CurrentSystemSettings = SystemSettings;
        }
    }

    /// <summary>
    /// Only the connection is disposed; DbAccess itself is not disposed here.
    /// </summary>
    public void Dispose()
    {
        if (DatabaseConnection != null)
        {
            DatabaseConnection.Dispose();
        }
    }

}
