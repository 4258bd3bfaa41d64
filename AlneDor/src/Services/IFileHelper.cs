/*
 * File contract that builds local, temporary and resource paths, downloads a file asynchronously
 * with a token and login flag, deletes by URL and reads text.
 */
using System.Threading.Tasks;

namespace AlneDor.Services
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
        Task<string> DonwloadFile(string RequestURL, string FileName, string type, string token, bool login);
        void DeleteFile(string url);
        string GetLocalPathResource(string file);
        string GetTempFilePath(string filename);
        string ReadLocalTextFile(string filePath);
    }
}
