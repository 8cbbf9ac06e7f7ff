namespace NORDEVIK.AdminPanel
{
    public partial class CellsTypesEditor
    {
        protected global::System.Web.UI.WebControls.Literal STTable;
    }
}
