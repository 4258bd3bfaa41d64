/*
 * Records listening time per audio Url; its own auto-incremented Id hides the base Id.
 */
using SQLite;

namespace AlneDor.Model
{
    public class Audio : BaseModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Url { get; set; }
        public double TimeListening { get; set; }
    }
}
