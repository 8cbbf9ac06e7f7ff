/*
 * Entity class for one line of a closed request: flavor name and Guid, count and optional Tara. It
 * links to its parent through refRequestHistory and the navigation property.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_RequestHistoryContent
    {
        public System.Guid ID { get; set; }
        public string FlavorName { get; set; }
        public System.Guid refRequestHistory { get; set; }
        public System.Guid refFlavor { get; set; }
        public int Count { get; set; }
        public Nullable<double> Tara { get; set; }

        public virtual JALSAVEL_RequestHistory JALSAVEL_RequestHistory { get; set; }
    }
}
