/*
 * Order page for one trade point: Page_Load checks tpid and renders one number input per stocked
 * refrigerator flavour and per dry warehouse cell, each capped at that row's Count and tagged with
 * its row ID. Those IDs and counts come back to the CreateNewRequest page method. It rejects the
 * order if any row would go negative, then inserts a Requests row and one line item per positive
 * count, subtracting each count from its source row.
 */
using System;

using System.Linq;

using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TradePointsPages
{
    public partial class _default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Postbacks return before the role checks; the page content is built only on the first
            // load.
            if (IsPostBack)
            {
                return; 
            }

            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("../login.aspx");
                return;
            }
            if (!User.IsInRole("SalesManager"))
            {
                Response.Redirect("../login.aspx");
                return;
            }
            // A missing tpid or one that is not a valid Guid sends the user back to
            // SelectTradePoint.aspx.
            if (Request["tpid"] == null)
            {
                Response.Redirect("SelectTradePoint.aspx"); 
                return;
            }
            Guid TpId;
            if (!Guid.TryParse(Request["tpid"], out TpId))
            {
                Response.Redirect("SelectTradePoint.aspx"); 
                return;
            }

            // Exposes the parsed trade point ID in a hidden div's data-tp attribute; Guid.ToString
            // yields only hex digits and hyphens, so no encoding is applied.
            TPID.Text = @"<div style=""display:none"" data-tp=""" + TpId.ToString() + @""" id=""TPID""></div>";
            using (var db = new NORDEVIKEntities())
            {
                // Keeps this trade point's cells whose flavour has a non-empty name and a positive
                // Count, sorted by flavour; Include loads each section in the same query.
                var data = db.TradePointsInCell.Include("RefregeratorDepoSectionsInfo")
                    .Where(x => x.RefTrafePoint == TpId && x.RefregeratorDepoSectionsInfo.FlavorName.Length > 0 && x.RefregeratorDepoSectionsInfo.Count>0)
                    .OrderBy(x => x.RefregeratorDepoSectionsInfo.FlavorName).ToList();

                foreach (var i in data)
                {
                    // data-rowid carries the section ID that CreateNewRequest receives as RID, and
                    // max limits the input to the current Count.
                    FlavorShowData.Text += "<div  class=\"FlavorContainer\" > " + HttpUtility.HtmlEncode(i.RefregeratorDepoSectionsInfo.FlavorName) +
                                           @"<br/><input data-rowid=""" + i.RefregeratorDepoSectionsInfo.ID + @""" type=""number"" min=""0"" max=""" + i.RefregeratorDepoSectionsInfo.Count + @""" " +
                                           @" class=""flat mv""  />   </div>";
                }

                var SkladInfo =
                    db.TradepointsinDrywarehouse.Where(x => x.TradePointID == TpId).ToList();
                var Svalues = new DryWarehouseCellsDetails[0];
                // For each dry warehouse linked to the trade point, all its cells are appended;
                // Svalues is reassigned each pass, so two linked warehouses give both sets of
                // rows.
                foreach (var i in SkladInfo)
                {
                    var Sklad = i.refDryWarehouse; 
                    Svalues = db.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == Sklad).ToArray();
                    foreach (var j in Svalues)
                    {
                        // data-r carries the cell ID that CreateNewRequest receives as ValueID.
                        ZTableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(j.Value) + @"</td><td> <input   data-r=""" + j.ID + @""" type=""number"" min=""0"" max=""" + j.Count + @"""  class=""flat dwc""  /></td><td>" + HttpUtility.HtmlEncode(j.EdIzm) + @"</td></tr>";
                    }
                }
                db.Dispose();
            }
        }
        [WebMethod]
        public static RespData CreateNewRequest(string Comment, DrWinRequestData[] DWIR, RDinRequestData[] RDRD,Guid TPID) {
            // Callers outside the SalesManager role get IsDone false with message "ACD" and
            // nothing is written.
            if (!HttpContext.Current.User.IsInRole("SalesManager")) return new RespData() { IsDone = false, Message = "ACD" };

            // Fails only when neither array has a positive count; for example, DWIR counts [0,0]
            // with RDRD [2] goes on.
            if (DWIR.Where(x => x.Count > 0).Count() == 0)
            {
                if (RDRD.Where(x => x.Count > 0).Count() == 0)
                {
                    return new RespData() {IsDone = false, Message = "Заявка не отправлена."};
                }
            }
            using (var db = new NORDEVIKEntities())
            {
                var uName = HttpContext.Current.User.Identity.Name; 
                // First throws when no row matches, so an unknown user or TPID ends the call with
                // an exception instead of a RespData.
                var userAccount = db.aspnet_Users.Where(x => x.UserName == uName).First();
                var Poin = db.TradePoints.Where(x => x.ID == TPID).First();
                // Groups by row ID so duplicate entries are summed before comparing: two entries
                // of 3 against a Count of 5 sum to 6 and reject the order.
                if (RDRD.Where(x => x.Count > 0).GroupBy(x => x.RID).Any(g => db.RefregeratorDepoSectionsInfo.Where(x => x.ID == g.Key).First().Count < g.Sum(x => x.Count))
                    || DWIR.Where(x => x.Count > 0).GroupBy(x => x.ValueID).Any(g => db.DryWarehouseCellsDetails.Where(x => x.ID == g.Key).First().Count < g.Sum(x => x.Count)))
                {
                    return new RespData() { IsDone = false, Message = "Недостаточно товара на складе" };
                }
                // Zero and negative counts are dropped here and never stored or subtracted.
                var RefregeratorValues = RDRD.Where(x => x.Count > 0);
                // создаем новую заявку
                var NewRequest = new Requests();
                NewRequest.TPID = Poin.ID;
                NewRequest.TPNAME = Poin.TradePointName;
                NewRequest.Comment = Comment;
                NewRequest.ID = Guid.NewGuid();
                NewRequest.RequestSendDate = DateTime.Now;
                // For example, trade point "A" and FIO "B" give "A(B)", the sender text
                // SendedRequests shows.
                NewRequest.RequestSender = Poin.TradePointName + "(" + userAccount.FIO + ")";
                // Both statuses start as "new"; SendedRequests hides the request once either
                // becomes "delivery".
                NewRequest.RequestStatus = "new";
                NewRequest.SkladStatus = "new";
                NewRequest.SenderIpAdress = HttpContext.Current.Request.UserHostAddress;
                NewRequest.SenderUserName = uName;

                db.Requests.Add(NewRequest);
                // The request is saved first; each line item points back to it through refRequest
                // = NewRequest.ID.
                db.SaveChanges();

                foreach (var i in RefregeratorValues)
                {
                    var Parent = db.RefregeratorDepoSectionsInfo.Where(x =>x.ID== i.RID).First();
                    // Parent is tracked by the context, so the next SaveChanges writes this
                    // decrement together with the line item.
                    Parent.Count = Parent.Count - i.Count;
                    var RDInRequest = new DepotValueinRequest();
                    RDInRequest.Count = i.Count;
                    RDInRequest.FlavorName = Parent.FlavorName;
                    RDInRequest.ID = Guid.NewGuid();
                    RDInRequest.refCellValue = i.RID;
                    RDInRequest.refDepot = Parent.refDepot;
                    RDInRequest.refRequest = NewRequest.ID;
                    RDInRequest.Status = "-";
                    db.DepotValueinRequest.Add(RDInRequest);
                    // Each line item is saved on its own, so an exception midway leaves earlier
                    // items and decrements already committed.
                    db.SaveChanges();
                }

                var DryWarehouseValues = DWIR.Where(x => x.Count > 0);
                
                foreach (var i in DryWarehouseValues)
                {
                    var Parent =
                        db.DryWarehouseCellsDetails.Where(x => x.ID == i.ValueID).First();

                    Parent.Count = Parent.Count - i.Count;

                    var inRequest = new DWValuesinRequest();
                    inRequest.Count = i.Count;
                    inRequest.ID =Guid.NewGuid();
                    inRequest.refCell = i.ValueID;
                    inRequest.refDryWarehouse = Parent.refDryWareHouse;
                    inRequest.refRequest = NewRequest.ID;
                    inRequest.Value = Parent.Value;
                    inRequest.edIzm = Parent.EdIzm;
                    inRequest.Barcode = Parent.BarCode;
                    // Value, unit, barcode and cell info are copied onto the line item, so it
                    // keeps them as they were when ordered.
                    inRequest.refCellinfo = Parent.refDryWareHouseCellsInfo;  
                    inRequest.Status = "-";

                    db.DWValuesinRequest.Add(inRequest);
                    db.SaveChanges();
                }
                db.Dispose();
                
            }
            // Reached only after the request and all positive line items have been saved.
            return new RespData() {IsDone = true, Message = "ok"};
        }
    }
}
