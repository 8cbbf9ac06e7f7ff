namespace NORDEVIK.sklad
{
    public partial class ViewRequest
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RequestSender;

        protected global::System.Web.UI.WebControls.Literal RQIDLiteral;

        protected global::System.Web.UI.WebControls.Literal FlavorRows;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RequestSendDate;

        protected global::System.Web.UI.WebControls.Literal FlavorShowData;

        protected global::System.Web.UI.WebControls.Literal ParamContainer;

        protected global::System.Web.UI.WebControls.Literal DiscusControl;
    }
}
