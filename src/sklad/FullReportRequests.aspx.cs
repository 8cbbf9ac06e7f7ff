/*
 * Builds an HTML report page for users in the "sklad" role by reading HTML templates from the
 * Templates folder next to the page and filling their {…} placeholders with data from
 * NORDEVIKEntities. Without an RpTp request value, every request is rendered in send-date order as
 * one copy of fullreportpage.html. Each copy lists the request's depot items as table rows and its
 * dry-warehouse items in one RaznoeTemplate.html block per warehouse. With RpTp present,
 * TPRep.html instead gets one row per trade point showing that point's request count for today and
 * in total.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace NORDEVIK.sklad
{
    public class FullReportRequests : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Literal ContentData;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both checks send the user to the login page one folder up, and the return keeps the
            // rest of Page_Load from running after the redirect call.
            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("../login.aspx");
                return;
            }
            if (!User.IsInRole("sklad"))
            {
                Response.Redirect("../login.aspx");
                return;
            }
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                // Only the presence of RpTp matters and its value is never read; the HttpRequest
                // indexer looks it up in the query string, form, cookies and server variables.
                if (Request["RpTp"] == null)
                {
                    String CurrentTemplate = File.ReadAllText(Server.MapPath(".") + "\\Templates\\fullreportpage.html");
                    var Requests = db.Requests.Include("DepotValueinRequest").Include("DWValuesinRequest").OrderBy(x => x.RequestSendDate).ToList();

                    String Buffer = "";
                    String MorojnoeContent = "";

                    // Depots and dry warehouses are loaded once and searched in memory to get each
                    // item's name.
                    var Refregirators = db.RefregeratorDepots.ToArray();
                    var DryWarehouses = db.DryWarehouse.ToArray();

                    String SkaldContent = "";
                    String FinalSkald = "";
                    String FinalRow = "";
                    String DryWarehouseName = "";
                    Guid[] SkladIdents;

                    String SkaldTemplate = File.ReadAllText(Server.MapPath(".") + "\\Templates\\RaznoeTemplate.html");

                    // Inside this loop the name Request means the current request row, which hides
                    // the page's HTTP Request property.
                    foreach (var Request in Requests)
                    {
                        // Strings are immutable, so Replace returns new text and CurrentTemplate
                        // keeps its placeholders for the next request.
                        Buffer = CurrentTemplate;
                        Buffer = Buffer.Replace("{Sender}", HttpUtility.HtmlEncode(Request.RequestSender));
                        // The send date uses the server culture's default ToString format.
                        Buffer = Buffer.Replace("{SendDate}", Request.RequestSendDate.ToString());
                        Buffer = Buffer.Replace("{SenderUserName}", HttpUtility.HtmlEncode(Request.SenderUserName));
                        Buffer = Buffer.Replace("{RequestStatus}", DescRequestStatus(Request.RequestStatus));
                        Buffer = Buffer.Replace("{SkladStatus}", DescRequestStatus(Request.SkladStatus));
                        Buffer = Buffer.Replace("{Text}", HttpUtility.HtmlEncode(Request.Comment));
                        MorojnoeContent = "";
                        foreach (var dv in Request.DepotValueinRequest)
                        {
                            // First throws InvalidOperationException when no depot has the item's
                            // refDepot, so every depot item must point at an existing depot.
                            MorojnoeContent += "<tr><td>" + HttpUtility.HtmlEncode(dv.FlavorName) + "</td><td>" + dv.Count + "</td><td>" + GetRequestItemStatus(dv.Status) + "</td><td>" + HttpUtility.HtmlEncode(Refregirators.Where(x => x.ID == dv.refDepot).First().DepotName) + "</td></tr>";
                        }
                        Buffer = Buffer.Replace("{MorojnoeContent}", MorojnoeContent);

                        SkaldContent = "";
                        // Example: items in warehouses A, B and A give two distinct IDs, so two
                        // warehouse blocks are built, one with the two A rows and one with the B
                        // row.
                        SkladIdents = Request.DWValuesinRequest.Select(x => x.refDryWarehouse).Distinct().ToArray();
                        foreach (Guid DWID in SkladIdents)
                        {
                            FinalRow = SkaldTemplate;
                            DryWarehouseName = DryWarehouses.Where(x => x.ID == DWID).First().Name;
                            FinalRow = FinalRow.Replace("{SkladName}", HttpUtility.HtmlEncode(DryWarehouseName));
                            foreach (var x in Request.DWValuesinRequest.Where(x => x.refDryWarehouse == DWID).ToArray())
                            {
                                // An item without a barcode gets an empty picture cell; otherwise
                                // the cell refers to an image under /sklad/DWCodesImages named
                                // after the barcode.
                                if (x.Barcode == null)
                                {
                                    SkaldContent += "<tr><td>" + HttpUtility.HtmlEncode(x.Value) + "</td><td>" + x.Count.ToString() + "</td><td>" + HttpUtility.HtmlEncode(x.edIzm) + "</td><td></td><td>" + HttpUtility.HtmlEncode(DryWarehouseName) + "</td></tr>";
                                }
                                else
                                {
                                    SkaldContent += "<tr><td>" + HttpUtility.HtmlEncode(x.Value) + "</td><td>" + x.Count.ToString() + "</td><td>" + HttpUtility.HtmlEncode(x.edIzm) + "</td><td><img src=\"/sklad/DWCodesImages/" + HttpUtility.HtmlEncode(x.Barcode) + ".jpg\"</td><td>" + HttpUtility.HtmlEncode(DryWarehouseName) + "</td></tr>";
                                }
                            }
                            // SkaldContent is cleared after each warehouse so its rows go only
                            // into that warehouse's block; FinalSkald is likewise cleared after
                            // each request.
                            FinalRow = FinalRow.Replace("{RaznoeContent}", SkaldContent);
                            SkaldContent = "";
                            FinalSkald += FinalRow;
                        }
                        Buffer = Buffer.Replace("{Raznoe}", FinalSkald);
                        FinalSkald = "";
                        ContentData.Text = ContentData.Text + Buffer;
                    }
                }
                else
                {
                    String CurrentTemplate = File.ReadAllText(Server.MapPath(".") + "\\Templates\\TPRep.html");
                    String TableRow = "";
                    var TradePoints = db.TradePoints.ToArray();
                    var Requests = db.Requests.OrderBy(x => x.RequestSendDate).ToList();
                    foreach (var tp in TradePoints)
                    {
                        // "Today" compares the date part of RequestSendDate with the server's
                        // local current date. Example: a point with one request sent yesterday and
                        // two today gets the cells 2 and 3. Requests whose TPID matches no trade
                        // point are counted in no row.
                        TableRow += "<tr><td>" + HttpUtility.HtmlEncode(tp.TradePointName) + "</td><td>" + Requests.Where(x => (x.RequestSendDate.Date == DateTime.Now.Date) && x.TPID == tp.ID).Count().ToString() + "</td><td>" + Requests.Where(x => x.TPID == tp.ID).Count().ToString() + "</td></tr>";
                    }
                    CurrentTemplate = CurrentTemplate.Replace("{Content}", TableRow);
                    ContentData.Text = CurrentTemplate;
                }
                db.Dispose();
            }

        }

        /// <summary>
        /// Maps an item status "-" to "not issued" and "+" to "issued". Any other value, null
        /// included, gives an empty cell.
        /// </summary>
        private string GetRequestItemStatus(string Status)
        {
            switch(Status)
            {
                case "-":
                    {
                        return "Не выдано";
                    }
                case "+":
                    {
                        return "Выдано";
                    }
            }
            return "";
        }

        /// <summary>
        /// Matching ignores case, so "CLOSE_+" gives the "issued" label. An unknown code such as
        /// "Pending" comes back lowercased as "pending", and a null status throws
        /// NullReferenceException at ToLower.
        /// </summary>
        private string DescRequestStatus(string Status)
        {
            switch (Status.ToLower())
            {
                case "new":
                    {
                        return "Новая";
                    }
                case "close_-":
                    {
                        return "Принудительно закрыта";
                    }
                case "close_+":
                    {
                        return "Выдано";
                    }
                case "opened":
                    {
                        return "Просмотрено на складе";
                    }
                case "delivery":
                    {
                        return "Идет выдача";
                    }
            }
            return Status.ToLower();
        }
    }
}
