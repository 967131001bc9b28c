// Shared base of the stand-in data adapters that updates go through (OracleDataAdapter,
// CdbcDataAdapter), compiled into each stand-in library. Fill, FillSchema and Update come from
// DbDataAdapter; they open the command's connection, which fails with the library's own exception.
// Public only because a public class derives from it; its constructor is internal, and no project
// code names it.
using System;
using System.Data.Common;

namespace StandIn
{
    public abstract class StandInDataAdapter<TCommand> : DbDataAdapter
        where TCommand : DbCommand
    {
        internal StandInDataAdapter()
        {
        }

        public new TCommand SelectCommand
        {
            get { return (TCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        /// <summary>
        /// Kept as set by the caller. The stand-in sends rows one at a time, so DbDataAdapter's own
        /// batch size (1) stays in force.
        /// </summary>
        public new int UpdateBatchSize { get; set; } = 1;

        /// <summary>Raised before each row is sent; StandInCommandBuilder listens here.</summary>
        internal event EventHandler<RowUpdatingEventArgs> RowUpdating;

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RowUpdating?.Invoke(this, value);
        }
    }
}
