namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// The result of a WIP row or an EVA run.
    /// </summary>
    public enum UnitState
    {
        None,
        Pass,
        Fail,
        CheckIn,
        Scrap
    }
}
