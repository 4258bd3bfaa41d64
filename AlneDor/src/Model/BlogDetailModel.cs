/*
 * Carries a full blog post: its id, title, body text, image details and login flag, publish date,
 * the author record and an integer updateVersion.
 */
using System;
namespace AlneDor.Model
{
    public class BlogDetailModel
    {
        public int id { get; set; }
        public string title { get; set; }
        public string fullText { get; set; }
        public string imagePath { get; set; }
        public string imageDescription { get; set; }
        public bool imageRequiresLogin { get; set; }
        public DateTime publishDate { get; set; }
        public BlogAuthorEntity blogAuthorEntity { get; set; }
        public Int32 updateVersion{get;set;}
    }
}
