// SQL Server stand-in. SQL Server cannot be had here, so this DbConnection, with its DbCommand and
// DbTransaction, hands the T-SQL that LINQ to SQL writes on to SQLite through Mono.Data.Sqlite.
// It rewrites only what SQLite refuses: the SCOPE_IDENTITY select after an insert.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// A connection that LINQ to SQL takes for SQL Server, over a SQLite connection.
    /// </summary>
    public class SqlServerConnection : DbConnection
    {
        private readonly SqliteConnection inner;

        /// <summary>
        /// Opens nothing yet: the connection string is SQLite's.
        /// </summary>
        public SqlServerConnection(string connectionString)
        {
            this.inner = new SqliteConnection(connectionString);
        }

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            set { inner.ConnectionString = value; }
        }

        public override string Database { get { return inner.Database; } }

        public override string DataSource { get { return inner.DataSource; } }

        public override string ServerVersion { get { return inner.ServerVersion; } }

        public override ConnectionState State { get { return inner.State; } }

        public override void ChangeDatabase(string databaseName) { inner.ChangeDatabase(databaseName); }

        public override void Open() { inner.Open(); }

        public override void Close() { inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // LINQ to SQL wants the transaction's Connection to be this very connection
            return new SqlServerTransaction(this, inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand(this, inner.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A transaction of the stand-in, over a SQLite transaction.
    /// </summary>
    public class SqlServerTransaction : DbTransaction
    {
        private readonly DbConnection connection;

        /// <summary>
        /// The SQLite transaction that the stand-in's commands run in.
        /// </summary>
        internal readonly SqliteTransaction Inner;

        internal SqlServerTransaction(DbConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            this.Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }

        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit() { Inner.Commit(); }

        public override void Rollback() { Inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A command of the stand-in, over a SQLite command.
    /// </summary>
    public class SqlServerCommand : DbCommand
    {
        /// <summary>
        /// The identity select that LINQ to SQL writes after an insert, which SQLite refuses.
        /// </summary>
        private static readonly Regex ScopeIdentity = new Regex(@"SELECT CONVERT\(\w+,SCOPE_IDENTITY\(\)\)");

        private readonly SqliteCommand inner;
        private DbConnection connection;
        private DbTransaction transaction;

        internal SqlServerCommand(DbConnection connection, SqliteCommand inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        public override string CommandText
        {
            get { return inner.CommandText; }
            // a statement of its own, and SQLite's last row id
            set { inner.CommandText = ScopeIdentity.Replace(value, ";SELECT last_insert_rowid()"); }
        }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return inner.DesignTimeVisible; }
            set { inner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                // the SQLite command runs in the inner transaction
                transaction = value;
                inner.Transaction = value == null ? null : ((SqlServerTransaction)value).Inner;
            }
        }

        public override void Cancel() { inner.Cancel(); }

        public override void Prepare() { inner.Prepare(); }

        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return inner.ExecuteReader(behavior); }

        public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }

        public override object ExecuteScalar() { return inner.ExecuteScalar(); }
    }
}
