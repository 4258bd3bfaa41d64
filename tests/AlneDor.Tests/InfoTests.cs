using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlneDor.Data.Repositories;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.ViewModels;
using AlneDor.Views;
using Android.Content;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    /// <summary>Finds what a page shows and taps it as a person does.</summary>
    static class Tree
    {
        /// <summary>
        /// Pre-order walk of the logical tree, starting with the root itself.
        /// </summary>
        public static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        /// <summary>
        /// The texts of every label under the root, in tree order.
        /// </summary>
        public static string[] Texts(Element root) => All(root).OfType<Label>().Select(l => l.Text).ToArray();

        /// <summary>Taps the button with this text, or the view whose tap gesture covers this text or image.</summary>
        public static void Tap(Page page, string textOrImage) => AppFixture.OnMain(() =>
        {
            // A button with this exact text is clicked first; tap gestures are searched only when
            // no such button exists.
            var button = All(page).OfType<Button>().FirstOrDefault(b => b.Text == textOrImage);
            if (button != null)
            {
                button.SendClicked();
                return;
            }
            // Last in pre-order, so when tap targets are nested the innermost one that still
            // contains the label text or image file wins over its containers; none found throws.
            var view = All(page).OfType<Xamarin.Forms.View>().Last(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() &&
                All(v).Any(e => (e as Label)?.Text == textOrImage || ((e as Xamarin.Forms.Image)?.Source as FileImageSource)?.File == textOrImage));
            // Every tap recognizer on the chosen view is fired, not just the first.
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        });
    }

    [Collection("App")]
    public class InfoTests
    {
        readonly AppFixture fixture;

        /// <summary>
        /// The fixture supplies the data folder where the app keeps its SQLite file.
        /// </summary>
        public InfoTests(AppFixture fixture) => this.fixture = fixture;

        static (Page page, InfoViewModel vm) OpenInfo()
        {
            var page = AppFixture.Open("INFO");
            // The view model is read on the main thread, where the page's binding context is set.
            return (page, AppFixture.OnMain(() => (InfoViewModel)page.BindingContext));
        }

        static Page Push(Page from, string entry)
        {
            Tree.Tap(from, entry);
            // Waits for navigation to leave the page that was tapped, then returns whatever page
            // is current.
            AppFixture.WaitFor(() => AppFixture.CurrentPage != from, entry + "'s page");
            return AppFixture.CurrentPage;
        }

        static void Back(Page to)
        {
            // Pops from the given page's navigation and waits until that page is current again.
            AppFixture.OnMain(() => to.Navigation.PopAsync());
            AppFixture.WaitFor(() => AppFixture.CurrentPage == to, "the way back");
        }

        /// <summary>The one intent the action starts.</summary>
        static Intent Started(Action action)
        {
            // Counts the recorded intents first so only those the action starts are looked at:
            // with 4 before and 5 after, the fifth is returned.
            var before = StandInDevice.StartedIntents.Count;
            action();
            // Single throws when the action starts no intent or more than one.
            return StandInDevice.StartedIntents.Skip(before).Single();
        }

        static string Opened(Page page, string entry)
        {
            var intent = Started(() => Tree.Tap(page, entry));
            // A link opens as a view intent whose data is the link itself.
            Assert.Equal(Intent.ActionView, intent.Action);
            return intent.Data.ToString();
        }

        /// <summary>
        /// Blocks on the account store's lookup for the app's service name.
        /// </summary>
        static List<Xamarin.Auth.Account> StoredAccounts() => SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName).Result;

        static void SignIn(Page info, InfoViewModel vm)
        {
            StandInDevice.SignInUserName = "officer@alnedor.example";
            StandInDevice.SignInPassword = "Valor2026!";
            Tree.Tap(info, "Sign In");
            // Sign-in is finished once the INFO button reads the sign-out text.
            AppFixture.WaitFor(() => vm.LoginLogoutText == Constants.SignOut, "the sign-in");
        }

        /// <summary>Leaves the device signed out: no account at the device, none stored, none in the view models.</summary>
        static void SignOut()
        {
            StandInDevice.SignInUserName = StandInDevice.SignInPassword = null;
            // Blocks until the stored accounts are gone, then clears the account the view models
            // hold.
            AppFixture.ForgetAccounts().Wait();
            AppFixture.OnMain(() => new BaseViewModel().DataMigrate());
        }

        /// <summary>Whether RESOURCES shows its login-only featured video locked.</summary>
        static bool FeaturedVideoLocked(out ResourcesViewModel vm)
        {
            var page = AppFixture.Open("RESOURCES");
            var resources = vm = AppFixture.OnMain(() => (ResourcesViewModel)page.BindingContext);
            // The featured slots fill asynchronously; the lock is read only once the second video,
            // id 102, is in place.
            AppFixture.WaitFor(() => resources.FeaturedSecond?.id == 102, "the featured videos");
            // The out view model lets a caller run the locked video's command afterwards.
            return AppFixture.OnMain(() => resources.VideoSecondIsLocked);
        }

        [Fact]
        public void InfoOpensItsPagesAndEachLinkAndTheNotificationSettings()
        {
            var (info, _) = OpenInfo();

            Assert.IsType<InfoAboutValorPage>(Push(info, "VALOR Initiative"));
            Assert.Equal("https://www.bja.gov/programs/valor.html", Opened(AppFixture.CurrentPage, "Visit the VALOR Initiative page"));
            Back(info);
            Assert.IsType<InfoLegalNoticePage>(Push(info, "Legal Notice"));
            Back(info);
            var connect = Push(info, "Connect");
            Assert.IsType<InfoConnectPage>(connect);
            // The five tiles are tapped by their image file names, and each must start one view
            // intent with the link in the same position.
            Assert.Equal(new[] { "https://www.facebook.com/exampleorg", "https://twitter.com/exampleorg", "mailto:info@org-site.example", "https://www.org-site.example/", "https://www.bja.gov/" },
                new[] { "ConnectFacebook", "ConnectTwitter", "ConnectEmail", "ConnectWebsite", "ConnectLORREFEN" }.Select(tile => Opened(connect, tile)));
            Back(info);
            var create = Push(info, "Create Account");
            Assert.IsType<InfoCreateAccountPage>(create);
            Assert.Equal("https://www.org-site.example/Register.aspx", Opened(create, "Open Registration Form"));
            Back(info);
            // The two launch-screen images are links too.
            Assert.Equal("https://www.bja.gov/", Opened(info, "LaunchScreenLORREFEN"));
            Assert.Equal("https://www.org-site.example/", Opened(info, "LaunchScreenVALOR"));

            var settings = Started(() => Tree.Tap(info, "Notifications"));
            Assert.Equal(Android.Provider.Settings.ActionAppNotificationSettings, settings.Action);
            // The Notifications row opens the app's notification settings for the package named in
            // the intent's extras.
            Assert.Equal("com.alnedor.app", settings.Extras[Android.Provider.Settings.ExtraAppPackage]);
        }

        [Fact]
        public void SignInSavesTheAccountAndUnlocksContentSignOutAsksFirstAndLocksItAgain()
        {
            try
            {
                var (info, vm) = OpenInfo();
                Assert.Equal("Sign In", vm.LoginLogoutText);
                SignIn(info, vm);
                // Exactly one account is stored after signing in.
                var account = StoredAccounts().Single();
                Assert.Equal("3f2b8c1e-0d4a-4e6b-9a57-1c2d3e4f5a60", account.Username);
                Assert.NotEmpty(account.Properties[Constants.Token]);
                // The stored expiration date is no earlier than today's UTC date.
                Assert.True(DateTime.Parse(account.Properties[Constants.ExpirationDate]) >= DateTime.UtcNow.Date);
                // Signed in, the login-only featured video is unlocked.
                Assert.False(FeaturedVideoLocked(out _));

                (info, vm) = OpenInfo();
                Assert.Equal(Constants.SignOut, vm.LoginLogoutText);
                Tree.Tap(info, Constants.SignOut);
                // Cancelling the question keeps the account and the sign-out button.
                AppFixture.Dialog(Constants.AskForLogout).Choose(Constants.CancelText);
                Assert.Single(StoredAccounts());
                Assert.Equal(Constants.SignOut, AppFixture.OnMain(() => vm.LoginLogoutText));

                Tree.Tap(info, Constants.SignOut);
                AppFixture.Dialog(Constants.AskForLogout).Choose(Constants.OkText);
                // Choosing OK signs out, and the button text goes back to Sign In.
                AppFixture.WaitFor(() => vm.LoginLogoutText == "Sign In", "the sign-out");
                Assert.Empty(StoredAccounts());
                // The rest of the secure storage stays.
                Assert.Equal("1", Xamarin.Essentials.SecureStorage.GetAsync("XamarinAuthAccountStoreMigrated").Result);

                Assert.True(FeaturedVideoLocked(out var resources));
                AppFixture.OnMain(() => resources.OpenSecondVideo.Execute(null));
                // Locked again, opening the video asks to sign in; Cancel closes the question.
                AppFixture.Dialog("You must be signed in").Choose("Cancel");
            }
            finally
            {
                SignOut();
            }
        }

        [Fact]
        public void SignInWithNoAccountStaysSignedOut()
        {
            var (info, vm) = OpenInfo();
            Tree.Tap(info, "Sign In");
            Assert.Equal("Sign In", AppFixture.OnMain(() => vm.LoginLogoutText));
            Assert.Empty(StoredAccounts());
            Assert.True(FeaturedVideoLocked(out _));
        }

        /// <summary>
        /// Runs the query on the thread pool and blocks for its result, so the repository's awaits
        /// don't need the caller's thread.
        /// </summary>
        static List<LocalResources> Records(LocalResourcesRepository store) => Task.Run(() => store.GetItems()).Result;

        [Fact]
        public void ResetAllRemovesTheSignInAndEveryDownloadedFileAndRecord()
        {
            var store = new LocalResourcesRepository(Path.Combine(fixture.DataFolder, "TipsSQLite.db3"));
            try
            {
                var (info, vm) = OpenInfo();
                SignIn(info, vm);
                // Downloads video 101 from Watch and podcast 201 from Listen.
                Download(r => r.Watch_Tapped, v => ((WatchViewModel)v).Videos, 101);
                Download(r => r.Listen_Tapped, v => ((ListenViewModel)v).Documents, 201);
                var records = Records(store);
                Assert.Equal(new[] { 101, 201 }, records.Select(r => r.Id).OrderBy(id => id));
                var names = records.Select(r => r.LocalPathBaseName).ToArray();
                // Each download keeps its file, thumbnail, and captions or transcript under one base name.
                Assert.Equal(6, names.Sum(name => Directory.GetFiles(fixture.DataFolder, name + ".*").Length));

                (info, vm) = OpenInfo();
                Tree.Tap(info, "Reset All");
                AppFixture.Dialog(Constants.AskForResetAll).Choose(Constants.OkText);
                // Reset All signs out as well, so the button text shows when it has run.
                AppFixture.WaitFor(() => vm.LoginLogoutText == "Sign In", "the reset");
                Assert.Empty(Records(store));
                // No file is left for either base name.
                Assert.Empty(names.SelectMany(name => Directory.GetFiles(fixture.DataFolder, name + ".*")));
                Assert.Empty(StoredAccounts());
            }
            finally
            {
                SignOut();
            }

            void Download(Func<ResourcesViewModel, ICommand> list, Func<BaseViewModel, IEnumerable<Document>> items, int id)
            {
                // Opens RESOURCES, runs the list tile's command and waits for the list page to be
                // pushed.
                var page = AppFixture.Open("RESOURCES");
                AppFixture.OnMain(() => list((ResourcesViewModel)page.BindingContext).Execute(null));
                AppFixture.WaitFor(() => AppFixture.CurrentPage != page, "the list");
                var vm = AppFixture.OnMain(() => (BaseViewModel)AppFixture.CurrentPage.BindingContext);
                Document item = null;
                // The item is assigned inside the condition, so it holds the match from the check
                // that succeeded.
                AppFixture.WaitFor(() => (item = items(vm)?.FirstOrDefault(d => d.id == id)) != null, "item " + id);
                AppFixture.OnMain(() => vm.DownLoadDocument.Execute(item));
                // The download counts as done once its record has a local path.
                AppFixture.WaitFor(() => !string.IsNullOrEmpty(Stored(id)?.LocalPath), "the download of " + id);
            }

            // Looked up through the thread pool for the same reason as Records.
            LocalResources Stored(int id) => Task.Run(() => store.GetLocalResourceById(id)).Result;
        }
    }
}
