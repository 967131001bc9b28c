// Stand-in for Oracle.ManagedDataAccess.Client.OracleException (ODP.NET): the error raised when the
// stand-in connection cannot reach a server, with the ORA- error number in Number.
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleException : DbException
    {
        internal OracleException(int number, string message)
            : base(message)
        {
            Number = number;
        }

        /// <summary>The ORA- error number, e.g. 12541 for "no listener".</summary>
        public int Number { get; }
    }
}
