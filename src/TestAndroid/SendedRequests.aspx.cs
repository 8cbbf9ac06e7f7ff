/*
 * Lists the signed-in sales manager's own undelivered requests as HTML table rows, each linking to
 * RequestEditor.aspx with the request ID.
 */
using System;

using System.Linq;

using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TestAndroid
{
    public partial class SendedRequests : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            // Unauthenticated users and users outside the SalesManager role are both redirected to
            // acd.aspx before any data is read.
            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("acd.aspx");
                return;
            }
            if (!User.IsInRole("SalesManager"))
            {
                Response.Redirect("acd.aspx");
                return;
            }
            // Rows are appended with +=, so they are built only on the first load, not on
            // postbacks.
            if (IsPostBack)
            {
                return; 
            }
            string userName = User.Identity.Name; 
            using (var db = new NORDEVIKEntities())
            {
                // A request is hidden as soon as either RequestStatus or SkladStatus equals
                // "delivery", not only when both do.
                var data =
                    db.Requests.Where(
                            x => x.SenderUserName == userName && x.RequestStatus != "delivery" && x.SkladStatus != "delivery").ToArray();
                foreach (var i in data)
                {
                    // Sender and comment are HTML-encoded; the ID and send date are inserted
                    // as-is.
                    ZTableContent.Text += "<tr><td><a href=\"RequestEditor.aspx?rid=" + i.ID.ToString() + "\">" +
                                          HttpUtility.HtmlEncode(i.RequestSender) + "</td><td>" +
                                          i.RequestSendDate + "</td><td>" + HttpUtility.HtmlEncode(i.Comment) + "</td></tr>";
                }
                db.Dispose(); 

            }
        }
    }
}
