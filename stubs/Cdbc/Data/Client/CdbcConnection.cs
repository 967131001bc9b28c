// Stand-in for Cdbc.Data.Client.CdbcConnection: a connection relayed through a CDBC service, with
// the relay's credentials and options. It has no service behind it: Open always fails with
// CdbcException, so the callers' connection-error paths run.
using System;
using System.Data.Common;
using Cdbc.CdbcService;
using Cdbc.Common;
using StandIn;

namespace Cdbc.Data.Client
{
    public sealed class CdbcConnection : StandInConnection
    {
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

        public override string DataSource => ServiceClient?.Endpoint.Address.Uri.AbsoluteUri ?? string.Empty;

        internal override DbException OpenFailure()
        {
            string endpoint = ServiceClient == null ? "(no service client set)" : ServiceClient.Endpoint.Address.Uri.AbsoluteUri;
            return new CdbcException("The CDBC service " + endpoint
                + " cannot be reached. No CDBC server is reachable: this Cdbc is a stand-in without a service client.");
        }

        protected override DbCommand CreateDbCommand()
        {
            return new CdbcCommand(null, this);
        }
    }
}
