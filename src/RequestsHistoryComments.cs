/*
 * Comment on a RequestsHistory entry with the same fields as RequestsComments: text, sender
 * details, date, SkladType and SkladID, linked by refRequest.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class RequestsHistoryComments
    {
        public System.Guid ID { get; set; }
        public string CommentText { get; set; }
        public string Sender { get; set; }
        public System.DateTime SendDate { get; set; }
        public string SenderUserName { get; set; }
        public string SenderAdress { get; set; }
        public System.Guid refRequest { get; set; }
        public short SkladType { get; set; }
        public System.Guid SkladID { get; set; }
    
        public virtual RequestsHistory RequestsHistory { get; set; }
    }
}
