// Stand-in for IBM.Data.DB2.DB2Command. A command runs only on an open connection, and the
// stand-in connection never opens, so every Execute call fails (StandInCommand).
using StandIn;

namespace IBM.Data.DB2
{
    public sealed class DB2Command : StandInCommand<DB2Connection, DB2Transaction, DB2Parameter, DB2ParameterCollection>
    {
        public DB2Command(string commandText, DB2Connection connection)
            : base(commandText, connection, 30)
        {
        }
    }
}
