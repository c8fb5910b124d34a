// Stand-in for ODP.NET's OracleConnection, as no Oracle server can be had here: it hands every
// command on to Npgsql and the machine's PostgreSQL, which holds the MES tables (stubs/mes/).
using System.Data;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleConnection
    {
        private readonly NpgsqlDataSource _dataSource;

        public OracleConnection(string connectionString) => _dataSource = NpgsqlDataSource.Create(connectionString);

        public ConnectionState State { get; private set; } = ConnectionState.Closed;

        /// <summary>
        /// Throws when the server can't be reached. Each command then takes a pooled connection of
        /// its own, so several readers can stay open at once as on Oracle.
        /// </summary>
        public void Open()
        {
            using (_dataSource.OpenConnection())
            {
            }
            State = ConnectionState.Open;
        }

        public OracleCommand CreateCommand() => new OracleCommand(_dataSource);
    }
}
