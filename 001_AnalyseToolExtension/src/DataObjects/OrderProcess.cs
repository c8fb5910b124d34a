using System.Collections.Generic;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// One process step of an order, with the steps that follow it in Steps.
    /// </summary>
    public class OrderProcess
    {
        public int? StepId { get; set; }
        public string ProcessId { get; set; }
        public string ProcessName { get; set; }
        public string Description { get; set; }
        public bool? IsFirst { get; set; }
        public bool IsLast { get; set; }
        public int? StartQty { get; set; }
        public int? EndQty { get; set; }
        public int? CheckInQty { get; set; }
        public int? YieldQty { get; set; }
        public int? TotalQty { get; set; }
        public int? FailQty { get; set; }
        public int? LossQty { get; set; }
        public List<OrderStep> Steps { get; set; }
    }
}
