using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// Turns the MES result columns into a UnitState.
    /// </summary>
    public static class Converters
    {
        /// <summary>
        /// The state whose name matches the text, case aside, else None.
        /// </summary>
        public static UnitState StringToUnitState(string text)
        {
            return Enum.TryParse(text, true, out UnitState state) && Enum.IsDefined(state) ? state : UnitState.None;
        }

        /// <summary>
        /// The four WIP counts as text: loss goes before fail, fail before yield, yield before check-in.
        /// </summary>
        public static UnitState ResArrayToUnitState(string checkin, string fail, string yield, string loss)
        {
            if (IsAboveZero(loss))
                return UnitState.Scrap;
            if (IsAboveZero(fail))
                return UnitState.Fail;
            if (IsAboveZero(yield))
                return UnitState.Pass;
            if (IsAboveZero(checkin))
                return UnitState.CheckIn;
            return UnitState.None;
        }

        private static bool IsAboveZero(string count) => decimal.TryParse(count, out decimal value) && value > 0;
    }
}
