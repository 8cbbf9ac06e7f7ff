/*
 * Stores one composition text value for a flavor, linked by refFlavor and JALSAVEL_Flavors.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class JALSAVEL_Сomposition
    {
        public System.Guid ID { get; set; }
        public System.Guid refFlavor { get; set; }
        public string Value { get; set; }
    
        public virtual JALSAVEL_Flavors JALSAVEL_Flavors { get; set; }
    }
}
