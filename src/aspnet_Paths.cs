namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class aspnet_Paths
    {
        public System.Guid ApplicationId { get; set; }
        public System.Guid PathId { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Lower-cased copy of Path used for case-insensitive lookups. Keep it in step with Path.
        /// </summary>
        public string LoweredPath { get; set; }
    
        public virtual aspnet_Applications aspnet_Applications { get; set; }
    }
}
