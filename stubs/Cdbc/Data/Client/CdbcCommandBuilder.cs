// Stand-in for Cdbc.Data.Client.CdbcCommandBuilder: builds the INSERT, UPDATE and DELETE commands of
// a CdbcDataAdapter from its SELECT through DbCommandBuilder, with "@name" placeholders (the prefix
// DatabaseAccess uses for relayed connections).
using System.Data;
using System.Data.Common;

namespace Cdbc.Data.Client
{
    public sealed class CdbcCommandBuilder : DbCommandBuilder
    {
        public CdbcCommandBuilder(CdbcDataAdapter adapter)
        {
            DataAdapter = adapter;
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            // Nothing to add: CdbcParameter has no provider-specific type to take from the schema.
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return "@p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return "@" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return "@p" + parameterOrdinal;
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            // DbCommandBuilder calls this once to attach to a new adapter and once to detach from
            // the current one.
            var cdbcAdapter = (CdbcDataAdapter)adapter;
            if (adapter == DataAdapter)
            {
                cdbcAdapter.RowUpdating -= OnRowUpdating;
            }
            else
            {
                cdbcAdapter.RowUpdating += OnRowUpdating;
            }
        }

        private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }
}
