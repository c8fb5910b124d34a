/*
 * Checks the three queries over a unit's EVA test runs against rows inserted into the evaprod
 * tables. The queries return every step of one run, only its failed steps, and the run's free
 * text. Each test inserts two runs under a fresh unit id and passes that id as both the run id and
 * the run key. It then asks for one run by its sequence key, so rows of the other run must be left
 * out.
 */
using AnalyseToolExtension.DataObjects;
using AnalyseToolExtension.Query;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class EvaTestTests
    {
        /// <summary>
        /// Two runs of one unit, each with a passed step, a failed one and one without value or limits.
        /// </summary>
        private static string InsertTwoRuns()
        {
            var unitId = MesDatabase.NewId("UNIT");
            MesDatabase.Execute("INSERT INTO evaprod.pd_lfd_run (runid, run_key_prt, run_seq_key) VALUES ($1, $1, '1'), ($1, $1, '2')", unitId);
            MesDatabase.Execute("INSERT INTO evaprod.pd_lfd_ted (run_key_prt, run_seq_key, order_id, sub_order_id, test_id, result, value, min_val, max_val, value_type) VALUES " +
                                "($1, '1', 2, 1, 'T3', 'PASS', NULL, NULL, NULL, 'TEXT'), ($1, '1', 1, 2, 'T2', 'FAIL', 12.5, 0, 10, 'VOLT'), ($1, '1', 1, 1, 'T1', 'PASS', 5, 0, 10, 'VOLT'), " +
                                "($1, '2', 1, 1, 'T9', 'FAIL', 11, 0, 10, 'VOLT')", unitId);
            MesDatabase.Execute("INSERT INTO evaprod.pd_lfd_ted2 (run_key_prt, run_seq_key, txt_info) VALUES ($1, '1', 'Run one notes'), ($1, '2', 'Run two notes')", unitId);
            return unitId;
        }

        [Fact]
        public async Task GetEvaTestInfo_ReadsEveryStepInOrder_WithNaNWhereValueOrLimitIsMissing()
        {
            var unitId = InsertTwoRuns();

            var steps = await MesQuery.GetEvaTestInfo(unitId, unitId, "1");

            // The order follows order_id, then sub_order_id. T1 (1,1) comes before T2 (1,2), and
            // T2 comes before T3 (2,1), even though T3 was inserted first.
            Assert.Equal(new[] { "T1", "T2", "T3" }, steps.ConvertAll(step => step.Id));
            Assert.Equal((UnitState.Fail, 12.5f, 0f, 10f, "VOLT"), (steps[1].Result, steps[1].Value, steps[1].MinValue, steps[1].MaxValue, steps[1].ValueType));
            // T3 was inserted with NULL value and limits, and each of these is read as NaN rather
            // than zero.
            Assert.True(float.IsNaN(steps[2].Value) && float.IsNaN(steps[2].MinValue) && float.IsNaN(steps[2].MaxValue));
        }

        [Fact]
        public async Task GetEvaFailTestInfo_GivesOnlyTheFailedStepsOfThatRun()
        {
            var unitId = InsertTwoRuns();

            // Run 2 also holds a failed step, T9. Getting exactly one result shows that the
            // sequence key filters the failed steps as well.
            var failed = Assert.Single(await MesQuery.GetEvaFailTestInfo(unitId, unitId, "1"));

            Assert.Equal(("T2", 12.5f), (failed.Id, failed.Value));
        }

        [Fact]
        public async Task GetEvaTestTextInfo_GivesTheTextOfThatRun()
        {
            var unitId = InsertTwoRuns();

            Assert.Equal("Run two notes", await MesQuery.GetEvaTestTextInfo(unitId, unitId, "2"));
        }
    }
}
