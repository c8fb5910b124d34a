using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// Who set an hour's target, when, and their comment.
    /// </summary>
    public class AndonTargetSetter
    {
        public string User { get; set; }
        public DateTime Date { get; set; }
        public string Comment { get; set; }
    }
}
