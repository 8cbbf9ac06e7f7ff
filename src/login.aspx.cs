/*
 * Runs the login page. Page_Load signs out when the query string has lg, and otherwise sends an
 * already authenticated user to a section chosen by role. loginButton_Click checks the entered
 * credentials with Membership, issues a non-persistent forms cookie and redirects by role in the
 * same way. Roles are checked in a fixed order (sklad, ServiceAdmin, SalesManager, manager,
 * restorant_order_manager), so a user in several roles goes to the first match.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;
using System.Web.Configuration;

namespace NORDEVIK
{
    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // After sign-out, the redirect goes to login.aspx without lg, so the form is then
            // shown to an anonymous user.
            if (Request.QueryString["lg"] != null)
            {
                FormsAuthentication.SignOut();
                Response.Redirect("login.aspx");
                return;
            }
            // An authenticated user in none of the listed roles stays on the login page.
            if (User.Identity.IsAuthenticated)
            {
                if(Roles.IsUserInRole(User.Identity.Name,"sklad"))
                {
                    Response.Redirect("/sklad/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(User.Identity.Name, "ServiceAdmin"))
                {
                    Response.Redirect("/AdminPanel/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(User.Identity.Name, "SalesManager"))
                {
                    Response.Redirect("/TradePointsPages/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(User.Identity.Name, "manager"))
                {
                    Response.Redirect("/Stat/default.aspx");
                    return;

                }else if (Roles.IsUserInRole(User.Identity.Name, "restorant_order_manager"))
                {
                    Response.Redirect("/rom/default.aspx");
                }
            }
        }


        protected void loginButton_Click(object sender, EventArgs e)
        {
            // An empty user name or password does nothing, and no validation call is made.
            if(login__username.Text.Length == 0 || login__password.Text.Length == 0)
                return;

            if (Membership.ValidateUser(login__username.Text,login__password.Text))
            {
                // The role checks use the typed name because User.Identity does not reflect
                // SetAuthCookie until the next request.
                FormsAuthentication.SetAuthCookie(login__username.Text, false);
                if (Roles.IsUserInRole(login__username.Text, "sklad"))
                {
                    Response.Redirect("/sklad/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(login__username.Text, "ServiceAdmin"))
                {
                    Response.Redirect("/AdminPanel/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(login__username.Text, "SalesManager"))
                {
                    Response.Redirect("/TradePointsPages/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(login__username.Text, "manager"))
                {
                    Response.Redirect("/Stat/default.aspx");
                    return;
                }
                else if (Roles.IsUserInRole(login__username.Text, "restorant_order_manager"))
                {
                    Response.Redirect("/rom/default.aspx");
                }

            }
            else
            {
                // A failed login clears both boxes and shows the page again without a message.
                login__username.Text = "";
                login__password.Text = "";

            }
        }

        /// <summary>
        /// Returns the SHA-1 of the UTF-8 bytes as 40 lowercase hex characters without separators.
        /// </summary>
        public String Sha1(String text)
        {
            Byte[] Data = Encoding.UTF8.GetBytes(text);
            SHA1 sha = new SHA1CryptoServiceProvider();
            Byte[] Hash = sha.ComputeHash(Data);
            return BitConverter.ToString(Hash).Replace("-", "").ToLower();
        }
    }
}
