/*
 * Entity class pairing a GosNumber string with a Marka string under a Guid key.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_CarNumbers
    {
        public System.Guid ID { get; set; }
        public string GosNumber { get; set; }
        public string Marka { get; set; }
    }
}
