// Stand-in for Cdbc.Data.Client.CdbcParameter: a command parameter, as CdbcCommandBuilder makes
// them (StandInParameter).
using StandIn;

namespace Cdbc.Data.Client
{
    public sealed class CdbcParameter : StandInParameter
    {
    }
}
