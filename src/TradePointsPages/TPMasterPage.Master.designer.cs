namespace NORDEVIK.TradePointsPages
{
    public partial class TPMasterPage
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder FotterPLaceHolder;
    }
}
