/*
 * Serves an editor page where a sales manager reopens a request they sent for a trade point and
 * changes its item counts or adds comments. On a first, non-postback load, Page_Load checks the
 * user's role and that they own the request, then writes HTML into four literals: a hidden
 * paragraph with the request ID, number inputs for refrigerator-depot flavor cells, table rows for
 * dry-warehouse cells, and comment blocks built from a template. The inputs carry cell IDs in
 * data-rowid and data-r, the same IDs that SaveChanges looks up through RID and ValueID.
 * AddComment and SaveChanges are static page methods that check role and ownership again on their
 * own. SaveChanges puts the request's current counts back into stock, deletes its rows, then
 * subtracts the new counts and inserts fresh rows, so stock and request rows are changed together.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using DevData;

namespace NORDEVIK.TradePointsPages
{
    public partial class RequestEditor : System.Web.UI.Page
    {
        /// <summary>
        /// Receives one labelled number input per flavor cell of the request's trade point.
        /// </summary>
        protected Literal FlavorShowData;
        /// <summary>
        /// Receives one table row per dry-warehouse cell linked to the trade point.
        /// </summary>
        protected Literal ZTableContent;
        /// <summary>
        /// Receives a hidden paragraph holding the request ID for the page's script.
        /// </summary>
        protected Literal ParamContainer;
        /// <summary>
        /// Receives the request's comments, one filled template per comment.
        /// </summary>
        protected Literal DiscusControl;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("../login.aspx");
                return;
            }

            // An authenticated user without the SalesManager role is sent to the login page as
            // well.
            if (!User.IsInRole("SalesManager"))
            {
                Response.Redirect("../login.aspx");
                return;
            }

            // The literals are filled only on the first load of the page.
            if (IsPostBack)
                return;

            Guid requestID;

            // A missing or malformed rid sends the user back to the list of sent requests.
            if (!Guid.TryParse(Request.QueryString["rid"], out requestID))
            {
                Response.Redirect("SendedRequests.aspx");
                return;
            }

            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                // The owner check ignores case. First throws if no request has this ID.
                if (!String.Equals(DB.Requests.Where(x => x.ID == requestID).First().SenderUserName, User.Identity.Name, StringComparison.OrdinalIgnoreCase))
                {
                    Response.Redirect("SendedRequests.aspx");
                    return;
                }
                // Value throws if the request has no trade point.
                Guid RefTadePoint = DB.Requests.Where(x => x.ID == requestID).First().TPID.Value;

                string UserName = User.Identity.Name;

                var us = DB.aspnet_Users.Where(x => x.UserName == UserName).First();

                ParamContainer.Text = "<p style=\"display:none\" id=\"ParamContainer\">" + requestID.ToString() + "</p>";

                // Only cells of this trade point that have a flavor name and positive stock are
                // shown, sorted by flavor name. Include loads the section info in the same query.
                var cells = DB.TradePointsInCell.Include("RefregeratorDepoSectionsInfo").Where(x => x.RefTrafePoint == RefTadePoint
                                        && x.RefregeratorDepoSectionsInfo.FlavorName.Length > 0
                                        && x.RefregeratorDepoSectionsInfo.Count > 0).OrderBy(x => x.RefregeratorDepoSectionsInfo.FlavorName).ToList();

                // The request's depot rows are loaded once, and the loop below matches them in
                // memory by cell ID.
                var req = DB.DepotValueinRequest.Where(x => x.refRequest == requestID).ToArray();

                foreach (var rw in cells)
                {
                    var cellid = rw.RefregeratorDepoSectionsInfo.ID;
                    // A cell already in the request gets its stored count as the value. Other
                    // cells get an empty input. The max attribute is the stock left after this
                    // request's own share was taken. The server check in SaveChanges adds that
                    // share back: for stock 7 with 3 held, it allows up to 10.
                    if (req.Where(x => x.refCellValue == cellid).Count() > 0)
                    {
                        FlavorShowData.Text = FlavorShowData.Text + "<div  class=\"FlavorContainer\" > " + HttpUtility.HtmlEncode(rw.RefregeratorDepoSectionsInfo.FlavorName) + "<br/><input data-rowid=\"" + rw.RefregeratorDepoSectionsInfo.ID + "\" type=\"number\" min=\"0\" max=\"" + rw.RefregeratorDepoSectionsInfo.Count + "\"  class=\"flat mv\" value=\"" + req.Where(x => x.refCellValue == cellid).First().Count.ToString() + "\" />   </div>";
                    }
                    else
                    {
                        FlavorShowData.Text = FlavorShowData.Text + "<div  class=\"FlavorContainer\" > " + HttpUtility.HtmlEncode(rw.RefregeratorDepoSectionsInfo.FlavorName) + "<br/><input data-rowid=\"" + rw.RefregeratorDepoSectionsInfo.ID + "\" type=\"number\" min=\"0\" max=\"" + rw.RefregeratorDepoSectionsInfo.Count + "\"  class=\"flat mv\"  />   </div>";
                    }
                }

                var Dry_Req = DB.DWValuesinRequest.Where(x => x.refRequest == requestID).ToArray();
                var SkladInfo = DB.TradepointsinDrywarehouse.Where(x => x.TradePointID == RefTadePoint).ToList();

                // Overwritten for each warehouse and only read inside that warehouse's loop.
                DryWarehouseCellsDetails[] allDryData = new DryWarehouseCellsDetails[0];

                // Rows are appended warehouse by warehouse, and within a warehouse in query order.
                foreach (var st in SkladInfo)
                {
                    var SkladID = st.refDryWarehouse;
                    allDryData = DB.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == SkladID).ToArray();
                    foreach (var c in allDryData)
                    {
                        var cellid = c.ID;
                        if (Dry_Req.Where(x => x.refCell == cellid).Count() > 0)
                        {
                            ZTableContent.Text = ZTableContent.Text + "<tr><td>" + HttpUtility.HtmlEncode(c.Value) + "</td><td> <input   data-r=\"" + c.ID + "\" type=\"number\" min=\"0\" max=\"" + c.Count + "\"  class=\"flat dwc\" value=\"" + Dry_Req.Where(x => x.refCell == cellid).First().Count.ToString() + "\" /></td><td>" + HttpUtility.HtmlEncode(c.EdIzm) + "</td></tr>";
                        }
                        else
                        {
                            ZTableContent.Text = ZTableContent.Text + "<tr><td>" + HttpUtility.HtmlEncode(c.Value) + "</td><td> <input   data-r=\"" + c.ID + "\" type=\"number\" min=\"0\" max=\"" + c.Count + "\"  class=\"flat dwc\"  /></td><td>" + HttpUtility.HtmlEncode(c.EdIzm) + "</td></tr>";
                        }
                    }
                }

                // Comments are listed oldest first.
                var discus = DB.RequestsComments.Where(x => x.refRequest == requestID).OrderBy(x => x.SendDate).ToArray();

                // The template is read once per load from the Templates folder next to the page.
                // It is then copied and its placeholders are filled for each comment.
                string DiscusTemplate = System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath(".") + "\\Templates\\DiscusControl.html");
                foreach (var re in discus)
                {
                    var TemplateControl = DiscusTemplate;
                    TemplateControl = TemplateControl.Replace("{Sender}", HttpUtility.HtmlEncode(re.Sender));
                    // The header placeholder is always cleared.
                    TemplateControl = TemplateControl.Replace("{Header}", "");
                    // Date and time are shown on two lines in the server culture's short formats.
                    TemplateControl = TemplateControl.Replace("{SendDate}", re.SendDate.ToShortDateString() + "<br/>" + re.SendDate.ToShortTimeString());
                    TemplateControl = TemplateControl.Replace("{Content}", HttpUtility.HtmlEncode(re.CommentText));
                    DiscusControl.Text += TemplateControl;
                }
            }
        }

        /// <summary>
        /// Validates the role and a length of 1 to 500 characters, then checks ownership before it
        /// stores the comment. A null CommentText throws at the length check.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData AddComment(string CommentText, Guid RequestID)
        {
            if (!HttpContext.Current.User.IsInRole("SalesManager")) return new RespData() { IsDone = false, Message = "ACD" };
            if (CommentText.Length > 500)
            {
                return new RespData() { IsDone = false, Message = "Слишком длинное сообщение" };
            }

            if (CommentText.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Коментарий не может быть пустым" };
            }

            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                string userName = HttpContext.Current.User.Identity.Name;

                // This user's FIO value is stored as the comment's Sender.
                var user = DB.aspnet_Users.Where(x => x.UserName == userName).First();

                if (!String.Equals(DB.Requests.Where(x => x.ID == RequestID).First().SenderUserName, userName, StringComparison.OrdinalIgnoreCase))
                {
                    return new RespData() { IsDone = false, Message = "ACD" };
                }
                var id = DB.Requests.Where(x => x.ID == RequestID).First().TPID.Value;
                var owner = DB.TradePoints.Where(x => x.ID == id).First();

                RequestsComments RQCm = new RequestsComments();
                RQCm.CommentText = CommentText;
                RQCm.ID = Guid.NewGuid();
                RQCm.refRequest = RequestID;
                // Server local time; the editor page orders comments by this value.
                RQCm.SendDate = DateTime.Now;
                RQCm.Sender = user.FIO;
                RQCm.SenderAdress = HttpContext.Current.Request.UserHostAddress;
                RQCm.SenderUserName = user.UserName;

                DB.RequestsComments.Add(RQCm);
                DB.SaveChanges();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }

        /// <summary>
        /// Runs its checks in this order: at least one positive count, the request exists, the
        /// caller owns it, neither status is "delivery", and a trade point is set. Only then does
        /// it change stock.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData SaveChanges(Guid RqID, DrWinRequestData[] DWIR, RDinRequestData[] RDRD)
        {
            if (!HttpContext.Current.User.IsInRole("SalesManager")) return new RespData() { IsDone = false, Message = "ACD" };
            // Rejected when neither array has a positive count, so an edit cannot empty the
            // request completely.
            if ((DWIR.Where(x => x.Count > 0).Count() == 0) && (RDRD.Where(x => x.Count > 0).Count() == 0))
            {
                return new RespData() { IsDone = false, Message = "Заявка не отправлена." };
            }

            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                var request = DB.Requests.Where(x => x.ID == RqID).ToList();
                if (request.Count == 0)
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найдена указанная заявка" };
                }

                if (!String.Equals(request[0].SenderUserName, System.Web.HttpContext.Current.User.Identity.Name, StringComparison.OrdinalIgnoreCase))
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "ACD" };
                }

                if ((request[0].RequestStatus == "delivery") || (request[0].SkladStatus == "delivery"))
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Указанную заявку запрещено редактировать" };
                }

                string UserName = System.Web.HttpContext.Current.User.Identity.Name;
                var us = DB.aspnet_Users.Where(x => x.UserName == UserName).First();
                if (request[0].TPID == null)
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Не указана торговая точка" };
                }

                Guid RefTradePoint = request[0].TPID.Value;
                var tpoint = DB.TradePoints.Where(x => x.ID == RefTradePoint).First();

                // Entries with zero or negative counts are dropped. Their cells get no new row
                // after the delete, which removes them from the request. This query is deferred
                // and is evaluated again by the insert loop.
                var rdnew=RDRD.Where(x => x.Count > 0);

                // Entries are grouped by cell so duplicate IDs are summed. The available amount is
                // current stock plus what this request already holds in that cell. Example: stock
                // 7, held 3, requested 4 + 5 = 9 passes because 10 is not below 9, but a request
                // for 11 is rejected. Dry cells are checked the same way.
                if (rdnew.GroupBy(x => x.RID).Any(g => DB.RefregeratorDepoSectionsInfo.Where(x => x.ID == g.Key).First().Count + DB.DepotValueinRequest.Where(x => x.refRequest == RqID && x.refCellValue == g.Key).ToArray().Sum(x => x.Count) < g.Sum(x => x.Count))
                    || DWIR.Where(x => x.Count > 0).GroupBy(x => x.ValueID).Any(g => DB.DryWarehouseCellsDetails.Where(x => x.ID == g.Key).First().Count + DB.DWValuesinRequest.Where(x => x.refRequest == RqID && x.refCell == g.Key).ToArray().Sum(x => x.Count) < g.Sum(x => x.Count)))
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Недостаточно товара на складе" };
                }

                // Each held count is returned to its cell before the rows are deleted, and it is
                // saved row by row.
                var req = DB.DepotValueinRequest.Where(x => x.refRequest == RqID).ToArray();
                foreach(var it in req)
                {
                    RefregeratorDepoSectionsInfo RowDepo = DB.RefregeratorDepoSectionsInfo.Where(x => x.ID == it.refCellValue).First();
                    RowDepo.Count += it.Count;
                    DB.SaveChanges();
                }

                req = null;

                // The delete runs as direct SQL against the database, not through tracked
                // entities.
                DB.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DepotValueinRequest] WHERE [refRequest]={0}", RqID);

                // Each positive entry takes its count from the cell and gets a new row with the
                // cell's flavor name and depot. Duplicate IDs give separate rows.
                foreach (var i in rdnew)
                {
                    RefregeratorDepoSectionsInfo RowDepo = DB.RefregeratorDepoSectionsInfo.Where(x => x.ID == i.RID).First();
                    RowDepo.Count -= i.Count;

                    DepotValueinRequest newItem = new DepotValueinRequest();
                    newItem.Count = i.Count;
                    newItem.FlavorName = RowDepo.FlavorName;
                    newItem.ID = Guid.NewGuid();
                    newItem.refCellValue = i.RID;
                    newItem.refDepot = RowDepo.refDepot;
                    newItem.refRequest = RqID;
                    newItem.Status = "-";

                    DB.DepotValueinRequest.Add(newItem);
                    DB.SaveChanges();
                }




                // The dry-warehouse rows go through the same steps: restore stock, delete, then
                // insert.
                var Dry_Req = DB.DWValuesinRequest.Where(x => x.refRequest == RqID).ToArray();
                foreach (var dryValue in Dry_Req)
                {
                    var RowDry=DB.DryWarehouseCellsDetails.Where(x => x.ID == dryValue.refCell).First();
                    RowDry.Count +=dryValue.Count;
                    DB.SaveChanges();
                }
                DB.Database.ExecuteSqlCommand("DELETE FROM [skladban_nordevik].[dbo].[DWValuesinRequest] WHERE [refRequest]={0}", RqID);

                // Same positive-count filter as rdnew, and also deferred.
                var dwir = DWIR.Where(x => x.Count > 0);
                foreach (var i in dwir)
                {

                    DryWarehouseCellsDetails RowDry = DB.DryWarehouseCellsDetails.Where(x => x.ID == i.ValueID).First();
                    RowDry.Count = RowDry.Count - i.Count;


                    DWValuesinRequest dinrq = new DWValuesinRequest();
                    dinrq.Count = i.Count;
                    dinrq.ID = Guid.NewGuid();
                    dinrq.refCell = i.ValueID;
                    // The warehouse, value, unit and cell-info references are copied from the
                    // cell, so the request row keeps them as they are at save time.
                    dinrq.refDryWarehouse = RowDry.refDryWareHouse;
                    dinrq.refRequest = RqID;
                    dinrq.Value = RowDry.Value;
                    dinrq.edIzm = RowDry.EdIzm;
                    dinrq.refCellinfo = RowDry.refDryWareHouseCellsInfo;
                    dinrq.Status = "-";

                    DB.DWValuesinRequest.Add(dinrq);
                    DB.SaveChanges();
                }

                DB.Dispose();
            }

            // Success is reported only after every depot and dry-warehouse row has been saved.
            return new RespData() { IsDone = true, Message = "ok" };
        }



    }
}
