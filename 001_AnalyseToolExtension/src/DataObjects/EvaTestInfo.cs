namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// One test step of an EVA run; a missing value or limit is NaN.
    /// </summary>
    public class EvaTestInfo
    {
        public string Sequence { get; set; }
        public string SubSequence { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
        public UnitState Result { get; set; }
        public float Value { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public string ValueType { get; set; }
        public string Attribute { get; set; }
        public string TextInfo { get; set; }
    }
}
