/*
 * Holds one customer record. It has a phone number, name, SenderFIO and address, with latitude and
 * Longitude stored as strings. It also has registration and last activity times, an IsActive flag
 * and the requests it owns.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class Customers
    {
        /// <summary>
        /// The HashSet starts empty, so CustomersRequests is not null on a new instance and
        /// requests can be added before saving.
        /// </summary>
        public Customers()
        {
            this.CustomersRequests = new HashSet<CustomersRequests>();
        }
    
        public System.Guid CustomerID { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public short CustomerType { get; set; }
        public string CustomerName { get; set; }
        public string SenderFIO { get; set; }
        public string Adress { get; set; }
        public string latitude { get; set; }
        public string Longitude { get; set; }
        public System.DateTime DateRgistration { get; set; }
        public System.DateTime LastActivityDate { get; set; }
        public bool IsActive { get; set; }
    
        public virtual ICollection<CustomersRequests> CustomersRequests { get; set; }
    }
}
