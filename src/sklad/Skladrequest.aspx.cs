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
            if (User.Identity.IsAuthenticated == false) Response.Redirect("../login.aspx");

            if (User.IsInRole("sklad") == false) Response.Redirect("../login.aspx");
            if (Request["tp"] == null) Response.Redirect("SelectTradepoint.aspx");

            Guid Tpid;
            if (Guid.TryParse(Request["tp"], out Tpid) == false) Response.Redirect("SelectTradepoint.aspx");
            using (NORDEVIKEntities entitys = new NORDEVIKEntities())
            {
                List<TradePointsInCell> msg = entitys.TradePointsInCell.Include("RefregeratorDepoSectionsInfo")
                    .Where(x => x.RefTrafePoint == Tpid && x.RefregeratorDepoSectionsInfo.FlavorName.Length > 0 && x.RefregeratorDepoSectionsInfo.Count>0).OrderBy(x=>x.RefregeratorDepoSectionsInfo.FlavorName).ToList();
                _TPID.Text = "<div id=\"TPID\" style=\"display:none\" data-r=\""+Tpid+"\"></div>";
            
                foreach (var item in msg)
                {
                    FlavorShowData.Text += "<div  class=\"FlavorContainer\" > " + item.RefregeratorDepoSectionsInfo.FlavorName + "<br/><input data-rowid=\""+item.RefregeratorDepoSectionsInfo.ID+"\" type=\"number\" min=\"0\" max=\"" + item.RefregeratorDepoSectionsInfo.Count + "\"  class=\"flat mv\" value=\"0\" />   </div>";
                }


                List<TradepointsinDrywarehouse> tp= entitys.TradepointsinDrywarehouse.Where(x => x.TradePointID == Tpid).ToList();
                DryWarehouseCellsDetails[] cells=new DryWarehouseCellsDetails[0];
                    foreach (var item in tp)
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
        [WebMethod]
        public static RespData CreateNewRequest(string Comment, DrWinRequestData[] DWIR, RDinRequestData[] RDRD,Guid TPID)
        {
            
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
                var SenderName = entitys.aspnet_Users.Where(x => x.UserName == UserName).First();
                var TPNAME = entitys.TradePoints.Where(x => x.ID == TPID).First();
                var currentcount = RDRD.Where(x => x.Count > 0);

                Requests newrequest = new Requests();
                newrequest.Comment = Comment;
                newrequest.ID = Guid.NewGuid();
                newrequest.RequestSendDate = DateTime.Now;
                newrequest.RequestSender = TPNAME.TradePointName + "(" + SenderName.FIO + ")";
                newrequest.RequestStatus = "new";
                newrequest.SkladStatus = "new";
                newrequest.SenderIpAdress = HttpContext.Current.Request.UserHostAddress;
                newrequest.SenderUserName = UserName;
                
                newrequest.TPID = TPID;
                newrequest.TPNAME = TPNAME.TradePointName;
                entitys.Requests.Add(newrequest);
                entitys.SaveChanges();
                foreach (var item in currentcount)
                {
                    var m2 = entitys.RefregeratorDepoSectionsInfo.Where(x => x.ID == item.RID).First();
                    m2.Count = m2.Count-item.Count;
                    DepotValueinRequest qweq1 = new DepotValueinRequest();
                    qweq1.Count = item.Count;
                    qweq1.FlavorName = m2.FlavorName;
                    qweq1.ID = Guid.NewGuid();
                    qweq1.refCellValue = item.RID;
                    qweq1.refDepot = m2.refDepot;
                    qweq1.refRequest = newrequest.ID;
                    qweq1.Status = "-";
                    entitys.DepotValueinRequest.Add(qweq1);
                    entitys.SaveChanges();
                }
                var m = DWIR.Where(x => x.Count > 0);


                foreach (var item in m)
                {
                    var m2 = entitys.DryWarehouseCellsDetails.Where(x => x.ID == item.ValueID).First();
                    m2.Count = m2.Count - item.Count;
                    DWValuesinRequest qwe1 = new DWValuesinRequest();
                    qwe1.Count = item.Count;
           
                    qwe1.ID = Guid.NewGuid();
                    qwe1.refCell = item.ValueID;
                    qwe1.refDryWarehouse = m2.refDryWareHouse;
                    qwe1.refRequest = newrequest.ID;
                    qwe1.Value = m2.Value;
                    qwe1.edIzm = m2.EdIzm;
                    qwe1.Barcode = m2.BarCode;
                    qwe1.refCellinfo = m2.refDryWareHouseCellsInfo; 
                    qwe1.Status = "-";
                    entitys.DWValuesinRequest.Add(qwe1);
                    entitys.SaveChanges();
                }
                entitys.Dispose();
                return new RespData() { IsDone = true, Message = "ok" };

            }
        }
    }
}
