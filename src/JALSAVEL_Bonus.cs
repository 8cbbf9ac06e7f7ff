/*
 * Entity class for one bonus row: its text, gift name and gift Guid, the flavor Guid it refers to,
 * a short type code, a count, an optional end time and a Citi string.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_Bonus
    {
        public System.Guid ID { get; set; }
        public string BonusText { get; set; }
        public string GiftName { get; set; }
        public System.Guid refJALSAVELFlavor { get; set; }
        public short BonusType { get; set; }
        public int Count { get; set; }
        public Nullable<System.DateTime> EndBonusDateTime { get; set; }
        public string Citi { get; set; }
        public System.Guid GiftID { get; set; }
    }
}
