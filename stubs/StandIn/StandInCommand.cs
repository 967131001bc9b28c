// Shared base of the stand-in commands (OracleCommand, DB2Command, CdbcCommand), compiled into each
// stand-in library. A command runs only on an open connection, and the stand-in connection never
// opens, so every Execute call fails. Public only because a public class derives from it; its
// constructor is internal, and no project code names it.
using System;
using System.Data;
using System.Data.Common;

namespace StandIn
{
    public abstract class StandInCommand<TConnection, TTransaction, TParameter, TParameterCollection> : DbCommand
        where TConnection : DbConnection
        where TTransaction : DbTransaction
        where TParameter : DbParameter, new()
        where TParameterCollection : DbParameterCollection, new()
    {
        private readonly TParameterCollection parameters = new TParameterCollection();

        internal StandInCommand(string commandText, TConnection connection, int commandTimeout)
        {
            CommandText = commandText;
            Connection = connection;
            CommandTimeout = commandTimeout;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new TConnection Connection { get; set; }

        public new TParameterCollection Parameters => parameters;

        public new TTransaction Transaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (TConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => parameters;

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (TTransaction)value; }
        }

        public override void Cancel()
        {
            // Nothing is ever running.
        }

        public override int ExecuteNonQuery()
        {
            throw NoOpenConnection();
        }

        public override object ExecuteScalar()
        {
            throw NoOpenConnection();
        }

        public override void Prepare()
        {
            throw NoOpenConnection();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            throw NoOpenConnection();
        }

        protected override DbParameter CreateDbParameter()
        {
            return new TParameter();
        }

        private InvalidOperationException NoOpenConnection()
        {
            return Connection == null
                ? new InvalidOperationException("Connection property has not been initialized")
                : StandInConnection.NotOpen();
        }
    }
}
