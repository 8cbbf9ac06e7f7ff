namespace NORDEVIK
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm frm;

        protected global::System.Web.UI.WebControls.TextBox login__username;

        protected global::System.Web.UI.WebControls.TextBox login__password;

        protected global::System.Web.UI.WebControls.Button loginButton;
    }
}
