namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A carrier that holds or held the unit, from the CARMA subunit tables.
    /// </summary>
    public class CarmaInfo
    {
        public string CarrierId { get; set; }
        public string CarrierType { get; set; }
        public string CarrierIdType { get; set; }
        public string SubUnitPosition { get; set; }
        public bool Deleted { get; set; }
    }
}
