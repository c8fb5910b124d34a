namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A subunit of a carrier; Scrap marks a position with S.
    /// </summary>
    public class CarmaSubUnitInfo
    {
        public string Id { get; set; }
        public string IdType { get; set; }
        public string Position { get; set; }
        public bool Scrap { get; set; }
    }
}
