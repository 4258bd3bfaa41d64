/*
 * Stores downloaded resource records and looks them up by id or by Type, with a save that inserts
 * a new row or replaces the one sharing its primary key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class LocalResourcesRepository : AlneDor.Repositories.BaseRepository<LocalResources>
    {
        public LocalResourcesRepository(string path) : base(path)
        {
        }

        /// <summary>
        /// Loads rows through GetItems and checks them in memory, whereas GetLocalResourceById lets
        /// the database filter by id.
        /// </summary>
        public async Task<bool> ExistInDatabase(int id)
        {
            var items = await GetItems();


            return items.Any((c) => c.Id == id);
        }

          /// <summary>
          /// Type must match exactly; no match gives an empty list.
          /// </summary>
          public async Task<List<LocalResources>> GetLocal(string type)
        {
            return await _context.database.Table<LocalResources>().Where(c => c.Type == type).ToListAsync();
        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public async Task<LocalResources> GetLocalResourceById(int id)
        {
            return await _context.database.Table <LocalResources>()
                    .FirstOrDefaultAsync(x => x.Id == id);

        }


        /// <summary>
        /// A record whose Id already exists is replaced as a whole, so every column comes from
        /// item; the result is the affected row count.
        /// </summary>
        public async Task<int> SaveOrUpdateAsync(LocalResources item)
        {

            return await _context.database.InsertOrReplaceAsync(item);
        }
    }
}
