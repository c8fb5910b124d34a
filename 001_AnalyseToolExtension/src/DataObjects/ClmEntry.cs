/*
 * Holds one CLM entry together with the name, type and description of its key and the division it
 * belongs to.
 */
using System;

namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A CLM entry with its key.
    /// </summary>
    public class ClmEntry
    {
        public string ParentKeyId { get; set; }
        public string EntryId { get; set; }
        public string EntryName { get; set; }
        public string EntryType { get; set; }
        public string EntryDescription { get; set; }
        public string KeyName { get; set; }
        public string KeyType { get; set; }
        public string KeyDescription { get; set; }
        public string Division { get; set; }
        /// <summary>
        /// Both dates are nullable, because an entry can be stored without a creation time.
        /// </summary>
        public DateTime? Created { get; set; }
        public DateTime? Modified { get; set; }
    }
}
