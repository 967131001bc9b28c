// Stand-in for Cdbc.Data.Client.CdbcCommand. A command runs only on an open connection, and the
// stand-in connection never opens, so every Execute call fails (StandInCommand). No transaction can
// exist: it would need an open connection.
using System.Data.Common;
using StandIn;

namespace Cdbc.Data.Client
{
    public sealed class CdbcCommand : StandInCommand<CdbcConnection, DbTransaction, CdbcParameter, CdbcParameterCollection>
    {
        public CdbcCommand(string commandText, CdbcConnection connection)
            : base(commandText, connection, 30)
        {
        }
    }
}
