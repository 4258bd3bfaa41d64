/*
 * Describes one file attached to a document: url, mime type, location type, list order, file name
 * and a size that may be null.
 */
namespace AlneDor.Model
{
    public class File
    {
        public string url { get; set; }
        public string mimeType { get; set; }
        public int locationTypeID { get; set; }
        public string locationTypeName { get; set; }
        public int listOrder { get; set; }
        public string fileName { get; set; }
        public int? size { get; set; }
    }
}
