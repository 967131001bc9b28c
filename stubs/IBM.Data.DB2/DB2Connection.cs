// Stand-in for IBM.Data.DB2.DB2Connection. It has no network client: Open always fails with
// DB2Exception (SQL30081N, SQLSTATE 08001), so the callers' connection-error paths run.
using System.Data.Common;
using StandIn;

namespace IBM.Data.DB2
{
    public sealed class DB2Connection : StandInConnection
    {
        public DB2Connection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal override DbException OpenFailure()
        {
            return new DB2Exception(
                "ERROR [08001] SQL30081N A communication error has been detected. No Db2 server is reachable: this IBM.Data.DB2 is a stand-in without a network client. SQLSTATE=08001");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new DB2Command(null, this);
        }
    }
}
