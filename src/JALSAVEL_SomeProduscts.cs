/*
 * Entity class linking a main flavor Guid to another flavor Guid; the SomeProducts page edits
 * these rows.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_SomeProduscts
    {
        public System.Guid ID { get; set; }
        public System.Guid reftoMainFl { get; set; }
        public System.Guid reftoSomeFlavor { get; set; }

        public virtual JALSAVEL_Flavors JALSAVEL_Flavors { get; set; }
    }
}
