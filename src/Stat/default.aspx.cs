/*
 * Serves a statistics page for users in the manager role. On load it fills four counters with
 * request totals for all time, the current year, month and day, and fills a flavor dropdown. Two
 * static web methods return sparkline series and per-flavor counts over a date range. Each web
 * method calls DemandManager first and opens its own entity context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;

namespace NORDEVIK.Stat
{
    public partial class _default : System.Web.UI.Page
    {
        /// <summary>
        /// Anonymous users and non-managers are both sent to the login page, and the return keeps
        /// the counter queries from running.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.User.Identity.IsAuthenticated)
            {
                Response.Redirect("../Login.aspx");
                return;
            }
            if (!this.User.IsInRole("manager"))
            {
                Response.Redirect("../Login.aspx");
                return;
            }
            using (NORDEVIKEntities ctx = new NORDEVIKEntities())
            {
                CountAllRequets.InnerText = ctx.RequestsHistory.Count().ToString();
                // Each period compares date parts with DateTime.Now. The today counter matches
                // year, month and day together, since the day alone would match that day in every
                // month.
                CounRequestsInNowYear.InnerText = ctx.RequestsHistory.Where(x => x.RequestSendDate.Year == DateTime.Now.Year).Count().ToString();
                CountRequestsInNowMonth.InnerText = ctx.RequestsHistory.Where(x => x.RequestSendDate.Year == DateTime.Now.Year && x.RequestSendDate.Month == DateTime.Now.Month).Count().ToString();
                CounRequestsInToday.InnerText = ctx.RequestsHistory.Where(x => x.RequestSendDate.Year == DateTime.Now.Year && x.RequestSendDate.Month == DateTime.Now.Month && x.RequestSendDate.Day == DateTime.Now.Day).Count().ToString();


                List<IceCreamFlovors> flavors = ctx.IceCreamFlovors.OrderBy(x => x.FlovorName).ToList();

                foreach (IceCreamFlovors flavor in flavors)
                {
                    FlavorSelector.Items.Add(new System.Web.UI.WebControls.ListItem(flavor.FlovorName, flavor.ID.ToString()));
                }
                ctx.Dispose();
            }

        }


        /// <summary>
        /// Static page methods do not run Page_Load, so each one calls this first. A missing
        /// context or user, an unauthenticated user or a missing manager role all throw.
        /// </summary>
        private static void DemandManager()
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.User == null || !context.User.Identity.IsAuthenticated || !context.User.IsInRole("manager"))
            {
                throw new UnauthorizedAccessException();
            }
        }

        [WebMethod]
        public static SparklineData GetSparklineData()
        {
            DemandManager();

            SparklineData sparklineData = new SparklineData();

            using (NORDEVIKEntities ctx = new NORDEVIKEntities())
            {
                // No ordering is applied, so SparklineAll keeps the years in whatever order the
                // query returns them.
                int[] Years = ctx.RequestsHistory.Select(x => x.RequestSendDate.Year).Distinct().ToArray();

                int[] YearCount = new int[Years.Length];
                sparklineData.SparklineInYear = new int[12]; 
                int i = 0;

                foreach (int year in Years)
                {
                    YearCount[i] = ctx.RequestsHistory.Where(x => x.RequestSendDate.Year == year).Count();
                    i++;
                }
                i = 0;




                // The current year's requests are loaded once, and the month and day series are
                // counted in memory. Index 0 is January, so March lands at index 2.
                List<RequestsHistory> YearRequests = ctx.RequestsHistory.Where(x => x.RequestSendDate.Year == DateTime.Now.Year).OrderBy(x => x.RequestSendDate).ToList();

                for (int j = 1; j < 13; j++)
                {
                    sparklineData.SparklineInYear[i] = YearRequests.Where(x => x.RequestSendDate.Month == j).Count();
                    i++;
                }
                var daysInMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                // For a 30-day month the array has length 31, and the loop fills indices 0 to 29
                // for days 1 to 30.
                sparklineData.SparklineInMonth = new int[DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)+1];
                List<RequestsHistory> MonthRequests = YearRequests.Where(x => x.RequestSendDate.Month == DateTime.Now.Month).ToList();

                i = 0;
                for (int j = 1; j < daysInMonth+1; j++)
                {
                    sparklineData.SparklineInMonth[i] = MonthRequests.Where(x => x.RequestSendDate.Day == j).Count();
                    i++;
                }
                                
                ctx.Dispose();
                sparklineData.SparklineAll = YearCount;
            }

            return sparklineData;
        }



        [WebMethod]
        public static FlavorGrapfData GetFlavorData(string FlavorName, DateTime StartDate, DateTime EndDate)
        {
            DemandManager();

            FlavorGrapfData flavorData =  new FlavorGrapfData();

            // The range must be ordered and span more than a month. A start of 10 January with an
            // end of 10 February gives AddMonths(1) equal to EndDate, so it is rejected.
            if(StartDate >= EndDate)
            {
                flavorData.IsDone = false;
                flavorData.Message = "Укажите правельный диапозон дат";
                return flavorData;

            }
                   
            if(StartDate.AddMonths(1) >= EndDate)
            {
                flavorData.IsDone = false;
                flavorData.Message = "Укажите период более месяца";
                return flavorData;
            }

            using(NORDEVIKEntities ctx = new NORDEVIKEntities())
            {
                // Matches the exact flavor name with a parent request date inside both bounds
                // inclusive. Data gets one Count per matching row, not summed per date.
                MorojoneRequestsHistory[] findItem = ctx.MorojoneRequestsHistory.Include("RequestsHistory").Where(x => x.FlavorName == FlavorName && 
                x.RequestsHistory.RequestSendDate >= StartDate && x.RequestsHistory.RequestSendDate <= EndDate).ToArray();

                int[] arrayData = new int[findItem.Length];

                for (int i = 0; i < findItem.Length; i++)
                {
                    arrayData[i]= findItem[i].Count; 
                }

                flavorData.Data = arrayData;
                flavorData.IsDone = true;
                ctx.Dispose();


            }

            return flavorData;
        }

     
    }
}
