/*
 * Manages dry warehouses for users in the sklad role. The first page load renders every warehouse
 * as an HTML table row with a delete button. Two static web methods, called from client script
 * with plain parameters, create or remove a warehouse. CreateNewDepot writes the warehouse row and
 * then one cell row per shelf position. Remove refuses while requests, access grants or open
 * supplier requests still point at the warehouse; otherwise it deletes the dependent rows and then
 * the warehouse itself. Both return a RespData whose IsDone flag and Message tell the client the
 * outcome.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.sklad
{
    public partial class DryWarehouses : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Users who are not signed in, or are not in the sklad role, are sent to the login
            // page, and the return keeps the table from being built for them.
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
                // The table is built only on the first request; on postbacks nothing is queried.
                using (NORDEVIKEntities dt = new NORDEVIKEntities())
                {
                    foreach (DryWarehouse dryWarehouse in dt.DryWarehouse.OrderBy(x => x.Name).ToArray())
                    {
                        // The name is free text, so it is HTML-encoded. The data-r attribute
                        // carries the warehouse ID for the client script behind the delete button.
                        DTContent.Text +=
                            "<tr><td>" +
                            HttpUtility.HtmlEncode(dryWarehouse.Name) +
                            "</td><td>" +
                            dryWarehouse.CellsInWidth +
                            "</td><td>" +
                            dryWarehouse.CellsInHeight +
                            "</td><td><button type=\"button\" data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"btn btn-danger DeleteDepot\" data-r=\"" +
                            dryWarehouse.ID +
                            "\">Удалить</button></td></tr>"
                            ;
                    }
                    dt.Dispose();
                }
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData CreateNewDepot(string DepotName, int CellsInWidth, int CellsInHeight)
        {
            // Checks run in this order and return at the first failure: the name must be 1 to 256
            // characters, and both dimensions must be at least 1.
            if (DepotName.Length==0)
            {
                return new RespData() { IsDone = false, Message = "Укажите наименование" };
            }
            if (DepotName.Length>256)
            {
                return new RespData() { IsDone = false, Message = "Слишком длинное наименование " };
            }
            if (CellsInHeight<1)
            {
                return new RespData() { IsDone = false, Message = "Полок в высоту не может быть меньше 1" };
            }
            if (CellsInWidth < 1)
            {
                return new RespData() { IsDone = false, Message = "Полок в ширину не может быть меньше 1" };
            }
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                DryWarehouse dw = new DryWarehouse();
                dw.Name = DepotName;
                dw.CellsInHeight = CellsInHeight;
                dw.CellsInWidth = CellsInWidth;
                dw.ID = Guid.NewGuid();
                dt.DryWarehouse.Add(dw);
                // The warehouse is saved before its cells, so its row exists when the cell rows
                // that refer to dw.ID are written.
                dt.SaveChanges();
                // Builds a full grid, with Row running from 0 to CellsInHeight-1 and Cell from 0
                // to CellsInWidth-1. For example, 2 high by 3 wide gives six cell rows, from (0,0)
                // to (1,2). Each cell is saved on its own, which costs one database round trip per
                // cell.
                for(int i=0;i< CellsInHeight;i++)
                {
                    for(int j=0;j< CellsInWidth;j++)
                    {
                        DryWarehouseCellsInfo dws = new DryWarehouseCellsInfo();
                        dws.Cell = j;
                        dws.ID = Guid.NewGuid();
                        dws.refDryWareHouse = dw.ID;
                        dws.Row = i;
                        dt.DryWarehouseCellsInfo.Add(dws);
                        dt.SaveChanges();
                    }
                }
                dt.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }

        [System.Web.Services.WebMethod]
        public static RespData Remove(Guid ID)
        {
            using (NORDEVIKEntities dt = new NORDEVIKEntities())
            {
                try
                {
                    // Each of these four checks blocks deletion while something still refers to
                    // the warehouse. The first match returns its own message, so the user knows
                    // what to close or revoke.
                    if (dt.DWValuesinRequest.Where(x => x.refDryWarehouse == ID).Count() > 0)
                    {
                        return new RespData() { IsDone = false, Message = "Закройте все заявки в указанном складу" };
                    }
                    if (dt.CustomerManagersDepotAccess.Where(x => x.DepotID == ID).Count() > 0)
                    {
                        return new RespData() { IsDone = false, Message = "Отключите доступ к складу у заказчиков" };
                    }
                    if (dt.SkladAccess.Where(x => x.SkladID == ID).Count() > 0)
                    {
                        return new RespData() { IsDone = false, Message = "Отключите доступ к складу в панели администрирования" };
                    }
                    // Only supplier request lines whose parent request is not in the closed status
                    // block removal.
                    if (dt.CustomerRequestsInfo.Include("CustomerRequestsInfo").Where(x =>
                        x.refDepot == ID &&
                        x.CustomersRequests.Status!="closed"
                            ).Count() > 0)
                    {
                        return new RespData() { IsDone = false, Message = "Закройте заявки от поставщиков на указанный склад" };
                    }
                    // Rows keyed by the warehouse ID are removed before the warehouse row, so none
                    // are left referring to a deleted warehouse.
                    dt.Database.ExecuteSqlCommand("DELETE FROM [dbo].[DryWarehouseCellsDetails] WHERE [refDryWareHouse]=@p0", ID);
                    dt.Database.ExecuteSqlCommand("DELETE FROM [dbo].[DryWarehouseCellsInfo] WHERE [refDryWareHouse]=@p0", ID);
                    dt.Database.ExecuteSqlCommand("DELETE FROM [dbo].[TradepointsinDrywarehouse] WHERE [refDryWarehouse]=@p0", ID);
                    // Zero affected rows means no warehouse had this ID. The three deletes above
                    // have already run by then.
                    if (dt.Database.ExecuteSqlCommand("DELETE FROM [dbo].[DryWarehouse] WHERE [ID]=@p0", ID) == 0)
                    {
                        return new RespData() { IsDone = false, Message = "Не найден указанный склад" };
                    }

                }
                finally
                {
                    if (dt != null)
                        dt.Dispose();
                }
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }
    }
}
