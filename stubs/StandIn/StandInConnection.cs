// Shared base of the stand-in connections (OracleConnection, DB2Connection, CdbcConnection), compiled
// into each stand-in library. It has no network client: Open always fails with the library's own
// exception, so the callers' connection-error paths run. Public only because a public class
// derives from it; its constructor is internal, and no project code names it.
using System;
using System.Data;
using System.Data.Common;

namespace StandIn
{
    public abstract class StandInConnection : DbConnection
    {
        private string connectionString = string.Empty;

        internal StandInConnection()
        {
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
            throw OpenFailure();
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

        /// <summary>The library's own error for a server that cannot be reached.</summary>
        internal abstract DbException OpenFailure();

        internal static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("Connection must be open for this operation");
        }
    }
}
