/*
 * Shows one history request, given by the "rid" query value, to users in the "sklad" role. On the
 * first non-postback load it marks the request's SkladStatus "opened". It then fills literals with
 * a hidden id element, a table of flavor lines and a table of other lines with units. Comments are
 * shown in ascending send-date order, each built from an HTML template.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
namespace NORDEVIK.sklad
{
    public partial class showr : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (User.Identity.IsAuthenticated == false) Response.Redirect("../login.aspx");
            if (User.IsInRole("sklad") == false) Response.Redirect("../login.aspx");
            // Postbacks skip reloading, so the status is written only on the initial load.
            if (IsPostBack == true) return;
            Guid rqid;
            // A missing or malformed "rid" sends the user back to default.aspx.
            if (Guid.TryParse(Request.QueryString["rid"], out rqid) == false)
            {
                Response.Redirect("default.aspx");
                return;
            }
            using (var entitys = new NORDEVIKEntities())
            {
                var historyRows = entitys.RequestsHistory.Where(x => x.ID == rqid).ToList();
                // An id with no history row also redirects.
                if (historyRows.Count == 0) { entitys.Dispose(); ; Response.Redirect("default.aspx"); return; }
                // The status change is saved before any content is rendered.
                historyRows[0].SkladStatus = "opened";
                entitys.SaveChanges();
                // Puts the request id in a hidden paragraph in the page.
                ParamContainer.Text = "<p style=\"display:none\" id=\"ParamContainer\">" + rqid.ToString() + "</p>";
                MorojoneRequestsHistory[] flavorRows= entitys.MorojoneRequestsHistory.Where(x => x.refRequest == rqid).ToArray();
                foreach (var item in flavorRows)
                {
                    FlavorShowData.Text += "<tr><td>"+HttpUtility.HtmlEncode(item.FlavorName)+"</td><td>"+item.Count+"</td></tr>";
                }
                RaznoeRequestsHistory[] raznoeRows = entitys.RaznoeRequestsHistory.Where(x => x.refRequest == rqid).ToArray();
                foreach (var item in raznoeRows)
                {
                    ZTableContent.Text += "<tr><td>"+HttpUtility.HtmlEncode(item.Value)+"</td><td> "+item.Count+"</td><td>"+HttpUtility.HtmlEncode(item.edIzm)+"</td></tr>";
                }

                RequestsHistoryComments[] comments = entitys.RequestsHistoryComments.Where(x => x.refRequest == rqid).OrderBy(x=>x.SendDate).ToArray();
                // Reads Templates\DiscusControl.html from the page's folder on every load; each
                // comment fills its placeholders.
                string PatternDisCmt = File.ReadAllText(HttpContext.Current.Server.MapPath(".") + "\\Templates\\DiscusControl.html");
                foreach (var item in comments)
                {
                    string html = PatternDisCmt;
                    html = html.Replace("{Sender}", HttpUtility.HtmlEncode(item.Sender));
                    // The template's header slot is always left empty.
                    html = html.Replace("{Header}", "");
                    // Date and time go on separate lines, both formatted by the current culture.
                    html = html.Replace("{SendDate}",item.SendDate.ToShortDateString()+"<br/>"+item.SendDate.ToShortTimeString());
                    html = html.Replace("{Content}", HttpUtility.HtmlEncode(item.CommentText));
                    DiscusControl.Text += html;
                }
                entitys.Dispose();
            }
        }
    }
}
