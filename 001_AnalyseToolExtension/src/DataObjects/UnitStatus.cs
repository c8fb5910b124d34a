namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// Where a unit is found: live WIP, MAMA material, both, or archived WIP.
    /// </summary>
    public enum UnitStatus
    {
        None,
        Wip,
        Mama,
        WipMama,
        WipHistory,
        WipHistoryMama,
        Scrap
    }
}
