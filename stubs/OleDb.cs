// Stand-in for the OLE DB provider with the Jet engine, which Mono lacks (its System.Data.OleDb
// throws NotImplementedException, and no Jet engine exists for Linux). It holds only the types and
// members that DatabaseOperations calls and hands them on to SQLite through Mono.Data.Sqlite:
// the connection string's Data Source is the database file, the SQL and its ? parameters go
// through as they are, in order, and the database's errors come out as OleDbException.
// Compiled into the site's assembly, where it takes the place of System.Data's own types.
using System;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbException : Exception
    {
        public OleDbException(Exception inner) : base(inner.Message, inner)
        {
        }

        //runs a call on SQLite, its errors as OleDbException
        internal static T Wrap<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (SqliteException exception)
            {
                throw new OleDbException(exception);
            }
        }

        internal static void Wrap(Action call)
        {
            Wrap<object>(() => { call(); return null; });
        }
    }

    public class OleDbConnection : IDisposable
    {
        private SqliteConnection connection;

        //takes the Data Source of a Jet connection string as the database file
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
            jet.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = (string)jet["Data Source"];
            sqlite.FailIfMissing = true;
            connection = new SqliteConnection(sqlite.ToString());
        }

        internal SqliteConnection SqliteConnection
        {
            get { return connection; }
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        public void Open()
        {
            OleDbException.Wrap(() => connection.Open());
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(OleDbException.Wrap(() => connection.BeginTransaction()));
        }

        public void Close()
        {
            connection.Close();
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }

    public class OleDbTransaction
    {
        private SqliteTransaction transaction;

        public OleDbTransaction(SqliteTransaction transaction)
        {
            this.transaction = transaction;
        }

        internal SqliteTransaction SqliteTransaction
        {
            get { return transaction; }
        }

        public void Commit()
        {
            OleDbException.Wrap(() => transaction.Commit());
        }

        public void Rollback()
        {
            OleDbException.Wrap(() => transaction.Rollback());
        }
    }

    public class OleDbParameterCollection
    {
        private SqliteParameterCollection parameters;

        public OleDbParameterCollection(SqliteParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        //binds by position, as OLE DB does with ? placeholders: the name is not used
        public void AddWithValue(string parameterName, object value)
        {
            SqliteParameter parameter = new SqliteParameter();
            parameter.Value = value;
            parameters.Add(parameter);
        }

        public void Clear()
        {
            parameters.Clear();
        }
    }

    public class OleDbCommand
    {
        private SqliteCommand command = new SqliteCommand();
        private OleDbConnection connection;
        private OleDbTransaction transaction;
        private OleDbParameterCollection parameters;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            parameters = new OleDbParameterCollection(command.Parameters);
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText
        {
            get { return command.CommandText; }
            set { command.CommandText = value; }
        }

        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        public OleDbConnection Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                // A null connection throws NullReferenceException here, unlike OleDbCommand, whose
                // Connection may be set to null.
                command.Connection = value.SqliteConnection;
            }
        }

        public OleDbTransaction Transaction
        {
            get { return transaction; }
            set
            {
                transaction = value;
                // A null transaction throws NullReferenceException here, unlike OleDbCommand,
                // where null clears the transaction.
                command.Transaction = value.SqliteTransaction;
            }
        }

        public OleDbParameterCollection Parameters
        {
            get { return parameters; }
        }

        public int ExecuteNonQuery()
        {
            return OleDbException.Wrap(() => command.ExecuteNonQuery());
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(OleDbException.Wrap(() => command.ExecuteReader()));
        }
    }

    public class OleDbDataReader
    {
        private SqliteDataReader reader;

        public OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return OleDbException.Wrap(() => reader.Read());
        }

        public bool IsDBNull(int ordinal)
        {
            return reader.IsDBNull(ordinal);
        }

        public object GetValue(int ordinal)
        {
            return reader.GetValue(ordinal);
        }

        public int GetOrdinal(string name)
        {
            return reader.GetOrdinal(name);
        }

        public int GetInt32(int ordinal)
        {
            return reader.GetInt32(ordinal);
        }

        public string GetString(int ordinal)
        {
            return reader.GetString(ordinal);
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
