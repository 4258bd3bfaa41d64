/*
 * Stores Tip rows through their own SQLite connection and queries them: the ordinary list excludes
 * featured tips, saved tips come newest first, and lookups go by DataID. Each write through
 * SaveItemAsync stamps the current UTC time, then inserts or replaces the row. SetFeaturedTip
 * clears the featured flag on every other row before setting it on the given tip, and
 * DeleteFeaturedTip removes all flagged rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using AlneDor.Model;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AlneDor.Model.DAO
{
    public class TipsDatabase
    {
        readonly SQLiteAsyncConnection database;

        public Task<List<Tip>> GetItemsAsync()
        {
            // Featured tips are left out, so they do not also appear in the ordinary list.
            return database.Table<Tip>().Where(c => c.IsFeaturedTip == false).ToListAsync();
        }


        public Task<List<Tip>> GetItemsSavedAsync()
        {
            // Returns only saved tips, with the most recently saved first.
            return database.Table<Tip>().Where(c => c.Saved == true).OrderByDescending(x => x.SavedDateTime).ToListAsync();
        }


        public Task<Tip> GetItemAsync(string id)
        {
            return database.Table<Tip>().Where(i => i.DataID == id).FirstOrDefaultAsync();
        }

        public async Task<Tip> GetFeaturedTipAsync()
        {
            return await database.Table<Tip>().Where(i => i.IsFeaturedTip == true).FirstOrDefaultAsync();
        }

        public async Task<int> SaveItemAsync(Tip item, [CallerMemberName] string callerName = "")
        {

            item.CreatedOrUpdatedDateTime = DateTime.UtcNow;
            // Insert-or-replace matches on the table's primary key, so saving a tip whose key
            // already exists overwrites that row.
            return await database.InsertOrReplaceAsync(item);

        }

        public Task<int> DeleteItemAsync(Tip item)
        {
            return database.DeleteAsync(item);
        }

        public TipsDatabase(string dbPath)
        {
            try
            {
                // The true argument stores DateTime values as ticks, and the Tip table is created
                // synchronously before the constructor returns.
                database = new SQLiteAsyncConnection(dbPath, true);

                database.CreateTableAsync<Tip>().Wait();
            }
            catch (Exception)
            {
            }
        }

        public async Task DeleteFeaturedTip()
        {

            //Only one featured tip. Clear out past featured  tip.
            var featuredTips = await database.Table<Tip>().Where(cw => cw.IsFeaturedTip == true).ToListAsync();
            foreach (var item in featuredTips)
            {
                await database.DeleteAsync(item);
            }
        }

        public async Task<int> SetFeaturedTip(Tip featuredTip)
        {

            //Only one featured tip.
            var otherFeaturedTips = await database.Table<Tip>().Where(cw => cw.IsFeaturedTip == true && cw.ID != featuredTip.ID).ToListAsync();
            foreach (var item in otherFeaturedTips)
            {
                item.IsFeaturedTip = false;
                await SaveItemAsync(item, "SetFeaturedTip");
            }

            // The API's copy replaces the stored row, so it takes over the row's saved state.
            var stored = await GetItemAsync(featuredTip.DataID);
            // Example: the API sends the tip with Saved false, but the stored row with the same
            // DataID has Saved true, so the new copy keeps true. When no stored row exists, the
            // incoming values stay.
            featuredTip.Saved = stored?.Saved ?? featuredTip.Saved;
            featuredTip.SavedDateTime = stored?.SavedDateTime ?? featuredTip.SavedDateTime;

            featuredTip.IsFeaturedTip = true;
            return await SaveItemAsync(featuredTip, "SetFeaturedTip");
        }

        public async Task<bool> Any(string dataId)
        {
            var tip = await database.Table<Tip>().FirstOrDefaultAsync(c => c.DataID == dataId);
            return tip != null;
        }

    }
}
