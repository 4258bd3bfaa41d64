/*
 * Carries a blog list entry, with a short description in place of full text. ShowPadLock is set
 * separately; no code here ties it to fileRequiresLogin or imageRequiresLogin.
 */
using System;
namespace AlneDor.Model
{
    public class BlogModel
    {
        public int id { get; set; }
        public string title { get; set; }
        public string shortDescription { get; set; }
        public string imagePath { get; set; }
        public string imageDescription { get; set; }
        public bool imageRequiresLogin { get; set; }
        public DateTime publishDate { get; set; }
        public bool fileRequiresLogin { get; set; }
        public Int32 updateVersion { get; set; }
        public bool ShowPadLock { get; set; }
    }
}
