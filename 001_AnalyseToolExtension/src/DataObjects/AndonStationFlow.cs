/*
 * Describes one station of a line, with its production summed over the searched hours.
 */
using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A station of a line with its production summed over the searched hours.
    /// </summary>
    public class AndonStationFlow
    {
        public string Name { get; set; }
        public string Equipment { get; set; }
        public string Operator { get; set; }
        public int FirstEscalation { get; set; }
        public int SecondEscalation { get; set; }
        public string TransactionType { get; set; }
        public int Flow { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        public bool IsLocked { get; set; }
        public DateTime? LastUsed { get; set; }
        public int FirstPass { get; set; }
        public int FirstFail { get; set; }
        public int YieldQty { get; set; }
        public int TotalRun { get; set; }
        /// <summary>
        /// The first-pass share of runs, in percent. In the tests, 13 first passes over 20 runs
        /// give 65.0, and a station with no runs gives 0.
        /// </summary>
        public double TotalFpyPercentage { get; set; }
    }
}
