using System;
using System.IO;
using System.Linq;
using AlneDor.Droid;
using AlneDor.Helpers;
using AlneDor.Start;
using AlneDor.StandInServer;
using AlneDor.ViewModels;
using AlneDor.Views;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    /// <summary>
    /// The app started once per test run, as the start program starts it: the stand-in server on a
    /// free port, a data folder of this run's own, MainActivity on the stand-in device.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public StandInServer.StandInServer Server { get; }
        public string DataFolder { get; }
        public MainActivity Activity { get; }

        public AppFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "alnedor-tests-" + Guid.NewGuid().ToString("N"));
            Server = StandInServer.StandInServer.Start();
            Activity = StandInHost.Launch(DataFolder, Server.BaseUrl);
            WaitFor(() => App.FeaturedResource != null, "the start's background sync");
        }

        public static MasterMenu Menu => (MasterMenu)Application.Current.MainPage;

        /// <summary>The page on top of the detail's navigation stack.</summary>
        public static Page CurrentPage => StandInDevice.Invoke(() => ((NavigationPage)Menu.Detail).CurrentPage);

        public static T OnMain<T>(Func<T> func) => StandInDevice.Invoke(func);

        public static void OnMain(Action action) => StandInDevice.Invoke(action);

        public static void WaitFor(Func<bool> condition, string what, int timeoutMilliseconds = 20000) =>
            Assert.True(StandInDevice.WaitUntil(condition, timeoutMilliseconds), "timed out waiting for " + what);

        /// <summary>Chooses a side-menu item by its title and returns the page it shows.</summary>
        public static Page Open(string title)
        {
            OnMain(() =>
            {
                var menu = (MenuListViewModel)Menu.Master.BindingContext;
                menu.Selected = menu.MenuList.First(item => item.Title == title);
            });
            return CurrentPage;
        }

        /// <summary>Waits for a dialog whose title or message holds the text, and returns it.</summary>
        public static ShownDialog Dialog(string text)
        {
            ShownDialog found = null;
            WaitFor(() => (found = StandInDevice.OpenDialogs.LastOrDefault(d => (d.Title + " " + d.Message).Contains(text))) != null, "a dialog with \"" + text + "\"");
            return found;
        }

        /// <summary>Removes each stored account, as signing out removes the signed-in one.</summary>
        public static async System.Threading.Tasks.Task ForgetAccounts()
        {
            foreach (var account in await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName))
                await SecureStorageAccountStore.DeleteAsync(account, App.AppName);
        }

        public void Dispose()
        {
            StandInDevice.Finish();
            Server.Dispose();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
