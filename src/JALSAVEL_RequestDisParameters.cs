/*
 * Entity class holding one Value string under a Guid key.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_RequestDisParameters
    {
        public System.Guid ID { get; set; }
        public string Value { get; set; }
    }
}
