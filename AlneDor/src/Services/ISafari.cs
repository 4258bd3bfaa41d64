/*
 * Contract for opening a PDF from a file path alone.
 */
namespace AlneDor.Services
{
    public interface ISafari
    {
        void OpenPDF(string filePath);
    }
}
