/*
 * Checks the CARMA carrier queries of MesQuery on rows that Insert writes into the current subunit
 * table or its log. The tests cover one row per carrier from the log with a deleted flag, the
 * carrier a unit is in now, scrap marking per subunit, and the current versus the deleted subunits
 * of a carrier.
 */
using AnalyseToolExtension.Query;
using System;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class CarrierTests
    {
        /// <summary>
        /// Writes one subunit row with a fixed carrier id type and carrier type. The table name is
        /// put into the SQL text, while the values are passed as parameters; deleted stays null
        /// unless it is given.
        /// </summary>
        internal static void Insert(string table, string carrierId, string unitId, string transaction, string position, DateTime updated, DateTime? deleted = null)
        {
            MesDatabase.Execute($"INSERT INTO {table} (car_id, car_id_type, car_type, transaction_type, pos_id, subunit_id, subunit_id_type, updated, deleted) " +
                                "VALUES ($1, 'n_LIPS_10', 'NUTZEN', $2, $3, $4, 'LIPS_BOARD', $5, $6)", carrierId, transaction, position, unitId, updated, deleted);
        }

        [Fact]
        public async Task GetCarmaInfo_KeepsOneRowACarrier_MarkedDeletedWhenTheLogDeletedTheUnit()
        {
            var unitId = MesDatabase.NewId("LIPS");
            var leftCarrier = MesDatabase.NewId("CAR");
            var currentCarrier = MesDatabase.NewId("CAR");
            // The unit is added to the first carrier and then deleted from it, then added to the
            // second carrier and updated there: four log rows over two carriers.
            Insert("carma.t_car_subunit_log", leftCarrier, unitId, "Add_Subunit", "4", new DateTime(2026, 11, 1));
            Insert("carma.t_car_subunit_log", leftCarrier, unitId, "Delete_Subunit", "4", new DateTime(2026, 11, 2));
            Insert("carma.t_car_subunit_log", currentCarrier, unitId, "Add_Subunit", "1", new DateTime(2026, 11, 3));
            Insert("carma.t_car_subunit_log", currentCarrier, unitId, "Update_Subunit", "1", new DateTime(2026, 11, 4));

            var carriers = await MesQuery.GetCarmaInfo(unitId);

            // The test expects one entry per carrier: the current carrier first, with its position
            // and not deleted, then the carrier the unit left, marked deleted.
            Assert.Collection(carriers,
                car => Assert.Equal((currentCarrier, "n_LIPS_10", "NUTZEN", "1", false), (car.CarrierId, car.CarrierIdType, car.CarrierType, car.SubUnitPosition, car.Deleted)),
                car => Assert.Equal((leftCarrier, true), (car.CarrierId, car.Deleted)));
        }

        [Fact]
        public async Task GetCarmaPackageInfo_GivesTheCarrierTheSubunitIsInNow()
        {
            var unitId = MesDatabase.NewId("LIPS");
            var carrierId = MesDatabase.NewId("CAR");
            // Two current rows for the unit in different carriers; the test expects the one
            // updated later, at position 7.
            Insert("carma.t_car_subunit", MesDatabase.NewId("CAR"), unitId, "Add_Subunit", "2", new DateTime(2026, 11, 1));
            Insert("carma.t_car_subunit", carrierId, unitId, "Add_Subunit", "7", new DateTime(2026, 11, 5));

            var carrier = await MesQuery.GetCarmaPackageInfo(unitId);

            Assert.Equal((carrierId, "n_LIPS_10", "NUTZEN", "7", false), (carrier.CarrierId, carrier.CarrierIdType, carrier.CarrierType, carrier.SubUnitPosition, carrier.Deleted));
        }

        [Fact]
        public async Task GetCarmaSubUnitInfo_MarksASubunitOnceScrapWhenAnyOfItsPositionsHasS()
        {
            var carrierId = MesDatabase.NewId("CAR");
            Insert("carma.t_car_subunit_log", carrierId, "LIPS-1", "Add_Subunit", "1", new DateTime(2026, 11, 1));
            Insert("carma.t_car_subunit_log", carrierId, "LIPS-2", "Add_Subunit", "2", new DateTime(2026, 11, 1));
            // LIPS-2 has two log rows, at positions 2 and 2S. It is listed once and marked scrap,
            // while LIPS-1 is not.
            Insert("carma.t_car_subunit_log", carrierId, "LIPS-2", "Scrap_Subunit", "2S", new DateTime(2026, 11, 2));

            var subunits = await MesQuery.GetCarmaSubUnitInfo(carrierId);

            Assert.Equal(new[] { ("LIPS-1", false), ("LIPS-2", true) }, subunits.ConvertAll(su => (su.Id, su.Scrap)));
        }

        [Fact]
        public async Task GetCarrierSubUnits_GivesTheCurrentSubunits_OrWithIsDeletedTheDeletedOnes()
        {
            var carrierId = MesDatabase.NewId("CAR");
            var deletedOn = new DateTime(2026, 11, 3, 10, 30, 0);
            Insert("carma.t_car_subunit", carrierId, "LIPS-1", "Add_Subunit", "1", new DateTime(2026, 11, 1));
            // The deleted row has the same time as its Delete_Subunit log entry, and the test
            // expects that time as DeletedOn.
            Insert("carma.t_car_subunit", carrierId, "LIPS-2", "Add_Subunit", "2", new DateTime(2026, 11, 1), deletedOn);
            Insert("carma.t_car_subunit_log", carrierId, "LIPS-2", "Delete_Subunit", "2", deletedOn);

            // Without isDeleted, only the row with no deleted time comes back; with it, only the
            // deleted row does.
            var current = Assert.Single(await MesQuery.GetCarrierSubUnits(carrierId));
            var deleted = Assert.Single(await MesQuery.GetCarrierSubUnits(carrierId, isDeleted: true));

            Assert.Equal(("LIPS-1", "1", false), (current.SubUnitId, current.Position, current.Deleted));
            Assert.Equal(("LIPS-2", true, deletedOn), (deleted.SubUnitId, deleted.Deleted, deleted.DeletedOn));
        }
    }
}
