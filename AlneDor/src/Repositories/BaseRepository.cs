/*
 * Generic storage for one model type over the DataContext instance returned for a path; every
 * method goes through that context's async database. Add is the only method that catches
 * exceptions. Update, Delete, the reads and DeleteAll let database errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Model;
using AlneDor.Model.DAO;
using Microsoft.AppCenter.Crashes;

namespace AlneDor.Repositories
{
    public class BaseRepository <TModel> where TModel : BaseModel, new()
    {
        protected readonly DataContext _context;

        public BaseRepository(string path)
        {
            _context = DataContext.Instance(path);
        }    

        /// <summary>
        /// Failures are logged to App Center and swallowed; the result is then false.
        /// </summary>
        public async Task<bool> Add(TModel entity)
        {
            try
            {
                await _context.database.InsertAsync(entity);
            }
            catch (Exception ex)
            {
                var metaData = new Dictionary<string, string>{
                       {"Page", "BaseRepository"},
                       {"Trying to", "Add new item to the database"}
                    };

                Crashes.TrackError(ex, metaData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The next id is one more than the highest stored Id, found by loading the whole table.
        /// For example, stored ids 3 and 7 give 8, and an empty table gives 0.
        /// </summary>
        public async Task<int> GetId()
        {
            var nextId = 0;

            var all = await GetItems();
            if (all != null && all.Any())
            {
                nextId = all.Max(c => c.Id) + 1;
            }
            return nextId;
        }

        public async Task<bool> Delete(TModel entity)
        {
            await _context.database.DeleteAsync(entity);
            return true;
        }

        public async Task<bool> Update(TModel entity)
        {
            await _context.database.UpdateAsync(entity);
            return true;
        }

        public async Task<List<TModel>> GetItems()
        {
            return await _context.database.Table<TModel>().ToListAsync();
        }

        /// <summary>
        /// The rows are read once up front, then deleted one awaited call at a time.
        /// </summary>
        public async Task<bool> DeleteAll()
        {
            foreach (var item in await GetItems())
            {
                await Delete(item);
            }
            return true;
        }
    }
}
