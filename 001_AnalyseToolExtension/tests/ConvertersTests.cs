/*
 * Checks the two converters that turn raw MES fields into a UnitState. The four result flags are
 * ranked loss, then fail, then yield, then check-in, and all-empty flags give None. Text is
 * matched to an enum name regardless of case, and text that matches no name gives None.
 */
using AnalyseToolExtension.DataObjects;

namespace AnalyseToolExtension.Tests
{
    public class ConvertersTests
    {
        /// <summary>
        /// Each row clears one more flag than the row above it. The case is therefore decided by
        /// the highest-ranked flag still set to "1".
        /// </summary>
        [Theory]
        [InlineData("1", "1", "1", "1", UnitState.Scrap)]
        [InlineData("1", "1", "1", "0", UnitState.Fail)]
        [InlineData("1", "0", "1", "0", UnitState.Pass)]
        [InlineData("1", "0", "0", "0", UnitState.CheckIn)]
        [InlineData("", "", "", "", UnitState.None)]
        public void ResArrayToUnitState_LossGoesBeforeFailBeforeYieldBeforeCheckIn(string checkin, string fail, string yield, string loss, UnitState expected)
        {
            Assert.Equal(expected, Converters.ResArrayToUnitState(checkin, fail, yield, loss));
        }

        [Theory]
        [InlineData("FAIL", UnitState.Fail)]
        [InlineData("pass", UnitState.Pass)]
        [InlineData("ABORTED", UnitState.None)]
        public void StringToUnitState_MatchesTheNameCaseAside_ElseNone(string text, UnitState expected)
        {
            Assert.Equal(expected, Converters.StringToUnitState(text));
        }
    }
}
