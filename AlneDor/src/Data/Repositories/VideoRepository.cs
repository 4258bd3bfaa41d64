/*
 * Finds a saved video by exact Url and proposes the next integer id for a new one.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class VideoRepository : AlneDor.Repositories.BaseRepository<Video>
    {
        public VideoRepository(string path) : base(path)
        {
        }

        public async Task<Video> SearchByUrl(string url)
        {
            return (await GetItems()).FirstOrDefault(c => c.Url == url);
        }

        /// <summary>
        /// Returns 0 when no videos are stored, otherwise the largest Id plus 1, e.g. stored ids 3
        /// and 7 give 8. Gaps below the largest id are not reused.
        /// </summary>
        public async Task<int> GetId()
        {
            var nextId = 0;

            var items = await GetItems();

            if (items != null && items.Any())
            {
                nextId = items.Max(c => c.Id) + 1;
            }
            return nextId;
        }

    }
}
