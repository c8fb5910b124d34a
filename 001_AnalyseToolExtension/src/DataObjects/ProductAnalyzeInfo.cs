using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// One analysis record of a unit.
    /// </summary>
    public class ProductAnalyzeInfo
    {
        public string UnitId { get; set; }
        public DateTime? Created { get; set; }
        public string Operator { get; set; }
        public string Comment { get; set; }
    }
}
