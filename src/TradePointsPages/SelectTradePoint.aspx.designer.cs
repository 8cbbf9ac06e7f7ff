namespace NORDEVIK.TradePointsPages
{
    public partial class SelectTradePoint
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect TradePointSelector;
    }
}
