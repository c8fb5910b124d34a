using System.Collections.Generic;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A production line's andon: its definition, hour targets and station flow.
    /// </summary>
    public class Andon
    {
        public AndonDefinition Definition { get; set; }
        public List<AndonHourTarget> Targets { get; set; }
        public List<AndonStationFlow> Stations { get; set; }
    }
}
