/*
 * Admin page listing all flavors by OrderCode. Each table row shows name, price, bar code, an
 * editable order number, the image and a delete link, with data-r carrying the row Guid.
 * UpdateOrderIndex sets one flavor's OrderCode. DeleteFlavor removes a flavor together with its
 * image file, the link rows where it is the main flavor, and its composition rows. It does so only
 * when no vehicle content or request content refers to the flavor.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.jalsavel
{
    public partial class manageFlavors : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                var list = DB.JALSAVEL_Flavors.OrderBy(x => x.OrderCode).ToList();
                foreach (JALSAVEL_Flavors item in list)
                {
                    // The name and bar code are HTML-encoded; the price, order code, Guid and
                    // image file name are written as is. The image is served from /img/.
                    FlavorDataRows.Text += "<tr>" +
                        "<td>" + HttpUtility.HtmlEncode(item.FlavorName) + "</td>" +
                        "<td>" + item.Prise + "</td>" +
                        "<td>" + HttpUtility.HtmlEncode(item.BaCode) + "</td>" +
                        "<td><input min=\"0\" type=\"number\" value=\"" + item.OrderCode + "\" data-r=\"" + item.ID + "\" class=\"nmb\"/></td>" +
                        "<td><img src=\"/img/" + item.ImageFileName + "\" alt=\"\" class=\"CatalogImage\"/></td>" +
                        "<td><a class=\"DelRow\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DelRow\" data-r=\"" + item.ID.ToString() + "\" >Удалить</a></td>" +
                    "</tr>";
                }
                DB.Dispose();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData UpdateOrderIndex(Guid RowID, int Index)
        {
            // Negative indexes are rejected. An unknown RowID makes First throw, and the catch
            // turns that into a failure reply.
            if (Index < 0)
                return new RespData() { IsDone = false, Message = "Индекс не может быть меньше нуля" };
            try
            {
                using (NORDEVIKEntities DB = new NORDEVIKEntities())
                {
                    var row = DB.JALSAVEL_Flavors.Where(x => x.ID == RowID).First();
                    row.OrderCode = Index;
                    DB.SaveChanges();
                    DB.Dispose();
                }
            }
            catch
            {
                return new RespData() { IsDone = false, Message = "Ошибка при обнолвении данных." };
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }

        [System.Web.Services.WebMethod]
        public static RespData DeleteFlavor(Guid RowID)
        {
            // The context is created outside a using block. The finally block disposes it on every
            // path, including the early returns inside the try.
            NORDEVIKEntities DB = new NORDEVIKEntities();
            try
            {
                // ToList with a count check turns an unknown ID into a failure reply rather than
                // an exception.
                var row = DB.JALSAVEL_Flavors.Where(x => x.ID == RowID).ToList();
                if (row.Count == 0)
                    return new RespData() { IsDone = false, Message = "Не найдена указанная строка" };

                var FlID = row[0].ID;
                //Проверка на привязку
                if (DB.JALSAVEL_VehicleContent.Where(x => x.refFlavor == FlID).Count() > 0)
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Данное наименование уже задействовано, отключете его показ на сайте и попробуйте удалить позже" };
                }
                // As with the vehicle-content check above, a flavor still used by a request line
                // is rejected. Only flavors that no line references go on to removal.
                if (DB.JALSAVEL_RequestContent.Where(x => x.refFlavor == FlID).Count() > 0)
                {
                    DB.Dispose();
                    return new RespData() { IsDone = false, Message = "Данное наименование уже задействовано, отключете его показ на сайте и попробуйте удалить позже" };
                }

                // The image file is removed first, and each delete below runs as its own SQL
                // statement. Any exception in this block is returned as the reply message with the
                // exception's full text.
                try
                {
                    //Чистка                
                    if (System.IO.File.Exists(HttpContext.Current.Server.MapPath("~") + "\\img\\" + row[0].ImageFileName))
                        System.IO.File.Delete(HttpContext.Current.Server.MapPath("~") + "\\img\\" + row[0].ImageFileName);

                    // Link rows and composition rows are deleted before the flavor row, so none of
                    // them is left pointing at a flavor that no longer exists.
                    DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_SomeProduscts] WHERE [reftoMainFl]={0}", RowID);
                    DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_Сomposition]      WHERE [refFlavor]={0}", RowID);
                    DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_Flavors]  WHERE [ID]={0}", RowID);
                }
                catch (Exception ex) { DB.Dispose(); return new RespData() { IsDone = false, Message = ex.ToString() }; }
                DB.Dispose();
            }
            finally
            {
                if (DB != null) { DB.Dispose(); }
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }

    }
}
