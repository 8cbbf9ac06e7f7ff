/*
 * Lists users and roles for an admin page and creates or deletes users through ASP.NET Membership.
 * On the first request Page_Load reads roles and users through NORDEVIKEntities, filling
 * RoleSelector with options and UTableBody with one HTML row per user. CreateNewUser and
 * DeleteUser are static page methods returning RespData. CreateNewUser validates input, checks the
 * name and role in one context, creates the account with Membership and Roles, then opens a second
 * context to write DType, FIO and Citi onto the new aspnet_Users row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using NORDEVIK.appClasses;
using System.Web.Services;

namespace NORDEVIK.AdminPanel
{
    public partial class UsersManage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                using (var Ctx = new NORDEVIKEntities())
                {
                    foreach (var itemRole in Ctx.aspnet_Roles.OrderBy(x => x.RoleName).ToArray())
                    {
                        // Option text is the role name and its value is the RoleId string, which
                        // is the Guid that CreateNewUser receives as RoleID.
                        RoleSelector.Items.Add(new System.Web.UI.WebControls.ListItem(itemRole.RoleName, itemRole.RoleId.ToString()));
                    }

                    // Include loads each user's roles together with the users, so the inner loop
                    // runs no further query.
                    foreach (var item in Ctx.aspnet_Users.Include("aspnet_Roles").OrderBy(x => x.UserName).ToArray())
                    {
                        string RoleDescr = "";
                        foreach (var itemRole in item.aspnet_Roles)
                        {
                            // Names are joined without a separator, so roles "Admin" and "Editor"
                            // show as "AdminEditor".
                            RoleDescr += itemRole.RoleName;
                        }


                        // The name inside onclick is JavaScript-string-encoded and then
                        // HTML-encoded, because it sits in a script string within an attribute.
                        // Rows are appended in UserName order.
                        UTableBody.Text += $"" +
                                            $"<tr>" +
                                                $"<td>{HttpUtility.HtmlEncode(item.UserName)}</td>" +
                                                $"<td>{item.LastActivityDate}</td>" +
                                                $"<td>{HttpUtility.HtmlEncode(RoleDescr)}</td>" +
                                                $"<td><a data-toggle=\"modal\" data-target=\".bs-example-modal-sm\" onclick=\"clickDelUser('" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(item.UserName)) + "')\"  data-val=\"" + HttpUtility.HtmlEncode(item.UserName) + "\">Удалить</a></td>" +
                                            $"</tr>";
                    }

                    Ctx.Dispose();
                }
            }
        }


        /// <summary>
        /// Checks run in order, and the first one that fails returns its message. Two empty
        /// passwords pass the match check and are then caught by the empty-password check.
        /// </summary>
        [WebMethod]
        public static RespData CreateNewUser(string Password, string ConfirmPassword, string UserName, Guid RoleID, int DType, string FIO, string Citi)
        {
            string RoleName = "";
            if (Password != ConfirmPassword)
            {
                return new RespData { IsDone = false, Message = "Указанные пароли не совпадают" };
            }

            if (Password.Length > 256)
            {
                return new RespData { IsDone = false, Message = "Максимальная длина пароля 256 символов" };
            }

            if (UserName.Length == 0)
            {
                return new RespData { IsDone = false, Message = "Имя пользователя не может быть пустым" };
            }

            if (UserName.Length > 256)
            {
                return new RespData { IsDone = false, Message = "Максимальная длина имени пользователя 256 символов" };
            }


            if (Password.Length == 0)
            {
                return new RespData { IsDone = false, Message = "Поле 'Пароль' не может быть пустым" };
            }

            if (FIO.Length == 0)
            {
                // An empty FIO is stored as "-".
                FIO = "-";
            }


            

            using (var Ctx = new NORDEVIKEntities())
            {
                // The name is compared against LoweredUserName, so "Admin" is refused when "admin"
                // exists.
                var lName = UserName.ToLower();
                if(Ctx.aspnet_Users.Where(x=>x.LoweredUserName == lName).Count() > 0)
                {
                    Ctx.Dispose();
                    return new RespData { IsDone = false, Message = "Указанное имя пользователя уже занято" };
                }

                var _Roles = Ctx.aspnet_Roles.Where(x => x.RoleId == RoleID).ToList();

                if (_Roles.Count() == 0)
                {
                    Ctx.Dispose();
                    return new RespData { IsDone = false, Message = "Не найдена указанная роль" };
                }

                // The role's name is kept because Roles.AddUserToRole takes names, not ids.
                RoleName = _Roles.First().RoleName;

                Ctx.Dispose();

            }


            // The steps run one after another. If AddUserToRole or the save throws, the account
            // already created stays, and the exception text is returned.
            try
            {
                
                Membership.CreateUser(UserName, Password);
                Roles.AddUserToRole(UserName, RoleName);

                using (var Ctx = new NORDEVIKEntities())
                {
                    var Usr = Ctx.aspnet_Users.Where(x => x.UserName == UserName).First();

                    Usr.DType = DType;
                    Usr.FIO = FIO;
                    Usr.Citi = Citi;
                    Ctx.SaveChanges();
                    Ctx.Dispose();
                }
            }catch(Exception er)
            {
                return new RespData { IsDone = false, Message = er.ToString() };
            }

            

            return new RespData { IsDone = true, Message = "" };
        }



        /// <summary>
        /// The bool that Membership.DeleteUser returns is not checked, so IsDone is false only when
        /// the call throws.
        /// </summary>
        [WebMethod]
        public static RespData DeleteUser(string UserName)
        {
            try
            {
                Membership.DeleteUser(UserName);
            }
            catch (Exception ex)
            {
                return new RespData { IsDone = false, Message = ex.ToString() };
            }

            return new RespData { IsDone = true };
        }
    }
}
