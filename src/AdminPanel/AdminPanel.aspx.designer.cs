namespace NORDEVIK.AdminPanel
{
    public partial class AddNewDevice
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect SkladSelector;
        protected global::System.Web.UI.WebControls.Literal DTContent;
    }
}
