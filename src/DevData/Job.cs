using System;
using System.Runtime.Serialization;

namespace DevData
{
    /// <summary>
    /// Only DataMember properties are serialized. RowID carries the DevJobs ID that
    /// SetCompleateCommand expects.
    /// </summary>
    [DataContract]
    public class Job
    {
        [DataMember]
        public string CommandText { get; set; }
        [DataMember]
        public Guid RowID { get; set; }
    }
}
