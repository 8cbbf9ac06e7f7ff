/*
 * Admin page that lists dry warehouses and creates new ones, each with a grid of cell records.
 * Page_Load runs on the first request only, reads the warehouses sorted by name and appends one
 * table row per warehouse to a literal. Each row shows the width and height cell counts and a
 * delete link holding the warehouse ID. CreateNewDepot is a page method: it checks the name and
 * the dimensions, saves the warehouse, and then adds one cell record for every row and column
 * pair, each linked to the new warehouse.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.AdminPanel
{
    public class DryWarehouses : System.Web.UI.Page
    {
        protected Literal DTContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the query and the row building entirely.
            if (IsPostBack)
                return;
            using (var db = new NORDEVIKEntities())
            {
                var DWWs = db.DryWarehouse.OrderBy(x => x.Name).ToArray();
                foreach (var dww in DWWs)
                {
                    // Rows are appended in name order; the name is HTML-encoded, while the ID goes
                    // into data-val for the delete link.
                    DTContent.Text += "<tr><td>"+HttpUtility.HtmlEncode(dww.Name)+ "</td><td>"+dww.CellsInWidth+ "</td><td>" + dww.CellsInHeight+ "</td><td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteDepot\" data-val=\"" + dww.ID + "\">Удалить</a></td></tr>";
                }
                db.Dispose();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData CreateNewDepot(string DepotName, int CellsInWidth, int CellsInHeight)
        {
            // Checks run in order and the first failure returns IsDone false with its message
            // before any database work; a 256-character name passes, 257 fails.
            if (DepotName.Length==0)
                return new RespData() { IsDone = false, Message = "Укажите наименование" };
            if (DepotName.Length > 256)
                return new RespData() { IsDone = false, Message = "Слишком длинное наименование " };
            if (CellsInHeight < 1)
                return new RespData() { IsDone = false, Message = "Полок в высоту не может быть меньше 1" };
            if (CellsInWidth < 1)
                return new RespData() { IsDone = false, Message = "Полок в ширину не может быть меньше 1" };

            using (var db = new NORDEVIKEntities())
            {
                var newDepo = new DryWarehouse();
                newDepo.Name = DepotName;
                newDepo.CellsInHeight = CellsInHeight;
                newDepo.CellsInWidth = CellsInWidth;
                newDepo.ID = Guid.NewGuid();
                db.DryWarehouse.Add(newDepo);
                // The warehouse row is saved before any cells, which then carry its ID in
                // refDryWareHouse.
                db.SaveChanges();
                // Row i spans the height and Cell j the width, both zero-based; for example width
                // 3 and height 2 give 6 cells, rows 0–1 by cells 0–2, and each cell is saved on
                // its own.
                for (int i = 0; i < CellsInHeight; i++)
                    for (int j = 0; j < CellsInWidth; j++)
                    {
                        var ci = new DryWarehouseCellsInfo();
                        ci.Cell = j;
                        ci.ID = Guid.NewGuid();
                        ci.refDryWareHouse = newDepo.ID;
                        ci.Row = i;
                        db.DryWarehouseCellsInfo.Add(ci);
                        db.SaveChanges();
                    }
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }
    }
}
