// Stand-in for the Jet OLE DB provider, which Mono lacks ("OleDb is not implemented"). Compiled
// only off Windows. It opens the connection string's Data Source file as a SQLite database
// (Mono.Data.Sqlite) and runs the SQL as given. Only the members Form1 calls.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbConnection
    {
        internal readonly SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            var parts = new Common.DbConnectionStringBuilder { ConnectionString = connectionString };
            // Like Jet, a missing database file is an error, not a new empty database.
            sqlite = new SqliteConnection("Data Source=" + parts["Data Source"] + ";FailIfMissing=True");
        }

        public void Open() { sqlite.Open(); }

        public void Close() { sqlite.Close(); }
    }

    internal class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            command = new SqliteCommand(commandText, connection.sqlite);
        }

        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(command.ExecuteReader()); }
    }

    internal class OleDbDataReader
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader) { this.reader = reader; }

        public bool Read() { return reader.Read(); }

        public object this[int i] { get { return reader[i]; } }

        public void Close() { reader.Close(); }
    }
}
