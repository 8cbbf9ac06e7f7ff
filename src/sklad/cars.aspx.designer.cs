namespace NORDEVIK.sklad
{
    public partial class cars
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Literal TSDataRows;
    }
}
