/*
 * Declares an ASP.NET Web Forms page class holding one server-side HTML form field.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.TestAndroid
{
    public class acd : System.Web.UI.Page
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
