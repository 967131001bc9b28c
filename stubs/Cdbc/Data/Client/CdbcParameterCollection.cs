// Stand-in for Cdbc.Data.Client.CdbcParameterCollection: the parameters of a CdbcCommand
// (StandInParameterCollection).
using StandIn;

namespace Cdbc.Data.Client
{
    public sealed class CdbcParameterCollection : StandInParameterCollection<CdbcParameter>
    {
    }
}
