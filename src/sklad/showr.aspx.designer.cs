namespace NORDEVIK.sklad
{
    public partial class showr
    {
        protected global::System.Web.UI.WebControls.Literal FlavorShowData;

        protected global::System.Web.UI.WebControls.Literal ZTableContent;

        protected global::System.Web.UI.WebControls.Literal ParamContainer;

        protected global::System.Web.UI.WebControls.Literal DiscusControl;
    }
}
