/*
 * Holds a list of documents together with the record count reported for it.
 */
using System.Collections.Generic;
namespace AlneDor.Model
{
    public class Documents
    {
        public int recordsFound { get; set; }
        public List<Document> document { get; set; }
    }
}
