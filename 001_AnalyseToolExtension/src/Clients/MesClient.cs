using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Clients
{
    /// <summary>
    /// The MES database connection that every query shares, from the setting MES_CONNECTION_STRING.
    /// </summary>
    public static class MesClient
    {
        private static readonly object _openLock = new object();
        private static OracleConnection _oraConnection;

        public static OracleConnection OraConnection => _oraConnection;

        /// <summary>
        /// Not async: a server that can't be reached throws here at once, not in the returned task.
        /// </summary>
        public static Task Connect()
        {
            Open(ref _oraConnection, "MES_CONNECTION_STRING");
            return Task.CompletedTask;
        }

        public static async Task<OracleConnection> GetConnection()
        {
            await Connect();
            return OraConnection;
        }

        /// <summary>
        /// Opens the connection when it is not open, creating it from the named setting first.
        /// </summary>
        internal static void Open(ref OracleConnection connection, string setting)
        {
            lock (_openLock)
            {
                connection ??= new OracleConnection(Environment.GetEnvironmentVariable(setting));
                if (connection.State != ConnectionState.Open)
                    connection.Open();
            }
        }
    }
}
