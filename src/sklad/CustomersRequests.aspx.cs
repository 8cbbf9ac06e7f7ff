/*
 * Lists customer requests whose status is "new" or "opened", oldest send date first, as table rows
 * whose buttons carry the request ID in data-r. Static web methods close a request or return its
 * item lines as table-row markup. Reading the item lines also sets the request's status to
 * "opened". Once CloseRequest sets "closed", the request drops out of this list. DecodeStatus
 * turns the stored codes into display text and is also used by the print page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using NORDEVIK.appClasses;

namespace NORDEVIK.sklad
{
    public class CustomersRequests : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal _RequestsTableData;
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Include loads the customer for each request, since every row prints its name,
                // contact person and phone.
                foreach (NORDEVIK.CustomersRequests request in db.CustomersRequests.Include("Customers").Where(x=>x.Status=="new" || x.Status=="opened").OrderBy(x=>x.SendDate))
                {
                    // The status cell also carries the request ID in data-s, so a row's status
                    // text can be found by request ID.
                    this._RequestsTableData.Text += @"<tr><td><a data-target="".bs-example-modal-sm"" data-toggle=""modal"" class=""infobtn"" data-r="""+request.ID.ToString()+@""">"
                        + HttpUtility.HtmlEncode(request.Customers.CustomerName) + @"(" + HttpUtility.HtmlEncode(request.Customers.SenderFIO) + @")</a></td><td>" + HttpUtility.HtmlEncode(request.Customers.CustomerPhoneNumber) + @"</td><td>" + request.SendDate.ToShortDateString() + @"</td><td>" + request.DelivDate.ToShortDateString()
                        + @"</td><td>" + HttpUtility.HtmlEncode(request.DelivPeriod) + @"</td><td>" + TemplateMng.InitCheckbox(TemplateMng.LoadTemplate("CheckBox"), request.ID, "schet", "", request.HaveFacture) + @"</td><td>" 
                        + TemplateMng.InitCheckbox(TemplateMng.LoadTemplate("CheckBox"), request.ID, "schet", "", request.HaveCheck) + "</td> <td data-s=\"" + request.ID.ToString() +"\">"+ DecodeStatus(request.Status) + @"</td><td><button type=""button"" class=""btn btn-danger btnclose""  data-r="""+request.ID+@"""><b class=""fa fa-close""></b></button>  </td><td><button type=""button"" data-r="""+request.ID+ @""" class=""btn btn-success btnrep""><b class="" fa fa-print""></b> </td><tr>";  
                }
                db.Dispose();
            }

            
        }

        [WebMethod]
        public static RespData CloseRequest(Guid ID)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Zero affected rows means no request has that ID. The early return still leaves
                // the using block, so the context is disposed.
                var update = db.Database.ExecuteSqlCommand(@"UPDATE [dbo].[CustomersRequests] SET [Status]='closed' WHERE [ID]={0}", ID);
                if (update == 0)
                    return new RespData() { IsDone= false, Message= "Не найдена указанная заявка" };
                db.Dispose();
            }
            return new RespData() { IsDone = true };
        }

        /// <summary>
        /// Maps "new", "opened" and "closed" to display text. Any other value, null included, falls
        /// to the default "Неизвестно".
        /// </summary>
        public static string DecodeStatus(string status)
        {
            switch (status)
            {
                case "new":return "Новая";
                case "opened": return "Просмотрена";
                case "closed": return "Закрыта";
                default: return "Неизвестно";
            }
        }

        /// <summary>
        /// Returns the item lines as concatenated &lt;tr&gt; markup sorted by depot name, or an
        /// empty string when the request has none. The status update has no status condition, so it
        /// applies to a request in any state, a closed one included. It runs after the lines are
        /// read and does not affect them.
        /// </summary>
        [WebMethod]
        public static string GetCustomerReuqetsInfo(Guid requestID)
        {
            string Result = "";
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                CustomerRequestsInfo[] requestInfos = db.CustomerRequestsInfo.Where(x => x.refRequests == requestID).OrderBy(x => x.DepotName).ToArray();
                db.Database.ExecuteSqlCommand(@"UPDATE [dbo].[CustomersRequests] SET [Status]='opened' WHERE [ID]={0}", requestID);
                foreach (CustomerRequestsInfo info in requestInfos)
                {
                    Result += @"<tr><td>" + HttpUtility.HtmlEncode(info.ProductName) + @"</td><td>" + info.Count.ToString() + @"</td><td>" + HttpUtility.HtmlEncode(info.EdIzm) + @"</td><td>" + HttpUtility.HtmlEncode(info.DepotName) + @"</td><td>" + HttpUtility.HtmlEncode(info.ProductInfo) + @"</td></tr>";
                }
                db.Dispose();
            }
            return Result;
        }
    }
}
