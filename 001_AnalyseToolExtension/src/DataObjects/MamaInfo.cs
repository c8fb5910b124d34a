/*
 * Holds a unit's MAMA material container: its part id and type, part number, lock and user
 * comment.
 */
namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A unit's MAMA material container.
    /// </summary>
    public class MamaInfo
    {
        public string PartId { get; set; }
        public string PartIdType { get; set; }
        public string PartNumber { get; set; }
        public string LockId { get; set; }
        public string UserComment { get; set; }
    }
}
