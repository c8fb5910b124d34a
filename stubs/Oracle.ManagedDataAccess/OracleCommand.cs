// Stand-in for ODP.NET's OracleCommand: an NpgsqlCommand whose reader runs on a pooled
// PostgreSQL connection of its own, which closes with the reader.
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleCommand : NpgsqlCommand
    {
        private readonly NpgsqlDataSource _dataSource;

        internal OracleCommand(NpgsqlDataSource dataSource) => _dataSource = dataSource;

        /// <summary>
        /// Oracle's fetch tuning; PostgreSQL streams rows, so both are only kept.
        /// </summary>
        public long FetchSize { get; set; }
        public int InitialLONGFetchSize { get; set; }

        public new async Task<NpgsqlDataReader> ExecuteReaderAsync(CancellationToken token = default)
        {
            var connection = await _dataSource.OpenConnectionAsync(token);
            Connection = connection;
            try
            {
                return await ExecuteReaderAsync(CommandBehavior.CloseConnection, token);
            }
            catch
            {
                await connection.DisposeAsync();
                throw;
            }
        }
    }
}
