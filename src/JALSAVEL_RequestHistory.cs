/*
 * Entity class for a closed request. It repeats the request's creation, address, status, phone,
 * delivery, note, name and driver fields. It adds the user's stars and message, a close date,
 * Citi, a PayType code and a Tarif value, and its lines sit in JALSAVEL_RequestHistoryContent.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;

namespace NORDEVIK
{
    public partial class JALSAVEL_RequestHistory
    {
        /// <summary>
        /// The line collection starts empty, so a history record can take lines before it is saved
        /// without a null check.
        /// </summary>
        public JALSAVEL_RequestHistory()
        {
            this.JALSAVEL_RequestHistoryContent = new HashSet<JALSAVEL_RequestHistoryContent>();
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
        public Nullable<int> UserStars { get; set; }
        public string UserMessage { get; set; }
        public System.DateTime CloseDate { get; set; }
        public string Citi { get; set; }
        public short PayType { get; set; }
        public int Tarif { get; set; }

        public virtual ICollection<JALSAVEL_RequestHistoryContent> JALSAVEL_RequestHistoryContent { get; set; }
    }
}
