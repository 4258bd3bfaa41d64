/*
 * Pairs an image url with a name.
 */
namespace AlneDor.Model
{
    public class Info
    {
        public string ImageUrl { get; set; }
        public string Name { get; set; }
    }
}
