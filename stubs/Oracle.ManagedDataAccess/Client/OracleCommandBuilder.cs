// Stand-in for Oracle.ManagedDataAccess.Client.OracleCommandBuilder (ODP.NET): builds the INSERT,
// UPDATE and DELETE commands of an OracleDataAdapter from its SELECT through DbCommandBuilder,
// with ":name" placeholders.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommandBuilder : DbCommandBuilder
    {
        public OracleCommandBuilder(OracleDataAdapter adapter)
        {
            DataAdapter = adapter;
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

        protected override string GetParameterName(int parameterOrdinal)
        {
            return "p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return ":p" + parameterOrdinal;
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            // DbCommandBuilder calls this once to attach to a new adapter and once to detach from
            // the current one.
            var oracleAdapter = (OracleDataAdapter)adapter;
            if (adapter == DataAdapter)
            {
                oracleAdapter.RowUpdating -= OnRowUpdating;
            }
            else
            {
                oracleAdapter.RowUpdating += OnRowUpdating;
            }
        }

        private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }
}
