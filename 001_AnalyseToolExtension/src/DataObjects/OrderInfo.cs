/*
 * Holds one order (job) with its planned and actual start and end, its change dates and its
 * quantities.
 */
using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// An order (job) with its dates and quantities.
    /// </summary>
    public class OrderInfo
    {
        public string Order { get; set; }
        public string OrderType { get; set; }
        public string OrderNumber { get; set; }
        public string ProductDefinition { get; set; }
        public string ProductGroup { get; set; }
        public string ProductType { get; set; }
        /// <summary>
        /// Every date here is nullable, so a column the database leaves empty stays null and does
        /// not become a default date.
        /// </summary>
        public DateTime? TargetStart { get; set; }
        public DateTime? TargetEnd { get; set; }
        public DateTime? ProcessStart { get; set; }
        public DateTime? ProcessEnd { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Updated { get; set; }
        public DateTime? HistoryUpdated { get; set; }
        public DateTime? Terminated { get; set; }
        /// <summary>
        /// The quantities are nullable like the dates: null means there is no value, which is not
        /// the same as a count of 0.
        /// </summary>
        public int? QtyTotal { get; set; }
        public int? QtyStarted { get; set; }
        public int? QtyYield { get; set; }
        public int? QtyLoss { get; set; }
        public int? QtyRemoved { get; set; }
        public int? QtyReceived { get; set; }
        public int? QtyYieldTotal { get; set; }
        public int? QtyYieldTarget { get; set; }
        public string LockDescript { get; set; }
    }
}
