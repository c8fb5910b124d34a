/*
 * Checks ComplexQuery.GetUnitInfo and the unit lookup queries against rows inserted under fresh
 * ids across the wip, evaprod, mama, carma and pa schemas. The helpers write a WIP row to either
 * the live or the history table. They also write a material definition plus a container that links
 * the unit to it. The tests check how GetUnitInfo merges these sources and how its status follows
 * from which tables hold the unit and from its loss flag. They also cover how carriers are listed
 * in new mode, how predecessor and successor ids are found, and how build rows are grouped.
 */
using AnalyseToolExtension.DataObjects;
using AnalyseToolExtension.Query;
using System;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class UnitLookupTests
    {
        /// <summary>
        /// The table name is put into the SQL text because a table cannot be bound as a parameter.
        /// Check-in is always 1 and yield is always 0, so the fail and loss arguments alone decide
        /// the unit's result.
        /// </summary>
        private static void InsertWip(string table, string unitId, string preUnitId, DateTime updated, int fail, int loss)
        {
            MesDatabase.Execute($"INSERT INTO {table} (unit_id, id_type, pre_unit_id, updated, equipment, desc_short, checkin, fail, yield, loss, material) " +
                                "VALUES ($1, 'LIPS_BOARD', $2, $3, 'AOI_01', 'AOI', 1, $4, 0, $5, 'MAT-LIPS')", unitId, preUnitId, updated, fail, loss);
        }

        /// <summary>
        /// The material definition uses the part number as its id. The container row then names the
        /// unit as a part that points at that definition.
        /// </summary>
        private static void InsertMama(string unitId, string partNumber)
        {
            MesDatabase.Execute("INSERT INTO mama.t_mat_def (mat_def_id, part_number, part_name) VALUES ($1, $1, 'LIPS board')", partNumber);
            MesDatabase.Execute("INSERT INTO mama.t_mat_container (part_id, part_id_type, mat_def_id) VALUES ($1, 'MAMA_BOARD', $2)", unitId, partNumber);
        }

        [Fact]
        public async Task GetUnitInfo_GathersWipEvaMamaBuildCarrierAndAnalysis()
        {
            var unitId = MesDatabase.NewId("UNIT");
            var material = MesDatabase.NewId("MAT");
            var carrierId = MesDatabase.NewId("CAR");
            InsertWip("wip.t_wip", unitId, null, new DateTime(2026, 12, 1, 8, 0, 0), 1, 0);
            InsertMama(unitId, material);
            MesDatabase.Execute("INSERT INTO evaprod.pd_lfd_run (runid, run_key_prt, run_seq_key, run_date, result, testplan) VALUES ($1, $1, '1', $2, 'FAIL', 'LACQUERINGAOI_T')",
                                unitId, new DateTime(2026, 12, 1, 7, 0, 0));
            MesDatabase.Execute("INSERT INTO evaprod.pd_lfd_ted (run_key_prt, run_seq_key, order_id, sub_order_id, test_id, result, value, min_val, max_val) " +
                                "VALUES ($1, '1', 1, 1, 'T1', 'PASS', 5, 0, 10), ($1, '1', 2, 1, 'T2', 'FAIL', 12, 0, 10)", unitId);
            MesDatabase.Execute("INSERT INTO wip.t_build (parent_id, part_id, part_id_type, description) VALUES ($1, 'IC-1', 'COMPONENT', 'Driver IC')", unitId);
            CarrierTests.Insert("carma.t_car_subunit_log", carrierId, unitId, "Add_Subunit", "1", new DateTime(2026, 11, 30));
            MesDatabase.Execute("INSERT INTO pa.t_analysis (unit_id, created, operator, user_comment) VALUES ($1, $2, 'nagy.a', 'Bubbles')", unitId, new DateTime(2026, 12, 1));

            var unit = await new ComplexQuery().GetUnitInfo(unitId);

            // The unit sits in the live WIP table and also has a container, which gives WipMama.
            Assert.Equal(UnitStatus.WipMama, unit.WipMama);
            // Material joins the WIP row's material and the container's part number, each with its
            // source in brackets.
            Assert.Equal($"[WIP] MAT-LIPS | [MAMA] {material}", unit.Material);
            Assert.Equal("LIPS board", unit.Description);
            // With check-in 1, fail 1 and loss 0, the loss-over-fail ranking gives Fail.
            Assert.Equal(UnitState.Fail, unit.WipInfo[0].Result);
            // Only T2 failed in run 1, so it is the only failed step listed.
            Assert.Equal("T2", Assert.Single(unit.EvaInfo[0].FailRuns).Id);
            Assert.Equal(carrierId, unit.CarrierId);
            Assert.Equal("IC-1", Assert.Single(unit.BuildInfos).UnitId);
            Assert.Equal("Bubbles", Assert.Single(unit.ProductAnalyzeInfo).Comment);
        }

        /// <summary>
        /// No rows give None. A live row gives Wip, and a loss flag of 1 turns that into Scrap. A
        /// history row gives WipHistory, and a container adds Mama to whichever of these applies.
        /// </summary>
        [Theory]
        [InlineData(null, 0, false, UnitStatus.None)]
        [InlineData("wip.t_wip", 0, false, UnitStatus.Wip)]
        [InlineData("wip.t_wip", 1, false, UnitStatus.Scrap)]
        [InlineData(null, 0, true, UnitStatus.Mama)]
        [InlineData("wip.t_wip", 0, true, UnitStatus.WipMama)]
        [InlineData("wip.t_wip_his", 0, false, UnitStatus.WipHistory)]
        [InlineData("wip.t_wip_his", 0, true, UnitStatus.WipHistoryMama)]
        public async Task GetUnitInfo_StatusFollowsWipArchiveAndMama(string wipTable, int loss, bool mama, UnitStatus expected)
        {
            var unitId = MesDatabase.NewId("UNIT");
            if (wipTable != null)
                InsertWip(wipTable, unitId, null, DateTime.Now, 0, loss);
            if (mama)
                InsertMama(unitId, MesDatabase.NewId("MAT"));

            Assert.Equal(expected, (await new ComplexQuery().GetUnitInfo(unitId)).WipMama);
        }

        [Fact]
        public async Task GetUnitInfo_InNewModeListsEveryCarrierNewestFirstWithItsDeletion()
        {
            var unitId = MesDatabase.NewId("UNIT");
            var oldCarrier = MesDatabase.NewId("CAR");
            var newCarrier = MesDatabase.NewId("CAR");
            // The old carrier is added and later deleted, and the new carrier is added last. New
            // mode lists both carriers, newest first, and marks the old one as deleted with its
            // deletion time.
            CarrierTests.Insert("carma.t_car_subunit_log", oldCarrier, unitId, "Add_Subunit", "3", new DateTime(2026, 11, 1));
            CarrierTests.Insert("carma.t_car_subunit_log", oldCarrier, unitId, "Delete_Subunit", "3", new DateTime(2026, 11, 2));
            CarrierTests.Insert("carma.t_car_subunit_log", newCarrier, unitId, "Add_Subunit", "1", new DateTime(2026, 11, 3));
            MesDatabase.Execute("INSERT INTO carma.t_carrier (car_id, qty, operator) VALUES ($1, 10, 'kovacs.p')", newCarrier);

            var unit = await new ComplexQuery().GetUnitInfo(unitId, newMode: true);

            // CarrierId is the newest carrier's id. The qty number comes back as the string "10".
            Assert.Equal(newCarrier, unit.CarrierId);
            Assert.Collection(unit.Carriers,
                car => Assert.Equal((newCarrier, false, "kovacs.p", "10"), (car.CarrierId, car.Deleted, car.Operator, car.Qty)),
                car => Assert.Equal((oldCarrier, true, new DateTime(2026, 11, 2)), (car.CarrierId, car.Deleted, car.DeletedOn)));
        }

        [Fact]
        public async Task PreAndNextUnitId_FollowTheNewestRow_AndAUnitPointingAtItselfHasNone()
        {
            var previous = MesDatabase.NewId("PRE");
            var unitId = MesDatabase.NewId("UNIT");
            var self = MesDatabase.NewId("SELF");
            // The history row is older and points at a different predecessor. GetPreUnitId must
            // take the newer live row.
            InsertWip("wip.t_wip_his", unitId, "OLDER", new DateTime(2026, 1, 1), 0, 0);
            InsertWip("wip.t_wip", unitId, previous, new DateTime(2026, 2, 1), 0, 0);
            // This row names the unit as its own predecessor, which both lookups treat as having
            // no link.
            InsertWip("wip.t_wip", self, self, DateTime.Now, 0, 0);

            Assert.Equal(previous, await MesQuery.GetPreUnitId(unitId));
            // GetNextUnitId works in reverse: it finds the unit whose predecessor is the given id.
            Assert.Equal(unitId, await MesQuery.GetNextUnitId(previous));
            Assert.Equal(string.Empty, await MesQuery.GetPreUnitId(self));
            Assert.Equal(string.Empty, await MesQuery.GetNextUnitId(self));
        }

        [Fact]
        public async Task GetBuildInfo_StacksAPartThatComesTwice_ApartFromWhatTheUnitWasBuiltInto()
        {
            var unitId = MesDatabase.NewId("UNIT");
            // The two identical rows with the unit as parent stack into one part entry with a
            // count of 2. The row in which the unit is itself the part yields HOUSING-1 as the
            // thing it was built into. That entry is listed after the parts, with IsPart false.
            MesDatabase.Execute("INSERT INTO wip.t_build (parent_id, part_id) VALUES ($1, 'SCREW-1'), ($1, 'SCREW-1'), ('HOUSING-1', $1)", unitId);

            var builds = await MesQuery.GetBuildInfo(unitId);

            Assert.Collection(builds,
                part => Assert.Equal(("SCREW-1", true, 2), (part.UnitId, part.IsPart, part.StackCount)),
                parent => Assert.Equal(("HOUSING-1", false, 1), (parent.UnitId, parent.IsPart, parent.StackCount)));
        }
    }
}
