/*
 * Binds this page's XAML to a new InfoAboutValorViewModel, which is created without a page.
 */
using Xamarin.Forms.Xaml;
using AlneDor.ViewModel;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoAboutValorPage : BaseContentPage
    {
        public InfoAboutValorPage()
        {
            InitializeComponent();
            BindingContext = new InfoAboutValorViewModel();
        }
    }
}
