using System.Linq;
using AlneDor.Start;
using AlneDor.Views;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    [Collection("App")]
    public class StartTests
    {
        readonly AppFixture app;

        public StartTests(AppFixture app) { this.app = app; }

        [Fact]
        public void MainActivityStartsTheAppInTheSideMenuOnHome()
        {
            // Cleared first so that the wait below can only pass once this launch's sync sets it
            // again.
            App.FeaturedResource = null;
            StandInHost.Launch(app.DataFolder, app.Server.BaseUrl);
            AppFixture.WaitFor(() => Application.Current.MainPage is MasterMenu && App.FeaturedResource != null, "the app and its sync");
            Assert.IsType<AlneDorMainAndroidPage>(AppFixture.CurrentPage);
            Assert.Equal("TabHomeBlue", AppFixture.OnMain(() => ((ViewModels.MenuListViewModel)AppFixture.Menu.Master.BindingContext).MenuList.First().Icon));
        }
    }
}
