/*
 * Entity class holding only a Guid key and an FIO string.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_Dirvers
    {
        public System.Guid ID { get; set; }
        public string FIO { get; set; }


    }
}
