/*
 * Carries one result row with a string Column1 and a nullable int Column2.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class aspnet_Membership_GetPassword_Result
    {
        public string Column1 { get; set; }
        public Nullable<int> Column2 { get; set; }
    }
}
