// Stand-in for ODP.NET's OracleParameter: a named value that Npgsql binds to :name in the SQL.
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleParameter : NpgsqlParameter
    {
        public OracleParameter(string name, object value) : base(name, value)
        {
        }
    }
}
