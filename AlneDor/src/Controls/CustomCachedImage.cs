using FFImageLoading.Forms;

namespace AlneDor.Controls
{
    /// <summary>
    /// Adds no members to CachedImage. It is declared in AlneDor.Controls.
    /// </summary>
    public class CustomCachedImage : CachedImage
    {
    }
}
