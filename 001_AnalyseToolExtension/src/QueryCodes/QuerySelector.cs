using System;
using System.Collections.Generic;
using System.IO;

namespace AnalyseToolExtension.QueryCodes
{
    /// <summary>
    /// Reads the queries embedded from QueryCodes/[group/]name.sql.
    /// </summary>
    public static class QuerySelector
    {
        public static string Get(string name, Dictionary<string, string> props = null) => Get(null, name, props);

        /// <summary>
        /// Each :placeholder key of props is replaced by its value as given, so a caller that
        /// passes a ready SQL fragment escapes it itself.
        /// </summary>
        public static string Get(string group, string name, Dictionary<string, string> props = null)
        {
            var resource = group == null ? $"AnalyseToolExtension.QueryCodes.{name}.sql" : $"AnalyseToolExtension.QueryCodes.{group}.{name}.sql";
            using var stream = typeof(QuerySelector).Assembly.GetManifestResourceStream(resource)
                ?? throw new ArgumentException($"There is no query '{resource}'.", nameof(name));
            var sql = new StreamReader(stream).ReadToEnd();

            foreach (var prop in props ?? new Dictionary<string, string>())
                sql = sql.Replace(prop.Key, prop.Value);

            return sql;
        }
    }
}
