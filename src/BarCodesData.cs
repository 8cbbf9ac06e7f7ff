/*
 * Holds one barcode string linked to a cell through the refCell Guid.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class BarCodesData
    {
        public System.Guid ID { get; set; }
        public System.Guid refCell { get; set; }
        public string BarCode { get; set; }
    }
}
