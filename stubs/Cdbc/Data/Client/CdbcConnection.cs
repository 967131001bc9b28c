// Stand-in for Cdbc.Data.Client.CdbcConnection: a connection relayed through a CDBC service, with
// the relay's credentials and options. It has no service behind it: Open always fails with
// CdbcException, so the callers' connection-error paths run.
using System;
using System.Data;
using System.Data.Common;
using Cdbc.CdbcService;
using Cdbc.Common;

namespace Cdbc.Data.Client
{
    public sealed class CdbcConnection : DbConnection
    {
        private string connectionString = string.Empty;

        /// <summary>The relay service client that carries the connection's calls.</summary>
        public CdbcServiceClient ServiceClient { get; set; }

        /// <summary>The database product behind the relay; the relay picks its driver from it.</summary>
        public Enum DatabaseProduct { get; set; }

        public string ApplicationId { get; set; }

        public string ApplicationPsk { get; set; }

        public string UserId { get; set; }

        public string UserPassword { get; set; }

        public string UserPsk { get; set; }

        /// <summary>Encrypts the relayed data (off when the endpoint is HTTPS).</summary>
        public bool Encrypt { get; set; }

        /// <summary>Compresses the relayed data.</summary>
        public bool Compress { get; set; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? string.Empty; }
        }

        public override string Database => string.Empty;

        public override string DataSource => ServiceClient?.Endpoint.Address.Uri.AbsoluteUri ?? string.Empty;

        // The connection never opens, so there is never a server to report a version.
        public override string ServerVersion => throw NotOpen();

        public override ConnectionState State => ConnectionState.Closed;

        public override void Open()
        {
            string endpoint = ServiceClient == null ? "(no service client set)" : ServiceClient.Endpoint.Address.Uri.AbsoluteUri;
            throw new CdbcException("The CDBC service " + endpoint
                + " cannot be reached. No CDBC server is reachable: this Cdbc is a stand-in without a service client.");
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
            return new CdbcCommand(null, this);
        }

        internal static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("Connection must be open for this operation");
        }
    }
}
