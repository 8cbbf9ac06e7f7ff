/*
 * Code-behind for a sales manager's page that edits one of their own stock requests. On first
 * load, Page_Load renders HTML for a trade point's refrigerator flavors, dry-warehouse rows and
 * discussion comments, pre-filling amounts already in the request. The page's requests then reach
 * the two static web methods. AddComment appends a comment. SaveChanges rewrites the request's
 * reserved quantities: it returns the old reservations to stock, deletes them, then subtracts and
 * records the new ones. Each entry point repeats the same role check and checks that the current
 * user sent the request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Web.Services;

namespace NORDEVIK.TestAndroid
{
    public class RequestEditor : System.Web.UI.Page
    {
        /// <summary>
        /// These literals receive hand-built HTML strings, appended to with +=, so their Text must
        /// start empty for each render.
        /// </summary>
        protected Literal FlavorShowData;
        protected Literal ZTableContent;
        protected Literal ParamContainer;
        protected Literal DiscusControl;
        /// <summary>
        /// The role check redirects even an authenticated user. Everything below runs only on the
        /// first GET, so postbacks leave the literals unfilled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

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
            if (IsPostBack) { return; }
            Guid requestID;
            // A missing or malformed rid query value sends the user back to the list page instead
            // of querying with an empty key.
            if (!Guid.TryParse(Request.QueryString["rid"],out requestID)) { Response.Redirect("SendedRequests.aspx"); return; }
            using (NORDEVIKEntities idc = new NORDEVIKEntities())
            {     
                // Ownership is compared case-insensitively, so "Ivan" and "ivan" count as the same
                // sender.
                if (!String.Equals(idc.Requests.Where(x => x.ID == requestID).First().SenderUserName, User.Identity.Name, StringComparison.OrdinalIgnoreCase)) { Response.Redirect("SendedRequests.aspx"); return; }
                // These rows are the request's existing refrigerator reservations, used to
                // pre-fill the inputs below.
                var req= idc.DepotValueinRequest.Include("Requests").Where(x=>x.refRequest== requestID).ToArray();
                var TPID = idc.Requests.Where(x => x.ID == requestID).First().TPID.Value;
                var UserName = User.Identity.Name;
                var SalesManeger = idc.aspnet_Users.Where(x => x.UserName == UserName).First();
                // The request ID is written into a hidden paragraph so the page markup carries it
                // alongside the inputs.
                ParamContainer.Text = "<p style=\"display:none\" id=\"ParamContainer\">" + requestID.ToString() + "</p>";
                // Only depot cells linked to this trade point that have a non-empty flavor name
                // and positive stock are listed, sorted by flavor name. A cell with zero remaining
                // stock is therefore hidden, even if this request already reserves some of it.
                var RefrigerDepo = idc.TradePointsInCell.Include("RefregeratorDepoSectionsInfo").Where(x=>x.RefTrafePoint==TPID).Where(x=>x.RefregeratorDepoSectionsInfo.FlavorName.Length>0)
                    .Where(x=>x.RefregeratorDepoSectionsInfo.Count> 0).OrderBy(x=>x.RefregeratorDepoSectionsInfo.FlavorName).ToList();
                foreach (var refrigepoint in RefrigerDepo)
                {
                    var RowId = refrigepoint.RefregeratorDepoSectionsInfo.ID;
                    // If the request already holds this cell, its reserved Count becomes the
                    // input's value. The max attribute is the cell's current remaining stock.
                    if (req.Where(x => x.refCellValue == RowId).Count() > 0) {
                       FlavorShowData.Text+=
                        "<div  class=\"FlavorContainer\" > "
                            + HttpUtility.HtmlEncode(refrigepoint.RefregeratorDepoSectionsInfo.FlavorName)
                           + "<br/><input data-rowid=\""
                            + refrigepoint.RefregeratorDepoSectionsInfo.ID+"\" type=\"number\" min=\"0\" max=\""
                            + refrigepoint.RefregeratorDepoSectionsInfo.Count +"\"  class=\"flat mv\" value=\""
                            + req.Where(x=>x.refCellValue==RowId).First().Count.ToString()+"\" />" +
                        "   </div>";
                    }
                    else
                    {
                        // Cells not yet in the request get an empty input with the same data-rowid
                        // and max attributes.
                        FlavorShowData.Text +=
                       "<div  class=\"FlavorContainer\" > "
                           + HttpUtility.HtmlEncode(refrigepoint.RefregeratorDepoSectionsInfo.FlavorName)
                          + "<br/><input data-rowid=\""
                           + refrigepoint.RefregeratorDepoSectionsInfo.ID + "\" type=\"number\" min=\"0\" max=\""
                           + refrigepoint.RefregeratorDepoSectionsInfo.Count + "\"  class=\"flat mv\"  />" +
                       "   </div>";
                    }
                    
                }
                //Склад сухофрукты
                var Dry_Req = idc.DWValuesinRequest.Where(x => x.refRequest == requestID).ToArray();
                // One trade point can be linked to several dry warehouses, and their rows are all
                // appended into a single table body.
                var SkladInfo = idc.TradepointsinDrywarehouse.Where(x=>x.TradePointID== TPID).ToList();
                // The loop replaces this array for each warehouse. After the loop it holds only
                // the last warehouse's rows.
                DryWarehouseCellsDetails[] allDryData = new DryWarehouseCellsDetails[0] ;
                foreach (var i in SkladInfo)
                {
                 
                    Guid SkladID= i.refDryWarehouse;
                    allDryData = idc.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == SkladID).ToArray();

                    foreach (var DryRow in allDryData)
                    {
                        Guid RowId = DryRow.ID;
                        // Dry rows use data-r and the dwc class, while flavors use data-rowid and
                        // mv, so the two groups of inputs can be told apart in the markup.
                        if (Dry_Req.Where(x => x.refCell == RowId).Count() > 0)
                        {
                            ZTableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(DryRow.Value) +"</td><td> <input   data-r=\""
                                 + DryRow.ID + "\" type=\"number\" min=\"0\" max=\""
                                 + DryRow.Count + "\"  class=\"flat dwc\" value=\""
                                 + Dry_Req.Where(c => c.refCell == RowId).First().Count.ToString()+ "\" /></td><td>"
                                +HttpUtility.HtmlEncode(DryRow.EdIzm) + "</td></tr>";
                        }
                        else
                        {
                            ZTableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(DryRow.Value) + "</td><td> <input   data-r=\""
                                 + DryRow.ID + "\" type=\"number\" min=\"0\" max=\""
                                 + DryRow.Count + "\"  class=\"flat dwc\"  /></td><td>"
                                + HttpUtility.HtmlEncode(DryRow.EdIzm) + "</td></tr>";
                        }
                    }
                }
                // Comments are rendered oldest first, by SendDate.
                var comments = idc.RequestsComments.Where(x => x.refRequest == requestID).OrderBy(x => x.SendDate).ToArray();
                    // The template is read from a Templates folder beneath the page's directory on
                    // each first load.
                    var DiscusTemplate= File.ReadAllText(HttpContext.Current.Server.MapPath(".") + "\\Templates\\DiscusControl.html");
                foreach (var c in comments)
                {
                    var TemplateControl = DiscusTemplate;
                    // Sender and comment text are HTML-encoded before substitution. The date is
                    // split into a date line and a time line with a break.
                    TemplateControl = TemplateControl.Replace("{Sender}", HttpUtility.HtmlEncode(c.Sender));
                    // The header placeholder is always blanked, so no comment renders a header.
                    TemplateControl = TemplateControl.Replace("{Header}", "");
                    TemplateControl = TemplateControl.Replace("{SendDate}", c.SendDate.ToShortDateString() + "<br/>" + c.SendDate.ToShortTimeString());
                    TemplateControl = TemplateControl.Replace("{Content}", HttpUtility.HtmlEncode(c.CommentText));
                    DiscusControl.Text += TemplateControl;
                }
            }
            }
        [WebMethod]
        public static RespData AddComment(string CommentText,Guid RequestID)
        {
            // The length limit allows 1 to 500 characters. A 500-character comment passes, while
            // 501 characters or an empty string returns an error message.
            if (!HttpContext.Current.User.IsInRole("SalesManager")) return new RespData() { IsDone = false, Message = "ACD" };
            if (CommentText.Length > 500) return new RespData
            {
                IsDone = false,
                Message = "Слишком длинное сообщение"
            };
            if (CommentText.Length == 0) return new RespData
            {
                IsDone = false,
                Message = "Коментарий не может быть пустым"
            };

            using (NORDEVIKEntities idc = new NORDEVIKEntities())
            {

                var userName = HttpContext.Current.User.Identity.Name;
                // The stored Sender is the user's FIO, not the login name, while SenderUserName
                // keeps the login name.
                var currentUser = idc.aspnet_Users.Where(x => x.UserName == userName).First();
                var request = idc.Requests.Where(x => x.ID == RequestID).ToList();
                if (request.Count == 0) { idc.Dispose(); return new RespData { IsDone = false, Message = "Не найдена указанная заявка" }; }
                // Only the user who sent the request may comment on it. Others get the same
                // failure code as the role check.
                if (!String.Equals(request[0].SenderUserName, userName, StringComparison.OrdinalIgnoreCase)) { idc.Dispose(); return new RespData { IsDone = false, Message = "ACD" }; }
                var id=request[0].TPID.Value;
                var tradepoint = idc.TradePoints.Where(x => x.ID == id).First();
                RequestsComments rc = new RequestsComments
                {
                    CommentText = CommentText,
                    ID = Guid.NewGuid(),
                    refRequest = RequestID,
                    SendDate = DateTime.Now,
                    Sender = currentUser.FIO,
                    SenderAdress = HttpContext.Current.Request.UserHostAddress,
                    SenderUserName = currentUser.UserName
                };
                idc.RequestsComments.Add(rc);
                idc.SaveChanges();
                idc.Dispose();
            }
                return new RespData
                {
                    IsDone = true,
                    Message = "ok"
                };
            }
        [WebMethod]
        public static RespData SaveChanges(Guid RqID,DrWinRequestData[] DWIR,RDinRequestData[] RDRD)
        {
            if (!HttpContext.Current.User.IsInRole("SalesManager")) return new RespData() { IsDone = false, Message = "ACD" };
            #region Проверка входных параметров
            // Both lists are filtered to positive counts. If neither has any, the request is
            // refused as not sent, so an edit cannot clear every item.
            if (DWIR.Where(x=>x.Count>0).Count()==0)
            { if (RDRD.Where(x => x.Count > 0).Count() == 0)
                return new RespData { IsDone = false, Message = "Заявка не отправлена." };
            }
            #endregion
            using (NORDEVIKEntities idc = new NORDEVIKEntities())
            {
                var request = idc.Requests.Where(x => x.ID == RqID).ToList();
                if (request.Count == 0) { idc.Dispose(); return new RespData { IsDone = false, Message = "Не найдена указанная заявка" }; }
                if (!String.Equals(request[0].SenderUserName, System.Web.HttpContext.Current.User.Identity.Name, StringComparison.OrdinalIgnoreCase)) { idc.Dispose(); return new RespData { IsDone = false, Message = "ACD" }; }
                // A request is locked once either its own status or its warehouse status is
                // "delivery".
                if ((request[0].RequestStatus == "delivery" || request[0].SkladStatus == "delivery")) { idc.Dispose(); return new RespData { IsDone = false, Message = "Указанную заявку запрещено редактировать" }; }
                var UserName = System.Web.HttpContext.Current.User.Identity.Name;
                var SalesManeger = idc.aspnet_Users.Where(x => x.UserName == UserName).First();

                //Проверка Отсутствует торговая точка
                if (!request[0].TPID.HasValue)
                {
                    
                    idc.Dispose();
                    return new RespData { IsDone = false, Message = "Не указана торговая точка" };
                }
                var RefTradePoint = request[0].TPID.Value;
                var myTradePoint = idc.TradePoints.Where(x => x.ID == RefTradePoint).First();

                var Depot_RDRD = RDRD.Where(x => x.Count > 0);
                // Stock is checked against the cell's free Count plus what this request already
                // reserves there, because the old reservation is returned before the new one is
                // taken. Example: a cell with Count 3 where the request holds 2 allows up to 5, so
                // 5 passes and 6 fails. Entries are grouped by cell ID, so duplicate entries for
                // the same cell are summed before comparing.
                if (Depot_RDRD.GroupBy(x => x.RID).Any(g => idc.RefregeratorDepoSectionsInfo.Where(x => x.ID == g.Key).First().Count + idc.DepotValueinRequest.Where(x => x.refRequest == RqID && x.refCellValue == g.Key).ToArray().Sum(x => x.Count) < g.Sum(x => x.Count))
                    || DWIR.Where(x => x.Count > 0).GroupBy(x => x.ValueID).Any(g => idc.DryWarehouseCellsDetails.Where(x => x.ID == g.Key).First().Count + idc.DWValuesinRequest.Where(x => x.refRequest == RqID && x.refCell == g.Key).ToArray().Sum(x => x.Count) < g.Sum(x => x.Count)))
                { idc.Dispose(); return new RespData { IsDone = false, Message = "Недостаточно товара на складе" }; }
                // Step one returns every existing refrigerator reservation to its cell's stock.
                // This must happen before the delete, which runs as raw SQL and removes the rows
                // without touching stock.
                var req = idc.DepotValueinRequest.Where(x => x.refRequest == RqID).ToArray();
                foreach (var m in req)
                {
                    var RowDepo = idc.RefregeratorDepoSectionsInfo.Where(x => x.ID == m.refCellValue).First();
                    RowDepo.Count = RowDepo.Count + m.Count;
                    idc.SaveChanges();
                }
                req = null;
                // Old reservation rows are removed directly in the database by request ID.
                idc.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest] WHERE [refRequest]={0}", RqID);
                // Each new positive entry is subtracted from its cell and recorded as a new row
                // with Status "-". Duplicate entries for one cell become separate rows, each
                // subtracting its own amount.
                foreach (var i in Depot_RDRD)
                {
                    var RowDepo =
                        idc.RefregeratorDepoSectionsInfo.Where(x => x.ID == i.RID).First();
                    RowDepo.Count = RowDepo.Count - i.Count;
                    // FlavorName and refDepot are copied from the cell at save time, so the row
                    // keeps them as they were then.
                    DepotValueinRequest dir = new DepotValueinRequest
                    {
                        Count = i.Count,
                        FlavorName = RowDepo.FlavorName,
                        ID = Guid.NewGuid(),
                        refCellValue = i.RID,
                        refDepot = RowDepo.refDepot,
                        refRequest = RqID,
                        Status = "-"
                    };
                    idc.DepotValueinRequest.Add(dir);
                    idc.SaveChanges();
                }
                // The dry-warehouse reservations go through the same sequence: return to stock,
                // delete, then subtract and insert.
                var Dry_Req = idc.DWValuesinRequest.Where(x => x.refRequest == RqID).ToArray();
                foreach (var dryValue in Dry_Req)
                {
                    var RowDry = idc.DryWarehouseCellsDetails.Where(x => x.ID == dryValue.refCell).First();
                    RowDry.Count = RowDry.Count + dryValue.Count;
                    idc.SaveChanges();
                }
                idc.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest] WHERE [refRequest]={0}", RqID);
                
                var Dry_RDRD = DWIR.Where(x => x.Count > 0);
                foreach(var i in Dry_RDRD)
                {
                    var RowDry =
                       idc.DryWarehouseCellsDetails.Where(x => x.ID == i.ValueID).First();
                    RowDry.Count = RowDry.Count - i.Count;
                    // Unit, value text and cell-info reference are copied from the dry cell into
                    // the reservation row.
                    DWValuesinRequest dir = new DWValuesinRequest
                    {
                        Count = i.Count,
                        ID = Guid.NewGuid(),
                        refCell = i.ValueID,
                        refDryWarehouse = RowDry.refDryWareHouse,
                        refRequest = RqID,
                        Value = RowDry.Value,
                        edIzm = RowDry.EdIzm,
                        refCellinfo=RowDry.refDryWareHouseCellsInfo,
                        Status = "-"
                    };
                    idc.DWValuesinRequest.Add(dir);
                    idc.SaveChanges();
                }
                idc.Dispose();
            }
            // Success is reported only after every item has been saved. Early returns above report
            // failure with a message instead.
            return new RespData
            {
                IsDone = true,
                Message = "ok"
            };
        }
    }
}
