/*
 * Entity class holding an integer Count and an optional driver Guid.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_Tarifs
    {
        public System.Guid ID { get; set; }
        public int Count { get; set; }
        public Nullable<System.Guid> refDriver { get; set; }

    }
}
