/*
 * Entity class storing one integer Count under a Guid key.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_MinForDeliv
    {
        public System.Guid ID { get; set; }
        public int Count { get; set; }
    }
}
