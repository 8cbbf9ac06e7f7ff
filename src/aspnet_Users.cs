/*
 * Holds one membership user row: the ApplicationId and UserId keys, a UserName with the
 * LoweredUserName copy that CreateNewUser checks, and activity data. It also holds the extra
 * columns DType, DTypeID, FIO and Citi, along with links to the application, membership, profile,
 * personalization and roles.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class aspnet_Users
    {
        /// <summary>
        /// The collections start empty, so a new user can be given roles or personalization rows
        /// before saving.
        /// </summary>
        public aspnet_Users()
        {
            this.aspnet_PersonalizationPerUser = new HashSet<aspnet_PersonalizationPerUser>();
            this.aspnet_Roles = new HashSet<aspnet_Roles>();
        }
    
        public System.Guid ApplicationId { get; set; }
        public System.Guid UserId { get; set; }
        public string UserName { get; set; }
        public string LoweredUserName { get; set; }
        public string MobileAlias { get; set; }
        public bool IsAnonymous { get; set; }
        public System.DateTime LastActivityDate { get; set; }
        /// <summary>
        /// This stays null until it is set. CreateNewUser writes DType, FIO and Citi only after
        /// Membership.CreateUser has inserted the row.
        /// </summary>
        public Nullable<int> DType { get; set; }
        public Nullable<System.Guid> DTypeID { get; set; }
        public string FIO { get; set; }
        public string Citi { get; set; }
    
        public virtual aspnet_Applications aspnet_Applications { get; set; }
        public virtual aspnet_Membership aspnet_Membership { get; set; }
        public virtual ICollection<aspnet_PersonalizationPerUser> aspnet_PersonalizationPerUser { get; set; }
        public virtual aspnet_Profile aspnet_Profile { get; set; }
        public virtual ICollection<aspnet_Roles> aspnet_Roles { get; set; }
    }
}
