/*
 * Code-behind for a XAML page; the constructor only loads the compiled markup and adds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoSamplePage : ContentPage
    {
        public VideoSamplePage()
        {
            InitializeComponent();
        }
    }
}
