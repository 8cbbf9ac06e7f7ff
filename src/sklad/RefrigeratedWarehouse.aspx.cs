/*
 * Lists the refrigerated depots for users in the sklad role, and creates and deletes depots
 * through two static page methods. Page_Load writes one HTML table row per depot into DTContent on
 * the first request. CreateNewDepot checks its input, saves the depot and then one empty section
 * per grid position. RemoveDepot refuses while requests or access entries still reference the
 * depot, and otherwise deletes trade-point links, then sections, then the depot. Both methods
 * report their outcome as a RespData with IsDone and a user-facing Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

namespace NORDEVIK.sklad
{
    public class RefrigeratedWarehouse : System.Web.UI.Page
    {
        protected Literal DTContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Anonymous users and users outside the sklad role are both sent to the login page,
            // and the return stops the table from being built.
            if (!User.Identity.IsAuthenticated) { Response.Redirect("../login.aspx"); return; }
            if (!User.IsInRole("sklad")) { Response.Redirect("../login.aspx"); return; }
            // The table is built only on the first GET, so a postback leaves DTContent as it is.
            if (IsPostBack) { return; }
            using (NORDEVIKEntities EDM = new NORDEVIKEntities())
            {
                RefregeratorDepots[] depots = EDM.RefregeratorDepots.OrderBy(x => x.DepotName).ToArray();
                foreach (RefregeratorDepots depot in depots)
                {

                    // Only DepotName is HTML-encoded; the other values are numbers or a Guid. The
                    // data-r attribute carries the depot ID for the delete button.
                    DTContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(depot.DepotName) + "</td><td>" + depot.CellsInWidht + "</td><td>" + depot.CellsInHeight + "</td><td>" + depot.VCount + "</td><td><button type=\"button\" data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"btn btn-danger DeleteDepot\" data-r=\"" + depot.ID + "\">Удалить</button></td></tr>";
                }
                EDM.Dispose();
            }
        }

        [WebMethod]
        public static RespData CreateNewDepot(string DepotName, int CellsInWidth, int CellsInHeight, int Vcount)
        {            
            // Checks run in order and the first failure is returned. For example, an empty name
            // with zero height reports only the missing name.
            if (DepotName.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Укажите наименование" };
            }
            if (DepotName.Length > 256)
            {
                return new RespData() { IsDone = false, Message = "Слишком длинное наименование " };
            }
            if (CellsInHeight<1)
            {
                return new RespData() { IsDone = false, Message = "Секций в высоту не может быть меньше 1" };
            }
            if (CellsInWidth<1)
            {
                return new RespData() { IsDone = false, Message = "Секций в ширину не может быть меньше 1" };
            }
            
            // The depot is saved before any section is added, so RG.ID already exists as a row
            // when the sections set refDepot to it.
            using (NORDEVIKEntities con = new NORDEVIKEntities())
            {
                RefregeratorDepots RG = new RefregeratorDepots();
                RG.DepotName = DepotName;
                RG.CellsInHeight = CellsInHeight;
                RG.CellsInWidht = CellsInWidth;
                RG.ID =Guid.NewGuid();
                RG.VCount = Vcount;
                con.RefregeratorDepots.Add(RG);
                con.SaveChanges();

                // Row i runs over 0..CellsInHeight-1 and Cell j over 0..CellsInWidth-1. For
                // example, height 2 and width 3 give six sections, from (0,0) to (1,2). Each
                // section starts with a Count of 0 and empty flavor and type, and is saved on its
                // own.
                for (int i=0;i<CellsInHeight;i++)
                    for (int j=0;j<CellsInWidth;j++)
                    {
                        RefregeratorDepoSectionsInfo RSI = new RefregeratorDepoSectionsInfo();
                        RSI.Cell = j;
                        RSI.CellType = "";
                        RSI.Count = 0;
                        RSI.FlavorName = "";
                        RSI.ID = Guid.NewGuid();
                        RSI.refDepot = RG.ID;
                        RSI.Row = i;

                        con.RefregeratorDepoSectionsInfo.Add(RSI);
                        con.SaveChanges();
                    }
                    

                con.Dispose();
            }

            return new RespData() { IsDone = true, Message = "" };
        }

        [WebMethod]
        public static RespData RemoveDepot(Guid DepId)
        {
            using (NORDEVIKEntities EDM = new NORDEVIKEntities())
            {
                                
                // Each guard returns at the first dependency it finds, so the user fixes one
                // blocker per attempt.
                if (EDM.DepotValueinRequest.Where(x => x.refDepot == DepId).Count() > 0)
                {
                    return new RespData() { IsDone = false, Message = "Закройте все заявки в указанном складу" };
                }

                if (EDM.CustomerManagersDepotAccess.Where(x=>x.DepotID==DepId).Count()>0)
                {
                    return new RespData() { IsDone = false, Message = "Отключите доступ к складу у заказчиков" };
                }

                if (EDM.SkladAccess.Where(x => x.SkladID == DepId).Count()>0)
                {
                    return new RespData() { IsDone = false, Message = "Отключите доступ к складу в панели администрирования" };
                }

                if (
                        EDM.CustomerRequestsInfo.Include("CustomerRequestsInfo")
                        .Where(x => x.refDepot == DepId && x.CustomersRequests.Status != "closed").Count() > 0
                    )
                {
                    return new RespData() { IsDone = false, Message = "Закройте заявки от поставщиков на указанный склад" };
                }

                List<RefregeratorDepoSectionsInfo> sections = EDM.RefregeratorDepoSectionsInfo.Where(x => x.refDepot == DepId).ToList();

                // Rows are deleted from the bottom up: trade-point links for each section first,
                // then all sections of the depot, then the depot. Nothing that refers to a row is
                // left after that row is removed.
                foreach (RefregeratorDepoSectionsInfo section in sections)
                {
                    EDM.Database.ExecuteSqlCommand("DELETE FROM [dbo].[TradePointsInCell] WHERE [refRefregeratorDepoSectionsInfo]=@p0", section.ID);
                }

                EDM.Database.ExecuteSqlCommand("DELETE FROM [dbo].[RefregeratorDepoSectionsInfo] WHERE [refDepot]=@p0", DepId);
              
                
                int rowsDeleted = EDM.Database.ExecuteSqlCommand("DELETE FROM [dbo].[RefregeratorDepots] WHERE [ID]=@p0", DepId);

               
                // If no depot row matched, this message is returned even though the section and
                // link deletes above have already run.
                if (rowsDeleted==0)
                {
                    return new RespData() { IsDone = false, Message = "Не найден указанный склад" };
                }

                EDM.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }

    }
}
