/*
 * Describes a depot as a grid CellsInWidht wide and CellsInHeight high with a DeviceID, holding
 * its section rows in a child collection.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class RefregeratorDepots
    {
        public RefregeratorDepots()
        {
            // Starting with an empty set means a new depot reports zero sections rather than null.
            this.RefregeratorDepoSectionsInfo = new HashSet<RefregeratorDepoSectionsInfo>();
        }
    
        public System.Guid ID { get; set; }
        public string DepotName { get; set; }
        public int CellsInWidht { get; set; }
        public int CellsInHeight { get; set; }
        public string DeviceID { get; set; }
        public int VCount { get; set; }
    
        public virtual ICollection<RefregeratorDepoSectionsInfo> RefregeratorDepoSectionsInfo { get; set; }
    }
}
