namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class aspnet_Profile
    {
        public System.Guid UserId { get; set; }
        /// <summary>
        /// PropertyNames indexes into PropertyValuesString, so the two must be written together.
        /// </summary>
        public string PropertyNames { get; set; }
        public string PropertyValuesString { get; set; }
        public System.DateTime LastUpdatedDate { get; set; }
    
        public virtual aspnet_Users aspnet_Users { get; set; }
    }
}
