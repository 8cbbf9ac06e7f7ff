/*
 * Entity class for an open request. It holds the creator, address, status text, creation date,
 * optional delivery date, phone, note, FIO, an optional driver Guid with the driver's name, and
 * Citi. Its lines are reached through JALSAVEL_RequestContent.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;

namespace NORDEVIK
{
    public partial class JALSAVEL_Requests
    {
        /// <summary>
        /// The line collection starts empty, so content lines can be added to a new request before
        /// SaveChanges.
        /// </summary>
        public JALSAVEL_Requests()
        {
            this.JALSAVEL_RequestContent = new HashSet<JALSAVEL_RequestContent>();
        }

        public System.Guid ID { get; set; }
        public string CreateUserName { get; set; }
        public string Adress { get; set; }
        public string Status { get; set; }
        public System.DateTime CreateDate { get; set; }
        public string PhoneNumber { get; set; }
        public Nullable<System.DateTime> DeliveryDate { get; set; }
        public string Note { get; set; }
        public string FIO { get; set; }
        public Nullable<System.Guid> refDriver { get; set; }
        public string Driver { get; set; }
        public string Citi { get; set; }

        public virtual ICollection<JALSAVEL_RequestContent> JALSAVEL_RequestContent { get; set; }
    }
}
