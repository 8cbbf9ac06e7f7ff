/*
 * History line of a closed request: flavor name, integer count, status and depot references,
 * linked to RequestsHistory by refRequest.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class MorojoneRequestsHistory
    {
        public System.Guid ID { get; set; }
        public System.Guid refRequest { get; set; }
        public string FlavorName { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// refCellValue and refDepot are plain Guids with no navigation property here.
        /// </summary>
        public System.Guid refCellValue { get; set; }
        public System.Guid refDepot { get; set; }
        public string Status { get; set; }
        public string DepotName { get; set; }
    
        public virtual RequestsHistory RequestsHistory { get; set; }
    }
}
