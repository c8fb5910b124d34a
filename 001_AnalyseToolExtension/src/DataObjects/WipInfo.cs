/*
 * Holds one WIP row of a unit, live or archived, with its station, result, locks and the state of
 * its order.
 */
using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// One WIP row of a unit, live or archived.
    /// </summary>
    public class WipInfo
    {
        public string UnitId { get; set; }
        public string UnitIdType { get; set; }
        public string Order { get; set; }
        public DateTime Updated { get; set; }
        public string Equipment { get; set; }
        public string Station { get; set; }
        public string StationDescription { get; set; }
        /// <summary>
        /// A UnitState; Converters.ResArrayToUnitState can build one from the four WIP counts.
        /// </summary>
        public UnitState Result { get; set; }
        public string LockId { get; set; }
        public string LockComment { get; set; }
        public string ProductDescription { get; set; }
        public bool OrderTerminated { get; set; }
        public DateTime? OrderTerminatedDate { get; set; }
        public string OrderLockComment { get; set; }
        /// <summary>
        /// True for a row read from the archive; the example program marks such rows with
        /// "(archived)".
        /// </summary>
        public bool IsArchived { get; set; }
        public string SubSetId { get; set; }
        public string Process { get; set; }
    }
}
