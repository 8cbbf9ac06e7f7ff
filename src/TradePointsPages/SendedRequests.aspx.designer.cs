namespace NORDEVIK.TradePointsPages
{
    public partial class SendedRequests
    {
        protected global::System.Web.UI.WebControls.Literal ZTableContent;
    }
}
