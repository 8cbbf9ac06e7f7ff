/*
 * Entity class for a catalog item: name, OrderCode used for sorting, current and old price, image
 * file name, optional size, BaCode string, description, a ShowInPage flag and an optional
 * DispSort. It also has two child collections, one of linked products and one of composition rows.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;

namespace NORDEVIK
{
    public partial class JALSAVEL_Flavors
    {
        /// <summary>
        /// Both child collections start empty, so a new item can be filled before it is saved
        /// without null checks.
        /// </summary>
        public JALSAVEL_Flavors()
        {
            this.JALSAVEL_SomeProduscts = new HashSet<JALSAVEL_SomeProduscts>();
            this.JALSAVEL_Сomposition = new HashSet<JALSAVEL_Сomposition>();
        }

        public System.Guid ID { get; set; }
        public string FlavorName { get; set; }
        public int OrderCode { get; set; }
        public double Prise { get; set; }
        public string ImageFileName { get; set; }
        public Nullable<double> Size { get; set; }
        public string BaCode { get; set; }
        public string Description { get; set; }
        public bool ShowInPage { get; set; }
        public Nullable<int> DispSort { get; set; }
        public double OldPrise { get; set; }

        public virtual ICollection<JALSAVEL_SomeProduscts> JALSAVEL_SomeProduscts { get; set; }
        public virtual ICollection<JALSAVEL_Сomposition> JALSAVEL_Сomposition { get; set; }
    }
}
