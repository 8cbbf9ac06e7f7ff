/*
 * Admin page for a weekly schedule kept in JALSAVEL_WorkingHours, with one row per DayNumber from
 * 1 to 7. Page_Load reads the rows ordered by day and seeds a default week when fewer than seven
 * exist. It then writes a table row per day with a working checkbox and start and end time inputs.
 * The client posts an array of WorkingTimeData to UpdateWorkingTime, which checks every entry
 * before it deletes the old rows and saves the new ones. FormatTime and GetDayNameByNumber serve
 * only the rendering in Page_Load.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace NORDEVIK.jalsavel
{
    public partial class WorkingHours : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                var list = DB.JALSAVEL_WorkingHours.OrderBy(x => x.DayNumber).ToList();
                // Fewer than seven rows, including none, triggers a reset. The table is cleared
                // and refilled with days 1 to 7, each working from 09:00 to 18:00.
                if (list.Count < 7)
                {
                    DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_WorkingHours]");

                    for (int i = 1; i < 8; i++)
                    {
                        JALSAVEL_WorkingHours Row = new JALSAVEL_WorkingHours();
                        Row.DayNumber = (short)i;
                        Row.EndHour = 18;
                        Row.EndMinutes = 0;
                        Row.ID = Guid.NewGuid();
                        Row.StartHour = 9;
                        Row.StartMinutes = 0;
                        Row.IsWork = true;
                        DB.JALSAVEL_WorkingHours.Add(Row);
                        list.Add(Row);
                    }
                    DB.SaveChanges();
                }
                // checkedAttr is reset on every pass, so a non-working day renders an unchecked
                // box even if the day before it was checked.
                string checkedAttr = "checked";
                foreach (var item in list)
                {
                    if (item.IsWork) checkedAttr = "checked"; else checkedAttr = "";
                    // The input ids are ch, st and en followed by the day number; for example, st3
                    // holds day 3's start time as "09:00". The time inputs are marked required.
                    TableContent.Text += "<tr>" +
                                            "<td><input  id=\"ch" + item.DayNumber + "\" type=\"checkbox\" " + checkedAttr + " name=\"hobbies[]\"  class=\"flat \" /><label>" + GetDayNameByNumber(item.DayNumber) + "</label></td>" +
                                            "<td><input required id=\"st" + item.DayNumber + "\" data-f=\"start\"  class=\"time \" type=\"text\" value=\"" + FormatTime(item.StartHour)
                                            + @":" + FormatTime(item.StartMinutes) + "\"/></td>" +
                                            "<td><input id=\"en" + item.DayNumber + "\"   required class=\"time\" type=\"text\" value=\"" + FormatTime(item.EndHour) + @":" + FormatTime(item.EndMinutes) + "\"/></td>" +
                    "</tr>"
                        ;
                }
                DB.Dispose();
            }
        }

        /// <summary>
        /// Pads single digits to two characters: 9 gives "09" and 18 gives "18".
        /// </summary>
        private string FormatTime(short Number)
        {
            if (Number < 10)
                return "0" + Number.ToString();
            else
                return Number.ToString();
        }

        /// <summary>
        /// Maps 1 to 7 to day names in order from Monday. Any other number gives an empty label.
        /// </summary>
        private string GetDayNameByNumber(short DayOfWeek)
        {
            switch (DayOfWeek)
            {
                case 1: return "Понидельник";
                case 2: return "Вторник";
                case 3: return "Среда";
                case 4: return "Четверг";
                case 5: return "Пятница";
                case 6: return "Суббота";
                case 7: return "Воскресенье";
                default: return "";
            }
        }

        [System.Web.Services.WebMethod]
        public static RespData UpdateWorkingTime(WorkingTimeData[] Data)
        {
            // Arrays with fewer than six entries are rejected before the database is opened.
            if (Data.Length < 6)
                return new RespData() { IsDone = false, Message = "Не все данные переданы" };
            using (NORDEVIKEntities DB = new NORDEVIKEntities())
            {
                foreach (var item in Data)
                {
                    #region Проверка данных
                    // Both strings must contain a colon. Otherwise Split would return one part and
                    // times[1] would throw.
                    if (item.StartTimeString.IndexOf(':') < 0 || item.EndTimeString.IndexOf(':') < 0)
                        return new RespData() { IsDone = false, Message = "Не верный формат времени" };
                    //Проверяем корректность 
                    var times = item.StartTimeString.Split(':');
                    short Sh, Sm, Eh, Em;
                    // A part that fails to parse is left at 0, so "ab:30" is read as 00:30.
                    short.TryParse(times[0], out Sh);
                    short.TryParse(times[1], out Sm);
                    // TimeSpan carries overflowing minutes into hours, so "9:75" becomes 10:15 and
                    // is stored as StartHour 10, StartMinutes 15.
                    TimeSpan StartTime = new TimeSpan(Sh, Sm, 0);
                    times = item.EndTimeString.Split(':');
                    short.TryParse(times[0], out Eh);
                    short.TryParse(times[1], out Em);
                    TimeSpan EndTime = new TimeSpan(Eh, Em, 0);
                    // Together with the equality check below, this ensures every saved day starts
                    // strictly before it ends.
                    if (StartTime > EndTime)
                        return new RespData() { IsDone = false, Message = "Время начало работы не может быть больше времени завершения" };
                    // DayNumber must be between 1 and 7, matching the days Page_Load seeds and
                    // labels.
                    if (item.DayNumber > 7 || item.DayNumber < 1)
                        return new RespData() { IsDone = false, Message = "Указан неверно день" };
                    if (StartTime == EndTime)
                        return new RespData() { IsDone = false, Message = "Время не может быть одинаковым" };
                    #endregion
                    // Entries are only queued here. If a later entry fails a check, the method
                    // returns before SaveChanges and nothing is written.
                    DB.JALSAVEL_WorkingHours.Add(
                        new JALSAVEL_WorkingHours()
                        {
                            DayNumber = item.DayNumber,
                            EndHour = (short)EndTime.Hours,
                            EndMinutes = (short)EndTime.Minutes,
                            ID = Guid.NewGuid(),
                            IsWork = item.IsWork,
                            StartHour = (short)StartTime.Hours,
                            StartMinutes = (short)StartTime.Minutes
                        }
                        );
                }
                // The old rows are deleted only after every entry has passed the checks, so a
                // rejected post leaves the existing schedule unchanged. The delete runs
                // immediately as SQL, and the queued inserts follow in SaveChanges.
                DB.Database.ExecuteSqlCommand("DELETE FROM [dbo].[JALSAVEL_WorkingHours]");
                DB.SaveChanges();
                DB.Dispose();
            }
            return new RespData() { IsDone = true, Message = "ok" };
        }


    }

    /// <summary>
    /// One day's data as posted by the client: times are "HH:MM" strings that UpdateWorkingTime
    /// splits and parses.
    /// </summary>
    public class WorkingTimeData
    {
        public short DayNumber { get; set; }
        public bool IsWork { get; set; }
        public string StartTimeString { get; set; }
        public string EndTimeString { get; set; }
    }
}
