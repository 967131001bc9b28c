// Stand-in for Oracle.ManagedDataAccess.Client.OracleParameter (ODP.NET): a parameter with its
// OracleDbType.
using StandIn;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleParameter : StandInParameter
    {
        public OracleParameter()
        {
        }

        public OracleParameter(string parameterName, OracleDbType type)
        {
            ParameterName = parameterName;
            OracleDbType = type;
        }

        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;

        public override void ResetDbType()
        {
            base.ResetDbType();
            OracleDbType = OracleDbType.Varchar2;
        }
    }
}
