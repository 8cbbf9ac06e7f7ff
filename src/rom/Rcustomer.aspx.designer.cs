namespace NORDEVIK.rom
{
    public partial class Rcustomer
    {
        protected global::System.Web.UI.WebControls.Literal TableData;

        protected global::System.Web.UI.HtmlControls.HtmlSelect DTypeSelector;
    }
}
