/*
 * Groups one station's query attributes with a list of hourly entries. Every string starts empty,
 * and Hours starts as an empty list, so a new instance holds no nulls.
 */
using System;
using System.Collections.Generic;

namespace AnalyseToolExtension.DataObjects
{
    public class AndonStation
    {
        // =================== QUERY ATTRIBUTE ========================
        public string Equipment { get; set; } = string.Empty;
        public string Operator { get; set; } = string.Empty;
        public string VisualName { get; set; } = string.Empty;
        public int VisualFlow { get; set; } = 0;
        /// <summary>
        /// LastUsed has no initialiser, so it starts at DateTime.MinValue.
        /// </summary>
        public DateTime LastUsed { get; set; }
        public bool IsLocked { get; set; } = false;
        public bool IsFirst { get; set; } = false;
        public bool IsLast { get; set; } = false;
        // ============================================================

        // =================== OBJECT ARRAY ===========================
        public List<AndonHour> Hours { get; set; } = new List<AndonHour>();
        // ============================================================
    }
}
