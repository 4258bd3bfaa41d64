/*
 * Tests RESOURCES end to end: the featured tiles, the Watch, Listen and Read lists, downloads and
 * their removal, the PDF viewer page and the podcast player. Featured and OpenList navigate and
 * wait until the view models have set up their items. TapRow builds a row from the list's own item
 * template and fires the tap bound to a given command. Results are read from the recorded intents,
 * the audio service, the web view's URL and the download and position tables, polled through Poll.
 * As an IAsyncLifetime, the class runs DisposeAsync before and after each test, so each starts on
 * Wifi, signed out, with no dialog open, nothing playing and none of these six ids downloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AlneDor.Data.Repositories;
using AlneDor.Droid.Services;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Services;
using AlneDor.ViewModels;
using AlneDor.Views;
using Android.Content;
using Android.StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static AlneDor.Tests.AppFixture;
using File = System.IO.File;

namespace AlneDor.Tests
{
    /// <summary>RESOURCES: the featured items, Watch, Listen and Read, their downloads, the viewer and the podcast player.</summary>
    [Collection("App")]
    public class ResourcesTests : IAsyncLifetime
    {
        /// <summary>
        /// Two ids for each kind of item, video, podcast and publication; cleanup deletes download
        /// records and files for these ids only.
        /// </summary>
        static readonly int[] Ids = { 101, 102, 201, 202, 301, 302 };
        /// <summary>
        /// Both repositories open the app's own SQLite file: the download records and the saved
        /// podcast positions.
        /// </summary>
        readonly LocalResourcesRepository downloads;
        readonly AudioRepository positions;

        public ResourcesTests(AppFixture app)
        {
            var db = Path.Combine(app.DataFolder, "TipsSQLite.db3");
            downloads = new LocalResourcesRepository(db);
            positions = new AudioRepository(db);
        }

        [Fact]
        public void FeaturedItemsLockWhileSignedOutAndTheOthersPlayOrOpen()
        {
            var vm = Featured();
            // The featured slots in order: two videos, two podcasts, two publications.
            Assert.Equal(new[] { 101, 102, 201, 202, 301, 302 }, OnMain(() => new[] { vm.FeaturedFirst, vm.FeaturedSecond, vm.PodCastFirst, vm.PodCastSecond, vm.PublicationFirst, vm.PublicationSecond }.Select(d => d.id)));
            // Signed out, the second item of each kind shows locked, and the first video plays
            // with the play overlay.
            Assert.Equal(new object[] { false, "VideoPlayOverlay", true, "LockOverlay", "FeaturedPodcast", "FeaturedPodcastLocked", "ReadIcon", "ReadIconLocked" }, Icons(vm));

            // A locked item asks to sign in; cancelled, nothing opens.
            var intents = StandInDevice.StartedIntents.Count;
            // Tapping the locked second video asks to sign in.
            Tap(CurrentPage, vm.OpenSecondVideo);
            Dialog("You must be signed in").Choose("Cancel");

            var audio = DependencyService.Get<IAudioService>();
            // The first podcast plays inside the app, so the intent count is unchanged.
            Tap(CurrentPage, vm.OpenFirstPodCast);
            WaitFor(() => audio.IsPlaying && audio.CurrentPodcastUrl.EndsWith("/files/resilience-talk.mp3"), "the podcast to play");
            Assert.Equal(intents, StandInDevice.StartedIntents.Count);

            vm = Featured(); // RESOURCES appearing pauses it
            Assert.False(audio.IsPlaying);
            Tap(CurrentPage, vm.OpenFirstVideo);
            // The first intent started after the saved count.
            var intent = NextIntent(intents);
            Assert.Equal((Intent.ActionView, "video/*"), (intent.Action, intent.Type));
            Assert.EndsWith("/files/traffic-stops.mp4", intent.Data.ToString());

            // A document is downloaded first, then opens in the PDF page's viewer.
            Tap(CurrentPage, vm.OpenFirstPublication);
            WaitFor(() => CurrentPage is ResourcesReadDisplayPDF, "the PDF page");
            // The viewer gets a .pdf path.
            Assert.EndsWith(".pdf", ViewerFile());
        }

        [Fact]
        public async Task SigningInFromAListHeaderUnlocksTheListAndTheFeaturedItems()
        {
            var (read, list) = await OpenList(r => r.Read_Tapped, 301, 302);
            // The header is visible while signed out, and only the second item has a padlock.
            var header = OnMain(() => (Xamarin.Forms.View)list.Header);
            Assert.True(OnMain(() => header.IsVisible));
            Assert.Equal(new[] { false, true }, Items(list).Select(d => d.ShowPadLock));

            StandInDevice.SignInUserName = "officer@alnedor.example";
            StandInDevice.SignInPassword = "Valor2026!";
            Tap(header, read.LoginUser);
            WaitFor(() => !header.IsVisible && Items(list).All(d => !d.ShowPadLock), "the list to unlock");
            // Signed in, every featured item is unlocked and the read icons change to their solo
            // form.
            Assert.Equal(new object[] { false, "VideoPlayOverlay", false, "VideoPlayOverlay", "FeaturedPodcast", "FeaturedPodcast", "ReadIconSolo", "ReadIconSolo" }, Icons(Featured()));
        }

        [Fact]
        public async Task WatchPlaysAVideoAndDownloadsItWithItsCompanionsThenRemovesThem()
        {
            var (watch, list) = await OpenList(r => r.Watch_Tapped, 101, 102);
            var videos = Items(list);
            // ShowHeader is on while signed out.
            Assert.True(watch.ShowHeader);
            Assert.Equal(new[] { false, true }, videos.Select(v => v.ShowPadLock));

            var intents = StandInDevice.StartedIntents.Count;
            TapRow(list, videos[0], d => d.OpenDocument);
            // Not yet downloaded, the video plays from its server URL.
            Assert.EndsWith("/files/traffic-stops.mp4", NextIntent(intents).Data.ToString());

            // On Wifi the video downloads with its thumbnail and captions, all recorded.
            TapRow(list, videos[0], d => d.DownLoadDocument);
            var row = await Downloaded(101);
            // Files lists paths in a fixed order (file, thumbnail, captions, transcript) and skips
            // the empty ones, so a video gives .mp4, .png and .srt.
            Assert.Equal(new[] { ".mp4", ".png", ".srt" }, Files(row).Select(Path.GetExtension));
            Assert.All(Files(row), path => Assert.True(File.Exists(path), path));

            // The download takes the server item's place at the end of the list, and plays from the file with its captions.
            (watch, list) = await OpenList(r => r.Watch_Tapped, 102, 101);
            var local = Items(list)[1];
            // A downloaded item shows the downloaded image.
            Assert.Equal("PodcastDownloaded", local.ImageDownload);
            intents = StandInDevice.StartedIntents.Count;
            TapRow(list, local, d => d.OpenDocument);
            var intent = NextIntent(intents);
            Assert.Equal(("file://" + row.LocalPath, row.LocalCaptioningPath), (intent.Data.ToString(), intent.Extras["subtitles_location"]));

            // On an item already downloaded, the download command offers to remove it.
            TapRow(list, local, d => d.DownLoadDocument);
            Dialog("Remove Download").Choose("OK");
            await Downloaded(101, false);
            Assert.All(Files(row), path => Assert.False(File.Exists(path), path));

            // A login-only video, once signed in, starts with the bearer token.
            StandInDevice.SignInUserName = "officer@alnedor.example";
            StandInDevice.SignInPassword = "Valor2026!";
            intents = StandInDevice.StartedIntents.Count;
            TapRow(list, Items(list)[0], d => d.OpenDocument);
            Dialog("You must be signed in").Choose("Sign In");
            var headers = NextIntent(intents).Extras["headers"];
            // The headers extra holds the header name and its value, the bearer token the view
            // model holds.
            Assert.Equal(new[] { "Authorization", "Bearer " + OnMain(() => watch.Token) }, headers);
        }

        [Fact]
        public async Task ListenPlaysAPodcastFromItsDownloadShowsItsTranscriptAndRemovesItOnlyOnOk()
        {
            var (_, list) = await OpenList(r => r.Listen_Tapped, 201, 202);
            var podcasts = Items(list);
            Assert.Equal(new[] { false, true }, podcasts.Select(p => p.ShowPadLock));
            // Every podcast offers a transcript.
            Assert.All(podcasts, p => Assert.True(p.ShowTranscriptButton));

            // A login-only episode whose sign-in is cancelled leaves the list ready for the next tap.
            TapRow(list, podcasts[1], d => d.OpenDocument);
            Dialog("You must be signed in").Choose("Cancel");

            // Played, the podcast downloads with its thumbnail and transcript and plays from the file.
            TapRow(list, podcasts[0], d => d.OpenDocument);
            // Playing a podcast downloads it; the podcast brings .mp3, .png and .txt files.
            var row = await Downloaded(201);
            Assert.Equal(new[] { ".mp3", ".png", ".txt" }, Files(row).Select(Path.GetExtension));
            var audio = DependencyService.Get<IAudioService>();
            // Playback switches to the downloaded file's local path.
            WaitFor(() => audio.IsPlaying && audio.CurrentPodcastUrl == row.LocalPath, "the podcast to play");

            TapRow(list, podcasts[0], d => d.ShowTranscript);
            WaitFor(() => CurrentPage is ResourcesListenTranscriptPage, "the transcript page");
            // The transcript page shows the text of the downloaded transcript.
            Assert.StartsWith("Host: Welcome to the resilience talk.", OnMain(() => ((TranscriptViewModel)CurrentPage.BindingContext).TranscriptText));

            (_, list) = await OpenList(r => r.Listen_Tapped, 202, 201);
            var local = Items(list)[1];
            TapRow(list, local, d => d.DownLoadDocument);
            // Cancelling the removal keeps both the record and its files.
            Dialog("Remove Download").Choose("Cancel");
            Assert.NotNull(await downloads.GetLocalResourceById(201));
            Assert.All(Files(row), path => Assert.True(File.Exists(path), path));

            TapRow(list, local, d => d.DownLoadDocument);
            Dialog("Remove Download").Choose("OK");
            await Downloaded(201, false);
            Assert.All(Files(row), path => Assert.False(File.Exists(path), path));
        }

        [Fact]
        public async Task ReadOpensAPublicationInTheViewerFromTheServerAndOnceDownloadedFromItsFile()
        {
            var (read, list) = await OpenList(r => r.Read_Tapped, 301, 302);
            var docs = Items(list);
            TapRow(list, docs[1], d => d.OpenDocument);
            Dialog("You must be signed in").Choose("Cancel");

            // The PDF page is pushed over RESOURCES and the list, so the stack holds three pages.
            TapRow(list, docs[0], d => d.OpenDocument);
            WaitFor(() => CurrentPage is ResourcesReadDisplayPDF, "the PDF page");
            Assert.Equal(3, OnMain(() => CurrentPage.Navigation.NavigationStack.Count));
            // Not yet downloaded, the viewer loads the publication's single file straight from its
            // URL.
            Assert.Equal(docs[0].file.Single().url, ViewerFile());

            TapRow(list, docs[0], d => d.DownLoadDocument);
            var row = await Downloaded(301);
            // A publication brings only the .pdf and its .png thumbnail.
            Assert.Equal(new[] { ".pdf", ".png" }, Files(row).Select(Path.GetExtension));

            // Pulled to refresh, the list reloads from the server and knows the download.
            var before = OnMain(() => list.ItemsSource);
            OnMain(() => list.BeginRefresh());
            // A new ItemsSource and the end of refreshing together mark the reload as done.
            WaitFor(() => list.ItemsSource != before && !list.IsRefreshing, "the refresh");
            // Now 301 must be listed as local.
            await WaitForList(read, list, 301, 302);
            // Kept so the PDF page opened next can be told apart from this one.
            var first = CurrentPage;
            TapRow(list, Items(list)[0], d => d.OpenDocument);
            WaitFor(() => CurrentPage is ResourcesReadDisplayPDF && CurrentPage != first, "the PDF page of the file");
            // The viewer now loads the downloaded file instead of the URL.
            Assert.Equal(row.LocalPath, ViewerFile());
        }

        [Theory]
        [InlineData("Watch", 101, 102)]
        [InlineData("Listen", 201, 202)]
        [InlineData("Read", 301, 302)]
        public async Task AListOpenedBeforeTheCatalogueIsKnownSaysSoAndLoadsOnRefresh(string tile, int first, int second)
        {
            var resources = Featured();
            var catalogue = App.FeaturedResource;
            // With no catalogue, opening the list fails with an Error dialog; the catalogue is put
            // back before the refresh.
            App.FeaturedResource = null;
            try
            {
                Tap(CurrentPage, tile == "Watch" ? resources.Watch_Tapped : tile == "Listen" ? resources.Listen_Tapped : resources.Read_Tapped);
                Dialog("Error").Choose("OK");
            }
            finally
            {
                App.FeaturedResource = catalogue;
            }
            // The list page stays pushed after the error.
            var page = (ContentPage)CurrentPage;
            var list = OnMain(() => ((Grid)page.Content).Children.OfType<ListView>().Single());
            var vm = OnMain(() => (BaseViewModel)page.BindingContext);
            // Waits for the failed load to end before pulling to refresh.
            WaitFor(() => !vm.IsBusy, "the failed load to end");
            OnMain(() => list.BeginRefresh());
            await WaitForList(vm, list, first, second);
        }

        [Fact]
        public async Task APublicationListedWithoutItsFileOpensThePdfPageWithoutOne()
        {
            var vm = Featured();
            var publication = OnMain(() => vm.PublicationFirst);
            var files = publication.file;
            // The list's first item opens the PDF page without a file too, as the list check below
            // shows; the original files are put back in the finally block.
            publication.file = new List<Model.File>();
            try
            {
                Tap(CurrentPage, vm.OpenFirstPublication);
                WaitFor(() => CurrentPage is ResourcesReadDisplayPDF, "the PDF page");
                // An empty file parameter in the viewer's URL.
                Assert.Equal("", ViewerFile());

                var (_, list) = await OpenList(r => r.Read_Tapped, 301, 302);
                TapRow(list, Items(list)[0], d => d.OpenDocument);
                WaitFor(() => CurrentPage is ResourcesReadDisplayPDF, "the PDF page from the list");
                Assert.Equal("", ViewerFile());
            }
            finally
            {
                publication.file = files;
            }
        }

        /// <summary>
        /// On mobile data the download asks first and follows the answer; with no network it alerts
        /// and nothing downloads.
        /// </summary>
        [Theory]
        [InlineData(NetworkKind.Mobile, "while on mobile data", "Cancel", false)]
        [InlineData(NetworkKind.Mobile, "while on mobile data", "Ok", true)]
        [InlineData(NetworkKind.None, "Please check your connection and try again", "Ok", false)]
        public async Task ADownloadAsksFirstOnMobileDataAndAlertsOffline(NetworkKind network, string asks, string answer, bool downloads)
        {
            var (_, list) = await OpenList(r => r.Read_Tapped, 301, 302);
            // The network changes after the list has loaded, so only the download sees it.
            StandInDevice.Network = network;
            TapRow(list, Items(list)[0], d => d.DownLoadDocument);
            Dialog(asks).Choose(answer);
            // The parameter shadows the field, hence this.downloads below.
            if (downloads)
                await Downloaded(301);
            else
                Assert.Null(await this.downloads.GetLocalResourceById(301));
        }

        [Fact]
        public async Task APodcastResumesWhereItWasPausedAndStartsOverOnceFinished()
        {
            // The concrete service is needed to read its player's position.
            var audio = (AudioService)DependencyService.Get<IAudioService>();
            var (_, list) = await OpenList(r => r.Listen_Tapped, 201, 202);
            // Opening the podcast downloads it and plays the file.
            TapRow(list, Items(list)[0], d => d.OpenDocument);
            var path = (await Downloaded(201)).LocalPath;
            // Plays until the position reaches 1000 before leaving.
            WaitFor(() => audio.IsPlaying && audio.CurrentPodcastUrl == path && audio._player.CurrentPosition >= 1000, "a second of the podcast");

            // RESOURCES appearing pauses the podcast and saves its position.
            (_, list) = await OpenList(r => r.Listen_Tapped, 202, 201);
            // Polls until a position row exists for the file; the saved value must fall between
            // 1000 and 3000.
            var saved = (await Poll(() => positions.GetByUrl(path), a => a != null, "the saved position")).TimeListening;
            Assert.InRange(saved, 1000, 3000);

            // The downloaded 201 is now second in the list.
            TapRow(list, Items(list)[1], d => d.OpenDocument);
            WaitFor(() => audio.IsPlaying, "the podcast to play again");
            // Playback resumes at or after the saved position.
            Assert.True(OnMain(() => audio._player.CurrentPosition) >= saved);

            // At the end the position goes back to the start, and the player stops counting as playing.
            await Poll(() => positions.GetByUrl(path), a => a.TimeListening == 0, "the position to reset");
            Assert.False(OnMain(() => audio.IsPlaying));
        }

        /// <summary>Opens RESOURCES and waits for its featured items.</summary>
        static ResourcesViewModel Featured()
        {
            var vm = OnMain(() => (ResourcesViewModel)Open("RESOURCES").BindingContext);
            // The second icon of each kind is set only after the featured items load, so all three
            // mark them as ready.
            WaitFor(() => vm.ReadSecondIcon != null && vm.PodCastSecondIcon != null && vm.VideoOverlaySecondIcon != null, "the featured items");
            return vm;
        }

        /// <summary>
        /// The same order as the expected arrays in the tests: each video's lock and overlay, then
        /// the podcast icons, then the read icons.
        /// </summary>
        static object[] Icons(ResourcesViewModel vm) => OnMain(() => new object[] { vm.VideoFirstIsLocked, vm.VideoOverlayFirstIcon, vm.VideoSecondIsLocked, vm.VideoOverlaySecondIcon, vm.PodCastFirstIcon, vm.PodCastSecondIcon, vm.ReadFirstIcon, vm.ReadSecondIcon });

        /// <summary>Taps a tile of RESOURCES and waits until its list shows these items, in order.</summary>
        async Task<(BaseViewModel, ListView)> OpenList(Func<ResourcesViewModel, object> tile, params int[] ids)
        {
            var resources = Featured();
            Tap(CurrentPage, tile(resources));
            // The list page is whatever replaces RESOURCES.
            WaitFor(() => !(CurrentPage is ResourcesPage), "the list page");
            var page = (ContentPage)CurrentPage;
            // The list page's content is a Grid holding exactly one ListView; Single throws
            // otherwise.
            var list = OnMain(() => ((Grid)page.Content).Children.OfType<ListView>().Single());
            var vm = OnMain(() => (BaseViewModel)page.BindingContext);
            await WaitForList(vm, list, ids);
            return (vm, list);
        }

        /// <summary>Waits until the list holds these items, each set up by the page's view model, local where downloaded.</summary>
        async Task WaitForList(BaseViewModel vm, ListView list, params int[] ids)
        {
            // The ids that have a local file now, read once before waiting.
            var local = (await downloads.GetItems()).Where(r => !string.IsNullOrEmpty(r.LocalPath)).Select(r => r.Id).ToList();
            // Items must match in order; each one's OpenDocument must be the very command of the
            // page's view model, IsLocal must match the store, and the download image must be set.
            WaitFor(() => Items(list).Select(d => d.id).SequenceEqual(ids)
                && Items(list).All(d => d.OpenDocument == vm.OpenDocument && d.IsLocal == local.Contains(d.id) && d.ImageDownload != null), "the list " + string.Join(", ", ids));
        }

        /// <summary>
        /// A snapshot taken on the main thread; with no ItemsSource yet it is empty.
        /// </summary>
        static List<Document> Items(ListView list) => OnMain(() => ((IEnumerable<Document>)list.ItemsSource)?.ToList() ?? new List<Document>());

        /// <summary>Taps the view whose tap is bound to the command, in the element's tree.</summary>
        static void Tap(Element root, object command) => OnMain(() =>
        {
            // Command is typed object, so == compares references: the tap must be bound to this
            // exact command instance.
            var view = Tree(root).OfType<Xamarin.Forms.View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.Command == command));
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First(t => t.Command == command).SendTapped(view);
        });

        /// <summary>Taps the item's row, drawn by the list's template, where its tap is bound to that command.</summary>
        static void TapRow(ListView list, Document item, Func<Document, object> command) => Tap(OnMain(() =>
        {
            // A new row is made from the list's template and bound to the item, so the item's tap
            // fires without looking for the row the list has drawn.
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell.View;
        }), command(item));

        static IEnumerable<Element> Tree(Element element) => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        /// <summary>
        /// The first intent started after the given count, once there is one.
        /// </summary>
        static Intent NextIntent(int before)
        {
            WaitFor(() => StandInDevice.StartedIntents.Count > before, "an intent");
            return StandInDevice.StartedIntents[before];
        }

        /// <summary>The file the PDF page's viewer was loaded with.</summary>
        static string ViewerFile() => OnMain(() =>
        {
            // The current page's content must be drawn by the custom web view renderer, loading
            // the PDF viewer with a file parameter.
            var control = ((CustomWebViewRenderer)Platform.GetRenderer(((ContentPage)CurrentPage).Content)).Control;
            Assert.StartsWith("file:///android_asset/pdfjs/web/viewer.html?file=", control.Url);
            // Decodes all after the first '=': "...viewer.html?file=a%20b.pdf" gives "a b.pdf",
            // and an empty parameter gives "".
            return WebUtility.UrlDecode(control.Url.Substring(control.Url.IndexOf('=') + 1));
        });

        static IEnumerable<string> Files(LocalResources row) =>
            new[] { row.LocalPath, row.LocalThumbnailPath, row.LocalCaptioningPath, row.LocalTranscriptPath }.Where(p => !string.IsNullOrEmpty(p));

        /// <summary>
        /// With present false it waits until the record is gone or has no local path.
        /// </summary>
        Task<LocalResources> Downloaded(int id, bool present = true) =>
            Poll(() => downloads.GetLocalResourceById(id), row => !string.IsNullOrEmpty(row?.LocalPath) == present, (present ? "the download of " : "the removal of ") + id);

        static async Task<T> Poll<T>(Func<Task<T>> read, Func<T, bool> done, string what)
        {
            // The delay sits in the loop's step, so the first read happens at once; reads repeat
            // every 20 ms for up to 20 seconds.
            for (var end = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < end; await Task.Delay(20))
            {
                var value = await read();
                if (done(value))
                    return value;
            }
            throw new TimeoutException("timed out waiting for " + what);
        }

        /// <summary>
        /// Runs the same cleanup before each test as after it.
        /// </summary>
        public Task InitializeAsync() => DisposeAsync();

        /// <summary>Leaves the device as found: Wifi, no dialog, no podcast playing, signed out, none of these items downloaded.</summary>
        public async Task DisposeAsync()
        {
            StandInDevice.Network = NetworkKind.Wifi;
            StandInDevice.SignInUserName = StandInDevice.SignInPassword = null;
            // Answers any dialog left open with its last button.
            foreach (var dialog in StandInDevice.OpenDialogs)
                dialog.Choose(dialog.Buttons.Last());
            var audio = DependencyService.Get<IAudioService>();
            if (audio.IsPlaying)
                OnMain(audio.Pause);
            await ForgetAccounts();
            // Clears the account held by the view models, through a throwaway view model.
            await new TranscriptViewModel("").DataMigrate();
            // Deletes each of these ids' files and then its record, leaving other downloads alone.
            foreach (var row in (await downloads.GetItems()).Where(r => Ids.Contains(r.Id)))
            {
                foreach (var path in Files(row))
                    File.Delete(path);
                await downloads.Delete(row);
            }
        }
    }
}
