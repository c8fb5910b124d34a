using System;
using System.Runtime.CompilerServices;
using Npgsql;

namespace AnalyseToolExtension.Tests
{
    /// <summary>
    /// The tests' door to the MES stand-in that stubs/mes/start loads: the two settings point at it
    /// when they are unset, and each test inserts its own rows under ids of its own.
    /// </summary>
    internal static class MesDatabase
    {
        private const string LocalStandIn = "Host=localhost;Username=mes;Password=mes;Database=mes";

        [ModuleInitializer]
        internal static void PointSettingsAtStandIn()
        {
            foreach (var setting in new[] { "MES_CONNECTION_STRING", "PRODUCT_ANALYZE_CONNECTION_STRING" })
            {
                if (Environment.GetEnvironmentVariable(setting) == null)
                    Environment.SetEnvironmentVariable(setting, LocalStandIn);
            }
        }

        /// <summary>
        /// A name no earlier run has used, so rows left from another run never match.
        /// </summary>
        internal static string NewId(string name) => $"{name}-{Guid.NewGuid():N}"[..(name.Length + 9)];

        /// <summary>
        /// Runs one statement with its values bound to $1, $2, ...
        /// </summary>
        internal static void Execute(string sql, params object[] values)
        {
            using var connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("MES_CONNECTION_STRING"));
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            foreach (var value in values)
                command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
            command.ExecuteNonQuery();
        }
    }
}
