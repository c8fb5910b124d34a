using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// Which line and hours an andon query reads, and what it adds to the line.
    /// </summary>
    public class AndonSearchSettings
    {
        public string LineName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool HourTarget { get; set; }
        public bool StationFlow { get; set; }
    }
}
