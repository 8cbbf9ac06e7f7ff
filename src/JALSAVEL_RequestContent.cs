/*
 * Entity class for one line of an open request: flavor name and Guid, count, optional Tara, price
 * and an IsBonus flag. It is tied to its parent through refRequest.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_RequestContent
    {
        public System.Guid ID { get; set; }
        public string FlavorName { get; set; }
        public System.Guid refRequest { get; set; }
        public System.Guid refFlavor { get; set; }
        public int Count { get; set; }
        public Nullable<double> Tara { get; set; }
        public double Prise { get; set; }
        public bool IsBonus { get; set; }

        public virtual JALSAVEL_Requests JALSAVEL_Requests { get; set; }
    }
}
