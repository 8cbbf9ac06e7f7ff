/*
 * Entity class recording one abort of a request: a Parameter string, the driver's Guid and FIO,
 * the abort time, and the request's Guid.
 */
using System;
using System.Data.Entity;

namespace NORDEVIK
{
    public partial class JALSAVEL_RequestAbortHistory
    {
        public System.Guid ID { get; set; }
        public string Parameter { get; set; }
        public System.Guid RefDriver { get; set; }
        public string DriverFIO { get; set; }
        public System.DateTime DateAbort { get; set; }
        public System.Guid refRequest { get; set; }
    }
}
