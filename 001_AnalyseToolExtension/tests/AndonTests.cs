/*
 * Checks the andon queries of MesQuery against a line that FillLine writes for each test. They
 * cover the line's definition, its hour targets inside a time window, its stations in flow order
 * with their summed counts, the list of all lines, and the hours that a day or a night shift
 * covers.
 */
using AnalyseToolExtension.DataObjects;
using AnalyseToolExtension.Query;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class AndonTests
    {
        private static readonly DateTime Day = new DateTime(2026, 12, 1);

        /// <summary>
        /// A line with two administrators, targets and production at 06:00, 07:00, 08:00, 23:00 and
        /// 02:00 of the next day at its first station, and a second station that never ran.
        /// </summary>
        private static string FillLine()
        {
            // Every row written below is keyed by this line id.
            var line = MesDatabase.NewId("LINE");
            MesDatabase.Execute("INSERT INTO andon.t_line VALUES ($1, 40, 'kovacs.p,nagy.a', 'LIPS_RAW', 'LIPS_BOARD', 'BU2')", line);
            // Hour 26 is 02:00 of the next day. The hour is also written as the first-pass count,
            // so the sums can be checked: 6 + 7 = 13 for the morning window, and 23 + 26 = 49 for
            // the night.
            foreach (var hour in new[] { 6, 7, 8, 23, 26 })
            {
                MesDatabase.Execute("INSERT INTO andon.t_hour_target (prod_line, affected_hour, target_qty, yield_qty, first_pass_qty, target_updated_by) VALUES ($1, $2, 40, 38, $3, 'kovacs.p')",
                                    line, Day.AddHours(hour), hour);
                // Only the equipment ending in -E1 gets station hour rows, so the other station
                // has none.
                MesDatabase.Execute("INSERT INTO andon.t_station_hour VALUES ($1, $2, $3, 1, 9, 10)", line + "-E1", Day.AddHours(hour), hour);
            }
            // Lacquer is inserted second but has flow 1, and the test expects it to come first.
            MesDatabase.Execute("INSERT INTO andon.t_station (prod_line, visualisation_name, equipment, first_escalation, visualisation_flow, is_first, is_last, is_locked) VALUES " +
                                "($1, 'Test', $1 || '-E2', 15, 2, 'n', 'y', 'Y'), ($1, 'Lacquer', $1 || '-E1', 10, 1, 'y', 'n', 'N')", line);
            return line;
        }

        [Fact]
        public async Task GetAndonLine_GivesTheDefinitionHourTargetsAndStationFlow_LeavingOutTheHourAtTheEnd()
        {
            var line = FillLine();

            var andon = await MesQuery.GetAndonLine(new AndonSearchSettings {
                LineName = line, StartDate = Day.AddHours(6), EndDate = Day.AddHours(8), HourTarget = true, StationFlow = true
            });

            Assert.Equal((40, "BU2", "LIPS_BOARD"), (andon.Definition.StandardHourlyQty, andon.Definition.Building, andon.Definition.ProductOut));
            Assert.Equal(new[] { "kovacs.p", "nagy.a" }, andon.Definition.Administrators);
            // The end bound is left out: a 06:00 to 08:00 window gives only the 06:00 and 07:00
            // hours.
            Assert.Equal(new[] { Day.AddHours(6), Day.AddHours(7) }, andon.Targets.Select(target => target.Hour));
            Assert.Equal(("kovacs.p", 7), (andon.Targets[1].Setter.User, andon.Targets[1].FirstPass));
            // The busy station sums two hours: first passes 6 + 7 = 13, fails 1 + 1 = 2 and runs
            // 10 + 10 = 20, so 13 / 20 gives 65.0 percent. The idle station reports zeros.
            Assert.Collection(andon.Stations,
                busy => Assert.Equal(("Lacquer", true, false, false, 13, 2, 20, 65.0), (busy.Name, busy.IsFirst, busy.IsLast, busy.IsLocked, busy.FirstPass, busy.FirstFail, busy.TotalRun, busy.TotalFpyPercentage)),
                idle => Assert.Equal(("Test", false, true, true, 0, 0, 0.0), (idle.Name, idle.IsFirst, idle.IsLast, idle.IsLocked, idle.FirstPass, idle.TotalRun, idle.TotalFpyPercentage)));
        }

        [Fact]
        public async Task GetAndonLinesAndLinesString_ListTheLine()
        {
            var line = FillLine();

            var lines = await MesQuery.GetAndonLines(new AndonSearchSettings { StartDate = Day, EndDate = Day.AddDays(2), HourTarget = true });

            Assert.Equal(5, lines.Single(andon => andon.Definition.Name == line).Targets.Count);
            Assert.Contains(line, await MesQuery.GetAndonLinesString());
        }

        [Fact]
        public async Task GetAndonData_TakesTheShiftsHours_ANightAcrossMidnight()
        {
            var line = FillLine();

            // From 15:00 with the night flag, the shift takes the 23:00 hour and the next day's
            // 02:00 hour. Without the flag, from midnight, it takes the 06:00 to 08:00 hours.
            var night = await MesQuery.GetAndonData(line, Day.AddHours(15), true);
            var day = await MesQuery.GetAndonData(line, Day, false);

            Assert.Equal(new[] { Day.AddHours(23), Day.AddHours(26) }, night.Targets.Select(target => target.Hour));
            Assert.Equal((20, 49), (night.Stations[0].TotalRun, night.Stations[0].FirstPass));
            Assert.Equal(new[] { Day.AddHours(6), Day.AddHours(7), Day.AddHours(8) }, day.Targets.Select(target => target.Hour));
        }
    }
}
