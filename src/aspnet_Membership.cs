namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class aspnet_Membership
    {
        public System.Guid ApplicationId { get; set; }
        public System.Guid UserId { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Uses the ASP.NET membership format codes (0 clear, 1 hashed, 2 encrypted), which decide
        /// how Password and PasswordSalt are read.
        /// </summary>
        public int PasswordFormat { get; set; }
        public string PasswordSalt { get; set; }
        public string Email { get; set; }
        public bool IsApproved { get; set; }
        public bool IsLockedOut { get; set; }
        public System.DateTime CreateDate { get; set; }
        public System.DateTime LastLoginDate { get; set; }
    
        /// <summary>
        /// Navigation properties are virtual so Entity Framework can lazy-load them.
        /// </summary>
        public virtual aspnet_Applications aspnet_Applications { get; set; }
        public virtual aspnet_Users aspnet_Users { get; set; }
    }
}
