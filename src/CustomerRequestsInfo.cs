/*
 * Holds one line of a customer request: a product given by a nullable refProduct with name, EdIzm
 * and info text, a double Count, and a depot given by refDepot, DepotName and DepotType. The
 * owning request is reached through the CustomersRequests navigation.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class CustomerRequestsInfo
    {
        public System.Guid ID { get; set; }
        public double Count { get; set; }
        public System.Guid refRequests { get; set; }
        public System.Guid refDepot { get; set; }
        public string DepotName { get; set; }
        public string ProductName { get; set; }
        public string EdIzm { get; set; }
        public string ProductInfo { get; set; }
        public int DepotType { get; set; }
        public Nullable<System.Guid> refProduct { get; set; }
    
        public virtual CustomersRequests CustomersRequests { get; set; }
    }
}
