using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementsPage : BaseContentPage
    {
        AnnouncementsViewModel ViewModel => BindingContext as AnnouncementsViewModel;

        public AnnouncementsPage()
        {
            InitializeComponent();
            BindingContext = new AnnouncementsViewModel(this) { Navigation = Navigation };
            // Once the list is loaded, an announcement that a push notification names opens.
            ViewModel.PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == nameof(AnnouncementsViewModel.ShowNoAnnouncementsMessage))
                    await ViewModel.CheckForPushAsync();
            };
        }

        /// <summary>
        /// Reloads on every showing, so an announcement deleted or marked on the detail page shows
        /// its new state here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.LoadItemsCommand.Execute(null);
        }
    }
}
