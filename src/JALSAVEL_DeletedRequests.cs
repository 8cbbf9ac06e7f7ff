/*
 * Entity class for a request that has been deleted. It keeps the request's own creator, address,
 * status, dates, phone, note, name and driver fields, and adds who deleted it, when, and a
 * comment. Its lines are reached through the JALSAVEL_DeletedRequestsContent collection.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;

namespace NORDEVIK
{
    public partial class JALSAVEL_DeletedRequests
    {
        /// <summary>
        /// The line collection starts as an empty HashSet, so lines can be added to a freshly
        /// constructed record without a null check.
        /// </summary>
        public JALSAVEL_DeletedRequests()
        {
            this.JALSAVEL_DeletedRequestsContent = new HashSet<JALSAVEL_DeletedRequestsContent>();
        }

        public System.Guid ID { get; set; }
        public string CreateUserName { get; set; }
        public string Adress { get; set; }
        public string Status { get; set; }
        public System.DateTime CreateDate { get; set; }
        public Nullable<System.Guid> refVehicleContent { get; set; }
        public string PhoneNumber { get; set; }
        public Nullable<int> Rojki { get; set; }
        public Nullable<System.DateTime> DeliveryDate { get; set; }
        public string Note { get; set; }
        public string FIO { get; set; }
        public Nullable<System.Guid> refDriver { get; set; }
        public string DeleteComent { get; set; }
        public System.DateTime DateDelete { get; set; }
        public string DriverFio { get; set; }
        public string UserDelete { get; set; }
        public string Citi { get; set; }

        public virtual ICollection<JALSAVEL_DeletedRequestsContent> JALSAVEL_DeletedRequestsContent { get; set; }
    }
}
