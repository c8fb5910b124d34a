using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A part built into the unit (IsPart) or a unit it was built into; StackCount counts its rows.
    /// </summary>
    public class BuildInfo
    {
        public string UnitId { get; set; }
        public string UnitIdType { get; set; }
        public string Description { get; set; }
        public bool IsPart { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Removed { get; set; }
        public int StackCount { get; set; } = 1;
    }
}
