namespace NORDEVIK.Stat
{
    public partial class stat
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder FotterPLaceHolder;
    }
}
