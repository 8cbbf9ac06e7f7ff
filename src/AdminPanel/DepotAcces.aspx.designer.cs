namespace NORDEVIK.AdminPanel
{
    public partial class DepotAcces
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect UserSelector;

        protected global::System.Web.UI.WebControls.Literal DepotSelectorItems;

        protected global::System.Web.UI.WebControls.Literal AccesContent;
    }
}
