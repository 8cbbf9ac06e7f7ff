/*
 * Holds one row linking a user, by refUserID and UserName, to a depot given by DepotID, DepotType
 * and DepotName.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class CustomerManagersDepotAccess
    {
        public System.Guid ID { get; set; }
        public System.Guid refUserID { get; set; }
        public System.Guid DepotID { get; set; }
        public int DepotType { get; set; }
        public string DepotName { get; set; }
        public string UserName { get; set; }
    }
}
