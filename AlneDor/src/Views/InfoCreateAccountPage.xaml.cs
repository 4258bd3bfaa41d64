/*
 * Loads the page's compiled XAML layout, then binds it to a new InfoCreateAccountViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlneDor.Controls;
using AlneDor.ViewModel;
using Xamarin.Essentials;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoCreateAccountPage : BaseContentPage
    {
        public InfoCreateAccountPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so no view model state is shared
            // between pages.
            BindingContext = new InfoCreateAccountViewModel();
        }
    }
}
