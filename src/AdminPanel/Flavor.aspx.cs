/*
 * Admin page that lists, creates and deletes ice-cream flavors. Page_Load builds table rows sorted
 * by flavor name, each with a delete link holding the flavor ID. CreateNewFlovor checks the name
 * length and inserts a flavor under a new GUID. DeleteFlovor loads the flavor by ID, runs an
 * UPDATE on RefregeratorDepoSectionsInfo keyed by that flavor's name, and then deletes the flavor
 * row by ID with raw SQL.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.AdminPanel
{
    public class Flavor : System.Web.UI.Page
    {
        protected Literal FlovorTableContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the table; postbacks return at once.
            if (IsPostBack)
                return;
            using (var db = new NORDEVIKEntities())
            {
                var Flavors = db.IceCreamFlovors.OrderBy(x => x.FlovorName).ToArray();
                foreach (var flavor in Flavors)
                {
                    FlovorTableContent.Text += "<tr><td>" + HttpUtility.HtmlEncode(flavor.FlovorName) + "</td><td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteFlovor\" data-val=\"" + flavor.ID.ToString() + "\">Удалить</a></td></tr>";
                }
                db.Dispose();
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData CreateNewFlovor(string FlavorName)
        {
            if (FlavorName.Length == 0)
                return new RespData() { IsDone = false, Message = "Укажите название вкуса" };
            // Up to 500 characters are accepted; 501 or more is rejected before anything is
            // written.
            if (FlavorName.Length > 500)
                return new RespData() { IsDone = false, Message = "Слишком длинное название вкуса" };

            using (var db = new NORDEVIKEntities())
            {
                // No check is made for an existing flavor with the same name, so two flavors can
                // share a name.
                db.IceCreamFlovors.Add(new IceCreamFlovors() { FlovorName = FlavorName, ID = Guid.NewGuid() });
                db.SaveChanges();
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }
        [System.Web.Services.WebMethod]
        public static RespData DeleteFlovor(Guid RowID)
        {
            using (var db = new NORDEVIKEntities())
            {
                // An ID that matches nothing returns IsDone false before either SQL command runs.
                var ToDel = db.IceCreamFlovors.Where(x => x.ID == RowID).ToList();
                if (ToDel.Count == 0)
                    return new RespData() { IsDone = false, Message = "Не найдена указанная строка" };
                db.Database.ExecuteSqlCommand(@"UPDATE [NORDEVIK].[dbo].[RefregeratorDepoSectionsInfo]  SET [FlavorName] ={0} WHERE [FlavorName]={1};", ToDel.First().FlovorName, ToDel.First().FlovorName);
                // The delete targets the ID directly; the loaded entity is used only for its name
                // in the UPDATE above.
                db.Database.ExecuteSqlCommand(@"DELETE FROM [NORDEVIK].[dbo].[IceCreamFlovors] WHERE[ID]={0}", RowID);
                db.Dispose();
            }
            return new RespData() { IsDone = true, Message = "" };
        }
    }
}
