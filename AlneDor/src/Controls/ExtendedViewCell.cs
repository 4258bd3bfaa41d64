using Xamarin.Forms;

namespace AlneDor.Controls
{
    /// <summary>
    /// The tip rows of TipsPage. The XAML sets only its content, so it adds nothing to ViewCell.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
    }
}
