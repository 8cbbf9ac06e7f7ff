/*
 * Entity class for a car sent out with goods. It records make, GocNumber and its refGosNumber
 * Guid, shipping time as a long, the sending user's name and Guid, and the driver's FIO. The
 * vehicle content lines hang off JALSAVEL_VehicleContent.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;

namespace NORDEVIK
{
    public partial class JALSAVEL_OperatingCars
    {
        public JALSAVEL_OperatingCars()
        {
            this.JALSAVEL_VehicleContent = new HashSet<JALSAVEL_VehicleContent>();
        }

        public System.Guid ID { get; set; }
        public string Marka { get; set; }
        public string GocNumber { get; set; }
        public long ShippingDateTime { get; set; }
        public string SendUserName { get; set; }
        public System.Guid refGosNumber { get; set; }
        public System.Guid refUser { get; set; }

        public string DriverFIO { get; set; }
        public virtual ICollection<JALSAVEL_VehicleContent> JALSAVEL_VehicleContent { get; set; }
    }
}
