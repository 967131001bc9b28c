// Stand-in for Oracle.ManagedDataAccess.Client.OracleCommand (ODP.NET). A command runs only on an
// open connection, and the stand-in connection never opens, so every Execute call fails.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection parameters = new OracleParameterCollection();

        public OracleCommand()
        {
        }

        public OracleCommand(string commandText)
        {
            CommandText = commandText;
        }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>Binds parameters by name instead of by position.</summary>
        public bool BindByName { get; set; }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OracleConnection Connection { get; set; }

        public new OracleParameterCollection Parameters => parameters;

        public new OracleTransaction Transaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (OracleConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => parameters;

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (OracleTransaction)value; }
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
            return new OracleParameter();
        }

        private InvalidOperationException NoOpenConnection()
        {
            return Connection == null
                ? new InvalidOperationException("Connection property has not been initialized")
                : OracleConnection.NotOpen();
        }
    }
}
