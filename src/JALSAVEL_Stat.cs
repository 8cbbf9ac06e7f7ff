/*
 * Entity class for one statistics row. It holds a flavor's Guid and name, an address, counts left
 * in the car, counts in the request and counts coming in. It also has request creation and close
 * dates, the driver's Guid and FIO, an optional size, a PayType code and an optional request Guid.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_Stat
    {
        public System.Guid ID { get; set; }
        public System.Guid FlavorID { get; set; }
        public string FlavorName { get; set; }
        public string Adress { get; set; }
        public int CountOstatokInCar { get; set; }
        public int CountInRequest { get; set; }
        public System.DateTime DateCreateRequest { get; set; }
        public System.DateTime DateCloserRequest { get; set; }
        public int Prihod { get; set; }
        public System.Guid refDriver { get; set; }
        public string DriverFio { get; set; }
        public Nullable<double> Size { get; set; }
        public short PayType { get; set; }
        public Nullable<System.Guid> RequestID { get; set; }
    }
}
