/*
 * Binds this page's XAML to a new ListenViewModel, which is given this page.
 */
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesListenPage : BaseContentPage
    {
        public ResourcesListenPage()
        {
            InitializeComponent();
            BindingContext = new ListenViewModel(this);
        }
    }
}
