/*
 * Pairs a Guid identifier with one string value.
 */
namespace NORDEVIK
{
    using System;
    
    public partial class CellsTypes
    {
        public System.Guid ID { get; set; }
        public string Value { get; set; }
    }
}
