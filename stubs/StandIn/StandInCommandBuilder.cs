// Shared base of the stand-in command builders (OracleCommandBuilder, CdbcCommandBuilder), compiled
// into each stand-in library: builds the INSERT, UPDATE and DELETE commands of a
// StandInDataAdapter from its SELECT through DbCommandBuilder, with parameters named
// namePrefix + "p1", ... and written placeholderPrefix + "p1", ... in the SQL. Public only because a
// public class derives from it; its constructor is internal, and no project code names it.
using System.Data;
using System.Data.Common;

namespace StandIn
{
    public abstract class StandInCommandBuilder<TCommand> : DbCommandBuilder
        where TCommand : DbCommand
    {
        private readonly string namePrefix;
        private readonly string placeholderPrefix;

        internal StandInCommandBuilder(StandInDataAdapter<TCommand> adapter, string namePrefix, string placeholderPrefix)
        {
            this.namePrefix = namePrefix;
            this.placeholderPrefix = placeholderPrefix;
            DataAdapter = adapter;
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            // Nothing to add unless the library's parameter has a provider-specific type to take
            // from the schema.
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return namePrefix + "p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return namePrefix + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return placeholderPrefix + "p" + parameterOrdinal;
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            // DbCommandBuilder calls this once to attach to a new adapter and once to detach from
            // the current one.
            var standInAdapter = (StandInDataAdapter<TCommand>)adapter;
            if (adapter == DataAdapter)
            {
                standInAdapter.RowUpdating -= OnRowUpdating;
            }
            else
            {
                standInAdapter.RowUpdating += OnRowUpdating;
            }
        }

        private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }
}
