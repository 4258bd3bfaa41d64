using System.Linq;
using System.Threading.Tasks;
using AlneDor.Model;
using AlneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    /// <summary>
    /// The app's main page on Android: the side menu (MenuListViewModel) and the chosen section as
    /// the detail. It starts on HOME.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterMenu : MasterDetailPage
    {
        private readonly MenuListViewModel menu;

        public MasterMenu()
        {
            InitializeComponent();
            Master.BindingContext = menu = new MenuListViewModel(this);
            menu.Selected = menu.MenuList.First();
        }

        /// <summary>
        /// While the menu is on screen, a push notification that launched the app opens its section.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<string>(this, "OpenTips", id => menu.SetMenuPage(typeof(TipsPage)));
            MessagingCenter.Subscribe<string>(this, "OpenAnnouncements", async id =>
            {
                menu.SetMenuPage(typeof(AlneDorMainAndroidPage));
                await Detail.Navigation.PushAsync(new AnnouncementsPage());
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<string>(this, "OpenTips");
            MessagingCenter.Unsubscribe<string>(this, "OpenAnnouncements");
            base.OnDisappearing();
        }

        public Task NavigateAsync(MenuType id)
        {
            menu.Selected = menu.MenuList.FirstOrDefault(c => c.MenuType == id);
            return Task.CompletedTask;
        }
    }
}
