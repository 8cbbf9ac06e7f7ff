namespace NORDEVIK.sklad
{
    public partial class SendRequest
    {
        protected global::System.Web.UI.WebControls.Literal FlavorShowData;

        protected global::System.Web.UI.WebControls.Literal _TPID;

        protected global::System.Web.UI.WebControls.Literal ZTableContent;
    }
}
