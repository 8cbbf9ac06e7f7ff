/*
 * Stores a token string with a flag saying whether it is active.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class BgServicesTokens
    {
        public System.Guid ID { get; set; }
        public string Token { get; set; }
        public bool IsActive { get; set; }
    }
}
