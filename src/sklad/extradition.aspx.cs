/*
 * Lists requests in the extradition status for sklad users and lets them force one closed. The
 * first page load writes a table row for each such request, with report and force-close buttons
 * that carry its ID. CloseRequest, a static web method, requires a non-empty reason and then moves
 * the request to its closed status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class extradition : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Users who are not signed in, or are outside the sklad role, are sent to the login
            // page, and no requests are loaded.
            if (!User.Identity.IsAuthenticated)
            {
                this.Response.Redirect("../login.aspx");
                return;
            }
            if (!User.IsInRole("sklad"))
            {
                this.Response.Redirect("../login.aspx");
                return;
            }
            if (IsPostBack)
            {
            }
            else
            {
                using (NORDEVIKEntities endt = new NORDEVIKEntities())
                {
                    List<Requests> requests = endt.Requests.Where(x => x.RequestStatus == "extradition").ToList();
                    foreach (Requests r in requests)
                    {
                        // Sender and comment are free text, so both are HTML-encoded. The ID is
                        // written into data-r for the client script behind both buttons.
                        ZTableContent.Text
                            += "<tr>" +
                            "<td>" + HttpUtility.HtmlEncode(r.RequestSender) + "</td>" +
                            "<td>" + r.RequestSendDate + "</td>" +
                            "<td>" + HttpUtility.HtmlEncode(r.Comment) + "</td>" +
                            "<td><button type=\"button\" data-r=\"" + r.ID + "\" class=\"btn btn-danger rep\">Отчет</button></td>" +
                            "</td><td>" +
                            "<button type=\"button\" data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" data-r=\"" + r.ID + "\" class=\"btn btn-danger cls\">Принудительно закрыть</button></td>" +
                            "</tr>";
                    }
                    endt.Dispose();
                }
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData CloseRequest(Guid RequestID,string Comment)
        {
            if (Comment.Length==0)
            {
                return new RespData() { IsDone = false, Message = "Укажите причину закрытия" };
            }
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    // First throws if no request has this ID. Otherwise the status becomes
                    // close_-, which drops the request from this page's list on the next load.
                    Requests r = dt.Requests.Where(x => x.ID == RequestID).First();
                    r.RequestStatus = "close_-";
                    dt.SaveChanges();
                    dt.Dispose();
                }
                finally
                {
                    if (dt != null)
                        dt.Dispose();
                }
                return new RespData() { IsDone = true, Message = "ok" };
            }
        }
    }
}
