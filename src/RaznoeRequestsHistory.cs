/*
 * History line holding a text value, unit, barcode, status and cell references, linked back to
 * RequestsHistory through refRequest.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class RaznoeRequestsHistory
    {
        public System.Guid ID { get; set; }
        public string Value { get; set; }
        public System.Guid refRequest { get; set; }
        /// <summary>
        /// Count is nullable, so a line may carry no quantity at all.
        /// </summary>
        public Nullable<double> Count { get; set; }
        public System.Guid refCell { get; set; }
        public System.Guid refDryWarehouse { get; set; }
        public string edIzm { get; set; }
        public string Status { get; set; }
        public System.Guid refCellinfo { get; set; }
        public string DryWareHouseName { get; set; }
        public string Barcode { get; set; }
    
        public virtual RequestsHistory RequestsHistory { get; set; }
    }
}
