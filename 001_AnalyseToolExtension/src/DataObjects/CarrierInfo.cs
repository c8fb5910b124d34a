/*
 * Records one time the unit was put in a carrier, with the carrier's type and any lock on the
 * carrier.
 */
using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A time the unit was put in a carrier, with the carrier's own columns.
    /// </summary>
    public class CarrierInfo
    {
        public string CarrierId { get; set; }
        public string CarrierIdType { get; set; }
        public string CarrierType { get; set; }
        public string Position { get; set; }
        public string SubUnitId { get; set; }
        public string SubUnitIdType { get; set; }
        /// <summary>
        /// Qty is kept as text, not as a number.
        /// </summary>
        public string Qty { get; set; }
        public string Operator { get; set; }
        public string Comment { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Updated { get; set; }
        /// <summary>
        /// Set when the unit has left this carrier; DeletedOn is nullable and holds the time it
        /// left.
        /// </summary>
        public bool Deleted { get; set; }
        public DateTime? DeletedOn { get; set; }
        public string LockId { get; set; }
        public string LockComment { get; set; }
        public string LockOperator { get; set; }
        public DateTime? LockCreated { get; set; }
    }
}
