namespace NORDEVIK.AdminPanel
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UsersCount;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl datacollection;
    }
}
