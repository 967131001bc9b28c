/*
 * Holds one connection definition. It starts with shared identity fields: ID, name, description,
 * group, database type and product, access way and a transaction flag. Then comes one block of
 * fields per source kind (CDBC endpoint, Oracle, ODBC, DB2, SQL Server, MySQL, PostgreSQL),
 * followed by nested file storage and Salesforce settings. Each secret is kept only as a byte
 * array, and each has a Set/Get pair that passes the plain string and a caller-supplied key
 * through EncryptionUtil.SerializerBytes and DeserializerBytes, so the object holds neither the
 * key nor the plain text. GetDisplayText and GetValueText show the name and keep the ID as the
 * value. Clone gives copies whose secret arrays and file storage settings can be changed apart
 * from the original.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// 接続情報 設定クラス
    /// </summary>
    public class ConnectionTaskSetting : GardetraSettings
    {
        //--- 接続元 共通情報 ---//

        /// <summary>接続ID</summary>
        public string ConnectionID { get; set; }

        /// <summary>接続名称</summary>
        public string ConnectionName { get; set; }

        /// <summary>接続説明</summary>
        public string ConnectionDescription { get; set; }

        /// <summary>グループID</summary>
        public string GroupID { get; set; }

        /// <summary>データベース種別</summary>
        public CommonEnums.DatabaseType DbType { get; set; } = CommonEnums.DatabaseType.Unknown;

        /// <summary>データベース製品名</summary>
        public CommonEnums.DataSourceProductName DbProductName = CommonEnums.DataSourceProductName.Unknown;

        /// <summary>データベースアクセス方式</summary>
        public CommonEnums.AccessWay DbAccessWay { get; set; } = CommonEnums.AccessWay.Local;

        /// <summary>トランザクションを有効にするか(有効にしたら、処理が終わる時コミット又ロールバックする）</summary>
        public bool UseTransaction = true;
        
        //--- 接続元 CDBC情報 ---//

        /// <summary>CDBC接続先エンドポイント</summary>
        public string CDBC_EndpointAddress { get; set; }
        
        /// <summary>ユーザー認証の方式</summary>
        public CommonEnums.CdbcUserAuthMethod? CDBC_UserAuthMethod { get; set; }

        /// <summary>ユーザーID</summary>
        public string CDBC_UserId { get; set; }

        /// <summary>ユーザーパスキー</summary>
        public byte[] CDBC_UserPsk { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスキーをセット
        /// </summary>
        /// <param name="value">ユーザーパスキー値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetCDBCUserPsk(string value, string EncryptionKey)
        {
            // Replaces CDBC_UserPsk with a new array built from the plain value and the key, so
            // the previous array object is dropped rather than written into.
            this.CDBC_UserPsk = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスキーを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスキー</returns>
        public string GetCDBCUserPsk(string EncryptionKey)
        {
            // Rebuilds the plain passkey from CDBC_UserPsk on every call with the key passed here;
            // nothing is cached, so pair it with the key used in SetCDBCUserPsk.
            return EncryptionUtil.DeserializerBytes(this.CDBC_UserPsk, EncryptionKey);
        }

        /// <summary>ユーザーパスワード</summary>
        public byte[] CDBC_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetCDBCUserPassword(string value, string EncryptionKey)
        {
            // Stores the password for the user named in CDBC_UserId as the bytes SerializerBytes
            // returns for this value and key.
            this.CDBC_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetCDBCUserPassword(string EncryptionKey)
        {
            // Nothing is checked here: whatever DeserializerBytes returns for CDBC_UserPassword
            // and this key goes straight back to the caller.
            return EncryptionUtil.DeserializerBytes(this.CDBC_UserPassword, EncryptionKey);
        }

        /// <summary>アプリケーション認証の方式</summary>
        public CommonEnums.CdbcApplicationAuthMethod? CDBC_ApplicationAuthMethod { get; set; }

        /// <summary>アプリケーションID</summary>
        public string CDBC_ApplicationId { get; set; }

        /// <summary>アプリケーションパスキー</summary>
        public byte[] CDBC_ApplicationPsk { get; set; }

        /// <summary>
        /// 暗号化済みアプリケーションパスキーをセット
        /// </summary>
        /// <param name="value">アプリケーションパスキー値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetCDBCApplicationPsk(string value, string EncryptionKey)
        {
            // The application secret is kept apart from the user secrets, so CDBC_ApplicationId
            // and its passkey can be set without touching the user fields.
            this.CDBC_ApplicationPsk = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みアプリケーションパスキーを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>アプリケーションパスキー</returns>
        public string GetCDBCApplicationPsk(string EncryptionKey)
        {
            // Reads CDBC_ApplicationPsk back through DeserializerBytes; because Clone copies this
            // array, decoding a clone's value never depends on the original object.
            return EncryptionUtil.DeserializerBytes(this.CDBC_ApplicationPsk, EncryptionKey);
        }

        /// <summary>DB別共通：（スキーマ）</summary>
        public string CDBC_SCHEMA { get; set; }

        /// <summary>DB別共通：接続文字列</summary>
        public string CDBC_ConnectionString { get; set; }

        /// <summary>暗号化の有無</summary>
        public bool CDBC_Encryption { get; set; }

        /// <summary>圧縮の有無</summary>
        public bool CDBC_Compression { get; set; }



        //--- 　Oracle情報　 ---//

        /// <summary>ORACLE: ログインID</summary>
        public string ORACLE_UserId { get; set; }

        /// <summary>ORACLE: ログインパスワード</summary>
        public byte[] ORACLE_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetORACLEUserPassword(string value, string EncryptionKey)
        {
            // Oracle login secret for ORACLE_UserId. Each database block below repeats this
            // Set/Get pair with its own byte array, and Clone copies those arrays one by one, so a
            // new secret field also needs its own line there.
            this.ORACLE_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetORACLEUserPassword(string EncryptionKey)
        {
            // Returns the decoded Oracle password; the other Oracle details (host, port, SID,
            // service name, wallet path and service) are plain strings and numbers and need no
            // key.
            return EncryptionUtil.DeserializerBytes(this.ORACLE_UserPassword, EncryptionKey);
        }

        /// <summary>ORACLE: Oracle接続方式</summary>
        public CommonEnums.LocalDatabaseConnectionSet? ORACLE_connectionWay { get; set; }

        /// <summary>ORACLE: TNS ORACLE_HOST</summary>
        public string ORACLE_HOST { get; set; }

        /// <summary>ORACLE: TNS ORACLE_PORT</summary>
        public int ORACLE_PORT { get; set; }

        /// <summary>ORACLE: TNS ORACLE_SID</summary>
        public string ORACLE_SID { get; set; }

        /// <summary>ORACLE: TNS ORACLE_SERVICENAME</summary>
        public string ORACLE_SERVICENAME { get; set; }

        /// <summary>ORACLE: （スキーマ）</summary>
        public string ORACLE_SCHEMA { get; set; }

        /// <summary>ORACLE: ：ログインスクリプト</summary>
        public string ORACLE_LOGINSCRIPT { get; set; }

        /// <summary>ORACLE: ：ローカル接続に使われる接続文字列</summary>
        public string ORACLE_local_ConnectionString { get; set; }

        /// <summary>ORACLE_ クラウドDBの場合：（クラウドWalletパス）</summary>
        public string ORACLE_CloudWallet_Path { get; set; }

        /// <summary>ORACLE_ クラウドDB場合：（クラウドWalletサービス）</summary>
        public string ORACLE_CloudWallet_service { get; set; }



        //---  ODBC 共用情報  ---//
        
        /// <summary>(ODBC): ODBC接続方式</summary>
        public CommonEnums.LocalDatabaseConnectionSet? ODBC_connectionWay { get; set; }

        /// <summary>(ODBC): ODBC ログインID</summary>
        public string ODBC_UserId { get; set; }

        /// <summary>(ODBC): ODBC ログインパスワード</summary>
        public byte[] ODBC_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetODBCUserPassword(string value, string EncryptionKey)
        {
            // ODBC_UserPassword holds the byte form built from the value and key; ODBC_DSN and
            // ODBC_local_ConnectionString are plain strings and go through no such conversion.
            this.ODBC_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetODBCUserPassword(string EncryptionKey)
        {
            // Decodes ODBC_UserPassword with the caller's key; the key is a parameter on every
            // call because the settings object keeps no key of its own.
            return EncryptionUtil.DeserializerBytes(this.ODBC_UserPassword, EncryptionKey);
        }

        /// <summary>(ODBC): ：接続に使用するODBC DSN用の情報</summary>
        public string ODBC_DSN { get; set; }

        /// <summary>(ODBC): スキーマ情報</summary>
        public string ODBC_SCHEMA { get; set; }

        /// <summary>(ODBC): ：ローカル接続に使われる接続文字列</summary>
        public string ODBC_local_ConnectionString { get; set; }



        //--- IBM  DB2情報　　---//

        /// <summary>DB2: DB2接続方式</summary>
        public CommonEnums.LocalDatabaseConnectionSet? DB2_connectionWay { get; set; }
        
        /// <summary>(DB2): DB2 ログインID</summary>
        public string DB2_UserId { get; set; }

        /// <summary>(DB2): DB2 ログインパスワード</summary>
        public byte[] DB2_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetDB2UserPassword(string value, string EncryptionKey)
        {
            // Same Set pattern for the DB2 block, writing DB2_UserPassword; the host, port,
            // database and schema fields of that block are stored as given.
            this.DB2_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetDB2UserPassword(string EncryptionKey)
        {
            // Reads DB2_UserPassword back with the supplied key; the string is rebuilt from the
            // stored bytes on each call.
            return EncryptionUtil.DeserializerBytes(this.DB2_UserPassword, EncryptionKey);
        }

        /// <summary>(DB2): ：（ホスト名）</summary>
        public string DB2_HOST { get; set; }

        /// <summary>(DB2): ：ポート値</summary>
        public int DB2_PORT { get; set; }

        /// <summary>(DB2): 接続データベース</summary>
        public string DB2_DATABASE { get; set; }

        /// <summary>(DB2): スキーマ情報</summary>
        public string DB2_SCHEMA { get; set; }

        /// <summary>(DB2): ：ローカル接続に使われる接続文字列</summary>
        public string DB2_local_ConnectionString { get; set; }



        //--- SQL Server情報　　---//

        /// <summary>SQLServer: SQL Server接続方式</summary>
        public CommonEnums.LocalDatabaseConnectionSet? SQLServer_connectionWay { get; set; } 

        /// <summary>(SQL Server): ログインID</summary>
        public string SQLServer_UserId { get; set; }

        /// <summary>(SQL Server): ログインパスワード</summary>
        public byte[] SQLServer_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetSQLServerUserPassword(string value, string EncryptionKey)
        {
            // Unlike the Oracle, DB2, MySQL and PostgreSQL blocks, the SQL Server block has no
            // port field; next to this password it has only host, database, schema and a local
            // connection string.
            this.SQLServer_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetSQLServerUserPassword(string EncryptionKey)
        {
            // Decodes SQLServer_UserPassword with the key given; pair it with the key used in
            // SetSQLServerUserPassword.
            return EncryptionUtil.DeserializerBytes(this.SQLServer_UserPassword, EncryptionKey);
        }

        /// <summary>(SQL Server): ：（ホスト名）</summary>
        public string SQLServer_HOST { get; set; }

        /// <summary>(SQL Server): データベース</summary>
        public string SQLServer_DATABASE { get; set; }

        /// <summary>(SQL Server): スキーマ情報</summary>
        public string SQLServer_SCHEMA { get; set; }

        /// <summary>(SQL Server): ：ローカル接続に使われる接続文字列</summary>
        public string SQLServer_local_ConnectionString { get; set; }



        //--- MySQl情報　　---//

        /// <summary>MySQL: MySQL接続方式</summary>
        public CommonEnums.LocalDatabaseConnectionSet? MySQL_connectionWay { get; set; }

        /// <summary>(MySQL): ログインID</summary>
        public string MySQL_UserId { get; set; }

        /// <summary>(MySQL): ログインパスワード</summary>
        public byte[] MySQL_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetMySQLUserPassword(string value, string EncryptionKey)
        {
            // Stores the MySQL password in MySQL_UserPassword through SerializerBytes. Otherwise
            // the MySQL block mirrors DB2's fields: host, port, database, schema and a local
            // connection string.
            this.MySQL_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetMySQLUserPassword(string EncryptionKey)
        {
            // Returns the decoded MySQL password. MySQL_PORT is an int that is 0 until set, so a
            // reader cannot tell an unset port from port 0.
            return EncryptionUtil.DeserializerBytes(this.MySQL_UserPassword, EncryptionKey);
        }

        /// <summary>(MySQL): ：（ホスト名）</summary>
        public string MySQL_HOST { get; set; }

        /// <summary>(MySQL): ：ポート値</summary>
        public int MySQL_PORT { get; set; }

        /// <summary>(MySQL): データベース</summary>
        public string MySQL_DATABASE { get; set; }

        /// <summary>(MySQL): スキーマ情報</summary>
        public string MySQL_SCHEMA { get; set; }

        /// <summary>(MySQL): ：ローカル接続に使われる接続文字列</summary>
        public string MySQL_local_ConnectionString { get; set; }



        //--- PostgreSQl情報　　---//

        /// <summary>PostgreSQL：PostgreSQLデータベース接続方式</summary>
        public CommonEnums.LocalDatabaseConnectionSet? PostgreSQL_connectionWay { get; set; }

        /// <summary>(PostgreSQL): ログインID</summary>
        public string PostgreSQL_UserId { get; set; }

        /// <summary>(PostgreSQL): ログインパスワード</summary>
        public byte[] PostgreSQL_UserPassword { get; set; }

        /// <summary>
        /// 暗号化済みユーザーパスワードをセット
        /// </summary>
        /// <param name="value">ユーザーパスワード値</param>
        /// <param name="EncryptionKey">暗号化key</param>
        public void SetPostgreSQLUserPassword(string value, string EncryptionKey)
        {
            // PostgreSQL password setter; it follows the same conversion and key rule as the other
            // blocks and writes PostgreSQL_UserPassword.
            this.PostgreSQL_UserPassword = EncryptionUtil.SerializerBytes(value, EncryptionKey);
        }

        /// <summary>
        /// 保存している暗号化済みユーザーパスワードを復号化して取得
        /// </summary>
        /// <param name="EncryptionKey">暗号化key</param>
        /// <returns>ユーザーパスワード</returns>
        public string GetPostgreSQLUserPassword(string EncryptionKey)
        {
            // Decodes PostgreSQL_UserPassword with the supplied key, rebuilding the string on each
            // call.
            return EncryptionUtil.DeserializerBytes(this.PostgreSQL_UserPassword, EncryptionKey);
        }

        /// <summary>(PostgreSQL): （ホスト名）</summary>
        public string PostgreSQL_HOST { get; set; }

        /// <summary>(PostgreSQL): ：ポート値</summary>
        public int PostgreSQL_PORT { get; set; }

        /// <summary>(PostgreSQL): データベース</summary>
        public string PostgreSQL_DATABASE { get; set; }

        /// <summary>(PostgreSQL): スキーマ情報</summary>
        public string PostgreSQL_SCHEMA { get; set; }

        /// <summary>(PostgreSQL): ：ローカル接続に使われる接続文字列</summary>
        public string PostgreSQL_local_ConnectionString { get; set; }


        /// <summary>ファイルストレージ接続情報</summary>
        public FileStorageSetting FileStorageConfig { get; set; }

        /// <summary>Salesforce.com 接続情報</summary>
        public SalesforceSetting SalesforceConfig { get; set; }

        /// <summary>
        /// データベース種類取得
        /// </summary>
        [JsonIgnore]
        public string DataBaseType { get { return DbType.ToString(); } }

        /// <summary>
        /// ユーザー自析可能な名称を取得
        /// </summary>
        /// <returns>ユーザー が解析可能な名称</returns>
        public override string GetDisplayText()
        {
            // The shown text is ConnectionName as stored; a null or empty name is returned
            // unchanged, with no fallback to the ID.
            return this.ConnectionName;
        }

        /// <summary>
        /// 実際の値に対する名称を取得
        /// </summary>
        /// <returns>名称</returns>
        public override string GetValueText()
        {
            // The value side is ConnectionID, the key by which other settings refer to a
            // connection; WebRequestSetting.SetTextForSent, for one, finds a connection in a list
            // by comparing ConnectionID.
            return this.ConnectionID;
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public ConnectionTaskSetting Clone()
        {
            // MemberwiseClone copies every field and property value, which for reference members
            // means the original and the copy share one object; the lines below give the copy its
            // own FileStorageConfig and secret arrays.
            var result = (ConnectionTaskSetting)this.MemberwiseClone();

            // FileStorageConfig is copied through its own Clone; a null value stays null.
            result.FileStorageConfig = this.FileStorageConfig != null ? this.FileStorageConfig.Clone() : null;

            // Each secret array is copied with Array.Clone, giving a new array with the same
            // bytes, and the null-conditional keeps unset secrets null. Writing into or replacing
            // a secret on the copy leaves the original untouched.
            result.CDBC_UserPsk = (byte[])this.CDBC_UserPsk?.Clone();
            result.CDBC_UserPassword = (byte[])this.CDBC_UserPassword?.Clone();
            result.CDBC_ApplicationPsk = (byte[])this.CDBC_ApplicationPsk?.Clone();
            result.ORACLE_UserPassword = (byte[])this.ORACLE_UserPassword?.Clone();
            result.ODBC_UserPassword = (byte[])this.ODBC_UserPassword?.Clone();
            result.DB2_UserPassword = (byte[])this.DB2_UserPassword?.Clone();
            result.SQLServer_UserPassword = (byte[])this.SQLServer_UserPassword?.Clone();
            result.MySQL_UserPassword = (byte[])this.MySQL_UserPassword?.Clone();
            result.PostgreSQL_UserPassword = (byte[])this.PostgreSQL_UserPassword?.Clone();
            // The copy comes back with all nine secret arrays and the file storage settings
            // separated from this instance.
            return result;
        }
    }
}
