namespace NORDEVIK.AdminPanel
{
    public partial class AdminPanel
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder FotterPLaceHolder;
    }
}
