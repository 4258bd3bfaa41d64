/*
 * Lists featured videos, podcasts and documents as integer ids rather than full records.
 */
using System.Collections.Generic;
namespace AlneDor.Model
{
    public class FeaturedItems
    {
        public List<int> featuredVideos { get; set; }
        public List<int> featuredPodcasts { get; set; }
        public List<int> featuredDocuments { get; set; }
    }
}
