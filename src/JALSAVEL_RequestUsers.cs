/*
 * Entity class for a request user: phone number, FIO, password and token strings, registration
 * date, an IsActive flag with a DisableDesc reason, and email.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_RequestUsers
    {
        public System.Guid ID { get; set; }
        public string UserPhoneNumber { get; set; }
        public string FIO { get; set; }
        public string UserPassword { get; set; }
        public string Token { get; set; }
        public System.DateTime DateRegistration { get; set; }
        public bool IsActive { get; set; }
        public string DisableDesc { get; set; }
        public string Email { get; set; }
    }
}
