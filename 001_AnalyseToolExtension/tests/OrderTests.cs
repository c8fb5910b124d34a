/*
 * Checks the order queries against rows inserted into the job schema under a fresh job id. The
 * tests cover the order header with its dates, quantities and lock text, and the process map of
 * steps with their successor links. They also check that several map reads running at once all
 * finish.
 */
using AnalyseToolExtension.Query;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class OrderTests
    {
        [Fact]
        public async Task GetOrderInfo_ReadsTheOrdersDatesQuantitiesAndLock()
        {
            var orderId = MesDatabase.NewId("JOB");
            // The target end is left unset and qty_loss is NULL, so both must come back as null
            // rather than a default value.
            MesDatabase.Execute("INSERT INTO job.t_job (job_id, job_type, order_number, target_start, terminate_at, qty_total, qty_yield, qty_loss, lock_descript) " +
                                "VALUES ($1, 'PRODUCTION', 'ON-77', $2, $3, 100, 97, NULL, 'Quality hold')", orderId, new DateTime(2026, 12, 1, 6, 0, 0), new DateTime(2026, 12, 3, 18, 0, 0));

            var order = await MesQuery.GetOrderInfo(orderId);

            Assert.Equal((orderId, "PRODUCTION", "ON-77", "Quality hold"), (order.Order, order.OrderType, order.OrderNumber, order.LockDescript));
            // The terminate_at column is read into Terminated, and the unset target end stays
            // null.
            Assert.Equal((new DateTime(2026, 12, 1, 6, 0, 0), null, new DateTime(2026, 12, 3, 18, 0, 0)), (order.TargetStart, order.TargetEnd, order.Terminated));
            Assert.Equal((100, 97, null), (order.QtyTotal, order.QtyYield, order.QtyLoss));
        }

        [Fact]
        public async Task GetOrderProcessMap_GivesEachStepWithItsSuccessors()
        {
            var orderId = MesDatabase.NewId("JOB");
            // Step 20 is inserted before step 10, yet the map lists step 10 first. The
            // flow_attribute values "isfirst" and "islast" set IsFirst and IsLast.
            MesDatabase.Execute("INSERT INTO job.t_job_step (job_id, process_step_id, process_step, equipment_list, flow_attribute, qty_checkin) " +
                                "VALUES ($1, 20, 'AOI', 'AOI_01', 'islast', 5), ($1, 10, 'LACQUER', 'LCK_01', 'isfirst', 7)", orderId);
            // There is a single flow row, which links step 10 to step 20 as a yield successor.
            MesDatabase.Execute("INSERT INTO job.t_job_step_flow (job_id, process_step_id, next_process_step, successor_type) VALUES ($1, 10, 20, 'yield')", orderId);

            var steps = await MesQuery.GetOrderProcessMap(orderId);

            Assert.Collection(steps,
                first =>
                {
                    // ProcessId holds the process_step text, and CheckInQty holds qty_checkin.
                    Assert.Equal((10, "LACQUER", true, false, 7), (first.StepId, first.ProcessId, first.IsFirst, first.IsLast, first.CheckInQty));
                    var next = Assert.Single(first.Steps);
                    Assert.Equal((20, "yield"), (next.NextStepId, next.SuccessorType));
                },
                last =>
                {
                    // ProcessName holds the equipment_list text.
                    Assert.Equal((20, "AOI_01", false, true), (last.StepId, last.ProcessName, last.IsFirst, last.IsLast));
                    // Step 20 has no flow row of its own, so its successor list is empty rather
                    // than null.
                    Assert.Empty(last.Steps);
                });
        }

        [Fact]
        public async Task GetOrderProcessMap_ThreeCallsAtOnceAllFinish()
        {
            var orderId = MesDatabase.NewId("JOB");
            MesDatabase.Execute("INSERT INTO job.t_job_step (job_id, process_step_id, process_step) VALUES ($1, 10, 'LACQUER'), ($1, 20, 'AOI')", orderId);

            // Three overlapping calls must finish within ten seconds. If one call blocks another,
            // WaitAsync throws a TimeoutException and the test fails.
            var maps = await Task.WhenAll(Enumerable.Range(0, 3).Select(_ => MesQuery.GetOrderProcessMap(orderId))).WaitAsync(TimeSpan.FromSeconds(10));

            // No flow rows exist here, and each map still holds both steps.
            Assert.All(maps, map => Assert.Equal(2, map.Count));
        }
    }
}
