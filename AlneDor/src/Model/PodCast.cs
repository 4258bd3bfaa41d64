/*
 * Holds podcast results as Document records plus the reported record count.
 */
using System.Collections.Generic;
namespace AlneDor.Model
{
    public class PodCast
    {
        public int recordsFound { get; set; }
        public List<Document> document { get; set; }
    }
}
