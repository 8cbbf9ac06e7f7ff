namespace NORDEVIK.jalsavelBuh
{
    public partial class _default
    {
        protected global::System.Web.UI.WebControls.Literal TableReport;
    }
}
