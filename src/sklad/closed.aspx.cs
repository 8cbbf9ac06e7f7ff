/*
 * Lists closed requests from the request history table for users in the sklad role, and lets
 * client script narrow that list through a page method. On first load, Page_Load renders the ten
 * most recently sent requests closed in the current year as table rows into ZTableContent. Filter
 * turns an array of FilterParams into a WHERE clause and returns each matching row as five HTML
 * cell strings, shaped like the rows Page_Load builds. Only fields that are public properties of
 * RequestsHistory and operators in AllowedOperators get into the clause, and each value goes in as
 * a numbered parameter. SwithOption adjusts the like operator and its value before that check.
 */
using DevData;
using System;
using System.Web;
using System.Web.UI;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using System.Web.Services;
using System.ServiceModel;
using System.Security.Principal;

namespace NORDEVIK.sklad
{
    public class closed : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal ZTableContent;

        /// <summary>
        /// Filter checks each operator against this list after trimming and lower-casing it.
        /// Operators are written into the SQL text itself, so only these can reach the query.
        /// </summary>
        internal static readonly string[] AllowedOperators = { "=", "<>", "!=", "<", ">", "<=", ">=", "like" };

        protected void Page_Load(object sender, EventArgs e)
        {
            // Users who are not signed in, and users without the sklad role, are both sent back to
            // the login page; the return stops any rendering after the redirect.
            if (!User.Identity.IsAuthenticated)
            {
                Response.Redirect("../login.aspx");
                return;
            }
            if (!User.IsInRole("sklad"))
            {
                Response.Redirect("../login.aspx");
                return;
            }

            // The table is built only on the first request; a postback leaves ZTableContent alone.
            if (IsPostBack)
                return;

            using (var Dbase = new NORDEVIKEntities())
            {
                // Only requests closed in the server's current year qualify, at most ten, newest
                // send date first.
                var ReqData = Dbase.RequestsHistory.Where(x=>x.ClosedDate.Year == DateTime.Now.Year).OrderByDescending(x=>x.RequestSendDate).Take(10).ToList();
                foreach (var rItem in ReqData)
                {
                   // Sender and comment are HTML-encoded; the ID and both dates are written as
                   // they are, with dates in the server culture's default format. The last cell
                   // opens the cells report for the same request ID in a new tab.
                   ZTableContent.Text = ZTableContent.Text+ "<tr><td> <a href=\"showr.aspx?rid="+rItem.ID+"\">"+HttpUtility.HtmlEncode(rItem.RequestSender)+"</a></td><td>"+rItem.RequestSendDate.ToString() + "</td><td>"+ HttpUtility.HtmlEncode(rItem.Comment)+"</td><td>"+rItem.ClosedDate.ToString()+ "</td><td><a target=\"_blank\" href=\"CellsReport.aspx?ridh=" + rItem.ID.ToString() + "\" class=\"btn btn-danger\">Отчет</button></a></tr>";
                }
                Dbase.Dispose();
            }
        }

        [WebMethod]
        public static List<string[]> Filter(FilterParams[] Data)
        {
            List<string[]> Result = new List<string[]>();
            string SQLQUERY = "SELECT * FROM [skladban_nordevik].[dbo].[RequestsHistory] WHERE ";
            // Stays true until the first condition is accepted; it decides whether the leading AND
            // is dropped and whether the 1=1 fallback is needed.
            bool Firest = true;
            string OprRep = "AND";
            string ParamsSql = "";
            List<object> SqlParams = new List<object>();
            foreach (var param in Data)
            {
                if (param.Enabled)
                {
                    // Every value becomes text through ToString, whatever the column type.
                    ParamsSql = param.Params.ToString();
                    string Operator = SwithOption(param.Option, ref ParamsSql);
                    PropertyInfo Field = string.IsNullOrEmpty(param.FieldName) ? null : typeof(RequestsHistory).GetProperty(param.FieldName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    // An unknown field or a disallowed operator skips that entry without any
                    // error.
                    if (Field == null || !AllowedOperators.Contains(Operator.Trim().ToLower()))
                        continue;
                    OprRep = " AND ";
                    if (Firest)
                    {
                        Firest = false;
                        OprRep = " ";
                    }
                    // The index is the parameter count before the Add below, so names run @p0, @p1
                    // and on in the order of accepted conditions.
                    SQLQUERY += OprRep + "[" + Field.Name + "] " + Operator + " @p" + SqlParams.Count;
                    SqlParams.Add(new Npgsql.NpgsqlParameter("@p" + SqlParams.Count, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = ParamsSql });
                }
            }
            // When entries were sent but none were accepted, 1=1 makes the query return every row,
            // unlike the empty-array case below.
            if (Firest)
                SQLQUERY += "1=1";
            using (var Dbase = new NORDEVIKEntities())
            {
                IEnumerable<RequestsHistory> HistoryRows = null;
                // An empty array gives the same default list Page_Load shows, and the built SQL is
                // not used.
                if (Data.Length == 0)
                {
                    HistoryRows = Dbase.RequestsHistory.Where(x => x.ClosedDate.Year == DateTime.Now.Year).OrderByDescending(x => x.RequestSendDate).Take(10).ToList();
                }
                else
                {
                    // The cast is lazy; the query runs during the foreach below, while the context
                    // is still open.
                    HistoryRows = Dbase.Database.SqlQuery(typeof(RequestsHistory), SQLQUERY, SqlParams.ToArray()).Cast<RequestsHistory>();
                }

                foreach (var rItem in HistoryRows)
                {
                    Result.Add(new string[] { "<a href=\"showr.aspx?rid=" + rItem.ID + "\">" + HttpUtility.HtmlEncode(rItem.RequestSender) + "</a>", rItem.RequestSendDate.ToString(), HttpUtility.HtmlEncode(rItem.Comment), rItem.ClosedDate.ToString(), "<a target=\"_blank\" href=\"CellsReport.aspx?ridh=" + rItem.ID.ToString() + "\" class=\"btn btn-danger\">Отчет</button></a>" });
                }
                Dbase.Dispose();
                return Result;
            }
        }

        /// <summary>
        /// Lower-cases the option. For like, it wraps Params in % for a substring match and returns
        /// " Like ", which still passes the whitelist after Trim and ToLower. Any other option
        /// comes back as it is, for Filter to check.
        /// </summary>
        public static string SwithOption(string Option,ref string Params)
        {
            Option = Option.ToLower();
            if (Option == "like")
            {
                Params = "%" + Params + "%";
                return " Like ";
            }
            return Option;
        }
    }

    /// <summary>
    /// One condition as posted by client script. Params is typed object, and Filter uses only its
    /// ToString form.
    /// </summary>
    public class FilterParams
    {
        public string Option { get; set; }
        public string FieldName { get; set; }
        public bool Enabled { get; set; }
        public Object Params { get; set; }
    }
}
