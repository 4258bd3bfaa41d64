/*
 * Stores a featured-resource row whose payload is the Content string, on top of the base fields.
 */
using SQLite;

namespace AlneDor.Model
{
    public class FeaturedResource : BaseModel
    {
        public string Content { get; set; }
    }
}
