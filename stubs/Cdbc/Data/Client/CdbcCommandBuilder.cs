// Stand-in for Cdbc.Data.Client.CdbcCommandBuilder: builds the INSERT, UPDATE and DELETE commands of
// a CdbcDataAdapter from its SELECT (StandInCommandBuilder), with "@name" placeholders (the prefix
// DatabaseAccess uses for relayed connections).
using StandIn;

namespace Cdbc.Data.Client
{
    public sealed class CdbcCommandBuilder : StandInCommandBuilder<CdbcCommand>
    {
        public CdbcCommandBuilder(CdbcDataAdapter adapter)
            : base(adapter, "@", "@")
        {
        }
    }
}
