/*
 * Keeps a watch position per video Url; both fields carry DataMember for data-contract
 * serialization under an empty namespace.
 */
using System.Runtime.Serialization;
using SQLite;

namespace AlneDor.Model
{
    [DataContract(Namespace = "")]
    public class Video : BaseModel
    {
        [DataMember]
        public double TimeWatching { get; set; }
        [DataMember]
        public string Url { get; set; }
    }
}
