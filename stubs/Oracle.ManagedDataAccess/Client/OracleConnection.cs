// Stand-in for Oracle.ManagedDataAccess.Client.OracleConnection (ODP.NET). It has no network client:
// Open always fails with OracleException ORA-12541, so the callers' connection-error paths run.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        private string connectionString = string.Empty;

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? string.Empty; }
        }

        /// <summary>Folder holding tnsnames.ora and sqlnet.ora (Cloud Wallet connections).</summary>
        public string TnsAdmin { get; set; }

        /// <summary>Folder holding the wallet (Cloud Wallet connections).</summary>
        public string WalletLocation { get; set; }

        public override string Database => string.Empty;

        public override string DataSource => string.Empty;

        // The connection never opens, so there is never a server to report a version.
        public override string ServerVersion => throw NotOpen();

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            throw new OracleException(12541,
                "ORA-12541: TNS:no listener. No Oracle server is reachable: this Oracle.ManagedDataAccess is a stand-in without a network client.");
        }

        public override void Close()
        {
            // Nothing is ever open.
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw NotOpen();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw NotOpen();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand { Connection = this };
        }

        internal static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("Connection must be open for this operation");
        }
    }
}
