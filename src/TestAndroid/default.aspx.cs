/*
 * Lets a sales manager order goods for a trade point. Page_Load runs only on the first GET. A
 * visitor who is not signed in and has a t ticket is signed in and sent to trade-point selection.
 * Everyone else must be in SalesManager and pass a valid tpid. The page then renders number inputs
 * whose max is the current stock and whose data attributes hold the row ids that CreateNewRequest
 * later receives as RID and ValueID. GetToken issues the ticket after a password check.
 * CreateNewRequest re-checks stock, records the request, and deducts the quantities.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web.Services;


namespace NORDEVIK.TestAndroid
{
    public partial class _default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Guid TpId;
            // Postbacks skip both the sign-in and the markup building.
            if (IsPostBack) return;
            // A visitor who is not signed in and has no t falls through to the role check below,
            // which fails and redirects to acd.aspx.
            if (User.Identity.IsAuthenticated == false)
            {
                string UserName = "";
                if (Request["t"] != null)
                {
                    // t is the ticket GetToken issued after the password check (not the user id itself); a wrong or expired one finds no user
                    Guid uid = Guid.Empty;
                    // A decrypt or parse failure, or an expired ticket, leaves uid as Guid.Empty,
                    // and the lookup below runs with that value.
                    try { var ticket = FormsAuthentication.Decrypt(Request["t"]); if (ticket != null && !ticket.Expired) uid = Guid.Parse(ticket.Name); }
                    catch (Exception) { }
                    using (NORDEVIKEntities D = new NORDEVIKEntities())
                    {
                        var Users = D.aspnet_Users.Where(x => x.UserId == uid).ToList();
                        if (Users.Count == 0)
                        {
                            D.Dispose();
                            Response.Redirect("acd.aspx");
                            return;
                        }

                        UserName = Users[0].UserName;
                        D.Dispose();
                    }
                    // The cookie is not persistent. User on this request is not updated by it,
                    // which is why the role check waits for the next request after the redirect.
                    FormsAuthentication.SetAuthCookie(UserName, false);
                    Response.Redirect("SelectTradePoint.aspx");
                    return;
                }
              
            }

            if (User.IsInRole("SalesManager") == false)
            {
                Response.Redirect("acd.aspx");
                return;
            }
            // A missing or unparsable tpid sends the user back to choose a trade point.
            if (Request["tpid"] == null)
            {
                Response.Redirect("SelectTradePoint.aspx");
                return;
            }
            if (Guid.TryParse(Request["tpid"], out TpId) == false)
            {
                Response.Redirect("SelectTradePoint.aspx");
                return;
            }

             // The hidden div hands the trade point id to page script through data-tp. TpId is a
             // parsed Guid, so its text is hex digits and dashes.
             TPID.Text= "<div style=\"display:none\" data-tp=\"" + TpId + "\" id=\"TPID\"></div>";
            using (NORDEVIKEntities DAL = new NORDEVIKEntities())
            {
                // First throws when no trade point has this id.
                _TPText.InnerText = DAL.TradePoints.Where(x => x.ID == TpId).First().TradePointName;
                // Keeps only cells with a non-empty flavor name and stock above zero, sorted by
                // flavor. Include loads the related section, so the loop needs no further queries.
                var FData = DAL.TradePointsInCell.Include("RefregeratorDepoSectionsInfo").Where(x => x.RefTrafePoint == TpId && x.RefregeratorDepoSectionsInfo.FlavorName.Length > 0 && x.RefregeratorDepoSectionsInfo.Count>0).OrderBy(x=>x.RefregeratorDepoSectionsInfo.FlavorName).ToList();
                foreach (var V in FData)
                {
                    // Each flavor becomes an input whose max is the stock; for example, a Count of
                    // 12 gives max="12". The flavor name is HTML-encoded.
                    FlavorShowData.Text = FlavorShowData.Text + "<div  class=\"FlavorContainer\" > <b>" + HttpUtility.HtmlEncode(V.RefregeratorDepoSectionsInfo.FlavorName) + "</b><br/><input data-rowid=\"" + V.RefregeratorDepoSectionsInfo.ID + "\" type=\"number\" min=\"0\" max=\""+V.RefregeratorDepoSectionsInfo.Count+"\"  class=\"flat mv\"  />   </div>";
                }

                var SkladInfo = DAL.TradepointsinDrywarehouse.Where(x => x.TradePointID == TpId).ToList();
                // Svalues is replaced for each linked warehouse while rows keep being appended.
                // Two linked warehouses therefore produce rows from both, in query order.
                DryWarehouseCellsDetails[] Svalues = new DryWarehouseCellsDetails[] { };
                foreach (var Sklad in SkladInfo)
                {
                    Guid SkladID = Sklad.refDryWarehouse;
                    Svalues = DAL.DryWarehouseCellsDetails.Where(x => x.refDryWareHouse == SkladID).ToArray();
                    foreach (var V in Svalues)
                    {
                        ZTableContent.Text = ZTableContent.Text + "<tr><td><b>" + HttpUtility.HtmlEncode(V.Value) + "</b></td><td> <input   data-r=\"" + V.ID + "\" type=\"number\" min=\"0\" max=\""+V.Count+"\"  class=\"flat dwc\"  /></td><td>" + HttpUtility.HtmlEncode(V.EdIzm) + "</td></tr>";
                    }
                }
                DAL.Dispose();

               
            }

        }
        /// <summary>
        /// Validates and stores an order. It returns IsDone false with a message for a missing
        /// role, an empty order, or insufficient stock. Otherwise it saves a Requests row plus one
        /// line per positive quantity, reducing stock by each.
        /// </summary>
        [WebMethod]
        public static RespData CreateNewRequest(string Comment,DrWinRequestData[] DWIR, RDinRequestData[] RDRD, Guid TPID)
        {
            // A caller who is not a sales manager gets the message "ACD" and nothing is written.
            if (!HttpContext.Current.User.IsInRole("SalesManager")) return new RespData() { IsDone = false, Message = "ACD" };
          
            var params_M = new { TPID = TPID };

            // The order is rejected only when neither array has a count above zero, e.g. all
            // inputs left at 0.
            if ((from x in DWIR where x.Count > 0 select x).Count() == 0)
            {
                if ((from x in RDRD where x.Count > 0 select x).Count() == 0)
                { 
                return new RespData { IsDone = false, Message = "Заявка не отправлена." };
                }
            }
            
           
            using (NORDEVIKEntities D = new NORDEVIKEntities())
            {
                var username = HttpContext.Current.User.Identity.Name;
                var Usr = D.aspnet_Users.Where(x => x.UserName == username).First();
                var TP= D.TradePoints.Where(x => x.ID == params_M.TPID).First();
                // Positive lines are grouped by row id and their sum is compared with the stored
                // stock. Lines of 3 and 4 for a row holding 6 fail because 7 > 6. First throws if
                // an id does not exist.
                if (RDRD.Where(x => x.Count > 0).GroupBy(x => x.RID).Any(g => D.RefregeratorDepoSectionsInfo.Where(x => x.ID == g.Key).First().Count < g.Sum(x => x.Count))
                    || DWIR.Where(x => x.Count > 0).GroupBy(x => x.ValueID).Any(g => D.DryWarehouseCellsDetails.Where(x => x.ID == g.Key).First().Count < g.Sum(x => x.Count)))
                {
                    D.Dispose();
                    return new RespData { IsDone = false, Message = "Недостаточно товара на складе" };
                }
                // This query is deferred and only enumerated by the loop below.
                var ProductData = from x in RDRD where x.Count>0 select x;
                Requests NewRequest = new Requests();
                NewRequest.TPID = TP.ID;
                NewRequest.TPNAME = TP.TradePointName;
                NewRequest.Comment = Comment;
                NewRequest.ID = Guid.NewGuid();
                NewRequest.RequestSendDate = DateTime.Now;
                NewRequest.RequestSender = TP.TradePointName +"("+Usr.FIO+")";
                // The request starts as "new" for both statuses, while each line gets "-".
                NewRequest.RequestStatus = "new";
                NewRequest.SkladStatus = "new";
                NewRequest.SenderIpAdress = HttpContext.Current.Request.UserHostAddress;
                NewRequest.SenderUserName = username;
                D.Requests.Add(NewRequest);
                // The request is saved before its lines, and every SaveChanges below commits on
                // its own. An exception partway leaves the request and the lines saved so far in
                // the database.
                D.SaveChanges();
                foreach (var i in ProductData)
                {
                    RefregeratorDepoSectionsInfo RDSi = D.RefregeratorDepoSectionsInfo.Where(x => x.ID == i.RID).First();
                    // Stock is reduced by the ordered amount, which the check above compared
                    // against stock at that moment.
                    RDSi.Count = RDSi.Count - i.Count;
                    DepotValueinRequest DVR = new DepotValueinRequest();
                    DVR.Count = i.Count;
                    // The flavor name and depot are copied onto the line, so it keeps them as they
                    // were when ordered.
                    DVR.FlavorName = RDSi.FlavorName;
                    DVR.ID = Guid.NewGuid();
                    DVR.refCellValue = i.RID;
                    DVR.refDepot = RDSi.refDepot;
                    DVR.refRequest = NewRequest.ID;                        
                    DVR.Status = "-";
                    D.DepotValueinRequest.Add(DVR);
                    D.SaveChanges();
                    
                }

              var  DryWarehouseValues = from y in DWIR where y.Count > 0  select y;
                foreach(var i in DryWarehouseValues){
                    DryWarehouseCellsDetails DWD  = D.DryWarehouseCellsDetails.Where(x => x.ID == i.ValueID).First();
                    // The dry-warehouse cell is reduced in the same way as the flavor rows.
                    DWD.Count = (DWD.Count - i.Count);
                    DWValuesinRequest DVR = new DWValuesinRequest();
                    DVR.Count = i.Count;
                    DVR.ID = Guid.NewGuid();
                    DVR.refCell = i.ValueID;
                    DVR.refDryWarehouse = DWD.refDryWareHouse;
                    DVR.refRequest = NewRequest.ID;
                    // Value, unit, barcode and cell-info reference are copied from the cell onto
                    // the line.
                    DVR.Value = DWD.Value;
                    DVR.edIzm = DWD.EdIzm;
                    DVR.Barcode = DWD.BarCode ;
                    DVR.refCellinfo = DWD.refDryWareHouseCellsInfo;
                    DVR.Status = "-";
                    D.DWValuesinRequest.Add(DVR);
                    D.SaveChanges();
                }

                D.Dispose();

                return new RespData { IsDone = true, Message = "ok" };
            }
        }

        /// <summary>
        /// Returns, in Message, the ticket that default.aspx accepts as t when the membership
        /// password check passes. Otherwise it returns IsDone false with an error text.
        /// </summary>
        [WebMethod]
        public static RespData GetToken(string UserName,string Pass)
        {
            RespData ret = new RespData();
            if (Membership.ValidateUser(UserName, Pass))
            {
               
                // The name is lower-cased so it can match LoweredUserName.
                var Rap = new { Uname = UserName.ToLower() };

                using (NORDEVIKEntities D = new NORDEVIKEntities())
                {
                    // First throws if the validated name has no aspnet_Users row.
                    var UserInfo = D.aspnet_Users.Where(x => x.LoweredUserName == Rap.Uname).First();

                    ret.IsDone = true;
                    // a signed, expiring forms ticket of the user id, URL-encoded for default.aspx?t=
                    ret.Message = HttpUtility.UrlEncode(FormsAuthentication.GetAuthCookie(UserInfo.UserId.ToString(), false).Value);
                    D.Dispose();
                }

            }
            else
            {
                ret.IsDone = false;
                // The same text is returned whether the name or the password is wrong.
                ret.Message = "Неправильное имя пользователя или пароль";
            }

            return ret;
        }
    }
}
