namespace NORDEVIK.TestAndroid
{
    public partial class MainMasterPage
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder FotterPLaceHolder;
    }
}
