/*
 * Holds one day's working window as separate hour and minute shorts, with IsWork flagging that
 * DayNumber.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class JALSAVEL_WorkingHours
    {
        public System.Guid ID { get; set; }
        public short DayNumber { get; set; }
        public short StartHour { get; set; }
        public short StartMinutes { get; set; }
        public short EndHour { get; set; }
        public short EndMinutes { get; set; }
        public bool IsWork { get; set; }
    }
}
