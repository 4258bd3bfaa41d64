/*
 * Pairs a file path with a file name; the parameterless constructor leaves both null.
 */
namespace AlneDor.Model
{
    public class LocalResourceInfo
    {
        public string FilePath { get; set; }
        public string Filename { get; set; }
        public LocalResourceInfo() { }

        public LocalResourceInfo(string filePath, string filename)
        {
            FilePath = filePath;
            Filename = filename;
        }
    }
}
