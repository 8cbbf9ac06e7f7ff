namespace NORDEVIK.sklad
{
    public partial class CellsReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Sender;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SendDate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CloseDate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SenderUserName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RequestText;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CloseText;

        protected global::System.Web.UI.WebControls.Literal MorojnoeTable;

        protected global::System.Web.UI.WebControls.Literal RaznoeTable;
    }
}
