namespace NORDEVIK.AdminPanel
{
    public partial class UsersManage
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect RoleSelector;

        protected global::System.Web.UI.HtmlControls.HtmlSelect DTypeSelector;

        protected global::System.Web.UI.WebControls.Literal UTableBody;
    }
}
