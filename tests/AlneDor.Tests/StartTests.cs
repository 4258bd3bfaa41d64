using System.Linq;
using AlneDor.Views;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public void MainActivityStartsTheAppInTheSideMenuOnHome()
        {
            var menu = AppFixture.Menu;
            Assert.IsType<AlneDorMainAndroidPage>(AppFixture.CurrentPage);
            Assert.Equal("TabHomeBlue", AppFixture.OnMain(() => ((ViewModels.MenuListViewModel)menu.Master.BindingContext).MenuList.First().Icon));
        }
    }
}
