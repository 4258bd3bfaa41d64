/*
 * Backs the Listen tab. It loads stored podcast documents, merges them with server or cached data,
 * and lets the user play, download, delete or read the transcript of each episode. Opening an
 * episode plays the stored file if there is one. Otherwise it downloads the file first, and
 * streams the On_Demand url if no file was saved. The url goes to the player over MessagingCenter,
 * and the episode being played is tracked in _currentdocument so that the Stop message and the
 * page's Appearing event can reset its icon. Row changes reach the list through ReportItemChange,
 * and IsBusy stops loads from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Helpers;
using AlneDor.Services;
using Xamarin.Forms;
using AlneDor.Model;
using AlneDor.Data.Repositories;
using AlneDor.Views;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace AlneDor.ViewModels
{
	public class ListenViewModel : BaseViewModel
	{
        /// <summary>
        /// The episode last sent to the player, or null when none is playing. The Stop handler and
        /// _current_Appearing both clear it.
        /// </summary>
        private Document _currentdocument;
        public CustomObservableCollection<Document> Documents { get; set; }
        private PodCast PodCasts { get; set; }
        private AudioRepository audioRepostory;
        /// <summary>
        /// Set by OpenDocument just before it is sent to the player. It holds either a local file
        /// path or the On_Demand url, and the url can be null when the document has no such file
        /// entry.
        /// </summary>
        private string url;

        public ListenViewModel(Page page) : base(page)
        {
          Title = "Listen";
          Icon = "TabResources";
          audioRepostory = audioRepostory ?? new AudioRepository(DependencyService.Get<IFileHelper>().GetLocalFilePath(DatabasePath));

          OpenDocument = new Command(async args =>
          {
            // Guards against a double tap starting two opens at once. It is cleared on each return
            // path of this handler and also when the page appears again.
            if (isOpening)
            {
              return;
            }
            isOpening = true;
            if (args is Document podcast)
            {
              _ = DependencyService.Get<IAudioService>();
              bool signedIn = false;

              // An episode that needs sign-in is never played without a token; after a successful
              // sign-in the list is reloaded from the server and the user must tap again.
              if (podcast.fileRequiresLogin && string.IsNullOrEmpty(Token)) 
              {
                signedIn = await AskForLogin();
                                
                if (signedIn)
                {
                  await ExecuteLoadItemsCommand(true);
                }
                isOpening = false;
                return;
              }

              // The title is cut to at most 125 characters, so a 200-character name sends its
              // first 125 and a null name sends null.
              var attributes = new Dictionary<string, string>
                                  {
                                      { "Type", "podcast" },
                                      { "Resource ID", $"{podcast.id}" },
                                      { "Title", podcast.name?.Substring(0, Math.Min(podcast.name.Length, 125))},
                                      { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes"}
                                  };
              Analytics.TrackEvent("Resource opened", attributes);

              var hasLocal = false;
              // A stored copy with a LocalPath is played from disk and is not downloaded again.
              var podcastLocal = await localResourcesRepository.GetLocalResourceById(podcast.id);
              if (podcastLocal != null && !string.IsNullOrEmpty(podcastLocal.LocalPath))
              {
                url = podcastLocal.LocalPath;
                hasLocal = true;
              }
              else 
              {
                // The row shows download progress while the file is fetched. The same two flags
                // are restored afterwards, whether or not a file was saved.
                podcast.DownLoading = true;
                podcast.ShowDowload = false;
                Documents.ReportItemChange(podcast);
                await DowloadDocument(podcast);
                await UpdateImage(podcast);
                // The repository is read again because the download records the stored path there.
                // When it has no path, the episode is streamed from its On_Demand url instead.
                var resources = await localResourcesRepository.GetLocalResourceById(podcast.id);
                if (resources != null && !string.IsNullOrEmpty(resources.LocalPath))
                {
                  url = resources.LocalPath;
                  hasLocal = true;
                  podcast.IsLocal = true;
                }
                else 
                {
                  url = podcast?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url;
                }
                podcast.DownLoading = false;
                podcast.ShowDowload = true;
                Documents.ReportItemChange(podcast);
              }

              // Only a different episode, or the first one, is sent to the player. Tapping the
              // current episode again skips the resend and the icon change.
              if (_currentdocument == null || _currentdocument != podcast)
              {
                _ = podcast.ImageThumb; 
                MessagingCenter.Send<ShowVideoPlayerArguments>(new ShowVideoPlayerArguments(url, hasLocal, null, Token, podcast.MemoryImage ?? podcast.CurrentImage, podcast.type), "ShowVideoPlayer");
                // PodcastPlay holds the name of the row's icon, and "PodcastPause" marks the
                // episode now playing.
                podcast.PodcastPlay = "PodcastPause";
                _currentdocument = podcast;   
              }

              if (signedIn)
              {
                await ExecuteLoadItemsCommand(false);
              }

              // The handler of the episode opened before is replaced by this one's; the Stop
              // handler resets the play icon and clears the current episode.
              MessagingCenter.Unsubscribe<string>(this, "Stop");
              MessagingCenter.Subscribe<string>(this, "Stop", arg =>
              {
                podcast.PodcastPlay = "PodcastPlay";
                Documents.ReportItemChange(podcast);
                _currentdocument = null;
              });

              Documents.ReportItemChange(podcast);
            }

            isOpening = false;
          });

          ShowTranscript = new Command(async arg =>
          {
            var podcast = (Document)arg;

            // If the user declines or fails to sign in here, the handler goes on to look up the
            // transcript anyway.
            if (podcast.fileRequiresLogin && string.IsNullOrEmpty(Token))
            {
              var signedIn = await AskForLogin();

              if (signedIn)
              {
                await ExecuteLoadItemsCommand(true);
                return;
              }
            }

            // The server url is taken from the first file entry with locationTypeID 5.
            // SetShowTranscript uses the same test to decide whether the button is shown.
            var transcriptPath = podcast?.file?.FirstOrDefault(x => x.locationTypeID == 5)?.url;

            // For a stored episode, a downloaded transcript path takes the place of the server
            // url.
            if (podcast.IsLocal)
            {
              var localResources = await localResourcesRepository.GetItems();
              var localTranscriptPath =  localResources.FirstOrDefault(c => c.Id == podcast.id)?.LocalTranscriptPath;

              if(!string.IsNullOrEmpty(localTranscriptPath))
              {
                transcriptPath = localTranscriptPath;
              }
            }

            // With no path at all, the error is only reported to App Center and nothing is shown
            // to the user.
            if (string.IsNullOrEmpty(transcriptPath))
            {
              var attributes = new Dictionary<string, string>
              {
                  { "Page", $"Resources: Podcast transcript: {podcast.id}"},
                  { "Trying to", $"Show transcript, but url is null" },
              };
              Crashes.TrackError(new Exception("Unable to display podcast transcript: null LocalPath"), attributes);
            }
            else 
            {
              await DisplayTranscript(podcast, transcriptPath);
            }
           
          });

          DownLoadDocument = new Command(async (arg) => 
          {
            // Downloads start only with internet access. On mobile data the user must confirm
            // first.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
              if (App.VerifyConnectionType() == Connection.Mobile)
              {
                var result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Are you sure you want to download this while on mobile data? ", "Ok", "Cancel");

                if (result)
                {
                  DowloadDocument((Document)arg);
                }
              }
              else
              {
                DowloadDocument((Document)arg);
              }
            }
            else
            {
              await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Please check your connection and try again", "Ok");
            }
          });

          // The reload passes false, so after sign-in the list is rebuilt from cached server data
          // and not fetched again.
          LoginUser = new Command(async () =>
          {
            await AskForLogin(true);
            await ExecuteLoadItemsCommand(false);
          });

          // Runs off the UI thread so the constructor returns at once; stored episodes appear
          // before the merge with cached server data, which passes false and so never calls the
          // API.
          // It starts once the commands exist, since the loaded items are given them.
          Task.Run(async () =>
          {
            local = await GetDocumentsAsync("Podcast");
            if (local.Any())
            {
              var storedDocuments = new CustomObservableCollection<Document>(local);
              SetDocumentImage(storedDocuments, false);
              Documents = storedDocuments;
            }
            await ExecuteLoadItemsCommand(false);
          });

          _current.Appearing += _current_Appearing;
        }

        /// <summary>
        /// On returning to this page, the episode that was playing is treated as stopped: its icon
        /// is reset and the open guard is cleared.
        /// </summary>
        private void _current_Appearing(object sender, EventArgs e)
        {
            if (_currentdocument != null)
            {
                _currentdocument.PodcastPlay = "PodcastPlay";
                // The item is looked up by id because Documents may have been rebuilt since the
                // episode was opened.
                var podcast = Documents.FirstOrDefault(c => c.id == _currentdocument.id);
                Documents.ReportItemChange(podcast);
                _currentdocument = null;
            }
            isOpening = false;
        }

        Command loadItemsCommand;
        /// <summary>
        /// This is the refresh path. It is created once on first access and passes true, so it
        /// fetches from the API when online.
        /// </summary>
        public Command LoadItemsCommand=>loadItemsCommand ?? (loadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand(true)));

		async Task ExecuteLoadItemsCommand(bool pull=false)
		{
			// A call made while another load is running returns at once and does nothing, for
			// example a refresh during the startup load.
			if (IsBusy)
				return;
			IsBusy = true;
			try
			{
                PodCast items = null;
                // The API is called only when there is internet and pull is true, and the result
                // also replaces the app-wide cache. Otherwise the cache is used, and if it is
                // null, items?.document passes null to the merge.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet && pull)
                {
                    items = await ApiService.GetApiInfo<PodCast>(Token);
                    App.FeaturedResource.podcasts = items;
                }
                else
                {
					items = App.FeaturedResource.podcasts;
				}
                // The stored episodes in local are combined with the server list to form the
                // displayed set.
                var podcasts = await MergeWithServer(local, items?.document);

                Documents = new CustomObservableCollection<Document>(podcasts);
                // Start the update of the thumbnail images async

                SetDocumentImage(Documents, true);
                // Awaits the transcript flags so they are set before the property change is
                // raised.
                await SetShowTranscript(Documents);
				OnPropertyChanged("Documents");
            }
			catch (Exception ex)
			{
				// A failure while fetching, merging or loading images is shown as an alert. IsBusy
				// is still reset, because the line after the catch runs either way.
				await _current.DisplayAlert("Error", ex.Message, "OK");
            }
			IsBusy = false;
		}

        /// <summary>
        /// Each document is checked in turn against the repository. A stored transcript path shows
        /// the button; otherwise any file entry with locationTypeID 5 does, and a null file list
        /// gives false.
        /// </summary>
        private async Task SetShowTranscript(CustomObservableCollection<Document> documents)
        {
            foreach (var podcast in documents)
            {
                var podcastLocal = await localResourcesRepository.GetLocalResourceById(podcast.id);

                if (podcastLocal == null || string.IsNullOrEmpty(podcastLocal.LocalTranscriptPath))
                {
                    podcast.ShowTranscriptButton = podcast?.file?.Any(x => x.locationTypeID == 5) ?? false;
                }
                else
                {
                    podcast.ShowTranscriptButton = !string.IsNullOrEmpty(podcastLocal?.LocalTranscriptPath);
                }
            }
        }

        /// <summary>
        /// Gets the transcript through PrepareTranscriptForDisplay, reads the text at the returned
        /// FilePath and pushes a page showing it. Both platform branches take the same steps.
        /// </summary>
        private async Task DisplayTranscript(Document podcast, string pathToTranscript)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                var resource = await PrepareTranscriptForDisplay(podcast);
                var content = DependencyService.Get<IFileHelper>().ReadLocalTextFile(resource.FilePath);
                await _current.Navigation.PushAsync(new ResourcesListenTranscriptPage(content));
            }
            else 
            {
                var resource = await PrepareTranscriptForDisplay(podcast);

                var content = DependencyService.Get<IFileHelper>().ReadLocalTextFile(resource.FilePath);
                await _current.Navigation.PushAsync(new ResourcesListenTranscriptPage(content));
            }
        }

        /// <summary>
        /// Works as a toggle. A stored episode offers deletion of its local file; any other episode
        /// is downloaded if it has an On_Demand url.
        /// </summary>
        protected async override Task DowloadDocument(Document doc)
        {
            if (doc.IsLocal)
            {
                await AskForDeleteLocalFile(doc);
                // The row is refreshed only if the user actually deleted the file, which leaves
                // IsLocal false.
                if (!doc.IsLocal)
                {
                    Documents.ReportItemChange(doc);
                }
                return;
            }

            // Without an On_Demand url nothing happens, and no flags or rows change.
            if (doc?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url != null)
            { 
                doc.DownLoading = true;
                doc.ShowDowload = false;
                Documents.ReportItemChange(doc);

                await base.DowloadDocument(doc);

                await UpdateImage(doc);

                doc.DownLoading = false;
                doc.ShowDowload = true;
                Documents.ReportItemChange(doc);
            }
        }

        /// <summary>
        /// TranscriptIsDownloading is set and reported before DownloadTranscriptOnly and cleared
        /// after it, so the row can show transcript progress.
        /// </summary>
        private async Task<LocalResourceInfo> PrepareTranscriptForDisplay(Document doc) 
        {
            doc.TranscriptIsDownloading = true;
            Documents.ReportItemChange(doc);
            var transcriptInfo = await DownloadTranscriptOnly(doc, false);
            doc.TranscriptIsDownloading = false;
            Documents.ReportItemChange(doc);

            return transcriptInfo;
        }
	}
}
