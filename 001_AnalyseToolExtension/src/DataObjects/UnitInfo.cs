/*
 * Gathers one unit's identity, order, material, carrier and neighbouring ids, with lists of its
 * WIP rows, EVA runs, build relations, carrier placements and analysis records.
 */
using System.Collections.Generic;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// Everything known about one unit, as ComplexQuery.GetUnitInfo gathers it.
    /// </summary>
    public class UnitInfo
    {
        public string UnitId { get; set; }
        public string UnitIdType { get; set; }
        public string PreUnitId { get; set; }
        public string NextUnitId { get; set; }
        public string Order { get; set; }
        public string Material { get; set; }
        public string Description { get; set; }
        public string CarrierId { get; set; }
        /// <summary>
        /// Holds a UnitStatus, not a UnitState: it tells where the unit is found, not the result of
        /// a run.
        /// </summary>
        public UnitStatus WipMama { get; set; }
        public List<WipInfo> WipInfo { get; set; }
        public List<EvaInfo> EvaInfo { get; set; }
        public List<BuildInfo> BuildInfos { get; set; }
        public List<CarrierInfo> Carriers { get; set; }
        public List<ProductAnalyzeInfo> ProductAnalyzeInfo { get; set; }
    }
}
