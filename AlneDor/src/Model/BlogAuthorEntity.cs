/*
 * Holds a blog author's id, name, bio and picture details, including whether the image needs a
 * signed-in user.
 */
namespace AlneDor.Model
{
    public class BlogAuthorEntity
    {
        public int authorID { get; set; }
        public string authorName { get; set; }
        public string authorBio { get; set; }
        public string imagePath { get; set; }
        public string imageDescription { get; set; }
        public bool imageRequiresLogin { get; set; }
    }
}
