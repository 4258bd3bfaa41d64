using System.Collections.Generic;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Data.Repositories;
using AlneDor.Droid.Services;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Model.DAO;
using AlneDor.Services;
using AlneDor.Start;
using AlneDor.ViewModels;
using AlneDor.Views;
using Android.StandIn;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    /// <summary>The start's sync, sign-in, the side menu, push notifications, the crash-report prompt and the Android services.</summary>
    [Collection("App")]
    public class AppTests
    {
        /// <summary>
        /// Injected by xUnit from the collection fixture, so every test here sees the same data
        /// folder and server.
        /// </summary>
        readonly AppFixture app;

        public AppTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// The store file in this run's data folder; each repository below opens its own connection
        /// to this same file.
        /// </summary>
        string Db => Path.Combine(app.DataFolder, "TipsSQLite.db3");

        [Fact]
        public async Task TheStartSyncsTipsAnnouncementsAndFeaturedResourcesIntoTheStore()
        {
            var tips = await new TipsDatabase(Db).GetItemsAsync();
            var featured = await new TipsDatabase(Db).GetFeaturedTipAsync();
            // The featured tip is appended to the list and duplicates are removed, so the expected
            // ids match whether or not the list already holds the featured tip.
            Assert.Equal(new[] { "5", "7", "8", "9" }, tips.Select(t => t.DataID).Append(featured?.DataID).Where(id => id != null).Distinct().OrderBy(id => id));
            Assert.Equal(new[] { 101, 102, 103 }, (await new AnnouncementsRepository(Db).GetDbAnnouncements()).Select(a => a.MessageId).OrderBy(id => id));
            // A sync still running from an earlier launch deletes the row before it saves it again.
            AppFixture.WaitFor(() => Task.Run(() => new FeaturedResourcesRepository(Db).GetItem()).Result?.Content?.Contains("\"videos\"") == true, "the featured resources in the store");
        }

        [Fact]
        public async Task SigningInSavesTheTokenWithItsExpiryAndTheSyncThenFetchesTheSignedInCatalogue()
        {
            var auth = DependencyService.Get<IAuthenticatorService>();
            StandInDevice.SignInUserName = "officer@alnedor.example";
            StandInDevice.SignInPassword = "Valor2026!";
            try
            {
                var result = await auth.AuthenticateAsync();
                var account = (await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName)).Single();
                Assert.Equal(result.AccessToken, account.Properties["Token"]);
                // Only the date part of the expiry is stored, written with the current culture's
                // ToString, so it is compared as that same string.
                Assert.Equal(result.ExpiresOn.Date.ToString(), account.Properties["ExpirationDate"]);

                var current = (App)Application.Current;
                Assert.Equal(result.AccessToken, await current.GetToken());
                // A fresh sync with the stored token should fetch the signed-in catalogue, which
                // holds a "membersOnly" entry.
                await current.DownloadData();
                Assert.Contains("\"membersOnly\"", (await new FeaturedResourcesRepository(Db).GetItem()).Content);
            }
            finally
            {
                // The order matters: clear the credentials, sign out, remove any account left
                // behind, and only then sync, so the store holds the signed-out catalogue again
                // for later tests.
                StandInDevice.SignInUserName = StandInDevice.SignInPassword = null;
                await auth.Logout();
                await AppFixture.ForgetAccounts();
                await ((App)Application.Current).DownloadData();
            }
        }

        [Fact]
        public async Task ASignInThePersonCancelsSavesNothing()
        {
            // This passes only if no account is left from an earlier test. GetToken then gives an
            // empty string, not null.
            Assert.Null(await DependencyService.Get<IAuthenticatorService>().AuthenticateAsync());
            Assert.Empty(await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName));
            Assert.Equal("", await ((App)Application.Current).GetToken());
        }

        [Fact]
        public void ChoosingAMenuItemShowsItsPageAndMovesTheBlueMark()
        {
            // The view model is fetched once; the icons are read from it again after each
            // navigation.
            var menu = AppFixture.OnMain(() => (MenuListViewModel)AppFixture.Menu.Master.BindingContext);
            Assert.IsType<TipsPage>(AppFixture.Open("TIPS"));
            Assert.IsType<EventsPage>(AppFixture.Open("EVENTS"));
            var icons = AppFixture.OnMain(() => menu.MenuList.Select(i => i.Icon).ToArray());
            // Only the selected item's icon has the "Blue" suffix: EVENTS now has it and TIPS,
            // chosen just before, has lost it.
            Assert.Equal(new[] { "TabHome", "TabResources", "TabTips", "TabEventsBlue", "TabInfo" }, icons);

            // MenuPage's items navigate through the same menu.
            AppFixture.OnMain(() =>
            {
                // A second MenuPage built on the same MasterMenu; selecting its Media item must
                // navigate through the shared menu and move the blue mark to index 1.
                var list = new MenuPage(AppFixture.Menu).FindByName<ListView>("ListViewMenu");
                list.SelectedItem = ((IEnumerable<HomeMenuItem>)list.ItemsSource).First(i => i.MenuType == MenuType.Media);
            });
            Assert.IsType<ResourcesPage>(AppFixture.CurrentPage);
            Assert.Equal("TabResourcesBlue", AppFixture.OnMain(() => menu.MenuList[1].Icon));
            Assert.Equal("TabEvents", AppFixture.OnMain(() => menu.MenuList[3].Icon));

            // A row tapped again, once a tip is open on TIPS, shows TIPS again.
            var rows = AppFixture.OnMain(() => AppFixture.Menu.FindByName<ListView>("ListViewMenu"));
            // Taps go through NotifyRowTapped, as a real tap would. Row 2 is TIPS, following the
            // icon order above.
            void TapRow(int row) => AppFixture.OnMain(() => rows.NotifyRowTapped(row, rows.TemplatedItems[row]));
            TapRow(2);
            var tips = (TipsPage)AppFixture.CurrentPage;
            AppFixture.WaitFor(() => ((TipsViewModel)tips.BindingContext).Tips.Count > 0, "the tips");
            AppFixture.OnMain(() => tips.FindByName<ListView>("listTips").NotifyRowTapped(0, null));
            AppFixture.WaitFor(() => AppFixture.CurrentPage is TipsDetailPage, "the tip");
            // TIPS is already the selected row, so the selection does not change; only the tap can
            // bring TipsPage back on top of the open tip.
            TapRow(2);
            Assert.IsType<TipsPage>(AppFixture.CurrentPage);
            AppFixture.Open("HOME");
        }

        /// <summary>
        /// Empty title and message with a single custom-data entry: key "t" carries a tip id and
        /// "m" an announcement id.
        /// </summary>
        static void Deliver(string key, string value) =>
            Push.Deliver(new PushNotificationReceivedEventArgs { Title = "", Message = "", CustomData = new Dictionary<string, string> { { key, value } } });

        [Fact]
        public void ATipPushOpensTipsThenTheTip()
        {
            Deliver("t", "8");
            AppFixture.WaitFor(() => AppFixture.CurrentPage is TipsDetailPage page && ((TipDetailsViewModel)page.BindingContext).CurrentTip.DataID == "8", "the tip's detail");
            // The tip is pushed over TIPS, so TIPS stays at the root of the detail's stack.
            Assert.IsType<TipsPage>(AppFixture.OnMain(() => AppFixture.Menu.Detail.Navigation.NavigationStack[0]));
            AppFixture.Open("HOME");
        }

        [Fact]
        public void AnAnnouncementPushOpensTheAnnouncementFromHome()
        {
            Deliver("m", "102");
            AppFixture.WaitFor(() => AppFixture.CurrentPage is AnnouncementsDetailPage page && ((AnnouncementsViewModel)page.BindingContext).AnnouncementsSelected.MessageId == 102, "the announcement's detail");
            // The announcement detail is pushed over the home page, which stays at the root.
            Assert.IsType<AlneDorMainAndroidPage>(AppFixture.OnMain(() => AppFixture.Menu.Detail.Navigation.NavigationStack[0]));
            AppFixture.Open("HOME");
        }

        [Fact]
        public void ATipPushWithANonNumericIdOpensNoTip()
        {
            // The id cannot be read as a number: the app still switches to TIPS but must open no
            // tip.
            Deliver("t", "eight");
            AppFixture.WaitFor(() => AppFixture.CurrentPage is TipsPage, "TIPS");
            // Waits until the app clears the pending push id, so the check below does not run
            // before handling has finished.
            AppFixture.WaitFor(() => App.idPush == null, "the push to be handled");
            Assert.IsType<TipsPage>(AppFixture.CurrentPage);
            AppFixture.Open("HOME");
        }

        [Fact]
        public void AfterACrashTheAppAsksThroughTheActionSheetAndPassesOnTheAnswer()
        {
            // Records a crash as if from an earlier run, so the next launch finds a report
            // waiting.
            Crashes.Record("System.Exception: crashed in an earlier run");
            var log = Path.Combine(app.DataFolder, "appcenter", "crashes.log");
            // The log's earlier length lets the wait below notice only newly added text.
            var before = File.Exists(log) ? File.ReadAllText(log) : "";

            // Cleared so that the final wait sees this relaunch's sync, not the one from the
            // fixture's start.
            App.FeaturedResource = null;
            StandInHost.Launch(app.DataFolder, app.Server.BaseUrl);
            var sheet = AppFixture.Dialog("Send Crash Report?");
            // Started again before the person answers, the app asks again.
            StandInHost.Launch(app.DataFolder, app.Server.BaseUrl);
            // Looked up again because the second launch shows its own sheet; Dialog returns the
            // most recent match.
            sheet = AppFixture.Dialog("Send Crash Report?");
            // Appending null and taking four checks there are exactly three buttons: a fourth
            // button would replace the null, and with only two the null would take the third
            // place.
            Assert.Equal(new[] { "Send", "Always Send", "Don't Send", null }, sheet.Buttons.Append(null).Take(4));
            sheet.Choose("Send");

            AppFixture.WaitFor(() => File.Exists(log) && File.ReadAllText(log).Length > before.Length, "the report to be sent");
            Assert.Contains("crashed in an earlier run", File.ReadAllText(log));
            // Once the report is sent, no stored crash file is left.
            Assert.Empty(Directory.GetFiles(Path.Combine(app.DataFolder, "appcenter", "crashes")));
            AppFixture.WaitFor(() => App.FeaturedResource != null && AppFixture.CurrentPage is AlneDorMainAndroidPage, "the restarted app's sync, on HOME");
        }

        [Theory]
        [InlineData(NetworkKind.Wifi, Connection.WiFi)]
        [InlineData(NetworkKind.Mobile, Connection.Mobile)]
        [InlineData(NetworkKind.None, Connection.None)]
        public void TheConnectionTypeFollowsTheDevice(NetworkKind network, Connection expected)
        {
            // The device's network kind is changed for this case only, and Wifi is restored
            // afterwards so later tests see the same network.
            StandInDevice.Network = network;
            try { Assert.Equal(expected, App.VerifyConnectionType()); }
            finally { StandInDevice.Network = NetworkKind.Wifi; }
        }

        [Fact]
        public void TheDeviceIdIsMadeOnceAndKept()
        {
            var id = DependencyService.Get<IDeviceService>().DeviceId;
            // A second DeviceService instance must return the same id, so the id is stored and not
            // regenerated per instance.
            Assert.StartsWith("D-", id);
            Assert.Equal(id, new DeviceService().DeviceId);
        }
    }
}
