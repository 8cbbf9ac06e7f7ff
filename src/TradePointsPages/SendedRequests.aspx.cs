/*
 * Lists the signed-in sales manager's own requests that are not yet delivered as HTML table rows,
 * each linking to the request editor.
 */
using NORDEVIK;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TradePointsPages
{
    public partial class SendedRequests : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
                Response.Redirect("../login.aspx");

            if (!User.IsInRole("SalesManager"))
                Response.Redirect("../login.aspx");

            // Rows are built only on the first load, so a postback does not append them to the
            // literal a second time.
            if (IsPostBack)
                return;

            String userName = User.Identity.Name;

            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // A request is left out if either its request status or its warehouse status
                // equals "delivery".
                Requests[] Rs = DB.Requests.Where(x => x.SenderUserName == userName && x.RequestStatus != "delivery" && x.SkladStatus != "delivery").ToArray();

                foreach (Requests R in Rs)
                {
                    // The Literal writes this text as raw markup, so the field values are
                    // HTML-encoded and the ID is URL-encoded for the rid query parameter.
                    ZTableContent.Text += "<tr><td><a href=\"RequestEditor.aspx?rid=" + HttpUtility.UrlEncode(R.ID.ToString()) + "\">" + HttpUtility.HtmlEncode(R.RequestSender) + "</td>" +
                                              "<td>" + HttpUtility.HtmlEncode(R.RequestSendDate) + "</td>" +
                                              "<td>" + HttpUtility.HtmlEncode(R.Comment) + "</td></tr>";
                }

                DB.Dispose();
            }
        }
    }
}
