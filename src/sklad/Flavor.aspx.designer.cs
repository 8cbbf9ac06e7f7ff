namespace NORDEVIK.sklad
{
    public partial class Flavor
    {
        protected global::System.Web.UI.WebControls.Literal FlovorTableContent;
    }
}
