// Stand-in for IBM.Data.DB2.DB2ParameterCollection: the parameters of a DB2Command
// (StandInParameterCollection).
using StandIn;

namespace IBM.Data.DB2
{
    public sealed class DB2ParameterCollection : StandInParameterCollection<DB2Parameter>
    {
    }
}
