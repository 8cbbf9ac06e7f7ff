/*
 * Entity class for a site user: phone, password, email and token strings, registration and
 * last-activity dates, an active flag and an optional birthday.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_Users
    {
        public System.Guid ID { get; set; }
        public string PhoneNumber { get; set; }
        public string UserPassword { get; set; }
        public string Email { get; set; }
        public System.DateTime DateRegistration { get; set; }
        public System.DateTime LastActivitiDate { get; set; }
        public bool IsActiveUser { get; set; }
        public string TokenData { get; set; }
        public Nullable<System.DateTime> birthday { get; set; }
    }
}
