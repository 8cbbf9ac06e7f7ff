namespace NORDEVIK.rom
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlSelect DepotSelector;

        protected global::System.Web.UI.WebControls.Literal TableContentDEPOT;
    }
}
