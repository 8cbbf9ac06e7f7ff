namespace NORDEVIK.sklad
{
    public partial class CellsTypesEditor
    {
        protected global::System.Web.UI.WebControls.Literal STTable;
    }
}
