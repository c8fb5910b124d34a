namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A successor of an order's process step.
    /// </summary>
    public class OrderStep
    {
        public int? NextStepId { get; }
        public string SuccessorType { get; }

        public OrderStep(int? nextStepId, string successorType)
        {
            NextStepId = nextStepId;
            SuccessorType = successorType;
        }
    }
}
