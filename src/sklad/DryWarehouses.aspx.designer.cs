namespace NORDEVIK.sklad
{
    public partial class DryWarehouses
    {
        protected global::System.Web.UI.WebControls.Literal DTContent;
    }
}
