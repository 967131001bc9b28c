// Stand-in for Oracle.ManagedDataAccess.Client.OracleDataAdapter (ODP.NET). Fill, FillSchema and
// Update come from DbDataAdapter; they open the command's connection, which fails with
// OracleException (StandInDataAdapter).
using StandIn;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleDataAdapter : StandInDataAdapter<OracleCommand>
    {
        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public new OracleCommand InsertCommand
        {
            get { return (OracleCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }
    }
}
