// Stand-in for Oracle.ManagedDataAccess.Client.OracleDataAdapter (ODP.NET). Fill, FillSchema and
// Update come from DbDataAdapter; they open the command's connection, which fails with
// OracleException.
using System;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new OracleCommand InsertCommand
        {
            get { return (OracleCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        /// <summary>
        /// Kept as set by the caller. The stand-in sends rows one at a time, so DbDataAdapter's own
        /// batch size (1) stays in force.
        /// </summary>
        public new int UpdateBatchSize { get; set; } = 1;

        /// <summary>Raised before each row is sent; OracleCommandBuilder listens here.</summary>
        internal event EventHandler<RowUpdatingEventArgs> RowUpdating;

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RowUpdating?.Invoke(this, value);
        }
    }
}
