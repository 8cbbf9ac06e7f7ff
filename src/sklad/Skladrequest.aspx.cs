/*
 * Lets a user in the "sklad" role build a request for the trade point given by the "tp" query
 * value. On load the page renders a number input for each stocked refrigerator section and for
 * each cell of the dry warehouses linked to that trade point. Each input is capped at the current
 * stock and tagged with its row id. The static page method CreateNewRequest then receives
 * quantities keyed by section and cell ids. It saves a Requests row, then for each positive
 * quantity deducts it from the stock row and adds a line tied to that request.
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
using System.Data.SqlClient;
using System.Web.Services;
using System.Collections.Generic;
using BarcodeLib;
namespace NORDEVIK.sklad
{
    public partial class SendRequest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect(string) ends the response, so the checks below only run for
            // signed-in users in the role.
            if (User.Identity.IsAuthenticated == false) Response.Redirect("../login.aspx");

            if (User.IsInRole("sklad") == false) Response.Redirect("../login.aspx");
            if (Request["tp"] == null) Response.Redirect("SelectTradepoint.aspx");

            Guid Tpid;
            // A malformed "tp" value redirects before any query runs.
            if (Guid.TryParse(Request["tp"], out Tpid) == false) Response.Redirect("SelectTradepoint.aspx");
            using (NORDEVIKEntities entitys = new NORDEVIKEntities())
            {
                // Only sections with a non-empty flavor name and positive count are listed, sorted
                // by flavor name; Include loads each section in the same query.
                List<TradePointsInCell> tpCells = entitys.TradePointsInCell.Include("RefregeratorDepoSectionsInfo")
                    .Where(x => x.RefTrafePoint == Tpid && x.RefregeratorDepoSectionsInfo.FlavorName.Length > 0 && x.RefregeratorDepoSectionsInfo.Count>0).OrderBy(x=>x.RefregeratorDepoSectionsInfo.FlavorName).ToList();
                // Exposes the trade point id in the markup as data-r on a hidden element.
                _TPID.Text = "<div id=\"TPID\" style=\"display:none\" data-r=\""+Tpid+"\"></div>";
            
                foreach (var item in tpCells)
                {
                    // Each input starts at 0, with max set to the section's stock, for example 12
                    // when Count is 12.
                    FlavorShowData.Text += "<div  class=\"FlavorContainer\" > " + item.RefregeratorDepoSectionsInfo.FlavorName + "<br/><input data-rowid=\""+item.RefregeratorDepoSectionsInfo.ID+"\" type=\"number\" min=\"0\" max=\"" + item.RefregeratorDepoSectionsInfo.Count + "\"  class=\"flat mv\" value=\"0\" />   </div>";
                }


                List<TradepointsinDrywarehouse> tpWarehouses= entitys.TradepointsinDrywarehouse.Where(x => x.TradePointID == Tpid).ToList();
                DryWarehouseCellsDetails[] cells=new DryWarehouseCellsDetails[0];
                    // Every cell of every linked warehouse gets a row, including cells whose count
                    // is zero.
                    foreach (var item in tpWarehouses)
                    { 
                    Guid SkladID=item.refDryWarehouse;
                    cells=entitys.DryWarehouseCellsDetails.Where(x=>x.refDryWareHouse==SkladID).ToArray();
                        foreach (var cell in cells)
                        {
                        ZTableContent.Text += "<tr><td>"+cell.Value+"</td><td> <input   data-r=\"" + cell.ID + "\" type=\"number\" min=\"0\" max=\"" +cell.Count+ "\"  class=\"flat dwc\" value=\"0\" /></td><td>"+cell.EdIzm+"</td></tr>";
                        }
                    }
                entitys.Dispose();
            }
        }
        /// <summary>
        /// Page method callable from client script; the result reports success in IsDone and a
        /// message.
        /// </summary>
        [WebMethod]
        public static RespData CreateNewRequest(string Comment, DrWinRequestData[] DWIR, RDinRequestData[] RDRD,Guid TPID)
        {
            
            // The request is refused only when neither array has a positive count; one flavor with
            // Count 2 and all warehouse counts 0 still proceeds.
            if(DWIR.Where(x=>x.Count>0).Count()==0)
            {
                if (RDRD.Where(x => x.Count > 0).Count() == 0)
                {
                    return new RespData() { IsDone = false, Message = "Заявка не отправлена." };
                }
            }
          
            using (var entitys = new NORDEVIKEntities())
            {

                string UserName = HttpContext.Current.User.Identity.Name;
                // First() throws if the signed-in user or the trade point id has no row.
                var senderUser = entitys.aspnet_Users.Where(x => x.UserName == UserName).First();
                var tradePoint = entitys.TradePoints.Where(x => x.ID == TPID).First();
                var flavorItems = RDRD.Where(x => x.Count > 0);

                Requests newrequest = new Requests();
                newrequest.Comment = Comment;
                newrequest.ID = Guid.NewGuid();
                newrequest.RequestSendDate = DateTime.Now;
                // Combines trade point name and the user's FIO, e.g. "Centre(Ivanov)".
                newrequest.RequestSender = tradePoint.TradePointName + "(" + senderUser.FIO + ")";
                newrequest.RequestStatus = "new";
                newrequest.SkladStatus = "new";
                newrequest.SenderIpAdress = HttpContext.Current.Request.UserHostAddress;
                newrequest.SenderUserName = UserName;
                
                newrequest.TPID = TPID;
                newrequest.TPNAME = tradePoint.TradePointName;
                entitys.Requests.Add(newrequest);
                // The request is saved before its lines, and every line is saved on its own. A
                // failure mid-loop keeps the request and earlier deductions.
                entitys.SaveChanges();
                foreach (var item in flavorItems)
                {
                    var section = entitys.RefregeratorDepoSectionsInfo.Where(x => x.ID == item.RID).First();
                    // A section holding 10 with a requested 3 is left at 7.
                    section.Count = section.Count-item.Count;
                    DepotValueinRequest depotValue = new DepotValueinRequest();
                    depotValue.Count = item.Count;
                    // Flavor name and depot are copied so the line keeps them independently of the
                    // section.
                    depotValue.FlavorName = section.FlavorName;
                    depotValue.ID = Guid.NewGuid();
                    depotValue.refCellValue = item.RID;
                    depotValue.refDepot = section.refDepot;
                    depotValue.refRequest = newrequest.ID;
                    depotValue.Status = "-";
                    entitys.DepotValueinRequest.Add(depotValue);
                    entitys.SaveChanges();
                }
                var dwItems = DWIR.Where(x => x.Count > 0);


                foreach (var item in dwItems)
                {
                    // Looks up the cell by ValueID; First() throws for an unknown id.
                    var cellValue = entitys.DryWarehouseCellsDetails.Where(x => x.ID == item.ValueID).First();
                    cellValue.Count = cellValue.Count - item.Count;
                    DWValuesinRequest dwValue = new DWValuesinRequest();
                    dwValue.Count = item.Count;
           
                    dwValue.ID = Guid.NewGuid();
                    dwValue.refCell = item.ValueID;
                    dwValue.refDryWarehouse = cellValue.refDryWareHouse;
                    dwValue.refRequest = newrequest.ID;
                    // Value, unit, barcode and cell info are copied from the cell into the request
                    // line.
                    dwValue.Value = cellValue.Value;
                    dwValue.edIzm = cellValue.EdIzm;
                    dwValue.Barcode = cellValue.BarCode;
                    dwValue.refCellinfo = cellValue.refDryWareHouseCellsInfo; 
                    dwValue.Status = "-";
                    entitys.DWValuesinRequest.Add(dwValue);
                    entitys.SaveChanges();
                }
                entitys.Dispose();
                // Reached only after every positive item has been deducted and saved.
                return new RespData() { IsDone = true, Message = "ok" };

            }
        }
    }
}
