/*
 * Binds this page's XAML to a new ReadViewModel, which is given this page.
 */
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesReadPage : BaseContentPage
    {
        public ResourcesReadPage()
        {
            InitializeComponent();
            BindingContext = new ReadViewModel(this);
        }
    }
}
