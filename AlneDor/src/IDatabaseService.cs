/*
 * Declares generic string-keyed storage: table creation, fetch, save, delete, bulk operations and
 * connection refresh.
 */
using System.Collections.Generic;

namespace AlneDor
{
    public interface IDatabaseService
    {
        void CreateTables();
        void Delete<T>(string key);
        void DeleteAll<T>();
        T Get<T>(string key);
        IList<T> GetAll<T>();
        void RefreshConnection();
        void Save<T>(T obj);
    }
}
