/*
 * Entity class for one line of a deleted request: flavor name and Guid, count and optional Tara.
 * It links to its parent through refDelRequest and the navigation property.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_DeletedRequestsContent
    {
        public System.Guid ID { get; set; }
        public string FlavorName { get; set; }
        public System.Guid refDelRequest { get; set; }
        public System.Guid refFlavor { get; set; }
        public int Count { get; set; }
        public Nullable<double> Tara { get; set; }

        public virtual JALSAVEL_DeletedRequests JALSAVEL_DeletedRequests { get; set; }
    }
}
