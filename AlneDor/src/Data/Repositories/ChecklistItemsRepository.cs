/*
 * Gives checklist item rows the base repository's generic storage, with no extra queries of its
 * own.
 */
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class ChecklistItemsRepository : AlneDor.Repositories.BaseRepository<ChecklistItems>
    {
        public ChecklistItemsRepository(string path) : base(path)
        {
        }
    }
}
