/*
 * Describes one image attached to a document: file name, url, size, image and mime types, location
 * type id and list order.
 */
namespace AlneDor.Model
{
    public class Image
    {
        public string fileName { get; set; }
        public string url { get; set; }
        public int size { get; set; }
        public string imageType { get; set; }
        public string mimeType { get; set; }
        public int locationTypeID { get; set; }
        public int listOrder { get; set; }
    }
}
