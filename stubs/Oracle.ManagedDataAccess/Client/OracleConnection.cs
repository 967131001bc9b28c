// Stand-in for Oracle.ManagedDataAccess.Client.OracleConnection (ODP.NET). It has no network client:
// Open always fails with OracleException ORA-12541, so the callers' connection-error paths run.
using System.Data.Common;
using StandIn;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : StandInConnection
    {
        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>Folder holding tnsnames.ora and sqlnet.ora (Cloud Wallet connections).</summary>
        public string TnsAdmin { get; set; }

        /// <summary>Folder holding the wallet (Cloud Wallet connections).</summary>
        public string WalletLocation { get; set; }

        internal override DbException OpenFailure()
        {
            return new OracleException(12541,
                "ORA-12541: TNS:no listener. No Oracle server is reachable: this Oracle.ManagedDataAccess is a stand-in without a network client.");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand(null, this);
        }
    }
}
