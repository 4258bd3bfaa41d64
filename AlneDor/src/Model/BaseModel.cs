/*
 * Base row type: Id is the primary key, and Title and Details are virtual so subclasses can
 * override them.
 */
using SQLite;

namespace AlneDor.Model
{
    public class BaseModel
    {
        [PrimaryKey]
        public int Id { get; set; }
        public virtual string Title { get; set; }
        public virtual string Details { get; set; }
    }
}
