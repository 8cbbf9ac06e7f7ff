/*
 * Holds one line of a request for a stack-type depot, with depot, cell and section references,
 * status, unit, barcode and an integer count. It is linked to its Requests row and to a
 * RefregeratorDepoSectionsInfo row; the handler selects these by refDepot and looks up the section
 * through refCellValue.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class DepotValueinRequest
    {
        public System.Guid ID { get; set; }
        public string Value { get; set; }
        public string FlavorName { get; set; }
        public int Count { get; set; }
        public System.Guid refRequest { get; set; }
        public System.Guid refCellValue { get; set; }
        public System.Guid refDepot { get; set; }
        public string Status { get; set; }
        public double refCellInfo { get; set; }
        public string edIzm { get; set; }
        public Nullable<System.Guid> TPID { get; set; }
        public string TPName { get; set; }
        public string TPNAme { get; set; }
        public string Barcode { get; set; }
        public Nullable<int> plus { get; set; }
        public virtual Requests Requests { get; set; }
        public virtual RefregeratorDepoSectionsInfo RefregeratorDepoSectionsInfo { get; set; }
    }
}
