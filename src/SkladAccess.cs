/*
 * Holds one user's access entry for a warehouse: its ID, user name, warehouse ID, type code and
 * name.
 */
using System;

namespace NORDEVIK
{
    public class SkladAccess
    {
        public Guid ID { get; set; }

        public string userName { get; set; }

        public Guid SkladID { get; set; }

        public short SkladType { get; set; }

        public string SkladName { get; set; }
    }
}
