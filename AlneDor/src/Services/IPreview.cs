/*
 * Contract for opening a PDF, given both its file path and name.
 */
namespace AlneDor.Services
{
    public interface IPreview
    {
        void OpenPDF(string filePath, string fileName);
    }
}
