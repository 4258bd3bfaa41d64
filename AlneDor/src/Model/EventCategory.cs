/*
 * Pairs a numeric event category id with the name to show for it.
 */
namespace AlneDor.Model
{
    public class EventCategory
    {
        public int EventCategoryId { get; set; }
        public string DisplayName { get; set; }
    }
}
