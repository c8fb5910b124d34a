/*
 * Runs queries against one shared Oracle connection and turns each result row into a data object:
 * unit history, neighbour units, build relations, order process maps, test runs, carriers,
 * materials, users, andon line data and entry lookups. Every query first calls LockConnection,
 * then MesClient.Connect, then creates a command on MesClient.OraConnection. The lock is a
 * one-slot semaphore, so only one async flow uses the connection at a time. A flow that already
 * holds the lock skips the wait, so nested queries run on the same connection under the outer
 * lock. Unreadable or NULL columns mostly become null, NaN, 0 or empty strings rather than
 * exceptions.
 */
#nullable enable
using AnalyseToolExtension.Clients;
using AnalyseToolExtension.DataObjects;
using AnalyseToolExtension.QueryCodes;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Query {
	public class MesQuery {
		/// <summary>
		/// One slot for the whole process. Whoever holds it owns MesClient.OraConnection until the
		/// returned ConnectionLock is disposed.
		/// </summary>
		private static readonly SemaphoreSlim _queryLock = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Marks an async flow that has already asked for the lock. Child flows and later awaits of
		/// that caller see the same value, which is how nested queries recognise that the lock is
		/// already held.
		/// </summary>
		private static readonly AsyncLocal<bool> _queryLockHeld = new AsyncLocal<bool>();

		/// <summary>
		/// Lets one query at a time use the shared connections: the calling method holds them until it
		/// disposes the result. A query run inside one that holds them, as an order step's flow or an
		/// andon line's targets, gets null and goes on. Not async, so the mark it sets stays with the caller.
		/// </summary>
		internal static Task<IDisposable?> LockConnection(CancellationToken token) {
			// A second request from a flow that holds the lock gets null instead of waiting.
			// Waiting again on the one-slot semaphore, which that same flow already holds, would
			// never complete.
			if (_queryLockHeld.Value)
				return Task.FromResult<IDisposable?>(null);

			// The mark is set in this synchronous part, before any await, so it lands in the
			// caller's execution context rather than in a copy that an async state machine would
			// throw away.
			_queryLockHeld.Value = true;
			return WaitForConnection();

			async Task<IDisposable?> WaitForConnection() {
				// Cancellation while waiting throws from WaitAsync. No ConnectionLock is created
				// in that case, so there is nothing to release.
				await _queryLock.WaitAsync(token);
				return new ConnectionLock();
			}
		}

		/// <summary>
		/// Its only job is to return the semaphore slot. Dispose must be called exactly once per
		/// acquired lock, or the slot is lost or over-released.
		/// </summary>
		private sealed class ConnectionLock : IDisposable {
			public void Dispose() => _queryLock.Release();
		}

		private static OracleCommand CreateCommand(OracleConnection connection) {
			return connection.CreateCommand();
		}

		/// <summary>
		/// Shared path for most single-result queries. It takes the lock, connects, prepares a
		/// command from the SQL and optional bound parameters, and hands the command to queryFunc,
		/// whose result it returns. queryFunc runs entirely while the lock is held, so any reader
		/// it opens must be finished before it returns.
		/// </summary>
		private static async Task<T> ExecuteQuery<T>(Func<OracleCommand, Task<T>> queryFunc, string sql, Dictionary<string, object> parameters = null,
													 CancellationToken token = default) {
			// Returns null when this flow already holds the lock. The finally block then releases
			// nothing, and only the outermost call frees the slot.
			var connectionLock = await LockConnection(token);
			try {
				// Connect is called only after the lock is held, so two flows never connect or
				// reuse the connection at the same time.
				await MesClient.Connect();

				using var cmd = MesClient.OraConnection.CreateCommand();
				cmd.CommandText = sql;
				// FetchSize is the ODP.NET fetch buffer setting and applies to every reader opened
				// from this command.
				cmd.FetchSize = 1000;
				// In ODP.NET, -1 makes LONG and LONG RAW columns come back whole with the row
				// instead of needing a separate fetch.
				cmd.InitialLONGFetchSize = -1;

				// Parameter names are given without the leading colon. Entries are added in the
				// dictionary's enumeration order, and the call sites list them in the order their
				// placeholders appear in the SQL.
				if (parameters != null) {
					foreach (var param in parameters) {
						cmd.Parameters.Add(new OracleParameter(param.Key, param.Value));
					}
				}

				return await queryFunc(cmd);
			}
			finally {
				// Runs whether queryFunc succeeds, throws or is cancelled. When the lock was not
				// taken here, the value is null and nothing is released.
				connectionLock?.Dispose();
			}
		}

		/// <summary>
		/// Gets the unit's history rows, one WipInfo per row, in the order the query returns them.
		/// The unit id is passed to QuerySelector as placeholder text, not as a bound parameter.
		/// </summary>
		public static async Task<List<WipInfo>> GetWipInfo(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("WipInfo", "WipInfoAutoHis", new Dictionary<string, string> { { ":unitId", unitId } });

			return await ExecuteQuery(async cmd => {
				var rtn = new List<WipInfo>();

				using var wipReader = await cmd.ExecuteReaderAsync(token);
				while (await wipReader.ReadAsync(token)) {
					var ord = wipReader["ORDER_INFO"].ToString();
					var uid = wipReader["UNIT_ID"].ToString();
					var uit = wipReader["ID_TYPE"].ToString();
					// A NULL UPDATED column gives null here and becomes the fixed fallback date
					// when the object is built.
					var dte = !wipReader.IsDBNull(wipReader.GetOrdinal("UPDATED")) ? wipReader.GetDateTime(wipReader.GetOrdinal("UPDATED")) : (DateTime?)null;
					var eqm = wipReader["EQUIPMENT"].ToString();
					var stn = wipReader["STATION"].ToString();
					var res1 = wipReader["CHECKIN"].ToString();
					var res2 = wipReader["FAIL"].ToString();
					var res3 = wipReader["YIELD"].ToString();
					var res4 = wipReader["LOSS"].ToString();
					var lid = wipReader["LOCK_ID"].ToString();
					var sdc = wipReader["DESC_SHORT"].ToString();
					var lcm = wipReader["LOCK_COMMENT"].ToString();
					var opd = wipReader["MATERIAL"].ToString();
					var otr = !wipReader.IsDBNull(wipReader.GetOrdinal("ORDER_TERM")) ? wipReader.GetDateTime(wipReader.GetOrdinal("ORDER_TERM")) : (DateTime?)null;
					var oli = wipReader["ORDER_LOCK_DESC"].ToString();
					var arc = wipReader["IS_HISTORY"].ToString();
					var ssi = wipReader["SUBSET_ID"].ToString();
					var prc = wipReader["PROCESS"].ToString();

					// OrderTerminated is true exactly when ORDER_TERM is not NULL. IsArchived is
					// true only when IS_HISTORY reads as "True" in any letter case, so values such
					// as "1" or "Y" give false.
					rtn.Add(new WipInfo() {
						Order = ord,
						UnitId = uid,
						UnitIdType = uit,
						Updated = dte ?? new DateTime(2000, 01, 01),
						Equipment = eqm,
						Station = stn,
						Result = Converters.ResArrayToUnitState(res1, res2, res3, res4),
						LockId = lid,
						StationDescription = sdc,
						LockComment = lcm,
						ProductDescription = opd,
						OrderTerminated = otr is not null,
						OrderTerminatedDate = otr,
						IsArchived = (bool.TryParse(arc, out bool arcVal) && arcVal),
						OrderLockComment = oli,
						SubSetId = ssi,
						Process = prc
					});
				}

				// std is taken before the lock is requested, so the logged time includes any wait
				// for another query to finish.
				Debug.WriteLine($"WipInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		/// <summary>
		/// Reads only the first column of the first row. No row gives string.Empty, and a NULL
		/// value gives null. A value equal to unitId gives string.Empty, so a unit is never
		/// reported as its own predecessor.
		/// </summary>
		public static async Task<string> GetPreUnitId(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("WipInfo", "PreUnitIdAutoHis", new Dictionary<string, string> { { ":unitId", unitId } });

			return await ExecuteQuery<string>(async cmd => {
				var rtn = string.Empty;

				using var reader = await cmd.ExecuteReaderAsync(token);
				if (await reader.ReadAsync(token))
					rtn = reader.IsDBNull(0) ? null : reader.GetString(0);

				Debug.WriteLine($"PreUnitId Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return unitId == rtn ? string.Empty : rtn!;
			}, qry, token: token);
		}

		/// <summary>
		/// Same result rules as GetPreUnitId, applied to the query for the following unit.
		/// </summary>
		public static async Task<string> GetNextUnitId(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("WipInfo", "NextUnitIdAutoHis", new Dictionary<string, string> { { ":unitId", unitId } });

			return await ExecuteQuery<string>(async cmd => {
				var rtn = string.Empty;

				using var reader = await cmd.ExecuteReaderAsync(token);
				if (await reader.ReadAsync(token))
					rtn = reader.IsDBNull(0) ? null : reader.GetString(0);

				Debug.WriteLine($"NextUnitId Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return unitId == rtn ? string.Empty : rtn!;
			}, qry, token: token);
		}

		/// <summary>
		/// Fills one list from two queries run one after the other. The first query adds entries
		/// with IsPart true and the second adds entries with IsPart false. Each query takes and
		/// releases the lock on its own unless the caller already holds it.
		/// </summary>
		public static async Task<List<BuildInfo>> GetBuildInfo(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry1 = QuerySelector.Get("BuildInfoPax", "BuildInFullInfo", new Dictionary<string, string> { { ":unitId", unitId } });
			var qry2 = QuerySelector.Get("BuildInfoPax", "BuildOutFullInfo", new Dictionary<string, string> { { ":unitId", unitId } });

			var rtn = new List<BuildInfo>();

			await ExecuteQuery(async cmd => {
				using var reader = await cmd.ExecuteReaderAsync(token);

				while (await reader.ReadAsync(token)) {
					var uid = reader["UNIT_ID"].ToString();
					// Rows are merged per unit id and kind. The first row creates the entry, and
					// each later row for the same pair only adds one to StackCount. For example,
					// three BuildIn rows for unit X give one entry whose StackCount was
					// incremented twice, and its dates come from the first row.
					var find = rtn.Find(bi => bi.UnitId == uid && bi.IsPart);

					if (find != null) {
						find.StackCount += 1;
					}
					else {
						rtn.Add(new BuildInfo() {
							IsPart = true,
							Created = !reader.IsDBNull(reader.GetOrdinal("CREATED")) ? reader.GetDateTime(reader.GetOrdinal("CREATED")) : null,
							Removed = !reader.IsDBNull(reader.GetOrdinal("REMOVED")) ? reader.GetDateTime(reader.GetOrdinal("REMOVED")) : null,
							Description = reader["DESCRIPTION"].ToString(),
							UnitId = reader["UNIT_ID"].ToString(),
							UnitIdType = reader["UNIT_ID_TYPE"].ToString()
						});
					}
				}

				return rtn;
			}, qry1, token: token);

			// The second query works on the same rtn. A unit that appears in both queries gets two
			// entries, one part and one not, because the lookup also matches on IsPart.
			return await ExecuteQuery(async cmd => {
				using var reader = await cmd.ExecuteReaderAsync(token);

				while (await reader.ReadAsync(token)) {
					var uid = reader["UNIT_ID"].ToString();
					var find = rtn.Find(bi => bi.UnitId == uid && !bi.IsPart);

					if (find != null) {
						find.StackCount += 1;
					}
					else {
						rtn.Add(new BuildInfo() {
							IsPart = false,
							Created = !reader.IsDBNull(reader.GetOrdinal("CREATED")) ? reader.GetDateTime(reader.GetOrdinal("CREATED")) : null,
							Removed = !reader.IsDBNull(reader.GetOrdinal("REMOVED")) ? reader.GetDateTime(reader.GetOrdinal("REMOVED")) : null,
							Description = reader["DESCRIPTION"].ToString(),
							UnitId = reader["UNIT_ID"].ToString(),
							UnitIdType = reader["UNIT_ID_TYPE"].ToString()
						});
					}
				}

				Debug.WriteLine($"BuildInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry2, token: token);
		}

		/// <summary>
		/// Gets the order's process steps, then runs one further query per step to fill its Steps
		/// list with successor links. Each step's query runs while the outer reader is still open
		/// and the outer lock is still held.
		/// </summary>
		public static async Task<List<OrderProcess>> GetOrderProcessMap(string orderId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("OrderInfo", "OrderStepsAutoHis", new Dictionary<string, string> { { ":jobId", orderId } });

			return await ExecuteQuery(async cmd => {
				var rtn = new List<OrderProcess>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					// Quantities and StepId that are NULL or not integers become null. IsFirst and
					// IsLast are case-sensitive substring checks on FLOW_ATTRIBUTE, looking for
					// "isfirst" and "islast".
					rtn.Add(new OrderProcess() {
						ProcessId = reader["PROCESS_STEP"].ToString(),
						ProcessName = reader["EQUIPMENT_LIST"].ToString(),
						Description = reader["DESCRIPTION_SHORT"].ToString(),
						StepId = int.TryParse(reader["PROCESS_STEP_ID"].ToString(), out int stepId) ? stepId : null,
						IsFirst = reader["FLOW_ATTRIBUTE"].ToString()?.Contains("isfirst"),
						IsLast = reader["FLOW_ATTRIBUTE"].ToString().Contains("islast"),
						StartQty = int.TryParse(reader["QTY_PROCESS_START"].ToString(), out int stq) ? stq : null,
						EndQty = int.TryParse(reader["QTY_PROCESS_END"].ToString(), out int enq) ? enq : null,
						CheckInQty = int.TryParse(reader["QTY_CHECKIN"].ToString(), out int chq) ? chq : null,
						YieldQty = int.TryParse(reader["QTY_YIELD"].ToString(), out int yq) ? yq : null,
						TotalQty = int.TryParse(reader["QTY_YIELD_TOTAL"].ToString(), out int ttq) ? ttq : null,
						FailQty = int.TryParse(reader["QTY_FAIL"].ToString(), out int fq) ? fq : null,
						LossQty = int.TryParse(reader["QTY_LOSS"].ToString(), out int lq) ? lq : null
					});
				}

				// GET STEPS
				if (rtn?.Count > 0) {
					foreach (var pcs in rtn) {
						pcs.Steps = new();
						// A null StepId interpolates as an empty string, so that step's flow query
						// receives an empty :stepId.
						var qry2 = QuerySelector.Get("OrderInfo", "OrderStepFlowAutoHis",
													 new Dictionary<string, string> { { ":jobId", orderId }, { ":stepId", $"{pcs.StepId}" } });

						// This inner ExecuteQuery finds the flow already marked by the outer call.
						// It runs without waiting and does not release the outer lock when it
						// finishes.
						await ExecuteQuery(async cmd2 => {
							using var reader2 = await cmd2.ExecuteReaderAsync(token);
							while (await reader2.ReadAsync(token)) {
								pcs.Steps.Add(new OrderStep(
									int.TryParse(reader2["NEXT_PROCESS_STEP"].ToString(), out int id) ? id : null,
									reader2["SUCCESSOR_TYPE"].ToString()
								));
							}

							return pcs;
						}, qry2, token: token);
					}
				}

				Debug.WriteLine($"OrderProcessMap Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		/// <summary>
		/// Every row overwrites the same fields, so with several rows the last one wins. With no
		/// row, the OrderInfo keeps its default values and Order is not set.
		/// </summary>
		public static async Task<OrderInfo> GetOrderInfo(string orderId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("OrderInfo", "OrderInfoAutoHis", new Dictionary<string, string> { { ":jobId", orderId } });

			return await ExecuteQuery(async cmd => {
				var rtn = new OrderInfo();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					rtn.Order = orderId;
					rtn.OrderType = reader["JOB_TYPE"].ToString();
					rtn.OrderNumber = reader["ORDER_NUMBER"].ToString();
					rtn.ProductDefinition = reader["PRODUCT_DEFINITION"].ToString();
					rtn.ProductGroup = reader["PRODUCT_GROUP"].ToString();
					rtn.ProductType = reader["PRODUCT_TYPE"].ToString();
					rtn.TargetStart = !reader.IsDBNull(reader.GetOrdinal("TARGET_START")) ? reader.GetDateTime(reader.GetOrdinal("TARGET_START")) : null;
					rtn.TargetEnd = !reader.IsDBNull(reader.GetOrdinal("TARGET_END")) ? reader.GetDateTime(reader.GetOrdinal("TARGET_END")) : null;
					rtn.ProcessStart = !reader.IsDBNull(reader.GetOrdinal("PROCESS_START")) ? reader.GetDateTime(reader.GetOrdinal("PROCESS_START")) : null;
					rtn.ProcessEnd = !reader.IsDBNull(reader.GetOrdinal("PROCESS_END")) ? reader.GetDateTime(reader.GetOrdinal("PROCESS_END")) : null;
					rtn.Created = !reader.IsDBNull(reader.GetOrdinal("CREATED")) ? reader.GetDateTime(reader.GetOrdinal("CREATED")) : null;
					rtn.Updated = !reader.IsDBNull(reader.GetOrdinal("UPDATED")) ? reader.GetDateTime(reader.GetOrdinal("UPDATED")) : null;
					rtn.HistoryUpdated = !reader.IsDBNull(reader.GetOrdinal("HISTORY_UPDATED")) ? reader.GetDateTime(reader.GetOrdinal("HISTORY_UPDATED")) : null;
					rtn.Terminated = !reader.IsDBNull(reader.GetOrdinal("TERMINATE_AT")) ? reader.GetDateTime(reader.GetOrdinal("TERMINATE_AT")) : null;
					rtn.QtyTotal = int.TryParse(reader["QTY_TOTAL"].ToString(), out int qty) ? qty : null;
					rtn.QtyStarted = int.TryParse(reader["QTY_STARTED"].ToString(), out int start) ? start : null;
					rtn.QtyYield = int.TryParse(reader["QTY_YIELD"].ToString(), out int y) ? y : null;
					rtn.QtyLoss = int.TryParse(reader["QTY_LOSS"].ToString(), out int loss) ? loss : null;
					rtn.QtyRemoved = int.TryParse(reader["QTY_REMOVED"].ToString(), out int removed) ? removed : null;
					rtn.QtyReceived = int.TryParse(reader["QTY_RECEIVED"].ToString(), out int received) ? received : null;
					rtn.QtyYieldTotal = int.TryParse(reader["QTY_YIELD_TOTAL"].ToString(), out int yt) ? yt : null;
					rtn.QtyYieldTarget = int.TryParse(reader["QTY_YIELD_TARGET"].ToString(), out int yt2) ? yt2 : null;
					rtn.LockDescript = reader["LOCK_DESCRIPT"].ToString();
				}

				Debug.WriteLine($"OrderInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		/// <summary>
		/// One EvaInfo per row. A NULL RUN_DATE stays null, and the RESULT text is converted
		/// through Converters.StringToUnitState.
		/// </summary>
		public static async Task<List<EvaInfo>> GetEvaInfo(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("EvaInfo", new Dictionary<string, string> { { ":unitId", unitId } });

			return await ExecuteQuery(async cmd => {
				var rtn = new List<EvaInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					var id = reader["RUNID"].ToString();
					var idType = reader["ID_TYPE"].ToString();
					var date = !reader.IsDBNull(reader.GetOrdinal("RUN_DATE")) ? reader.GetDateTime(reader.GetOrdinal("RUN_DATE")) : (DateTime?)null;
					var result = Converters.StringToUnitState(reader["RESULT"].ToString());
					var bin = reader["BIN_NUM"].ToString();
					var station = reader["STATION"].ToString();
					var mat = reader["MATERIAL"].ToString();
					var tsw = reader["TSW"].ToString();
					var tswVersion = reader["TSW_VERSION"].ToString();
					var tswType = reader["TSW_Type"].ToString();
					var testPlan = reader["TESTPLAN"].ToString();
					var testPlanVersion = reader["TESTPLAN_VERSION"].ToString();
					var testPlanGroup = reader["TESTPLAN_GROUP"].ToString();
					var job = reader["JOB"].ToString();
					var key = reader["KEY"].ToString();
					var seq = reader["SEQ"].ToString();

					rtn.Add(new EvaInfo() {
						UnitId = id,
						UnitIdType = idType,
						DateTime = date,
						Result = result,
						Bin = bin,
						Station = station,
						Material = mat,
						TestSoftware = tsw,
						TestSoftwareVersion = tswVersion,
						TestSoftwareType = tswType,
						TestPlanName = testPlan,
						TestPlanVersion = testPlanVersion,
						TestPlanGroup = testPlanGroup,
						Order = job,
						KeyPrt = key,
						SeqKey = seq
					});
				}

				Debug.WriteLine($"EvaInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		public static async Task<List<EvaTestInfo>> GetEvaTestInfo(string unitId, string key,
																   string seq, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("EvaTestRun", new Dictionary<string, string> {
				{ ":unitId", unitId }, { ":key", key}, { ":seq", seq }
			});

			return await ExecuteQuery(async cmd => {
				var rtn = new List<EvaTestInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (reader.ReadAsync(token).Result) {
					var sequence = reader["ORDER_ID"].ToString();
					var subSequence = reader["SUB_ORDER_ID"].ToString();
					var testId = reader["TEST_ID"].ToString();
					var desc = reader["DESCRIPTION"].ToString();
					var res = Converters.StringToUnitState(reader["RESULT"].ToString());
					// NULL VALUE, MIN_VAL or MAX_VAL become float.NaN, so a missing limit can be
					// told apart from a real zero.
					float val = reader.IsDBNull(reader.GetOrdinal("VALUE")) ? float.NaN : reader.GetFloat(reader.GetOrdinal("VALUE"));
					float minVal = reader.IsDBNull(reader.GetOrdinal("MIN_VAL")) ? float.NaN : reader.GetFloat(reader.GetOrdinal("MIN_VAL"));
					float maxVal = reader.IsDBNull(reader.GetOrdinal("MAX_VAL")) ? float.NaN : reader.GetFloat(reader.GetOrdinal("MAX_VAL"));
					var valTyp = reader["VALUE_TYPE"].ToString();
					var att = reader["ATTRIBUTE"].ToString();
					var ttx = reader["TEST_TEXTINFO"].ToString();

					rtn.Add(new EvaTestInfo() {
						Sequence = sequence,
						SubSequence = subSequence,
						Id = testId,
						Description = desc,
						Value = val,
						Result = res,
						MinValue = minVal,
						MaxValue = maxVal,
						ValueType = valTyp,
						Attribute = att,
						TextInfo = ttx
					});
				}

				Debug.WriteLine($"EvaTestInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		public static async Task<List<EvaTestInfo>> GetEvaFailTestInfo(string unitId, string key,
																	   string seq, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("EvaFailTestRun", new Dictionary<string, string> {
				{ ":unitId", unitId }, { ":key", key}, { ":seq", seq }
			});

			return await ExecuteQuery(async cmd => {
				var rtn = new List<EvaTestInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (reader.ReadAsync(token).Result) {
					var sequence = reader["ORDER_ID"].ToString();
					var subSequence = reader["SUB_ORDER_ID"].ToString();
					var testId = reader["TEST_ID"].ToString();
					var desc = reader["DESCRIPTION"].ToString();
					// Values go through text here. A NULL column reads as an empty string, which
					// fails TryParse and gives NaN, as does any text that is not a number.
					var val = float.TryParse(reader["VALUE"].ToString(), out float value) ? value : float.NaN;
					var res = Converters.StringToUnitState(reader["RESULT"].ToString());
					var minVal = float.TryParse(reader["MIN_VAL"].ToString(), out float min) ? min : float.NaN;
					var maxVal = float.TryParse(reader["MAX_VAL"].ToString(), out float max) ? max : float.NaN;
					var valTyp = reader["VALUE_TYPE"].ToString();
					var att = reader["ATTRIBUTE"].ToString();
					var ttx = reader["TEST_TEXTINFO"].ToString();

					rtn.Add(new EvaTestInfo() {
						Sequence = sequence,
						SubSequence = subSequence,
						Id = testId,
						Description = desc,
						Value = val,
						Result = res,
						MinValue = minVal,
						MaxValue = maxVal,
						ValueType = valTyp,
						Attribute = att,
						TextInfo = ttx
					});
				}

				Debug.WriteLine($"EvaFailTestInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		/// <summary>
		/// Keys and sequence numbers are bound as parameters in the same order as their
		/// placeholders. If several rows match, the last row's txt_info is returned, and no row
		/// gives string.Empty.
		/// </summary>
		public static async Task<string> GetEvaTestTextInfo(string unitId, string key, string seq, CancellationToken token = default) {
			var std = DateTime.Now;
			string qry = "SELECT ted2.txt_info FROM evaprod.pd_lfd_run plr JOIN evaprod.pd_lfd_ted2 ted2 ON plr.run_key_prt = ted2.run_key_prt AND plr.run_seq_key = ted2.run_seq_key " +
						 "WHERE plr.runid = :unitId AND plr.run_key_prt = :key AND plr.run_seq_key = :seq";
			var prms = new Dictionary<string, object> { { "unitId", unitId }, { "key", key }, { "seq", seq } };

			return await ExecuteQuery(async cmd => {
				var rtn = string.Empty;

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (reader.ReadAsync(token).Result) {
					rtn = reader["txt_info"].ToString();
				}

				Debug.WriteLine($"EvaTestTextInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, prms, token);
		}

		/// <summary>
		/// The query is ordered by UPDATED descending and only the first row is read, so the result
		/// describes the most recently updated record. No row gives an empty CarmaInfo.
		/// </summary>
		public static async Task<CarmaInfo> GetCarmaPackageInfo(string subCarrierId, CancellationToken token = default) {
			var std = DateTime.Now;
			string qry = "SELECT car.car_id, car.car_id_type, car.transaction_type, car.car_type, car.pos_id FROM carma.t_car_subunit car WHERE car.subunit_id= :subCarrierId ORDER BY UPDATED DESC";
			var prms = new Dictionary<string, object> { { "subCarrierId", subCarrierId } };

			return await ExecuteQuery(async cmd => {
				var rtn = new CarmaInfo();

				using var reader = await cmd.ExecuteReaderAsync(token);
				if (await reader.ReadAsync(token)) {
					var id = reader["car_id"].ToString();
					var typ = reader["car_id_type"].ToString();
					var cty = reader["car_type"].ToString();
					var pos = reader["pos_id"].ToString();
					var trs = reader["TRANSACTION_TYPE"].ToString();

					rtn.CarrierId = id;
					rtn.CarrierType = cty;
					rtn.CarrierIdType = typ;
					rtn.SubUnitPosition = pos;

					// Deleted compares the transaction type to "Delete_Subunit" ignoring letter
					// case.
					bool dte = string.Equals(trs, "Delete_Subunit", StringComparison.OrdinalIgnoreCase);
					rtn.Deleted = dte;
				}

				Debug.WriteLine($"CarmaPackageInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, prms, token);
		}

		/// <summary>
		/// Reads the log newest first and keeps one entry per carrier. The first row for a carrier
		/// sets its fields, and later, older rows can only switch Deleted on.
		/// </summary>
		public static async Task<List<CarmaInfo>> GetCarmaInfo(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			string qry = "SELECT car.car_id, car.car_id_type, car.transaction_type, car.car_type, car.pos_id FROM carma.t_car_subunit_log car WHERE car.subunit_id= :unitId ORDER BY UPDATED DESC";
			var prms = new Dictionary<string, object> { { "unitId", unitId } };

			return await ExecuteQuery(async cmd => {
				var rtn = new List<CarmaInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					var id = reader["car_id"].ToString();
					var typ = reader["car_id_type"].ToString();
					var cty = reader["car_type"].ToString();
					var pos = reader["pos_id"].ToString();
					var trs = reader["TRANSACTION_TYPE"].ToString();

					// find 
					if (rtn.Find(ci => ci.CarrierId == id) == null) {
						bool dte = string.Equals(trs, "Delete_Subunit", StringComparison.OrdinalIgnoreCase);
						rtn.Add(new CarmaInfo() {
							CarrierId = id,
							CarrierType = cty,
							CarrierIdType = typ,
							SubUnitPosition = pos,
							Deleted = dte
						});
					}
					else {
						// The projection returns the same objects, and only the matching carrier
						// is changed. For example, rows "Add" then "Delete_Subunit" for carrier C
						// give one entry whose Deleted is first false and then true.
						rtn = rtn.Select(ci => {
							if (ci.CarrierId != id) return ci;
							if (string.Equals(trs, "Delete_Subunit", StringComparison.OrdinalIgnoreCase)) {
								ci.Deleted = true;
							}

							return ci;
						}).ToList();
					}
				}

				Debug.WriteLine($"CarmaInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, prms, token);
		}

		/// <summary>
		/// One entry per sub unit, ordered by position. Scrap is true if any of its log rows has a
		/// position containing an upper-case "S"; an empty position never counts.
		/// </summary>
		public static async Task<List<CarmaSubUnitInfo>> GetCarmaSubUnitInfo(string carrierId, CancellationToken token = default) {
			var std = DateTime.Now;
			string qry = "SELECT car.car_id, car.subunit_id, car.pos_id, car.subunit_id_type FROM carma.t_car_subunit_log car WHERE car.car_id = :carrierId ORDER BY POS_ID";
			var prms = new Dictionary<string, object> { { "carrierId", carrierId } };

			return await ExecuteQuery(async cmd => {
				var rtn = new List<CarmaSubUnitInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					var id = reader["subunit_id"].ToString();
					var pos = reader["pos_id"].ToString();
					var sty = reader["subunit_id_type"].ToString();

					// find 
					if (rtn.Find(ci => ci.Id == id) == null) {
						rtn.Add(new CarmaSubUnitInfo {
							Id = id,
							Position = pos,
							IdType = sty,
							Scrap = pos.Contains("S")
						});
					}
					else {
						// Later rows can only set Scrap to true, never clear it again.
						if (pos.Contains("S")) {
							rtn.Find(ci => ci.Id == id)!.Scrap = true;
						}
					}
				}

				Debug.WriteLine($"CarmaSubUnitInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, prms, token);
		}

		public static async Task<List<CarrierInfo>> GetCarriers(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			var qry = QuerySelector.Get("CarmaInfo", "UnitCarrierInfo", new Dictionary<string, string> { { ":unitId", unitId } });

			return await ExecuteQuery(async cmd => {
				var rtn = new List<CarrierInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					var carid = reader["CAR_ID"].ToString();
					var idType = reader["CAR_ID_TYPE"].ToString();
					var pos = reader["POS_ID"].ToString();
					var carType = reader["CAR_TYPE"].ToString();
					var sui = reader["SUBUNIT_ID"].ToString();
					var suiType = reader["SUBUNIT_ID_TYPE"].ToString();
					var qty = reader["QTY"].ToString();
					var op = reader["OPERATOR"].ToString();
					var comm = reader["USER_COMMENT"].ToString();
					var created = !reader.IsDBNull(reader.GetOrdinal("CREATED")) ? reader.GetDateTime(reader.GetOrdinal("CREATED")) : (DateTime?)null;
					var updated = !reader.IsDBNull(reader.GetOrdinal("UPDATED")) ? reader.GetDateTime(reader.GetOrdinal("UPDATED")) : (DateTime?)null;
					// HAS_DELETED counts only when it reads as "True" in any letter case. Anything
					// else, including NULL, gives false.
					var deleted = bool.TryParse(reader["HAS_DELETED"].ToString(), out bool dld) && dld;
					var delDate = !reader.IsDBNull(reader.GetOrdinal("DELETED_DATE")) ? reader.GetDateTime(reader.GetOrdinal("DELETED_DATE")) : (DateTime?)null;
					var lockId = reader["LOCK_DESCRIPT"].ToString();
					var lockComm = reader["LOCK_COMMENT"].ToString();
					var lockOp = reader["LOCK_OPERATOR"].ToString();
					var lockDate = !reader.IsDBNull(reader.GetOrdinal("LOCK_CREATED")) ? reader.GetDateTime(reader.GetOrdinal("LOCK_CREATED")) : (DateTime?)null;

					rtn.Add(new CarrierInfo() {
						CarrierId = carid,
						CarrierIdType = idType,
						CarrierType = carType,
						Position = pos,
						SubUnitId = sui,
						SubUnitIdType = suiType,
						Qty = qty,
						Operator = op,
						Comment = comm,
						Created = created,
						Updated = updated,
						Deleted = deleted,
						DeletedOn = delDate,
						LockId = lockId,
						LockComment = lockComm,
						LockOperator = lockOp,
						LockCreated = lockDate
					});
				}

				Debug.WriteLine($"Carriers Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		public static async Task<List<CarrierSubUnitInfo>> GetCarrierSubUnits(string carrierId,
																			  bool isDeleted = false,
																			  CancellationToken token = default) {
			var std = DateTime.Now;
			var props = new Dictionary<string, string> { { ":carrierId", carrierId } };
			// isDeleted only chooses which query is run. Both queries are read with the same
			// column names below.
			string qry = isDeleted
				? QuerySelector.Get("CarmaInfo", "DeletedCarrierSubUnitInfo", props)
				: QuerySelector.Get("CarmaInfo", "CarrierSubUnitInfo", props);

			return await ExecuteQuery(async cmd => {
				var rtn = new List<CarrierSubUnitInfo>();

				using var reader = await cmd.ExecuteReaderAsync(token);
				while (await reader.ReadAsync(token)) {
					var pos = reader["POS_ID"].ToString();
					var sui = reader["SUBUNIT_ID"].ToString();
					var suiType = reader["SUBUNIT_ID_TYPE"].ToString();
					var created = !reader.IsDBNull(reader.GetOrdinal("CREATED"))
						? reader.GetDateTime(reader.GetOrdinal("CREATED"))
						: (DateTime?)null;
					var updated = !reader.IsDBNull(reader.GetOrdinal("UPDATED"))
						? reader.GetDateTime(reader.GetOrdinal("UPDATED"))
						: (DateTime?)null;
					var delDate = !reader.IsDBNull(reader.GetOrdinal("DELETED"))
						? reader.GetDateTime(reader.GetOrdinal("DELETED"))
						: (DateTime?)null;
					// A position containing "S" marks the sub unit deleted even without a DELETED
					// date. For example, position "S3" with a NULL date gives Deleted true and
					// DeletedOn null.
					bool del = pos.Contains("S") || delDate.HasValue;
					rtn.Add(new CarrierSubUnitInfo() {
						Position = pos,
						SubUnitId = sui,
						SubUnitIdType = suiType,
						Created = created,
						Updated = updated,
						Deleted = del,
						DeletedOn = delDate
					});
				}

				Debug.WriteLine($"CarrierSubUnits Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, token: token);
		}

		public static async Task<MamaInfo> GetMamaInfo(string unitId, CancellationToken token = default) {
			var std = DateTime.Now;
			string qry = "SELECT matCont.part_id, matCont.part_id_type, matDef.part_number, matCont.lock_descript, matCont.user_comment " +
						 "FROM mama.t_mat_container matCont " +
						 "JOIN mama.t_mat_def matDef ON matCont.mat_def_id = matDef.mat_def_id " +
						 "WHERE matCont.part_id = :unitId ";
			var prms = new Dictionary<string, object> { { "unitId", unitId } };

			return await ExecuteQuery(async cmd => {
				var rtn = new MamaInfo();

				using var reader = await cmd.ExecuteReaderAsync(token);
				if (await reader.ReadAsync(token)) {
					// Columns are read by position, so these indexes must follow the SELECT list:
					// 0 part_id, 1 part_id_type, 2 part_number, 3 lock_descript, 4 user_comment.
					// Reordering the SELECT changes which field gets which value.
					rtn.PartId = reader.IsDBNull(0) ? null : reader.GetString(0);
					rtn.PartNumber = reader.IsDBNull(2) ? null : reader.GetString(2);
					rtn.PartIdType = reader.IsDBNull(1) ? null : reader.GetString(1);
					rtn.LockId = reader.IsDBNull(3) ? null : reader.GetString(3);
					rtn.UserComment = reader.IsDBNull(4) ? null : reader.GetString(4);
				}

				Debug.WriteLine($"MamaInfo Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, prms, token);
		}

		/// <summary>
		/// Returns part_name from the first matching row. No row gives string.Empty, and a NULL
		/// name gives null.
		/// </summary>
		public static async Task<string> GetMaterialName(string material, CancellationToken token = default) {
			var std = DateTime.Now;
			string qry = "SELECT matDef.part_number, matDef.part_name FROM mama.t_mat_def matDef WHERE matDef.part_number = :material ";
			var prms = new Dictionary<string, object> { { "material", material } };

			return await ExecuteQuery(async cmd => {
				var rtn = string.Empty;

				using var reader = await cmd.ExecuteReaderAsync(token);
				if (await reader.ReadAsync(token))
					rtn = reader.IsDBNull(1) ? null : reader.GetString(1);

				Debug.WriteLine($"MaterialName Query time : {(DateTime.Now - std).TotalMilliseconds} ms");
				return rtn;
			}, qry, prms, token);
		}

		/// <summary>
		/// Does not use ExecuteQuery. It takes the lock itself and runs a bound, text-type query.
		/// With no matching login, it returns a MesUser with default values.
		/// </summary>
		public static async Task<MesUser> GetMesUserData(string username, CancellationToken token) {
			// using on a null lock does nothing, so a nested call leaves the outer holder's lock
			// in place.
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new MesUser();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				cmd.CommandText = "SELECT UA.LOGIN_NAME, UA.PASSWORD, UA.DESCRIPTION, UA.FIRST_NAME, UA.LAST_NAME FROM UA.T_USER UA WHERE UA.LOGIN_NAME = :loginName ";
				cmd.CommandType = CommandType.Text;
				cmd.Parameters.Add(new OracleParameter("loginName", username));

				using var mesUserReader = await cmd.ExecuteReaderAsync(token);
				if (await mesUserReader.ReadAsync(token)) {
					rtn.LoginName = mesUserReader["LOGIN_NAME"].ToString();
					rtn.Password = mesUserReader["PASSWORD"].ToString();
					rtn.FirstName = mesUserReader["FIRST_NAME"].ToString();
					rtn.LastName = mesUserReader["LAST_NAME"].ToString();
				}

				mesUserReader.Close();
			}

			return rtn;
		}

		/// <summary>
		/// Lists every andon line. When HourTarget is set, it loads each line's hour targets while
		/// this lock is held and the line reader is still open.
		/// </summary>
		public static async Task<Andon[]> GetAndonLines(AndonSearchSettings settings, CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new List<Andon>();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				cmd.CommandText = QuerySelector.Get("AndonLines");
				cmd.CommandType = CommandType.Text;

				using var andonReader = await cmd.ExecuteReaderAsync(token);
				while (await andonReader.ReadAsync(token)) {
					var lin = andonReader["PROD_LINE"].ToString();
					// Administrators is null for a blank column, otherwise the raw comma split
					// without trimming. For example, "a, b" gives "a" and " b". A missing or
					// non-integer hourly quantity becomes 0.
					var adn = new Andon {
						Definition = new AndonDefinition {
							Name = lin,
							StandardHourlyQty = int.TryParse(andonReader["STANDARD_HOURLY_QTY"].ToString(), out int hqt) ? hqt : 0,
							Administrators = string.IsNullOrWhiteSpace(andonReader["ADMINISTRATOR"].ToString())
								? null
								: andonReader["ADMINISTRATOR"].ToString().Split(',').ToArray(),
							ProductIn = andonReader["PRDUCT_DEFINITION_IN"].ToString(),
							ProductOut = andonReader["PRDUCT_DEFINITION_OUT"].ToString(),
							Building = andonReader["Bu"].ToString()
						}
					};

					// TARGETS
					if (settings.HourTarget) {
						// GetAndonHourTargets finds this flow's lock mark, so it neither waits for
						// nor releases the lock held here.
						adn.Targets = await GetAndonHourTargets(settings.StartDate, settings.EndDate, lin, token);
					}

					// ADD VALUE
					rtn.Add(adn);
				}
			}

			return rtn.ToArray();
		}

		/// <summary>
		/// Gets hourly targets for one line between two times. The dates are passed to
		/// QuerySelector as text, and a null line name becomes an empty string.
		/// </summary>
		public static async Task<List<AndonHourTarget>> GetAndonHourTargets(DateTime startDate, DateTime endDate,
																			string lineName, CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new List<AndonHourTarget>();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				// The format is fixed and culture independent, for example 06:00 on a day becomes
				// "yyyy-MM-dd 06:00:00" with that day's date.
				cmd.CommandText = QuerySelector.Get("AndonHourTarget",
													new Dictionary<string, string> {
														{ ":startDate", $"{startDate:yyyy-MM-dd HH:mm:ss}" },
														{ ":endDate", $"{endDate:yyyy-MM-dd HH:mm:ss}" },
														{ ":prodLine", lineName ?? "" }
													});
				cmd.CommandType = CommandType.Text;

				using var andonReader = await cmd.ExecuteReaderAsync(token);
				
				while (await andonReader.ReadAsync(token)) {
					// A row that throws while being read, such as a NULL AFFECTED_HOUR, is
					// skipped. ReadAsync is outside the try, so cancellation still ends the loop.
					// Unparsable quantities become 0, and a NULL TARGET_UPDATED becomes
					// DateTime.MinValue.
					try {
						rtn.Add(new AndonHourTarget() {
							Hour = andonReader.GetDateTime(andonReader.GetOrdinal("AFFECTED_HOUR")),
							Target = int.TryParse(andonReader["TARGET_QTY"].ToString(), out int tqy) ? tqy : 0,
							YieldQty = int.TryParse(andonReader["YIELD_QTY"].ToString(), out int yqy) ? yqy : 0,
							FirstPass = int.TryParse(andonReader["FIRST_PASS_QTY"].ToString(), out int fpq) ? fpq : 0,
							Setter = new AndonTargetSetter() {
								User = andonReader["TARGET_UPDATED_BY"].ToString(),
								Date = !andonReader.IsDBNull(andonReader.GetOrdinal("TARGET_UPDATED"))
									? andonReader.GetDateTime(andonReader.GetOrdinal("TARGET_UPDATED"))
									: new DateTime(),
								Comment = andonReader["HOUR_COMMENT"].ToString()
							}
						});
					}
					catch { }
				}

				andonReader.Close();
			}

			return rtn;
		}

		/// <summary>
		/// Reads per-station flow figures for settings.LineName within the settings' time window.
		/// Rows that throw while being read are skipped like in GetAndonHourTargets.
		/// </summary>
		public static async Task<List<AndonStationFlow>> GetAndonStationData(AndonSearchSettings settings, CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new List<AndonStationFlow>();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				cmd.CommandText = QuerySelector.Get("AndonStationFlow",
													new Dictionary<string, string> {
														{ ":prodLine", settings.LineName },
														{ ":startDate", $"{settings.StartDate:yyyy-MM-dd HH:mm:ss}" },
														{ ":endDate", $"{settings.EndDate:yyyy-MM-dd HH:mm:ss}" }
													});

				using var andonReader = await cmd.ExecuteReaderAsync(token);
				while (await andonReader.ReadAsync(token)) {
					try {
						var asf = new AndonStationFlow();
						var visualNameSt = andonReader["VISUALISATION_NAME"].ToString();
						var equipmentSt = andonReader["EQUIPMENT"].ToString();
						var operatorSt = andonReader["OPERATOR"].ToString();
						int firstEscalation = int.TryParse(andonReader["FIRST_ESCALATION"].ToString(), out int firstEsc) ? firstEsc : 0;
						int secondEscalation = int.TryParse(andonReader["SECOND_ESCALATION"].ToString(), out int secEsc) ? secEsc : 0;
						string transactionType = andonReader["CHECKED_TRANSACTION_TYPE"].ToString();
						int visualFlowIt = int.TryParse(andonReader["VISUALISATION_FLOW"].ToString(), out int visualFlowId) ? visualFlowId : 0;
						// These checks are exact and case-sensitive: IS_FIRST and IS_LAST count
						// only as "y", and IS_LOCKED only as "Y".
						var isFirstBl = andonReader["IS_FIRST"].ToString() == "y";
						var isLastBl = andonReader["IS_LAST"].ToString() == "y";
						var isLockedBl = andonReader["IS_LOCKED"].ToString() == "Y";
						var lastUsedDt = !andonReader.IsDBNull(andonReader.GetOrdinal("LAST_USED"))
							? andonReader.GetDateTime(andonReader.GetOrdinal("LAST_USED"))
							: (DateTime?)null;
						int firstPass = int.TryParse(andonReader["TOTAL_FIRST_PASS_QTY"].ToString(), out int fp) ? fp : 0;
						int firstFail = int.TryParse(andonReader["TOTAL_FIRST_FAIL_QTY"].ToString(), out int fa) ? fa : 0;
						int yieldQty = int.TryParse(andonReader["TOTAL_YIELD_QTY"].ToString(), out int yq) ? yq : 0;
						int totalRun = int.TryParse(andonReader["TOTAL_RUN"].ToString(), out int tqy) ? tqy : 0;
						// Numbers that are NULL or unparsable become 0, so a station without runs
						// shows 0 rather than an error.
						double totalFpy = double.TryParse(andonReader["TOTAL_FPY_PERCENTAGE"].ToString(), out double fpy) ? fpy : 0;

						asf.Name = visualNameSt;
						asf.Equipment = equipmentSt;
						asf.Operator = operatorSt;
						asf.FirstEscalation = firstEscalation;
						asf.SecondEscalation = secondEscalation;
						asf.TransactionType = transactionType;
						asf.Flow = visualFlowIt;
						asf.IsFirst = isFirstBl;
						asf.IsLast = isLastBl;
						asf.IsLocked = isLockedBl;
						asf.LastUsed = lastUsedDt;
						asf.FirstPass = firstPass;
						asf.FirstFail = firstFail;
						asf.YieldQty = yieldQty;
						asf.TotalRun = totalRun;
						asf.TotalFpyPercentage = totalFpy;
						rtn.Add(asf);
					}
					catch {
						// IGNORE
					}
				}

				andonReader.Close();
			}

			return rtn;
		}

		/// <summary>
		/// Runs the same line query as GetAndonLines but keeps only the line names, in query order.
		/// </summary>
		public static async Task<string[]> GetAndonLinesString(CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new List<string>();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				cmd.CommandText = QuerySelector.Get("AndonLines");
				cmd.CommandType = CommandType.Text;

				using var andonReader = await cmd.ExecuteReaderAsync(token);
				while (await andonReader.ReadAsync(token)) {
					rtn.Add(andonReader["PROD_LINE"].ToString());
				}

				andonReader.Close();
			}

			return rtn.ToArray();
		}

		/// <summary>
		/// Reads only the first matching line. With no row, a bare new Andon is returned without
		/// targets or stations.
		/// </summary>
		public static async Task<Andon> GetAndonLine(AndonSearchSettings settings, CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new Andon();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				cmd.CommandText = QuerySelector.Get("AndonLine",
													new Dictionary<string, string> {
														{ ":prodLine", settings.LineName ?? "" }
													});
				cmd.CommandType = CommandType.Text;

				using var andonReader = await cmd.ExecuteReaderAsync(token);
				if (await andonReader.ReadAsync(token)) {
					var lin = andonReader["PROD_LINE"].ToString();
					rtn = new Andon {
						Definition = new AndonDefinition {
							Name = lin,
							StandardHourlyQty = int.TryParse(andonReader["STANDARD_HOURLY_QTY"].ToString(), out int hqt) ? hqt : 0,
							Administrators = string.IsNullOrWhiteSpace(andonReader["ADMINISTRATOR"].ToString())
								? null
								: andonReader["ADMINISTRATOR"].ToString().Split(',').ToArray(),
							ProductIn = andonReader["PRDUCT_DEFINITION_IN"].ToString(),
							ProductOut = andonReader["PRDUCT_DEFINITION_OUT"].ToString(),
							Building = andonReader["Bu"].ToString()
						}
					};

					// TARGETS
					if (settings.HourTarget) {
						rtn.Targets = await GetAndonHourTargets(settings.StartDate, settings.EndDate, lin, token);
					}

					// STATION FLOW
					if (settings.StationFlow) {
						// Station data is filtered by settings.LineName, while the hour targets
						// above use the line name read from the row.
						rtn.Stations = await GetAndonStationData(settings, token);
					}
				}

				andonReader.Close();
			}

			return rtn;
		}

		/// <summary>
		/// Builds a 12-hour shift window and loads that line with hour targets and station flow.
		/// The lock is taken inside GetAndonLine.
		/// </summary>
		public static async Task<Andon> GetAndonData(string prodLine, DateTime date, bool isNightShift, CancellationToken token = default) {
			await MesClient.Connect();

			// The time of day in date is dropped. A day shift runs from 06:00 to 18:00 of that
			// day, and a night shift runs from 18:00 to 06:00 of the next day.
			var start = date.Date.AddHours(isNightShift ? 18 : 6);
			return await GetAndonLine(new AndonSearchSettings {
				LineName = prodLine, StartDate = start, EndDate = start.AddHours(12), HourTarget = true, StationFlow = true
			}, token);
		}

		/// <summary>
		/// Lists entries filtered by key name and division, each either exact or as a contains
		/// match. A null or empty filter adds no condition.
		/// </summary>
		public static async Task<List<ClmEntry>> GetClmEntry(string? keyName = null, bool keyLike = false,
															 string? division = null, bool divLike = false,
															 CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new List<ClmEntry>();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				// Single quotes are doubled so each value stays inside one SQL string literal, for
				// example ab'c becomes ab''c.
				var knm = keyName?.Replace("'", "''");
				var dvn = division?.Replace("'", "''");
				// For example, keyName "ab'c" with keyLike false gives "AND ent.KEY_NAME =
				// 'ab''c'", and with keyLike true gives "AND ent.KEY_NAME LIKE '%ab''c%'".
				var knmSq = !string.IsNullOrEmpty(knm) ? keyLike ? "AND ent.KEY_NAME LIKE '%" + knm + "%'" : "AND ent.KEY_NAME = '" + knm + "'" : "";
				var divSq = !string.IsNullOrEmpty(dvn) ? divLike ? "AND ent.DIVISION LIKE '%" + dvn + "%'" : "AND ent.DIVISION = '" + dvn + "'" : "";

				// Both fragments go into one :where text joined by a space. With no filters, that
				// text is a single space.
				cmd.CommandText = QuerySelector.Get("ClmEntry", new Dictionary<string, string> {
					{":where", $"{knmSq} {divSq}"}
				});
				cmd.CommandType = CommandType.Text;

				using var entryReader = await cmd.ExecuteReaderAsync(token);
				while (await entryReader.ReadAsync(token)) {
					var parent = entryReader["PARENT_KEY_ID"].ToString();
					var entry = entryReader["ENTRY_ID"].ToString();
					var entName = entryReader["ENTRY_NAME"].ToString();
					var entType = entryReader["ENTRY_TYPE"].ToString();
					var entDesc = entryReader["ENTRY_DESC"].ToString();
					var key = entryReader["KEY_NAME"].ToString();
					var keyType = entryReader["KEY_TYPE"].ToString();
					var keyDesc = entryReader["KEY_DESC"].ToString();
					var div = entryReader["DIVISION"].ToString();
					int crtIdx = entryReader.GetOrdinal("CREATED");
					var crt = !entryReader.IsDBNull(crtIdx) ? entryReader.GetDateTime(crtIdx) : (DateTime?)null;
					int updIdx = entryReader.GetOrdinal("UPDATED");
					var upd = !entryReader.IsDBNull(updIdx) ? entryReader.GetDateTime(updIdx) : (DateTime?)null;

					rtn.Add(new ClmEntry() {
						ParentKeyId = parent,
						EntryId = entry,
						EntryName = entName,
						EntryType = entType,
						EntryDescription = entDesc,
						KeyName = key,
						KeyType = keyType,
						KeyDescription = keyDesc,
						Division = div,
						Created = crt,
						Modified = upd
					});
				}

				entryReader.Close();
			}

			return rtn;
		}

		/// <summary>
		/// Returns every TEXT_VALUE row for the entry, in query order. The entry id is passed to
		/// QuerySelector as placeholder text.
		/// </summary>
		public static async Task<string[]> GetClmTextValue(string entryId, CancellationToken token = default) {
			using var connectionLock = await LockConnection(token);
			await MesClient.Connect();

			var rtn = new List<string>();
			using (var cmd = MesClient.OraConnection.CreateCommand()) {
				cmd.CommandText = QuerySelector.Get("ClmTextValue", new Dictionary<string, string> {{":entryId", entryId}});
				cmd.CommandType = CommandType.Text;

				using var entryReader = await cmd.ExecuteReaderAsync(token);
				while (await entryReader.ReadAsync(token)) {
					rtn.Add(entryReader["TEXT_VALUE"].ToString());
				}

				entryReader.Close();
			}

			return rtn.ToArray();
		}
	}
}
