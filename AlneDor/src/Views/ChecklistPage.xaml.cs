using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistPage : BaseContentPage
    {
        public ChecklistPage()
        {
            // The view model finds LayoutCheckList by name, so the XAML is loaded first.
            InitializeComponent();
            BindingContext = new ChecklistViewModel(this);
        }
    }
}
