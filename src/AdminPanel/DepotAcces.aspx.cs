/*
 * Manages which users in the "sklad" role may reach which depots, where SkladType 1 marks
 * RefregeratorDepots entries and 0 marks DryWarehouse entries. On first load it lists the role's
 * users, renders depot options tagged with their type in data-v, and renders existing grants with
 * their row IDs in data-r. CreateAcces stores a grant with the depot's name copied in, and
 * DeleteAcces removes a grant by its ID.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;

namespace NORDEVIK.AdminPanel
{
    public partial class DepotAcces : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (IsPostBack)
                return;

            // Only users in this role can be picked, and CreateAcces checks the same role again on
            // the server.
            var users = System.Web.Security.Roles.GetUsersInRole("sklad");



            foreach (var user in users)
            {
                this.UserSelector.Items.Add(user);
            }


            using (NORDEVIK.NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var coldUnits = db.RefregeratorDepots.OrderBy(x => x.DepotName).ToArray();
                foreach (var depot in coldUnits)
                {
                    // data-v="1" tags refrigerated depots and data-v="0" (below) tags dry
                    // warehouses, matching the SkladType codes that CreateAcces accepts.
                    this.DepotSelectorItems.Text += "<option data-v=\"1\" value=\"" + depot.ID + "\">" + depot.DepotName + " (Холодный склад)</option>";
                }

                var dryUnits = db.DryWarehouse.OrderBy(x => x.Name).ToArray();
                foreach (var depot in dryUnits)
                {
                    this.DepotSelectorItems.Text += "<option data-v=\"0\" value=\"" + depot.ID + "\">" + depot.Name + " (Теплый склад)</option>";
                }

                var accesses = db.SkladAccess.OrderBy(x => x.userName).ToArray();

                string skladTypeText = "";
                foreach (var ac in accesses)
                {
                    if (ac.SkladType == 1)
                        skladTypeText = " (Холодный склад)";
                    if (ac.SkladType == 0)
                        skladTypeText = " (Теплый склад)";
                    // data-r carries the access row's ID, which is the key that DeleteAcces takes.
                    // The grid shows the SkladName stored with the grant rather than looking the
                    // depot up again.
                    this.AccesContent.Text += "<tr><td>" + ac.userName + "</td><td>" + ac.SkladName + skladTypeText + "</td><td><a  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" data-r=\"" + ac.ID + "\" class=\"remac\">Отказать в доступе</a></td></tr>";
                }




                db.Dispose();
            }

        }


        /// <summary>
        /// Refuses users outside the "sklad" role. It then looks up the depot in the table chosen
        /// by SkladType and stores a grant that copies the depot's ID and name.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData CreateAcces(Guid DepID, int SkladType, String UserName)
        {

            if (!System.Web.Security.Roles.IsUserInRole(UserName, "sklad"))
                return new RespData() { IsDone = false, Message = "Отказано в доступе" };


            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                if (SkladType == 1)
                {
                    // First throws when no depot has DepID, so an unknown ID surfaces as an
                    // exception rather than as a failure RespData.
                    var depot = db.RefregeratorDepots.Where(x => x.ID == DepID).First();

                    SkladAccess acces = new SkladAccess();
                    acces.ID = Guid.NewGuid();
                    acces.SkladID = depot.ID;
                    acces.SkladName = depot.DepotName;
                    acces.SkladType = 1;
                    acces.userName = UserName;

                    db.SkladAccess.Add(acces);
                    db.SaveChanges();
                    db.Dispose();
                    return new RespData() { IsDone = true, Message = "ok" };
                }
                if (SkladType == 0)
                {
                    var depot = db.DryWarehouse.Where(x => x.ID == DepID).First();

                    SkladAccess acces = new SkladAccess();
                    acces.ID = Guid.NewGuid();
                    acces.SkladID = depot.ID;
                    acces.SkladName = depot.Name;
                    acces.SkladType = 0;
                    acces.userName = UserName;

                    db.SkladAccess.Add(acces);
                    db.SaveChanges();
                    db.Dispose();
                    return new RespData() { IsDone = true, Message = "ok" };
                }


                db.Dispose();
            }


            // Reached only when SkladType is neither 0 nor 1.
            return new RespData() { IsDone = false, Message = "Не верный тип склада" };
        }

        /// <summary>
        /// Deletes one grant by ID using a parameterised command. Zero affected rows returns a
        /// failure, and success returns an empty Message.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static RespData DeleteAcces(Guid RowID)
        {

            using (NORDEVIKEntities db = new NORDEVIKEntities())
            {
                var affectedrows = db.Database.ExecuteSqlCommand("DELETE FROM [dalridor_nordevik].[dbo].[SkladAccess] WHERE [ID]={0}", RowID);
                if (affectedrows == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найдена указанная строка" };
                }

                db.Dispose();
            }

            return new RespData() { IsDone = true, Message = "" };
        }
    }
}
