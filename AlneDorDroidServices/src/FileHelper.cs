using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AlneDor.Droid.Services;
using AlneDor.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileHelper))]

namespace AlneDor.Droid.Services
{
    /// <summary>
    /// The app's files live in its private files folder: the SQLite store and every download.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        static string Folder => Android.App.Application.Context.FilesDir.AbsolutePath;

        public string GetLocalFilePath(string filename)
        {
            return Path.Combine(Folder, filename);
        }

        /// <summary>
        /// Saves the file as FileName.type in the files folder and returns its path; a file that
        /// needs login is asked for with the bearer token. A failed request throws.
        /// </summary>
        public async Task<string> DonwloadFile(string RequestURL, string FileName, string type, string token, bool login)
        {
            var path = GetLocalFilePath(FileName + "." + type);
            using (var client = new HttpClient())
            {
                if (login)
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                File.WriteAllBytes(path, await client.GetByteArrayAsync(RequestURL));
            }
            return path;
        }

        public void DeleteFile(string url)
        {
            File.Delete(GetLocalPathResource(url));
        }

        /// <summary>
        /// The path in the files folder of the file the path or url names.
        /// </summary>
        public string GetLocalPathResource(string file)
        {
            return GetLocalFilePath(Path.GetFileName(file));
        }

        public string GetTempFilePath(string filename)
        {
            return Path.Combine(Android.App.Application.Context.CacheDir.AbsolutePath, filename);
        }

        public string ReadLocalTextFile(string filePath)
        {
            return File.ReadAllText(filePath);
        }
    }
}
