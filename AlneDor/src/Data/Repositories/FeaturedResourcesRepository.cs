/*
 * Treats the featured-resource table as holding one relevant row: GetItem returns the first row
 * GetItems yields, or null when there are none.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class FeaturedResourcesRepository : AlneDor.Repositories.BaseRepository<FeaturedResource>
    {
        public FeaturedResourcesRepository(string path) : base(path)
        {
        }

        public async Task<FeaturedResource> GetItem()
        {
            return (await GetItems()).FirstOrDefault();
        }
    }
}
