namespace NORDEVIK.sklad
{
    public partial class RefrCellSections
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect DepotSelector;

        protected global::System.Web.UI.HtmlControls.HtmlSelect FlavorSelector;

        protected global::System.Web.UI.HtmlControls.HtmlSelect CellTypeSelector;

        protected global::System.Web.UI.WebControls.Literal TradePointContainer;

        protected global::System.Web.UI.WebControls.Literal SectionsPresenter;
    }
}
