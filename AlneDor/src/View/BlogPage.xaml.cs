using AlneDor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlogPage : ContentPage
    {
        public BlogPage()
        {
            InitializeComponent();
            BindingContext = new BlogViewModel(this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared on return rather than on tap, because the view model reads the selected post
            // after its own delay; clearing lets the same post be tapped again.
            listBlog.SelectedItem = null;
        }
    }
}
