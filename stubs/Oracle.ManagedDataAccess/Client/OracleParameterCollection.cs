// Stand-in for Oracle.ManagedDataAccess.Client.OracleParameterCollection (ODP.NET): the parameters
// of an OracleCommand (StandInParameterCollection), with the Add overloads the project calls.
using System.Data;
using StandIn;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleParameterCollection : StandInParameterCollection<OracleParameter>
    {
        public OracleParameter Add(string name, OracleDbType dbType, ParameterDirection direction)
        {
            return Add(new OracleParameter(name, dbType) { Direction = direction });
        }

        public OracleParameter Add(string name, OracleDbType dbType, object val, ParameterDirection dir)
        {
            return Add(new OracleParameter(name, dbType) { Value = val, Direction = dir });
        }

        public OracleParameter Add(string name, OracleDbType dbType, int size, object val, ParameterDirection dir)
        {
            return Add(new OracleParameter(name, dbType) { Size = size, Value = val, Direction = dir });
        }
    }
}
