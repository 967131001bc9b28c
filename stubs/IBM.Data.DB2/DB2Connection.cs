// Stand-in for IBM.Data.DB2.DB2Connection. It has no network client: Open always fails with
// DB2Exception (SQL30081N, SQLSTATE 08001), so the callers' connection-error paths run.
using System;
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    public sealed class DB2Connection : DbConnection
    {
        private string connectionString = string.Empty;

        public DB2Connection()
        {
        }

        public DB2Connection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? string.Empty; }
        }

        public override string Database => string.Empty;

        public override string DataSource => string.Empty;

        // The connection never opens, so there is never a server to report a version.
        public override string ServerVersion => throw NotOpen();

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            throw new DB2Exception(
                "ERROR [08001] SQL30081N A communication error has been detected. No Db2 server is reachable: this IBM.Data.DB2 is a stand-in without a network client. SQLSTATE=08001");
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
            return new DB2Command { Connection = this };
        }

        internal static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("Connection must be open for this operation");
        }
    }
}
