/*
 * Drives the running app's HOME section through its views, as a user would, and checks the results
 * against the SQLite file the app writes to. Each test opens a page from a HOME row and waits on
 * view-model flags or stored rows through AppFixture.WaitFor. It acts by raising taps, clicks and
 * refreshes on the main thread through AppFixture.OnMain. The tests share one app and one database
 * through the "App" collection, so those that change stored state put it back, mostly in a finally
 * block. Every test ends by opening HOME again so the next one starts there.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Controls;
using AlneDor.Data.Repositories;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Start;
using AlneDor.View;
using AlneDor.ViewModel;
using AlneDor.ViewModels;
using AlneDor.Views;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;
using Image = Xamarin.Forms.Image;

namespace AlneDor.Tests
{
    /// <summary>HOME: announcements, the checklist and the blog.</summary>
    [Collection("App")]
    public class HomeTests
    {
        readonly AppFixture app;

        public HomeTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Path of the app's SQLite file in the fixture's data folder; every repository here is
        /// opened on it, so the tests read and change the very rows the app uses.
        /// </summary>
        string Db => Path.Combine(app.DataFolder, "TipsSQLite.db3");

        /// <summary>
        /// Pre-order walk of the logical tree that leaves out the element itself: for page → grid →
        /// label it yields grid, then label.
        /// </summary>
        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        /// <summary>
        /// A null predicate matches anything; First throws when nothing matches, so a missing view
        /// fails the test at once instead of returning null.
        /// </summary>
        static T Find<T>(Page page, System.Func<T, bool> which = null) where T : Element =>
            AppFixture.OnMain(() => Descendants(page).OfType<T>().First(which ?? (_ => true)));

        /// <summary>
        /// Fires the first TapGestureRecognizer on the view, with the view as sender; a view
        /// without one throws.
        /// </summary>
        static void Tap(Xamarin.Forms.View view) =>
            AppFixture.OnMain(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));

        /// <summary>
        /// Called here only inside WaitFor conditions, which run on the main thread, so it walks
        /// the tree without OnMain.
        /// </summary>
        static bool HasButton(Page page, string text) => Descendants(page).OfType<Button>().Any(b => b.Text == text);

        /// <summary>
        /// Matches the button text exactly and clicks the first such button.
        /// </summary>
        static void Click(Page page, string text) => AppFixture.OnMain(() => Find<Button>(page, b => b.Text == text).SendClicked());

        /// <summary>Taps a HOME row by its label and returns the page it opens.</summary>
        static T OpenFromHome<T>(string row) where T : Page
        {
            var home = AppFixture.Open("HOME");
            // A HOME row is a StackLayout that has a gesture recognizer and a Label with the row's
            // text; the layouts without a recognizer are skipped.
            Tap(Find<StackLayout>(home, s => s.GestureRecognizers.Any() && s.Children.OfType<Label>().Any(l => l.Text == row)));
            // The row label doubles as the description WaitFor reports if the page never appears.
            AppFixture.WaitFor(() => AppFixture.CurrentPage is T, row);
            return (T)AppFixture.CurrentPage;
        }

        /// <summary>
        /// Pops the menu's Detail navigation stack without awaiting; callers wait for the page they
        /// expect.
        /// </summary>
        static void Back() => AppFixture.OnMain(() => AppFixture.Menu.Detail.Navigation.PopAsync());

        // ---- Announcements

        async Task SetAnnouncements(System.Action<Announcements> change)
        {
            // Changes each stored announcement and writes it back one at a time; with no rows it
            // does nothing.
            var repository = new AnnouncementsRepository(Db);
            foreach (var item in await repository.GetItems())
            {
                change(item);
                await repository.Update(item);
            }
        }

        /// <summary>
        /// Null when no row has the id; SingleOrDefault throws if two rows share it.
        /// </summary>
        async Task<Announcements> Stored(int messageId) => (await new AnnouncementsRepository(Db).GetItems()).SingleOrDefault(a => a.MessageId == messageId);

        static AnnouncementsViewModel Loaded(AnnouncementsPage page)
        {
            var vm = (AnnouncementsViewModel)page.BindingContext;
            // The view model loads asynchronously, so the list is read only after IsBusy drops.
            AppFixture.WaitFor(() => !vm.IsBusy, "the announcements to load");
            return vm;
        }

        /// <summary>
        /// A snapshot of the listed ids, in display order, taken on the main thread.
        /// </summary>
        static int[] Listed(AnnouncementsViewModel vm) => AppFixture.OnMain(() => vm.AnnouncementsList.Select(a => a.MessageId).ToArray());

        static AnnouncementsViewModel Refresh(AnnouncementsPage page)
        {
            // Raises the ListView's Refreshing as a pull would, then waits for the view model's
            // load as Loaded does.
            AppFixture.OnMain(() => page.FindByName<ListView>("listAnnouncements").SendRefreshing());
            return Loaded(page);
        }

        [Fact]
        public async Task AnnouncementsListNewestFirstOpenMarksReadAndADeletedOneStaysDeleted()
        {
            // Every announcement starts unread and not deleted, so the expected order and flags
            // don't depend on earlier tests.
            await SetAnnouncements(a => { a.Read = false; a.Deleted = false; });
            try
            {
                var page = OpenFromHome<AnnouncementsPage>("Announcements");
                var vm = Loaded(page);
                // Newest first: 103, then 102, then 101.
                Assert.Equal(new[] { 103, 102, 101 }, Listed(vm));
                Assert.False(vm.ShowNoAnnouncementsMessage);

                // Row 0 holds 103, the newest.
                AppFixture.OnMain(() => page.FindByName<ListView>("listAnnouncements").NotifyRowTapped(0, null));
                AppFixture.WaitFor(() => AppFixture.CurrentPage is AnnouncementsDetailPage, "the announcement's detail");
                var detail = AppFixture.CurrentPage;
                // Opening the detail is what marks 103 as read in the store.
                var stored = await Stored(103);
                Assert.True(stored.Read);
                var texts = AppFixture.OnMain(() => Descendants(detail).OfType<Label>().Select(l => l.Text).ToArray());
                // The detail shows exactly three labels, in this order: title, the short date ("d"
                // format) of SentDateUTC, and body.
                Assert.Equal(new[] { stored.Title, $"{stored.SentDateUTC:d}", stored.Body }, texts);

                // The button's text flips after each click; waiting for the new text before
                // reading the store lets the save land first.
                Click(detail, "Mark as Unread");
                AppFixture.WaitFor(() => HasButton(detail, "Mark as Read"), "the button to follow");
                Assert.False((await Stored(103)).Read);
                Click(detail, "Mark as Read");
                AppFixture.WaitFor(() => HasButton(detail, "Mark as Unread"), "the button to follow");
                Assert.True((await Stored(103)).Read);

                // Deleting asks for confirmation and then returns to the list.
                Click(detail, "Delete");
                AppFixture.Dialog("Are you sure you want to delete this announcement?").Choose("Delete");
                AppFixture.WaitFor(() => AppFixture.CurrentPage == page, "the list again");
                Assert.Equal(new[] { 102, 101 }, Listed(Loaded(page)));
                // Deleted stays deleted both in the list shown on return and after a pull to
                // refresh, and the stored row is kept with its Deleted flag instead of being
                // removed.
                Assert.Equal(new[] { 102, 101 }, Listed(Refresh(page)));
                Assert.True((await Stored(103)).Deleted);
            }
            finally
            {
                // Puts every flag back even when an assertion failed.
                await SetAnnouncements(a => { a.Read = false; a.Deleted = false; });
                AppFixture.Open("HOME");
            }
        }

        [Fact]
        public async Task ACancelledDeleteKeepsTheAnnouncement()
        {
            var page = OpenFromHome<AnnouncementsPage>("Announcements");
            var vm = Loaded(page);
            // Setting the selected item opens the detail just as tapping its row does.
            AppFixture.OnMain(() => vm.ListViewSelectedItem = vm.AnnouncementsList.First(a => a.MessageId == 101));
            AppFixture.WaitFor(() => AppFixture.CurrentPage is AnnouncementsDetailPage, "the announcement's detail");

            Click(AppFixture.CurrentPage, "Delete");
            // Cancelling the confirmation leaves the detail page open and the stored row not
            // deleted.
            AppFixture.Dialog("Delete Announcement").Choose("Cancel");
            Assert.IsType<AnnouncementsDetailPage>(AppFixture.CurrentPage);
            Assert.False((await Stored(101)).Deleted);
            Back();
            AppFixture.WaitFor(() => AppFixture.CurrentPage == page, "the list again");
            Assert.Contains(101, Listed(Loaded(page)));
            AppFixture.Open("HOME");
        }

        [Fact]
        public async Task TheServerMergeKeepsLocalReadAndDeletedAndSavesNewOnes()
        {
            var repository = new AnnouncementsRepository(Db);
            // Sets up the merge: 101 read, 102 deleted, and 103 removed from the store entirely,
            // so the server's copy of 103 comes in as new.
            await SetAnnouncements(a => { a.Read = a.MessageId == 101; a.Deleted = a.MessageId == 102; });
            await repository.Delete(await Stored(103));
            try
            {
                // 102 stays hidden because it is locally deleted, and 103 comes after the stored
                // 101.
                var page = OpenFromHome<AnnouncementsPage>("Announcements");
                // The stored ones first, then the one the server adds.
                Assert.Equal(new[] { 101, 103 }, Listed(Loaded(page)));
                Assert.True((await Stored(101)).Read);
                Assert.True((await Stored(102)).Deleted);
                var added = await Stored(103);
                // The re-added row keeps Id 103 and starts with Read and Deleted both false.
                Assert.Equal((103, false, false), (added.Id, added.Read, added.Deleted));

                // With every row deleted, a refresh lists nothing and turns on the empty message.
                await SetAnnouncements(a => a.Deleted = true);
                var vm = Refresh(page);
                Assert.Empty(Listed(vm));
                Assert.True(vm.ShowNoAnnouncementsMessage);
            }
            finally
            {
                // Restores every announcement to unread and not deleted for the next test.
                await SetAnnouncements(a => { a.Read = false; a.Deleted = false; });
                AppFixture.Open("HOME");
            }
        }

        // ---- Checklist

        static AccordionSectionView[] Sections(ChecklistPage page)
        {
            // The sections are built after the page appears, so this waits for all five before
            // taking a snapshot of them.
            AppFixture.WaitFor(() => Descendants(page).OfType<AccordionSectionView>().Count() == 5, "the five checklist sections");
            return AppFixture.OnMain(() => Descendants(page).OfType<AccordionSectionView>().ToArray());
        }

        /// <summary>
        /// The row at this index in the section's content; the cast throws if that child is not a
        /// DefaultTemplate.
        /// </summary>
        static DefaultTemplate Row(AccordionSectionView section, int index) => AppFixture.OnMain(() => (DefaultTemplate)section._content.Children[index]);

        /// <summary>
        /// The file name of the row's first image, which is compared with Constants.checkedString
        /// or uncheckedString.
        /// </summary>
        static string Icon(DefaultTemplate row) => AppFixture.OnMain(() => ((FileImageSource)row.Children.OfType<Image>().First().Source).File);

        /// <summary>
        /// The section's first child is its header; tapping it toggles the section.
        /// </summary>
        static void TapHeader(AccordionSectionView section) => Tap(AppFixture.OnMain(() => (Xamarin.Forms.View)section.Children[0]));

        /// <summary>
        /// Reads both checklist tables, sections and items, on the same database file.
        /// </summary>
        async Task<(List<ChecklistSections> sections, List<ChecklistItems> items)> StoredChecklist() =>
            (await new CkeckListSectionsRepository(Db).GetItems(), await new ChecklistItemsRepository(Db).GetItems());

        // Read off the main thread, where WaitFor's conditions run: the store's awaits must not wait for it.
        bool Checked(int id) => Task.Run(StoredChecklist).Result.items.Single(i => i.Id == id).isChecked;

        /// <summary>
        /// Same pattern as Checked, for a section's show flag; Single throws unless exactly one
        /// section has the id.
        /// </summary>
        bool Shown(int id) => Task.Run(StoredChecklist).Result.sections.Single(s => s.Id == id).show;

        [Fact]
        public async Task ChecklistSectionsExpandTicksAreSavedAndResetUnticksAll()
        {
            var page = OpenFromHome<ChecklistPage>("Checklist");
            var sections = Sections(page);
            // The section titles in display order.
            Assert.Equal(new[] { "Mind-Set, Physical, and Emotional Preparation", "Uniform and Equipment", "Pre-Duty Intel", "Vehicle Preparation", "Prepare to Be a Professional" },
                AppFixture.OnMain(() => sections.Select(s => s.Title).ToArray()));
            // Section index 1 starts collapsed; in the ids used here it is section 1002, and its
            // row 2 is item 1203.
            Assert.False(sections[1]._isExpanded);

            TapHeader(sections[1]);
            // The expanded flag changes at once on the tap, but the save is asynchronous, so the
            // store is polled afterwards.
            Assert.True(sections[1]._isExpanded);
            AppFixture.WaitFor(() => Shown(1002), "the expanded section to be saved");
            // A row the template has made and not yet bound doesn't stop a tick.
            var unbound = AppFixture.OnMain(() => new DataTemplate(typeof(DefaultTemplate)).CreateContent());
            Tap(Row(sections[1], 2));
            AppFixture.WaitFor(() => Checked(1203), "the tick to be saved");
            // Keeps the unbound row reachable until the tick is saved, so it can't be collected
            // while the tap is handled.
            System.GC.KeepAlive(unbound);
            Assert.Equal(Constants.checkedString, Icon(Row(sections[1], 2)));

            // Leaving and reopening shows what was saved.
            Back();
            // Going back from the checklist lands on the main Android page, which is HOME.
            AppFixture.WaitFor(() => AppFixture.CurrentPage is AlneDorMainAndroidPage, "HOME");
            page = OpenFromHome<ChecklistPage>("Checklist");
            sections = Sections(page);
            // The reopened page rebuilds its state from the store: section 1002 expanded, section
            // 0 still collapsed, and 1203 still ticked.
            Assert.True(sections[1]._isExpanded);
            Assert.False(sections[0]._isExpanded);
            Assert.Equal(Constants.checkedString, Icon(Row(sections[1], 2)));

            // Section index 4, row 0 is item 1501.
            Tap(Row(sections[4], 0));
            AppFixture.WaitFor(() => Checked(1501), "the second tick");
            Click(page, "Reset");
            // Reset must untick both icons on screen, and then no stored item may still be
            // checked.
            AppFixture.WaitFor(() => Icon(Row(sections[1], 2)) == Constants.uncheckedString && Icon(Row(sections[4], 0)) == Constants.uncheckedString, "the icons to follow the reset");
            Assert.DoesNotContain((await StoredChecklist()).items, i => i.isChecked);

            // Collapsing section 1002 again leaves it as later tests expect to find it.
            TapHeader(sections[1]);
            Assert.False(sections[1]._isExpanded);
            AppFixture.WaitFor(() => !Shown(1002), "the collapsed section to be saved");
            AppFixture.Open("HOME");
        }

        [Fact]
        public async Task TicksAndExpandedSectionsSurviveARestartAndTheSeedingRunsOnce()
        {
            var page = OpenFromHome<ChecklistPage>("Checklist");
            var sections = Sections(page);
            // Section index 3 is section 1004, and its row 1 is item 1402.
            TapHeader(sections[3]);
            Tap(Row(sections[3], 1));
            AppFixture.WaitFor(() => Checked(1402) && Shown(1004), "the tick and the section to be saved");
            Back();
            AppFixture.WaitFor(() => AppFixture.CurrentPage is AlneDorMainAndroidPage, "HOME");

            // Restart keeps the same data folder, so anything found after it was read back from
            // the store.
            Restart();
            page = OpenFromHome<ChecklistPage>("Checklist");
            sections = Sections(page);
            Assert.True(sections[3]._isExpanded);
            Assert.Equal(Constants.checkedString, Icon(Row(sections[3], 1)));
            var (storedSections, items) = await StoredChecklist();
            // Still 5 sections and 19 items after the restart, so the start-up seeding didn't add
            // its rows a second time.
            Assert.Equal((5, 19), (storedSections.Count, items.Count));
            Assert.Equal(new[] { 1402 }, items.Where(i => i.isChecked).Select(i => i.Id));

            // Untick and collapse again so the shared store is left as it was found.
            Tap(Row(sections[3], 1));
            TapHeader(sections[3]);
            AppFixture.WaitFor(() => !Checked(1402) && !Shown(1004), "the checklist as it was");
            AppFixture.Open("HOME");
        }

        /// <summary>The app ends and starts again on the same data and server; waits for it on HOME with its sync done.</summary>
        void Restart()
        {
            // The featured catalogue is cleared before the relaunch so the wait can tell that the
            // new start has finished its sync and filled it again.
            StandInDevice.Finish();
            App.FeaturedResource = null;
            StandInHost.Launch(app.DataFolder, app.Server.BaseUrl);
            AppFixture.WaitFor(() => App.FeaturedResource != null && AppFixture.CurrentPage is AlneDorMainAndroidPage, "the restarted app on HOME");
        }

        // ---- Blog

        static BlogViewModel LoadedBlog(BlogPage page)
        {
            var vm = (BlogViewModel)page.BindingContext;
            // The posts are ready once blogModel is set.
            AppFixture.WaitFor(() => vm.blogModel != null, "the blog posts");
            return vm;
        }

        [Fact]
        public void BlogShowsPadlocksWhileSignedOutAndAnOpenPostOpensItsDetail()
        {
            var page = OpenFromHome<BlogPage>("Blog");
            var vm = LoadedBlog(page);
            var list = page.FindByName<ListView>("listBlog");
            // Each of the first two rows has exactly one image, its padlock; Single throws
            // otherwise.
            var padlocks = AppFixture.OnMain(() => Enumerable.Range(0, 2)
                .Select(i => Descendants(((ViewCell)list.TemplatedItems[i]).View).OfType<Image>().Single().IsVisible).ToArray());
            // Signed out, only the second post is locked.
            Assert.Equal(new[] { false, true }, padlocks);

            // Row 0 is the open post, so tapping it goes straight to its detail.
            AppFixture.OnMain(() => list.NotifyRowTapped(0, null));
            AppFixture.WaitFor(() => AppFixture.CurrentPage is BlogDetailView, "the post's detail");
            var detail = (BlogDetailViewModel)AppFixture.CurrentPage.BindingContext;
            // The detail's fields are read only after its author entity has loaded.
            AppFixture.WaitFor(() => detail.blogAuthorEntity != null, "the post");
            var texts = AppFixture.OnMain(() => Descendants(AppFixture.CurrentPage).OfType<Label>().Select(l => l.Text).ToArray());
            Assert.Contains("Five habits of safe officers", texts);
            Assert.Contains("Dana Reyes", texts);
            Assert.Contains("Safe officers check their gear", detail.blogDetailModel.fullText);
            Assert.EndsWith("/files/thumbs/thumb-xxxhdpi.png", detail.blogDetailModel.imagePath);
            Assert.Equal(2026, detail.blogDetailModel.publishDate.Year);
            AppFixture.Open("HOME");
        }

        [Fact]
        public void ABlogListThatCannotBeReadSaysSo()
        {
            // Keeps the endpoint so it can be restored; a plain text file in its place can't be
            // read as a blog list, and an Error dialog follows.
            var blogApi = Constants.GetBlogAPI;
            Constants.GetBlogAPI = app.Server.BaseUrl + "/files/resilience-talk.txt";
            try
            {
                OpenFromHome<BlogPage>("Blog");
                AppFixture.Dialog("Error").Choose("OK");
            }
            finally
            {
                Constants.GetBlogAPI = blogApi;
                AppFixture.Open("HOME");
            }
        }

        [Fact]
        public async Task ALoginOnlyPostWhileSignedOutSignsInFirst()
        {
            var page = OpenFromHome<BlogPage>("Blog");
            var vm = LoadedBlog(page);
            StandInDevice.SignInUserName = "officer@alnedor.example";
            StandInDevice.SignInPassword = "Valor2026!";
            try
            {
                // Row 1 is the login-only post; tapping it while signed out signs in first and
                // then shows a new BlogPage instead of the detail.
                AppFixture.OnMain(() => page.FindByName<ListView>("listBlog").NotifyRowTapped(1, null));
                AppFixture.WaitFor(() => AppFixture.CurrentPage is BlogPage shown && shown != page, "the blog again, signed in");
                Assert.NotEmpty(await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName));
                // No detail page is pushed along the way.
                Assert.DoesNotContain(AppFixture.OnMain(() => AppFixture.Menu.Detail.Navigation.NavigationStack), p => p is BlogDetailView);
                var signedIn = LoadedBlog((BlogPage)AppFixture.CurrentPage);
                // Once signed in, every post drops its padlock.
                AppFixture.WaitFor(() => signedIn.blogModel.All(p => !p.ShowPadLock), "the posts without padlocks");
            }
            finally
            {
                StandInDevice.SignInUserName = StandInDevice.SignInPassword = null;
                // Clears the credentials, the stored accounts and, through DataMigrate, the
                // account the view models hold, as InfoTests' SignOut does.
                await AppFixture.ForgetAccounts();
                await vm.DataMigrate();
                AppFixture.Open("HOME");
            }
        }
    }
}
