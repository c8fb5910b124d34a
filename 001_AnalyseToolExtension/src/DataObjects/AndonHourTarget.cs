using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A line's target and production in one hour.
    /// </summary>
    public class AndonHourTarget
    {
        public DateTime Hour { get; set; }
        public int Target { get; set; }
        public int YieldQty { get; set; }
        public int FirstPass { get; set; }
        public AndonTargetSetter Setter { get; set; }
    }
}
