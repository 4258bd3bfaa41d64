using Xamarin.Forms;

namespace AlneDor.Views
{
    /// <summary>
    /// The base of the app's content pages.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
    }
}
