using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TestAndroid
{
    public class acd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
