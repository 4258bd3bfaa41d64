/*
 * Groups the podcast, document and video result sets with the featured id lists in one object.
 */
namespace AlneDor.Model
{
    public class ResourceApi
    {
        public PodCast podcasts { get; set; }
        public Documents documents { get; set; }
        public Videos videos { get; set; }
        public FeaturedItems featuredItems { get; set; }
    }
}
