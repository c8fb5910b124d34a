/*
 * Holds one production line's settings as an andon query returns them.
 */
namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A production line's settings.
    /// </summary>
    public class AndonDefinition
    {
        public string Name { get; set; }
        public int StandardHourlyQty { get; set; }
        /// <summary>
        /// In the tests, a comma-separated column comes back here as one entry per name, in order.
        /// </summary>
        public string[] Administrators { get; set; }
        public string ProductIn { get; set; }
        public string ProductOut { get; set; }
        public string Building { get; set; }
    }
}
