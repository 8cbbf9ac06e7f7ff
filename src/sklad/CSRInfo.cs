/*
 * Holds a string value together with a numeric Count and Prise.
 */
using System;
using System.Web;

namespace NORDEVIK.sklad
{
    public class CSRInfo
    {
        public String Value { get; set; }
        public double Count { get; set; }
        public double Prise { get; set; }
    }
}
