namespace NORDEVIK.TestAndroid
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl _TPText;

        protected global::System.Web.UI.WebControls.Literal FlavorShowData;

        protected global::System.Web.UI.WebControls.Literal TPID;

        protected global::System.Web.UI.WebControls.Literal ZTableContent;
    }
}
