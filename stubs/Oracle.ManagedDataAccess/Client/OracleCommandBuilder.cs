// Stand-in for Oracle.ManagedDataAccess.Client.OracleCommandBuilder (ODP.NET): builds the INSERT,
// UPDATE and DELETE commands of an OracleDataAdapter from its SELECT (StandInCommandBuilder), with
// ":name" placeholders, and gives each parameter its column's OracleDbType.
using System;
using System.Data;
using System.Data.Common;
using StandIn;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommandBuilder : StandInCommandBuilder<OracleCommand>
    {
        public OracleCommandBuilder(OracleDataAdapter adapter)
            : base(adapter, "", ":")
        {
        }

        public new OracleCommand GetInsertCommand()
        {
            return (OracleCommand)base.GetInsertCommand();
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            // The schema's provider type is the column's OracleDbType.
            ((OracleParameter)parameter).OracleDbType = (OracleDbType)Convert.ToInt32(row[SchemaTableColumn.ProviderType]);
        }
    }
}
