/*
 * Builds one UnitInfo summary for a unit ID by running a fixed sequence of awaited lookups on
 * MesQuery and ProductAnalyseQuery. It starts with neighbouring unit IDs, EVA, WIP, MAMA, build
 * and analysis data, then fetches fail runs for failed EVA entries. It then derives a status, ID
 * type, material and description from the WIP and MAMA results, and finally attaches carrier data.
 * A static semaphore limits how many of these queries run at once across every ComplexQuery
 * instance.
 */
using AnalyseToolExtension.Clients;
using AnalyseToolExtension.DataObjects;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Query
{
    public class ComplexQuery
    {
        /// <summary>
        /// Static and sized (3,3), so at most three GetUnitInfo calls proceed at once, shared by
        /// all instances.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(3,3);

        public async Task<UnitInfo> GetUnitInfo(string unitId, CancellationToken token = default, bool newMode = false)
        {
            // Waiting happens before the try, so a call cancelled here never reaches the finally
            // and never releases a slot it did not take.
            await _semaphore.WaitAsync(token);

            try
            {

                OracleConnection connection = await MesClient.GetConnection();

                Debug.WriteLine($"NEW ComplexQuery == UnitInfo [ '{unitId}' ]");
                DateTime std = DateTime.Now;

                UnitInfo rtn = new UnitInfo() { UnitId = unitId };

                // 1. 기본 정보 조회 (모든 다른 정보의 기반)
                rtn.PreUnitId = await MesQuery.GetPreUnitId(unitId, token);
                rtn.NextUnitId = await MesQuery.GetNextUnitId(unitId, token);


                // 2. EVA 및 WIP 정보 조회
                rtn.EvaInfo = await MesQuery.GetEvaInfo(unitId, token);
                rtn.WipInfo = await MesQuery.GetWipInfo(unitId, token);


                // 3. MAMA 정보와 BUILD 정보 조회
                MamaInfo mama = await MesQuery.GetMamaInfo(unitId, token);
                rtn.BuildInfos = await MesQuery.GetBuildInfo(unitId, token);

                rtn.ProductAnalyzeInfo = await ProductAnalyseQuery.GetProductAnalyzeInfo(unitId, token);

                //4. EVA_FAIL 이 있는 경우 분석
                foreach (EvaInfo eva in rtn.EvaInfo.Where(e => e.Result == UnitState.Fail))
                {
                    // Each failed EVA entry is queried one after another, keyed by its KeyPrt and
                    // SeqKey.
                    eva.FailRuns = await MesQuery.GetEvaFailTestInfo(unitId, eva.KeyPrt, eva.SeqKey, token);
                }


                // 4. 조회된 정보를 기반으로 상태 정보 후처리
                // 4-1. WIP 상태 결정
                if ((rtn.WipInfo?.Count ?? 0) > 0)
                {
                    // Only the first WIP entry decides the status; results not listed here leave
                    // WipMama unchanged.
                    switch (rtn.WipInfo?[0].Result)
                    {
                        case UnitState.None:
                            rtn.WipMama = UnitStatus.None;
                            break;
                        case UnitState.Pass:
                        case UnitState.Fail:
                        case UnitState.CheckIn:
                            rtn.WipMama = UnitStatus.Wip;
                            break;
                        case UnitState.Scrap:
                            rtn.WipMama = UnitStatus.Scrap;
                            break;
                    }

                    rtn.UnitIdType = rtn.WipInfo?[0].UnitIdType;
                    rtn.Order = rtn.WipInfo?[0].Order;
                    rtn.Material = rtn.WipInfo?[0].ProductDescription;
                    rtn.Description = await MesQuery.GetMaterialName(rtn.Material, token);
                }

                // 4-2. MAMA 기반 정보 설정
                if (!string.IsNullOrEmpty(mama?.PartNumber))
                {
                    // Runs after the WIP block, so MAMA overrides the WIP status, ID type,
                    // material and description.
                    rtn.WipMama = UnitStatus.Mama;
                    rtn.UnitIdType = mama.PartIdType;
                    rtn.Material = mama.PartNumber;
                    rtn.Description = await MesQuery.GetMaterialName(rtn.Material, token);

                }

                // 4-3. WIP와 MAMA 모두 존재하는 경우
                if (((rtn.WipInfo?.Count ?? 0) > 0 &&
                     (rtn.WipInfo?[0].Result ?? UnitState.None) != UnitState.None) &&
                     !string.IsNullOrEmpty(mama?.PartNumber))
                {
                    // Example: first WIP result Pass plus a MAMA part number gives Wip, then Mama,
                    // then WipMama here. Description keeps the MAMA material name set just above.
                    rtn.WipMama = UnitStatus.WipMama;
                    rtn.UnitIdType = $"[WIP] {rtn.WipInfo?[0].UnitIdType} | [MAMA] {mama.PartIdType}";

                    rtn.Material = $"[WIP] {rtn.WipInfo?[0].ProductDescription} | [MAMA] {mama.PartNumber}";
                }

                // 4-4. 정보가 없는 경우
                if (rtn.WipInfo?.Count <= 0 && string.IsNullOrEmpty(mama?.PartNumber))
                    rtn.WipMama = UnitStatus.None;

                // 4-5. 아카이브된 정보만 있는 경우
                if ((rtn.WipInfo?.Count ?? 0) > 0 &&
                    rtn.WipInfo?.Find(wi => wi.IsArchived) != null)
                    rtn.WipMama = UnitStatus.WipHistory;

                // 4-6. 아카이브 정보와 MAMA 정보가 모두 있는 경우
                if ((rtn.WipInfo?.Count ?? 0) > 0 &&
                    rtn.WipInfo.Find(wi => wi.IsArchived) != null &&
                    !string.IsNullOrEmpty(mama?.PartNumber))
                    rtn.WipMama = UnitStatus.WipHistoryMama;

                // 5. 캐리어 정보 처리
                if (newMode)
                {

                    // Only this branch stores the full carrier list; both branches take CarrierId
                    // from the first entry when one exists.
                    var carma = await MesQuery.GetCarriers(unitId, token);
                    if (carma?.Count > 0)
                    {
                        rtn.CarrierId = carma[0].CarrierId;
                    }
                    rtn.Carriers = carma;
                }
                else
                {
                    var carma = await MesQuery.GetCarmaInfo(unitId, token);
                    if (carma?.Count > 0)
                    {
                        rtn.CarrierId = carma[0].CarrierId;
                    }
                }


                // Measures time from just after the connection call to here, not including the
                // semaphore wait.
                Debug.WriteLine($"UnitInfo Query FullTime : {(DateTime.Now - std).TotalMilliseconds} ms | {(DateTime.Now - std).TotalSeconds} sec");

                return rtn;
            }
            finally
            {
                _semaphore.Release();
            }
        }


    }
}
