namespace NORDEVIK.sklad
{
    public partial class extradition
    {
        protected global::System.Web.UI.WebControls.Literal ZTableContent;
    }
}
