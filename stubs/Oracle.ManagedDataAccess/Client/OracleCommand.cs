// Stand-in for Oracle.ManagedDataAccess.Client.OracleCommand (ODP.NET). A command runs only on an
// open connection, and the stand-in connection never opens, so every Execute call fails
// (StandInCommand).
using StandIn;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : StandInCommand<OracleConnection, OracleTransaction, OracleParameter, OracleParameterCollection>
    {
        public OracleCommand(string commandText, OracleConnection connection)
            : base(commandText, connection, 0)
        {
        }

        /// <summary>Binds parameters by name instead of by position.</summary>
        public bool BindByName { get; set; }
    }
}
