using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A subunit in a carrier, or one deleted from it.
    /// </summary>
    public class CarrierSubUnitInfo
    {
        public string Position { get; set; }
        public string SubUnitId { get; set; }
        public string SubUnitIdType { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Updated { get; set; }
        public bool Deleted { get; set; }
        public DateTime? DeletedOn { get; set; }
    }
}
