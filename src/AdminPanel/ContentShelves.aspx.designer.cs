namespace NORDEVIK.AdminPanel
{
    public partial class ContentShelves
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect DepotSelector;

        protected global::System.Web.UI.WebControls.Literal TradePointContainer;

        protected global::System.Web.UI.WebControls.Literal SectionsPresenter;
    }
}
