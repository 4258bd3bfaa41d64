/*
 * Exposes a SQLite connection and declares delete, upsert and fetch operations plus delimited CSV
 * import.
 */
using SQLite;

namespace AlneDor
{
    public interface IUserService
    {
        SQLiteConnection SqlConnection { get; }

        void Delete(string id);

        void DeleteAll();

        Model.Video Get();

        void Upsert(Model.UserStorage entity);

        void Upsert(Model.Video entity);

        void ImportMapingCSVFile(string filename, char[] delimiter);
    }
}
