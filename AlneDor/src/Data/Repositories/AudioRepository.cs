/*
 * Looks up one stored Audio row by exact Url match through the base repository's database context,
 * returning null when no row matches.
 */
using System;
using System.Threading.Tasks;
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class AudioRepository : AlneDor.Repositories.BaseRepository<Audio>
    {
        public AudioRepository(string path) : base(path)
        {
        }

        public async Task<Audio> GetByUrl(string url)
        {
            return await _context.database.Table<Audio>().FirstOrDefaultAsync(c => c.Url == url);
        }
    }
}
