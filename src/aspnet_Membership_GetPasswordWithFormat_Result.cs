/*
 * Carries one result row of eight generically named columns in the order Column1 to Column8. These
 * are two strings, three nullable ints, a nullable bool and two nullable DateTimes.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class aspnet_Membership_GetPasswordWithFormat_Result
    {
        public string Column1 { get; set; }
        public Nullable<int> Column2 { get; set; }
        public string Column3 { get; set; }
        public Nullable<int> Column4 { get; set; }
        public Nullable<int> Column5 { get; set; }
        public Nullable<bool> Column6 { get; set; }
        public Nullable<System.DateTime> Column7 { get; set; }
        public Nullable<System.DateTime> Column8 { get; set; }
    }
}
