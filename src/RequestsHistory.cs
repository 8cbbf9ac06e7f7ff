/*
 * Closed form of a request, with the same fields as Requests except TPID and TPNAME, plus
 * CloseComment and ClosedDate, holding its item lines and comments as child collections.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class RequestsHistory
    {
        /// <summary>
        /// The item and comment collections start empty, so a new history row can be filled without
        /// null checks.
        /// </summary>
        public RequestsHistory()
        {
            this.MorojoneRequestsHistory = new HashSet<MorojoneRequestsHistory>();
            this.RaznoeRequestsHistory = new HashSet<RaznoeRequestsHistory>();
            this.RequestsHistoryComments = new HashSet<RequestsHistoryComments>();
        }
    
        public System.Guid ID { get; set; }
        public string RequestSender { get; set; }
        public System.DateTime RequestSendDate { get; set; }
        public string SenderUserName { get; set; }
        public string RequestStatus { get; set; }
        public string SenderIpAdress { get; set; }
        public string Comment { get; set; }
        public string SkladStatus { get; set; }
        public string CloseComment { get; set; }
        /// <summary>
        /// ClosedDate is a non-nullable DateTime, so a row left unset in code carries
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime ClosedDate { get; set; }
    
        public virtual ICollection<MorojoneRequestsHistory> MorojoneRequestsHistory { get; set; }
        public virtual ICollection<RaznoeRequestsHistory> RaznoeRequestsHistory { get; set; }
        public virtual ICollection<RequestsHistoryComments> RequestsHistoryComments { get; set; }
    }
}
