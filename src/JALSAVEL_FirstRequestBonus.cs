/*
 * Entity class holding an IsEnabled flag, a flavor Guid and an integer count under its own Guid
 * key.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_FirstRequestBonus
    {
        public System.Guid ID { get; set; }
        public bool IsEnabled { get; set; }
        public System.Guid refFlavor { get; set; }
        public int Count { get; set; }
    }
}
