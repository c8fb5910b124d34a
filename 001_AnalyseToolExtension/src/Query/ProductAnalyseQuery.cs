/*
 * Reads every analysis record of one unit from the product-analysis database, newest first. It
 * takes MesQuery.LockConnection before it connects and holds that lock until the method returns.
 * It passes the unit id as a bound parameter, maps each row to a ProductAnalyzeInfo and writes the
 * elapsed time to the debug output.
 */
#nullable enable
using AnalyseToolExtension.Clients;
using AnalyseToolExtension.DataObjects;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Query {
	public class ProductAnalyseQuery {
		public static async Task<List<ProductAnalyzeInfo>> GetProductAnalyzeInfo(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			using var connectionLock = await MesQuery.LockConnection(token);
			await ProductAnalyzeClient.Connect();

			var rtn = new List<ProductAnalyzeInfo>();
			using (var cmd = ProductAnalyzeClient.Connection.CreateCommand()) {
				cmd.CommandText = "SELECT pa.unit_id, pa.created, pa.operator, pa.user_comment FROM pa.t_analysis pa WHERE pa.unit_id = :unitId ORDER BY pa.created DESC";
				cmd.Parameters.Add(new OracleParameter("unitId", unitId));

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					// A NULL CREATED column becomes a null Created and does not throw in
					// GetDateTime; the other columns are turned into text.
					rtn.Add(new ProductAnalyzeInfo() {
						UnitId = reader["UNIT_ID"].ToString(),
						Created = !reader.IsDBNull(reader.GetOrdinal("CREATED")) ? reader.GetDateTime(reader.GetOrdinal("CREATED")) : null,
						Operator = reader["OPERATOR"].ToString(),
						Comment = reader["USER_COMMENT"].ToString()
					});
				}
			}

			Debug.WriteLine($"ProductAnalyzeInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
			return rtn;
		}
	}
}
