/*
 * Describes one cell of a depot grid by Row and Cell, with its flavor, cell type and count,
 * linking to the owning depot and its trade point entries.
 */
namespace NORDEVIK
{
    using System;
    using System.Collections.Generic;
    
    public partial class RefregeratorDepoSectionsInfo
    {
        /// <summary>
        /// TradePointsInCell starts as an empty HashSet, so callers can add without a null check.
        /// </summary>
        public RefregeratorDepoSectionsInfo()
        {
            this.TradePointsInCell = new HashSet<TradePointsInCell>();
        }
    
        public System.Guid ID { get; set; }
        public int Row { get; set; }
        public int Cell { get; set; }
        public string FlavorName { get; set; }
        public System.Guid refDepot { get; set; }
        public string CellType { get; set; }
        public int Count { get; set; }
    
        public virtual RefregeratorDepots RefregeratorDepots { get; set; }
        public virtual ICollection<TradePointsInCell> TradePointsInCell { get; set; }
    }
}
