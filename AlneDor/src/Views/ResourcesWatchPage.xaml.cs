/*
 * Binds this page's XAML to a new WatchViewModel, which is given this page.
 */
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesWatchPage : BaseContentPage
    {
        public ResourcesWatchPage()
        {
            InitializeComponent();
            BindingContext = new WatchViewModel(this);
        }
    }
}
