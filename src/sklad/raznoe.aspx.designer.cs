namespace NORDEVIK.sklad
{
    public partial class raznoe
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RequestSender;

        protected global::System.Web.UI.WebControls.Literal RQIDLiteral;

        protected global::System.Web.UI.WebControls.Literal RaznoeRows;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RequestSendDate;

        protected global::System.Web.UI.WebControls.Literal RaznoeShowData;

        protected global::System.Web.UI.WebControls.Literal ParamContainer;

        protected global::System.Web.UI.WebControls.Literal DiscusControl;
    }
}
