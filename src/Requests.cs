/*
 * An open request with sender, send date, status strings, sender IP and comment, an optional trade
 * point id and name, and child collections of depot lines, dry-warehouse lines and comments.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class Requests
    {
        /// <summary>
        /// All three child collections start as empty HashSets, so they can be filled without null
        /// checks.
        /// </summary>
        public Requests()
        {
            this.DepotValueinRequest = new HashSet<DepotValueinRequest>();
            this.DWValuesinRequest = new HashSet<DWValuesinRequest>();
            this.RequestsComments = new HashSet<RequestsComments>();
        }
    
        public System.Guid ID { get; set; }
        public string RequestSender { get; set; }
        public System.DateTime RequestSendDate { get; set; }
        public string SenderUserName { get; set; }
        public string RequestStatus { get; set; }
        public string SenderIpAdress { get; set; }
        public string Comment { get; set; }
        public string SkladStatus { get; set; }
        /// <summary>
        /// TPID is nullable, so a request need not name a trade point; TPNAME is stored beside it.
        /// </summary>
        public Nullable<System.Guid> TPID { get; set; }
        public string TPNAME { get; set; }
    
        public virtual ICollection<DepotValueinRequest> DepotValueinRequest { get; set; }
        public virtual ICollection<DWValuesinRequest> DWValuesinRequest { get; set; }
        public virtual ICollection<RequestsComments> RequestsComments { get; set; }
    }
}
