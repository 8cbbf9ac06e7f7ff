namespace NORDEVIK.sklad
{
    public partial class deliveryB
    {
        protected global::System.Web.UI.WebControls.Literal RQID;

        protected global::System.Web.UI.WebControls.Literal ZTableContent;
    }
}
