/*
 * Holds one customer request. It records the sender (refCustomer, SendFrom, SendUserFIO,
 * SenededUserID), a SendDate with a separate TimeSpan SendTime, a Status string, the delivery date
 * and period, and the HaveCheck and HaveFacture flags, along with its line items.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class CustomersRequests
    {
        /// <summary>
        /// The collection starts empty, so lines can be added to a new request without a null
        /// check.
        /// </summary>
        public CustomersRequests()
        {
            this.CustomerRequestsInfo = new HashSet<CustomerRequestsInfo>();
        }
    
        public System.Guid ID { get; set; }
        public System.TimeSpan SendTime { get; set; }
        public System.Guid refCustomer { get; set; }
        public string Status { get; set; }
        public string SendFrom { get; set; }
        public string SendUserFIO { get; set; }
        public System.DateTime DelivDate { get; set; }
        public string DelivPeriod { get; set; }
        public bool HaveCheck { get; set; }
        public bool HaveFacture { get; set; }
        public System.DateTime SendDate { get; set; }
        public System.Guid SenededUserID { get; set; }
    
        public virtual Customers Customers { get; set; }
        public virtual ICollection<CustomerRequestsInfo> CustomerRequestsInfo { get; set; }
    }
}
