/*
 * Video list screen for the Watch tab. The constructor wires the commands, then a background task
 * shows saved videos and merges them with the server list. ExecuteLoadItemsCommand is guarded by
 * IsBusy, queries the API only when pulling while online, and stores the result in
 * App.FeaturedResource for later loads. OpenDocument records an analytics event, finds a local or
 * streamed URL and messages the player, while the playing flag holds off repeated opens.
 * DowloadDocument either offers to delete a saved copy or downloads one, updating the item's flags
 * around it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Model;
using AlneDor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using AlneDor.Helpers;

namespace AlneDor.ViewModels
{
    public class WatchViewModel : BaseViewModel
    {
        private CustomObservableCollection<Document> _videos;
        public CustomObservableCollection<Document> Videos
        {
            get => _videos;
            set
            {
                _videos = value;
                OnPropertyChanged(nameof(Videos));
            }
        }

        Command loadItemsCommand;
        public Command LoadItemsCommand =>
                   loadItemsCommand ?? (loadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand(true)));

        /// <summary>
        /// The pull flag decides whether the server is queried. LoadItemsCommand passes true, while
        /// the constructor task, login and post-open reloads pass false and reuse the stored server
        /// list.
        /// </summary>
        async Task ExecuteLoadItemsCommand(bool pull = false)
        {
            // A call made while a load is under way returns at once rather than waiting for it.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                Videos serverVideos;
                // Offline, or when not pulling, the last cached server list is reused; if nothing
                // was cached yet, serverVideos is null and the error alert is shown.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet && pull)
                {
                    serverVideos = await ApiService.GetApiInfo<Videos>(Token);
                    App.FeaturedResource.videos = serverVideos;
                }
                else
                    serverVideos = App.FeaturedResource.videos;

                // local holds the saved video documents read by the constructor's background task,
                // and they are merged here with the server's documents.
                var list = await MergeWithServer(local, serverVideos.document);

                Videos = new CustomObservableCollection<Document>(list);
                SetDocumentImage(Videos, true, nameof(ExecuteLoadItemsCommand));

                OnPropertyChanged(nameof(Videos));
            }
            catch (Exception ex)
            {
                // Errors reach the user as an alert with the exception message, and the finally
                // block still clears IsBusy.
                await _current.DisplayAlert("Error", ex.Message, "OK");

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// This is set while an open is being handled, so taps during it are ignored. It is cleared
        /// when the open finishes, when login is declined, and whenever the page appears again.
        /// </summary>
        bool playing;
        public WatchViewModel(Page page) : base(page)
        {
            try
            {
                Title = "Watch";
                Icon = "TabResources";
                OpenDocument = new Command(async (arg) =>
                {
                    if (playing)
                    {
                        return;
                    }

                    playing = true;

                    var document = (Document)arg;
                    if (document == null)
                        return;

                    bool isLogged = false;
                    string captionPath = string.Empty;
                    // Login is asked for only when the document requires it and no token is held.
                    // Declining ends the open.
                    if (document.fileRequiresLogin && string.IsNullOrEmpty(Token))
                    {
                        isLogged = await AskForLogin(false);
                        if (!isLogged)
                        {
                            playing = false;
                            return;
                        }
                    }

                    // Titles are cut to at most 125 characters for the analytics property, and a
                    // null name gives a null value.
                    var metaData = new Dictionary<string, string>
                    {
                        {"Type", "video"},
                        {"Resource ID", document.id.ToString()},
                        {"Title", document.name?.Substring(0, Math.Min(document.name.Length, 125))},
                        {"Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes"}
                    };

                    Analytics.TrackEvent("Resource opened", metaData);

                    string url = null;

                    if (document.IsLocal)
                    {
                        // Saved videos are looked up by id in the local resources table for their
                        // file and caption paths. A missing row leaves both null.
                        var loc = (await localResourcesRepository.GetItems()).FirstOrDefault(c => c.Id == document.id);
                        url = loc?.LocalPath;
                        captionPath = loc?.LocalCaptioningPath;
                    }

                    else
                        url = document?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.Stream)?.url;
                    // The player gets the URL, the local flag, the caption path and the token
                    // through a message. A streamed document uses the first file entry whose
                    // location type is Stream.
                    MessagingCenter.Send(new ShowVideoPlayerArguments(url, document.IsLocal, captionPath, Token), "ShowVideoPlayer");

                    // After a login made for this open, the list is reloaded without a pull.
                    if (isLogged)
                        await ExecuteLoadItemsCommand();

                    playing = false;
                });

                DownLoadDocument = new Command(async (arg) => {

                    // First, we verify the connection type
                    if (Connectivity.NetworkAccess == NetworkAccess.Internet && App.VerifyConnectionType() == Connection.Mobile)
                    {
                        // The user has to accept using mobile data
                        if (await Application.Current.MainPage.DisplayAlert("Alert", "Are you sure you want to download this while on mobile data? ", "Ok", "Cancel"))
                        {
                            DowloadDocument((Document)arg);
                        }
                    }
                    else
                        // Internet is WIFI and has InternetAccess
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    {
                        DowloadDocument((Document)arg);
                    }

                    else
                    {
                        // No Internet Access
                        await Application.Current.MainPage.DisplayAlert("Alert", "Please check your connection and try again", "Ok");

                    }

                });

                // Resetting playing on Appearing lets the page accept a new open after the player
                // has been shown.
                _current.Appearing += _current_Appearing;
                // After the login prompt, the list is rebuilt from the stored server data rather
                // than a new request.
                LoginUser = new Command(async () =>
                {
                    await AskForLogin(true);
                    await ExecuteLoadItemsCommand();
                });

                // Loading runs in the background so the constructor returns at once; saved videos
                // are shown first, then the load replaces them.
                // It starts once the commands exist, since the loaded items are given them.
                _ = Task.Run(async () =>
                    {
                        // GetDocumentsAsync fills local with saved videos, which the following
                        // load then merges.
                        local = await GetDocumentsAsync("Video");
                        if (local.Any())
                        {
                            Videos = new CustomObservableCollection<Document>(local);
                        }
                        await ExecuteLoadItemsCommand();
                    });
            }
            catch (Exception)
            {
            }
        }

        private void _current_Appearing(object sender, EventArgs e)
        {
            playing = false;
        }

        /// <summary>
        /// A local document is offered for deletion. A remote one is downloaded only if it has an
        /// On_Demand file URL, and any other document is left as it is.
        /// </summary>
        protected override async Task DowloadDocument(Document doc)
        {
            if (doc.IsLocal)
            {
                await AskForDeleteLocalFile(doc);
                // IsLocal is checked again because the deletion may not happen, and the row is
                // refreshed only when it did.
                if (!doc.IsLocal)
                    Videos.ReportItemChange(doc);
            }
            
            else if (doc.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url != null)
            {
                // The download flags are switched before and after the download, and each switch
                // is reported to Videos so the item's row shows the change.
                doc.DownLoading = true;
                doc.ShowDowload = false;
                Videos.ReportItemChange(doc);
                await base.DowloadDocument(doc);
                await UpdateImage(doc);
                doc.DownLoading = false;
                doc.ShowDowload = true;
                Videos.ReportItemChange(doc);
            }
        }
    }
}
