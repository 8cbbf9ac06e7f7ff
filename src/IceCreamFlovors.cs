/*
 * Plain data holder for a flavor's id, name, code, mass and full code, with no logic.
 */
using System;

namespace NORDEVIK
{
    public class IceCreamFlovors
    {
        public Guid ID { get; set; }
        public String FlovorName { get; set; }
        public String FlavorCode { get; set; }
        public Double FlavorMass { get; set; }

        public String FullCode { get; set; }
    }
}
