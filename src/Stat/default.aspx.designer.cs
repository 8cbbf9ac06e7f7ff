namespace NORDEVIK.Stat
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CountAllRequets;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CounRequestsInNowYear;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CountRequestsInNowMonth;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CounRequestsInToday;

        protected global::System.Web.UI.HtmlControls.HtmlSelect FlavorSelector;
    }
}
