/*
 * Data record for one flavor line carried by an operating car, with a double count, an optional
 * Tara and a virtual JALSAVEL_OperatingCars link.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class JALSAVEL_VehicleContent
    {
        public System.Guid ID { get; set; }
        public string FlavorName { get; set; }
        public double Count { get; set; }
        public System.Guid refFlavor { get; set; }
        /// <summary>
        /// Tara is nullable, so a line may have no value for it.
        /// </summary>
        public Nullable<double> Tara { get; set; }
        public System.Guid refOperatingsCars { get; set; }
        public int Prihod { get; set; }
    
        public virtual JALSAVEL_OperatingCars JALSAVEL_OperatingCars { get; set; }
    }
}
