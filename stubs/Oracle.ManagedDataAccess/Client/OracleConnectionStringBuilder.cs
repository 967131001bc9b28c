// Stand-in for Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder (ODP.NET): reads the
// keys of an ODP.NET connection string.
using System;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>"Pooling"; ODP.NET pools connections when the key is absent.</summary>
        public bool Pooling
        {
            get { return TryGetValue("Pooling", out object value) ? Convert.ToBoolean(value) : true; }
            set { this["Pooling"] = value; }
        }
    }
}
