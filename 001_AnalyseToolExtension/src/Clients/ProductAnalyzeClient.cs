using Oracle.ManagedDataAccess.Client;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Clients
{
    /// <summary>
    /// The product-analysis database connection, from the setting PRODUCT_ANALYZE_CONNECTION_STRING.
    /// </summary>
    public static class ProductAnalyzeClient
    {
        private static OracleConnection _connection;

        public static OracleConnection Connection => _connection;

        /// <summary>
        /// Not async, like MesClient.Connect: a server that can't be reached throws at once.
        /// </summary>
        public static Task Connect()
        {
            MesClient.Open(ref _connection, "PRODUCT_ANALYZE_CONNECTION_STRING");
            return Task.CompletedTask;
        }
    }
}
