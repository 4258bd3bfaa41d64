/*
 * Loads the announcements returned by the base repository's GetItems and copies them into a new
 * ObservableCollection, whose later adds and removes raise change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class AnnouncementsRepository : AlneDor.Repositories.BaseRepository<Announcements>
    {
        public AnnouncementsRepository(string path) : base(path)
        {
        }

        public async Task<ObservableCollection<Announcements>> GetDbAnnouncements()
        {
            return new ObservableCollection<Announcements>(await GetItems());
        }
    }
}
