/*
 * Lists flavors in OrderCode order, and each row has a number input holding its order index and a
 * delete link, both tagged with the flavor ID in data-r. UpdateOrderIndex is the page method that
 * saves a new index for one flavor.
 */
using System;
using System.Linq;
using System.Web.Services;
using System.Web;
using System.Web.UI;

namespace NORDEVIK.sklad
{
    public class manageFlavors : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Literal FlavorDataRows;

        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var rows = db.JALSAVEL_Flavors.OrderBy(x => x.OrderCode).ToList();
                // There is no IsPostBack check, so the rows are built again on every load of the
                // page.
                foreach (var row in rows)
                {
                    FlavorDataRows.Text += "<tr><td>" + HttpUtility.HtmlEncode(row.FlavorName) + "</td><td>" + row.Prise + "</td><td>" + HttpUtility.HtmlEncode(row.BaCode) + "</td><td><input min=\"0\" type=\"number\" value=\"" + row.OrderCode + "\" data-r=\"" + row.ID + "\" class=\"nmb\"/></td><td><img src=\"/mhdimg/" + row.ImageFileName + "\" alt=\"\" class=\"CatalogImage\"/></td><td><a class=\"DelRow\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DelRow\" data-r=\"" + row.ID.ToString() + "\" >Удалить</a></td></tr>";
                }
                db.Dispose();
            }
        }
        [WebMethod]
        public static RespData UpdateOrderIndex(Guid RowID, int Index)
        {
            // Zero is accepted and only negative indexes are rejected. Several flavors may share
            // an index, which leaves their relative order to the database.
            if (Index < 0)
            {
                return new RespData() { IsDone = false, Message = "Индекс не может быть меньше нуля" };
            }
            // Any exception, including First finding no flavor with RowID, becomes the generic
            // failure response.
            try
            {
                using (NORDEVIKEntities db = new NORDEVIKEntities())
                {
                    var Flavor = db.JALSAVEL_Flavors.Where(x => x.ID == RowID).First();
                    Flavor.OrderCode = Index;
                    db.SaveChanges();
                    db.Dispose();
                }
            }
            catch
            {
                return new RespData() { IsDone = false, Message = "Ошибка при обнолвении данных." };
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }
    }
}
