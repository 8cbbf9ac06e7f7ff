/*
 * Carries one requested product line: product and depot as Guids and names, an integer depot type,
 * a fractional count with its EdIzm string, and a manager reference.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class CustomerTempRequestData
    {
        public System.Guid ID { get; set; }
        public System.Guid RefDepot { get; set; }
        public int DepotType { get; set; }
        public System.Guid refProduct { get; set; }
        public double Count { get; set; }
        public string EdIzm { get; set; }
        public string ProductName { get; set; }
        public System.Guid refManager { get; set; }
        public string ProductInfo { get; set; }
        public string DepotName { get; set; }
    }
}
