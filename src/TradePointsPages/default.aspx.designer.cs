namespace NORDEVIK.TradePointsPages
{
    public partial class _default
    {
        protected global::System.Web.UI.WebControls.Literal FlavorShowData;
        protected global::System.Web.UI.WebControls.Literal TPID;
        protected global::System.Web.UI.WebControls.Literal ZTableContent;
    }
}
