namespace NORDEVIK.sklad
{
    public partial class dwbarcodes
    {
        protected global::System.Web.UI.WebControls.Literal DWBarCodesTableContent;
    }
}
