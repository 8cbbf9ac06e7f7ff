/*
 * Manages ASP.NET membership roles. Page_Load lists roles in name order with HTML-encoded names
 * and descriptions and a delete link per role. The page methods create a role under the first
 * application found and delete a role with its user links through direct table writes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.AdminPanel
{
    public partial class RoleManager : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;

            using (var db = new NORDEVIKEntities())
            {
                var Rolesarr = db.aspnet_Roles.OrderBy(x => x.RoleName).ToArray();
                foreach (var aspNetRoles in Rolesarr)
                {
                    // The role ID is placed in the DeleteRole link's data-val attribute.
                    RoleTableData.Text += "<tr><td>" + HttpUtility.HtmlEncode(aspNetRoles.RoleName) + "</td><td>" + HttpUtility.HtmlEncode(aspNetRoles.Description) + "</td><td><a style=\"cursor:pointer\"  data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" class=\"DeleteRole\" data-val=\"" + aspNetRoles.RoleId.ToString() + "\">Удалить</a></td></tr>";
                }

                db.Dispose();
            }
        }

        /// <summary>
        /// Both the name and the description must be non-empty; the role is tied to the first
        /// ApplicationId returned, and First throws when no application exists.
        /// </summary>
        [WebMethod]
        public static RespData CreateNewRole(string RoleName, string RoleDesc)
        {
            if (RoleName.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Укажите название роли пользователя." };
            }

            if (RoleDesc.Length == 0)
            {
                return new RespData() { IsDone = false, Message = "Укажите описание роли" };
            }

            using (var db = new NORDEVIK.NORDEVIKEntities())
            {
                var AppInfo = db.aspnet_Applications.Select(x => x.ApplicationId).Take(1).First();
                var newRole = new NORDEVIK.aspnet_Roles();
                newRole.ApplicationId = AppInfo;
                newRole.Description = RoleDesc;
                // LoweredRoleName keeps the lowercase copy of the name that the membership schema
                // stores beside RoleName.
                newRole.LoweredRoleName = RoleName.ToLower();
                newRole.RoleId = Guid.NewGuid();
                newRole.RoleName = RoleName;
                db.aspnet_Roles.Add(newRole);
                db.SaveChanges();
                db.Dispose();
            }

            return new RespData() { IsDone = true, Message = "" };
        }


        /// <summary>
        /// Returns IsDone false for an unknown ID; otherwise it deletes the role's user links
        /// first, then the role, so no membership row is left pointing at a removed role.
        /// </summary>
        [WebMethod]
        public static RespData DeleteRole(Guid RoleID)
        {
            var db = new NORDEVIK.NORDEVIKEntities();
            try
            {
                var Roles = db.aspnet_Roles.Where(x => x.RoleId == RoleID).ToList();
                if (Roles.Count == 0)
                {
                    db.Dispose();
                    return new RespData() { IsDone = false, Message = "Не найдена указанная роль" };
                }
                db.Database.ExecuteSqlCommand("Delete FROM [NORDEVIK].[dbo].[aspnet_UsersInRoles] WHERE [RoleId]=@p0", Roles.First().RoleId);
                db.Database.ExecuteSqlCommand("Delete  FROM [NORDEVIK].[dbo].[aspnet_Roles] WHERE [RoleId]=@p0", Roles.First().RoleId);
            }
            finally
            {
                db.Dispose();
            }

            return new RespData() { IsDone = true, Message = "" };
        }


    }
}
