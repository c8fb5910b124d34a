/*
 * Holds one flat record that pairs a station's query attributes with a single hour's production
 * figures. It has the same first eight properties as AndonStation, but without the list of hours.
 * It has no logic, so nothing checks that the counts agree with each other.
 */
using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// Nothing is initialised here, so every string property starts as null and every number starts
    /// as zero.
    /// </summary>
    public class AndonRawData
    {
        // =================== QUERY ATTRIBUTE ========================
        public string Equipment { get; set; }
        public string Operator { get; set; }
        public string VisualName { get; set; }
        public int VisualFlow { get; set; }
        public DateTime LastUsed { get; set; }
        public bool IsLocked { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        // ============================================================

        // =================== PRODUCTION DATA ========================
        public string Material { get; set; }
        public string MaterialName { get; set; }
        public string MaterialGroup { get; set; }
        public string MaterialType { get; set; }
        /// <summary>
        /// Hour is a full DateTime, so the date stays with the hour.
        /// </summary>
        public DateTime Hour { get; set; }
        public int FirstPassQuantity { get; set; }
        public int TotalProcessedUnit { get; set; }
        public int TotalRun { get; set; }
        public int YieldQuantity { get; set; }
        public int FirstFailQuantity { get; set; }
        public int YieldRun { get; set; }
        public int TargetQuantity { get; set; }
        public string TargetUpdatedBy { get; set; }
        public string HourComment { get; set; }
        // ============================================================
    }
}
