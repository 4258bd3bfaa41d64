/*
 * Opens one shared SQLite connection and makes sure the checklist, video, announcement, resource,
 * audio and featured-resource tables exist.
 */
using System;
using AlneDor.Model;
using SQLite;

namespace AlneDor.Model.DAO
{
    public class DataContext
    {
        static DataContext _instance;
        public readonly SQLiteAsyncConnection database;

        public static DataContext Instance(string path)
        {
            // The first call creates the instance, so its path is used and any path passed to a
            // later call is ignored.
            _instance = _instance ?? new DataContext(path);

            return _instance;
        }

        private DataContext(string path)
        {
            try
            {
                // The true argument stores DateTime values as ticks. Each table creation is waited
                // on so that the tables exist before the constructor returns.
                database = new SQLiteAsyncConnection(path, true);
                database.CreateTableAsync<ChecklistItems>().Wait();
                database.CreateTableAsync<ChecklistSections>().Wait();
                database.CreateTableAsync<Video>().Wait();
                database.CreateTableAsync<Announcements>().Wait();
                database.CreateTableAsync<LocalResources>().Wait();
                database.CreateTableAsync<Audio>().Wait();
                database.CreateTableAsync<FeaturedResource>().Wait();
            }
            catch (Exception)
            {
            }
        }
    }
}
