using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlneDorMainAndroidPage : ContentPage
    {
        /// <summary>
        /// The XAML declares no content or title, so "Dashboard" comes from here.
        /// </summary>
        public AlneDorMainAndroidPage()
        {
            InitializeComponent();
            Title = "Dashboard";
        }
    }
}
