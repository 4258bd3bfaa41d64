/*
 * Tests the TIPS page against the fixture's server and the shared tips database: the recent list,
 * the featured tip in the list header, pull-to-refresh online and offline, the tip detail page,
 * and saving and unsaving tips. The helpers run UI actions on the main thread through
 * AppFixture.OnMain and then poll with AppFixture.WaitFor until the page or view model has
 * settled. Every test in the "App" collection shares one running app and store. So each test puts
 * back what it changes in a finally block (store rows, network, saved flags), and Dispose returns
 * the app to HOME.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Model.DAO;
using AlneDor.Services;
using AlneDor.ViewModels;
using AlneDor.Views;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    /// <summary>The TIPS page, refresh and offline, tip detail, saving tips.</summary>
    [Collection("App")]
    public class TipsTests : IDisposable
    {
        // The server's tips (stubs/Server/data/tips.json): 5, 7, 8, 9, with 7 featured by the status.
        const string Featured = "7";
        /// <summary>
        /// The tips the list should show, since the featured one sits in the header instead,
        /// already in the sorted order that Ids produces.
        /// </summary>
        static readonly string[] Recent = { "5", "8", "9" };

        /// <summary>
        /// Waits until the service has fetched a featured tip, so that no test starts before the
        /// app's first sync.
        /// </summary>
        public TipsTests(AppFixture fixture)
        {
            AppFixture.WaitFor(() => TipsAPIService.Instance.FeaturedTip != null, "the featured tip");
        }

        // The app is left on HOME, where it starts.
        public void Dispose() => AppFixture.Open("HOME");

        /// <summary>
        /// The same database the view models read, so changes made here show up in the pages and
        /// the reverse.
        /// </summary>
        static TipsDatabase Store => BaseViewModel.Database;

        /// <summary>
        /// Sorted so that checks ignore display order: tips shown as 9, 5, 8 give "5", "8", "9".
        /// </summary>
        static string[] Ids(IEnumerable<Tip> tips) => tips.Select(t => t.DataID).OrderBy(id => id).ToArray();

        static string[] StoredIds() => Ids(Store.GetItemsAsync().Result);

        /// <summary>
        /// Depth-first search of the logical tree. It returns root itself if it is a T, otherwise
        /// the first match among its children in order, or null when nothing matches.
        /// </summary>
        static T Find<T>(Element root) where T : Element =>
            root as T ?? ((IElementController)root).LogicalChildren.Select(Find<T>).FirstOrDefault(found => found != null);

        static TipsPage OpenTips(out TipsViewModel vm)
        {
            var page = (TipsPage)AppFixture.Open("TIPS");
            // Copied into a local because an out parameter cannot be captured by the lambda below.
            var model = vm = (TipsViewModel)page.BindingContext;
            AppFixture.WaitFor(() => !model.IsBusy && model.Tips.Count > 0, "the tips list");
            return page;
        }

        static void Refresh(TipsPage page, TipsViewModel vm)
        {
            // Raises the list's refresh as a pull-down gesture would, then waits for the view
            // model to stop being busy.
            AppFixture.OnMain(() => ((IListViewController)page.FindByName<ListView>("listTips")).SendRefreshing());
            AppFixture.WaitFor(() => !vm.IsBusy, "the refresh");
        }

        static TipsDetailPage TapRow(Page page, string list, int row)
        {
            // Taps the row at index row, then waits until navigation has pushed the detail page.
            AppFixture.OnMain(() => page.FindByName<ListView>(list).NotifyRowTapped(row, null));
            AppFixture.WaitFor(() => AppFixture.CurrentPage is TipsDetailPage, "the tip detail page");
            return (TipsDetailPage)AppFixture.CurrentPage;
        }

        /// <summary>
        /// Pops without waiting, so callers that need the previous page back must wait for it
        /// themselves.
        /// </summary>
        static void Back() => AppFixture.OnMain(() => AppFixture.CurrentPage.Navigation.PopAsync());

        [Fact]
        public async Task TipsShowsRecentTipsWithTheFeaturedApartAndRefreshKeepsItApart()
        {
            var page = OpenTips(out var vm);
            var header = (StackLayout)page.FindByName<ListView>("listTips").Header;

            Assert.Equal(Recent, AppFixture.OnMain(() => Ids(vm.Tips)));
            // The header's second child holds the featured tip's text.
            Assert.Equal("Take a breath before you act.", AppFixture.OnMain(() => Find<Label>(header.Children[1]).Text));
            // No tip is saved yet, so the saved-tips placeholder text shows.
            Assert.True(AppFixture.OnMain(() => vm.ShowSavedText && !vm.SavedTips.Any()));

            Refresh(page, vm);
            Assert.Equal(Recent, AppFixture.OnMain(() => Ids(vm.Tips)));
            // The store keeps only the recent tips in the list rows, and it still returns the
            // featured tip on its own below.
            Assert.Equal(Recent, StoredIds());
            Assert.Equal(Featured, (await Store.GetFeaturedTipAsync()).DataID);

            // Tapping the header's featured text opens that tip's detail page.
            AppFixture.OnMain(() => header.Children[1].GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header.Children[1]));
            AppFixture.WaitFor(() => AppFixture.CurrentPage is TipsDetailPage, "the featured tip's page");
            Assert.Equal(Featured, AppFixture.OnMain(() => ((TipDetailsViewModel)AppFixture.CurrentPage.BindingContext).CurrentTip.DataID));
            // Goes back to the list so that Dispose starts from it.
            Back();
        }

        [Fact]
        public async Task RefreshRemovesAndAddsTipsByDataId()
        {
            // Makes the store differ from the server both ways: 8 is missing and 99 exists only
            // locally.
            await Store.DeleteItemAsync(await Store.GetItemAsync("8"));
            await Store.SaveItemAsync(new Tip { ID = 99, DataID = "99", NotificationText = "Gone from the server." });
            try
            {
                var page = OpenTips(out var vm);
                // Before a refresh, the list shows the store as it is.
                Assert.Equal(new[] { "5", "9", "99" }, AppFixture.OnMain(() => Ids(vm.Tips)));

                Refresh(page, vm);
                // Refresh matches tips by DataID: 99 is dropped and 8 comes back.
                Assert.Equal(Recent, AppFixture.OnMain(() => Ids(vm.Tips)));
                Assert.Equal(Recent, StoredIds());
            }
            finally
            {
                // Removes 99 by ID even when an assertion failed before the refresh could drop it.
                await Store.DeleteItemAsync(new Tip { ID = 99 });
            }
        }

        [Fact]
        public async Task OfflineTheStoreAndItsFeaturedTipAreShownAndRefreshChangesNothing()
        {
            // Read before going offline, so the later checks compare against the stored featured
            // tip.
            var stored = await Store.GetFeaturedTipAsync();
            // With 8 gone, any refresh that reached the server would bring it back.
            await Store.DeleteItemAsync(await Store.GetItemAsync("8"));
            StandInDevice.Network = NetworkKind.None;
            try
            {
                // As when the app starts offline: the service holds no featured tip yet.
                TipsAPIService.Instance.FeaturedTip = null;
                // With nothing cached and no network, the service gives back the store's featured
                // tip, matched here by ID and timestamp.
                var featured = await TipsAPIService.Instance.GetFeaturedTip();
                Assert.Equal((stored.ID, stored.CreatedOrUpdatedDateTime), (featured.ID, featured.CreatedOrUpdatedDateTime));

                var page = OpenTips(out var vm);
                var header = (StackLayout)page.FindByName<ListView>("listTips").Header;
                Assert.Equal(stored.NotificationText, AppFixture.OnMain(() => Find<Label>(header.Children[1]).Text));
                Assert.Equal(new[] { "5", "9" }, AppFixture.OnMain(() => Ids(vm.Tips)));

                Refresh(page, vm);
                // An offline refresh opens no error dialog.
                Assert.Empty(StandInDevice.OpenDialogs);
                Assert.Equal(new[] { "5", "9" }, AppFixture.OnMain(() => Ids(vm.Tips)));
                Assert.Equal(new[] { "5", "9" }, StoredIds());
                // The featured tip's timestamp shows that the offline refresh did not rewrite it.
                Assert.Equal(stored.CreatedOrUpdatedDateTime, (await Store.GetFeaturedTipAsync()).CreatedOrUpdatedDateTime);
            }
            finally
            {
                StandInDevice.Network = NetworkKind.Wifi;
                // Refreshes online again to restore tip 8 for the other tests.
                var page = OpenTips(out var vm);
                Refresh(page, vm);
            }
        }

        [Fact]
        public async Task ATipIsReadSavedListedNewestFirstAndRemovedOnlyOnOk()
        {
            try
            {
                var page = OpenTips(out var vm);
                var saved = new List<string>();
                foreach (var row in new[] { 0, 1 })
                {
                    var detail = TapRow(page, "listTips", row);
                    var model = (TipDetailsViewModel)detail.BindingContext;
                    var tip = AppFixture.OnMain(() => model.CurrentTip);
                    Assert.Equal(AppFixture.OnMain(() => vm.Tips[row].NotificationText), tip.NotificationText);
                    Assert.False(string.IsNullOrEmpty(tip.MainText));
                    // The detail body is the supplemental text placed into the HTML format
                    // constant.
                    Assert.Equal(string.Format(Constants.TipDetailsFormatHTML, tip.SupplementalText),
                        AppFixture.OnMain(() => ((HtmlWebViewSource)detail.FindByName<WebView>("tipBody").Source).Html));

                    // Taken before saving so that SavedDateTime must fall between this time and
                    // the check.
                    var before = DateTime.UtcNow;
                    AppFixture.OnMain(() => model.SaveTipCommand.Execute(null));
                    AppFixture.WaitFor(() => model.SavedText == "Saved", "Saved");
                    var stored = await Store.GetItemAsync(tip.DataID);
                    Assert.True(stored.Saved);
                    Assert.InRange(stored.SavedDateTime.Value, before, DateTime.UtcNow);
                    // Inserted at the front, so after rows 0 then 1 the list reads row 1's id,
                    // then row 0's, newest first.
                    saved.Insert(0, tip.DataID);
                    Back();
                    AppFixture.WaitFor(() => AppFixture.CurrentPage == page && vm.SavedTips.Count == saved.Count, "the saved tips in the footer");
                }
                // Once tips are saved, the placeholder text hides.
                Assert.False(AppFixture.OnMain(() => vm.ShowSavedText));

                AppFixture.OnMain(() => vm.SavedTipsCommand.Execute(null));
                AppFixture.WaitFor(() => AppFixture.CurrentPage is SavedTipsPage, "the saved tips page");
                var savedPage = (SavedTipsPage)AppFixture.CurrentPage;
                var savedModel = (SavedTipsViewModel)savedPage.BindingContext;
                // SequenceEqual also checks the order, newest first.
                AppFixture.WaitFor(() => savedModel.SavedTips.Select(t => t.DataID).SequenceEqual(saved), "the saved tips, newest first");

                var newest = (TipDetailsViewModel)TapRow(savedPage, "listSavedTips", 0).BindingContext;
                Assert.Equal(saved[0], AppFixture.OnMain(() => newest.CurrentTip.DataID));
                // Cancel must come first: it keeps the tip saved, so OK still has a saved tip to
                // remove.
                foreach (var answer in new[] { "Cancel", "OK" })
                {
                    AppFixture.OnMain(() => newest.SaveTipCommand.Execute(null));
                    AppFixture.Dialog("Remove saved item?").Choose(answer);
                    AppFixture.WaitFor(() => !StandInDevice.OpenDialogs.Any(), "the dialog to close");
                    AppFixture.WaitFor(() => newest.IsSaved == (answer == "Cancel"), "the answer " + answer);
                    Assert.Equal(answer == "Cancel", (await Store.GetItemAsync(saved[0])).Saved);
                }
            }
            finally
            {
                // Clears every saved flag and date, because the first test expects no saved tips.
                foreach (var tip in await Store.GetItemsSavedAsync())
                {
                    tip.Saved = false;
                    tip.SavedDateTime = null;
                    await Store.SaveItemAsync(tip);
                }
            }
        }
    }
}
