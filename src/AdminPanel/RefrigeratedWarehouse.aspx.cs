/*
 * Lists refrigerated depots and creates new ones. Page_Load renders one table row per depot in
 * name order, with a delete link that carries the depot ID. CreateNewDepot checks the input, saves
 * the depot, and then creates one empty section for each row and cell of its grid.
 */
using System;
using System.Data.Entity;

using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.AdminPanel
{
    public partial class RefrigeratedWarehouse : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;

            using (var db = new NORDEVIKEntities())
            {
                var RefDepots = db.RefregeratorDepots.OrderBy(x => x.DepotName).ToArray();
                foreach (var RefDepotInfo in RefDepots)
                {
                    // The DeleteDepot link exposes the depot ID in data-val; only the name is
                    // HTML-encoded.
                    DTContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(RefDepotInfo.DepotName) + "</td><td>" + RefDepotInfo.CellsInWidht + "</td><td>" + RefDepotInfo.CellsInHeight + "</td><td>" + RefDepotInfo.VCount + "</td>" +
                                      "<td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteDepot\" data-val=\"" +
                                      RefDepotInfo.ID + "\">Удалить</a></td></tr>";
                }

                db.Dispose();
            }
        }

        /// <summary>
        /// The name must be 1–256 characters and both grid dimensions at least 1, and Vcount is
        /// stored as given; on a failed check nothing is written.
        /// </summary>
        [WebMethod]
        public static RespData CreateNewDepot(string DepotName, int CellsInWidth, int CellsInHeight, int Vcount)
        {
            if (DepotName.Length == 0)
            {
                return new RespData() {IsDone = false, Message = "Укажите наименование"};
            }

            if (DepotName.Length > 256)
            {
                return new RespData() {IsDone = false, Message = "Слишком длинное наименование "};
            }


            if (CellsInHeight < 1)
            {
                return new RespData() { IsDone = false, Message = "Секций в высоту не может быть меньше 1" };
            }

            if (CellsInWidth < 1)
            {
                return new RespData() { IsDone = false, Message = "Секций в ширину не может быть меньше 1" };
            }


            using (var db = new NORDEVIKEntities())
            {
                var newWarehouse = new RefregeratorDepots();
                newWarehouse.DepotName = DepotName;
                newWarehouse.CellsInHeight = CellsInHeight;
                newWarehouse.CellsInWidht = CellsInWidth;
                newWarehouse.ID = Guid.NewGuid();
                newWarehouse.VCount = Vcount;

                db.RefregeratorDepots.Add(newWarehouse);
                // The depot is saved before its sections so their refDepot points at a stored row.
                db.SaveChanges();
                


                // One section is made per row and cell, each saved on its own; e.g. height 2 and
                // width 3 give six sections, rows 0–1 and cells 0–2, matching the Row_Cell
                // positions shown by RefrCellSections.
                for (var i = 0; i < CellsInHeight; i++)
                {
                    for (var k = 0; k < CellsInWidth; k++)
                    {
                        var newsection = new RefregeratorDepoSectionsInfo();
                        newsection.Cell = k;
                        newsection.CellType = "";
                        newsection.Count = 0;
                        newsection.FlavorName = "";
                        newsection.ID = Guid.NewGuid();
                        newsection.refDepot = newWarehouse.ID;
                        newsection.Row = i;
                        db.RefregeratorDepoSectionsInfo.Add(newsection);
                        db.SaveChanges();
                    }
                }

                db.Dispose();
            }

            return new RespData() { IsDone = true, Message = "" };
        }
    }
}
