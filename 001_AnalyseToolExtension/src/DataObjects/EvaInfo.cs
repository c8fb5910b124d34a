/*
 * Holds one EVA test run of a unit: when and where it ran, with which material, test software and
 * test plan, and its result.
 */
using System;
using System.Collections.Generic;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// One EVA test run of a unit; FailRuns holds the failed steps of a failed run.
    /// </summary>
    public class EvaInfo
    {
        public string UnitId { get; set; }
        public string UnitIdType { get; set; }
        public DateTime? DateTime { get; set; }
        /// <summary>
        /// Uses the same UnitState enum as the WIP rows.
        /// </summary>
        public UnitState Result { get; set; }
        public string Bin { get; set; }
        public string Station { get; set; }
        public string Material { get; set; }
        public string TestSoftware { get; set; }
        public string TestSoftwareVersion { get; set; }
        public string TestSoftwareType { get; set; }
        public string TestPlanName { get; set; }
        public string TestPlanVersion { get; set; }
        public string TestPlanGroup { get; set; }
        public string Order { get; set; }
        public string KeyPrt { get; set; }
        public string SeqKey { get; set; }
        /// <summary>
        /// Can be null; the example program replaces a null list with an empty one before it lists
        /// the failed steps.
        /// </summary>
        public List<EvaTestInfo> FailRuns { get; set; }
    }
}
