/*
 * Entity classes for messages, trade points and the rows that tie a trade point to a refrigerator
 * depot section or a dry warehouse; each link row holds a foreign-key Guid plus a virtual
 * navigation property, which default.aspx.cs loads through Include.
 */
using System;
using System.Web;

namespace NORDEVIK
{
    public class TPMessages
    {
        public Guid ID { get; set; }
        public DateTime DateMessage { get; set; }
        public Int16 Status { get; set; }
        public string UserName { get; set; }
        public string TokenID { get; set; }
        public string MessageText { get; set; }
        /// <summary>
        /// Nullable, unlike DateMessage, so a message row can exist without a send date.
        /// </summary>
        public DateTime? DateSendMessage { get; set; }
    }

    public class TradePoints
    {
        public Guid ID { get; set; }
        public string TradePointName { get; set; }
    }

    public class TradePointsInCell
    {
        public Guid ID { get; set; }
        public string TradePointName { get; set; }
        /// <summary>
        /// default.aspx.cs matches this key against the page's tpid to pick the refrigerator cells
        /// shown.
        /// </summary>
        public Guid RefTrafePoint { get; set; }

        public Guid refRefregeratorDepoSectionsInfo { get; set; }
        public virtual RefregeratorDepoSectionsInfo RefregeratorDepoSectionsInfo { get; set; }
    }

    public class TradepointsinDrywarehouse
    {
        public Guid ID { get; set; }
        /// <summary>
        /// default.aspx.cs matches TradePointID against tpid, then uses refDryWarehouse to list
        /// that warehouse's cells.
        /// </summary>
        public Guid TradePointID { get; set; }
        public Guid refDryWarehouse { get; set; }
        public string TradePointName { get; set; }
        public virtual DryWarehouse DryWarehouse{ get; set; }
    }
}
