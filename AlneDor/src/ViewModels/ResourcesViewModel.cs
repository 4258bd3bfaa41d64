/*
 * Drives the Resources tab: it shows two featured videos, two featured publications and two
 * featured podcasts, and opens each one on tap. Each time the page appears, Reload clears the six
 * slots and refills them from App.FeaturedResource, loading that value from the featured-resources
 * repository first if it is still null. The GetFeature methods match the first and last featured
 * ids against each category's document list, then raise change notifications for the derived icon
 * and lock properties. The open commands share one rule: a locked item with no Token asks for
 * login and reloads, and otherwise the item opens. The shared playing flag stops a second player
 * message until the next Reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using AlneDor.Data.Repositories;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Services;
using AlneDor.Views;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    public class ResourcesViewModel : BaseViewModel
    {
        #region Commands
        public ICommand Watch_Tapped { get; set; }
        public ICommand Listen_Tapped { get; set; }
        public ICommand Read_Tapped { get; set; }
        public ICommand OpenFirstVideo { get; set; }
        public ICommand OpenSecondVideo { get; set; }
        public ICommand OpenFirstPublication { get; set; }
        public ICommand OpenSecondPublication { get; set; }
        public ICommand OpenFirstPodCast { get; set; }
        public ICommand OpenSecondPodCast { get; set; }
        #endregion

        private readonly FeaturedResourcesRepository featuredResourcesRepository;
        /// <summary>
        /// Becomes true after the first tap on a video or podcast that has a playable url, and
        /// blocks later taps from sending another ShowVideoPlayer message. Only the end of a
        /// completed Reload sets it back to false.
        /// </summary>
        private bool playing = false;

        #region Constructors
        public ResourcesViewModel(Page page) : base(page)
        {
            Title = "Resources";
            Icon = "TabResources";

            // Shows the loading overlay, then waits 150 ms before pushing the page and hides the
            // overlay only once PushAsync has finished. Listen_Tapped and Read_Tapped below repeat
            // this sequence for their own pages.
            Watch_Tapped = new Command(async () =>
            {
                DependencyService.Get<IProgressInterface>().Show("", "Loading");
                await Task.Delay(150);
                await _current.Navigation.PushAsync(new ResourcesWatchPage());
                DependencyService.Get<IProgressInterface>().Hide();
            });

            Listen_Tapped = new Command(async () =>
            {
                DependencyService.Get<IProgressInterface>().Show("", "Loading");
                await Task.Delay(150);
                await _current.Navigation.PushAsync(new ResourcesListenPage());
                DependencyService.Get<IProgressInterface>().Hide();
            });

            Read_Tapped = new Command(async () =>
                                      {
                                          DependencyService.Get<IProgressInterface>().Show("", "Loading");
                                          await Task.Delay(150);
                                          await _current.Navigation.PushAsync(new ResourcesReadPage());
                                          DependencyService.Get<IProgressInterface>().Hide();
                                      });

            // Reload content whenever the page appears
            _current.Appearing += _current_Appearing;

            // A video marked fileRequiresLogin cannot open without a Token. The other case plays
            // the first file whose locationTypeID is Stream, and a missing FeaturedFirst yields a
            // null url, so nothing happens.
            OpenFirstVideo = new Command(async () =>
            {
                if (FeaturedFirst != null && FeaturedFirst.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    // Reload runs after the login prompt returns so that the lock flags and
                    // overlay icons are recomputed against the new Token.
                    await AskForLogin();
                    Reload();
                }
                else
                {
                    var url = FeaturedFirst?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.Stream)?.url;
                    if (string.IsNullOrEmpty(url) == false)
                    {
                        if (playing == false)
                        {
                            // The title is cut to at most 125 characters: a 200-character name
                            // sends its first 125, and a 40-character name is sent whole. A null
                            // name sends a null title, because the null-conditional call skips
                            // Substring and its arguments.
                            Analytics.TrackEvent("Resource opened", new Dictionary<string, string> { { "Type", "video" },
                                { "Resource ID", FeaturedFirst?.id.ToString() } ,
                                { "Title" ,FeaturedFirst?.name?.Substring(0, Math.Min(FeaturedFirst.name.Length, 125)) },
                                { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                            });
                            MessagingCenter.Send(new ShowVideoPlayerArguments(FeaturedFirst.file.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.Stream)?.url,
                                                                              false,
                                                                              token: Token), "ShowVideoPlayer");

                        }
                        // This is set even when the message was skipped, so every tap after the
                        // first stays silent until Reload clears the flag.
                        playing = true;
                    }
                }
            });

            // Mirrors OpenFirstVideo for the FeaturedSecond slot and shares the same playing flag,
            // so opening either video blocks both videos and both podcasts.
            OpenSecondVideo = new Command(async () =>
            {
                if (FeaturedSecond != null && FeaturedSecond.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    await AskForLogin();
                    Reload();
                }
                else
                {
                    var url = FeaturedSecond?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.Stream)?.url;
                    if (string.IsNullOrEmpty(url) == false)
                    {
                        if (playing == false)
                        {
                            Analytics.TrackEvent("Resource opened", new Dictionary<string, string> { { "Type", "video" },
                                { "Resource ID", FeaturedSecond?.id.ToString() } ,
                                { "Title" ,FeaturedSecond?.name?.Substring(0, Math.Min(FeaturedSecond.name.Length, 125)) },
                                { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                            });
                            MessagingCenter.Send(new ShowVideoPlayerArguments(FeaturedSecond.file.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.Stream)?.url,
                                                                              false,
                                                                              token: Token), "ShowVideoPlayer");

                        }
                        playing = true;
                    }
                }
            });

            // Publications do not use the playing flag. Every tap on an unlocked, non-null
            // publication records an analytics event and goes through DisplayDocument.
            OpenFirstPublication = new Command(async () =>
            {
                if (PublicationFirst != null && PublicationFirst.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    await AskForLogin();
                    Reload();

                }
                else if (PublicationFirst != null)
                {
                    Analytics.TrackEvent("Resource opened", new Dictionary<string, string> { { "Type", "document" },
                            { "Resource ID",PublicationFirst.id.ToString()},
                            { "Title" ,PublicationFirst?.name?.Substring(0, Math.Min(PublicationFirst.name.Length, 125))},
                            { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                        });
                    // DisplayDocument may download the file before showing it, so this await can
                    // take as long as the download.
                    await DisplayDocument(PublicationFirst);
                }
            });

            // Same flow as OpenFirstPublication, applied to the PublicationSecond slot.
            OpenSecondPublication = new Command(async () =>
            {
                if (PublicationSecond != null && PublicationSecond.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    await AskForLogin();
                    Reload();

                }
                else if (PublicationSecond != null)
                {
                    Analytics.TrackEvent("Resource opened", new Dictionary<string, string> { { "Type", "document" },
                            { "Resource ID",PublicationSecond.id.ToString() },
                            { "Title" ,PublicationSecond?.name?.Substring(0, Math.Min(PublicationSecond.name.Length, 125))},
                            { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                        });
                    await DisplayDocument(PublicationSecond);
                }
            });

            // Podcasts look for the On_Demand file rather than Stream, and they pass the
            // document's type to the player arguments. Otherwise they follow the same login,
            // analytics and playing-flag rules as the videos.
            OpenFirstPodCast = new Command(async () =>
            {
                if (PodCastFirst != null && PodCastFirst.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    await AskForLogin();
                    Reload();
                }
                else
                {
                    var url = PodCastFirst?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url;

                    if (string.IsNullOrEmpty(url) == false)
                    {
                        if (playing == false)
                        {
                                Analytics.TrackEvent("Resource opened", new Dictionary<string, string> { { "Type", "podcast" },
                                { "Resource ID", PodCastFirst.id.ToString()} ,
                                { "Title" ,PodCastFirst?.name?.Substring(0, Math.Min(PodCastFirst.name.Length, 125)) },
                                { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                            });

                            MessagingCenter.Send(new ShowVideoPlayerArguments(PodCastFirst.file.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url,
                                                                              false,
                                                                              token: Token,
                                                                              type: PodCastFirst.type), "ShowVideoPlayer");

                        }
                        playing = true;
                    }
                }
            });

            // Mirrors OpenFirstPodCast for the PodCastSecond slot.
            OpenSecondPodCast = new Command(async () =>
            {
                if (PodCastSecond != null && PodCastSecond.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    await AskForLogin();
                    Reload();
                }
                else
                {
                    var url = PodCastSecond?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url;

                    if (string.IsNullOrEmpty(url) == false)
                    {
                        if(playing == false)
                        {
                                Analytics.TrackEvent("Resource opened", new Dictionary<string, string> { { "Type", "podcast" },
                                { "Resource ID", PodCastSecond.id.ToString()} ,
                                { "Title" ,PodCastSecond?.name?.Substring(0, Math.Min(PodCastSecond.name.Length, 125)) },
                                { "Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                            });

                            MessagingCenter.Send(new ShowVideoPlayerArguments(PodCastSecond.file.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url,
                                                                              false,
                                                                              token: Token,
                                                                              type: PodCastSecond.type), "ShowVideoPlayer");

                        }

                        playing = true;
                    }
                }
            });

            // Reload reads this repository when App.FeaturedResource is still null.
            featuredResourcesRepository = new FeaturedResourcesRepository(DatabasePath);
        }
        #endregion

        /// <summary>
        /// Resolves a local copy of the publication and downloads it first when the repository has
        /// no path for it. iOS then opens the PDF through IPreview and needs a local path to do so.
        /// Other platforms push the PDF page and can use the remote url instead.
        /// </summary>
        private async Task DisplayDocument(Document publication)
        {
            // iOS does not support opening PDF from local path stored
            // Adding alternative to read local file if needed
            if (Device.RuntimePlatform == Device.iOS)
            {
                // A record that has no LocalPath counts as not local, the same as having no record
                // at all.
                var res = await localResourcesRepository.GetLocalResourceById(publication.id);
                // Set initial value if record is untracked
                if (res == null)
                {
                    publication.IsLocal = false;
                }
                // Set value from db otherwise
                else
                {
                    publication.IsLocal = !string.IsNullOrEmpty(res.LocalPath);
                }
                // Download if not present already
                if (!publication.IsLocal)
                {
                    await DowloadDocument(publication);
                }
                // The record is read again because the download may have created it or filled in
                // its LocalPath.
                var file = await localResourcesRepository.GetLocalResourceById(publication.id);
                if (string.IsNullOrEmpty(file?.LocalPath))
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>{
                        {"Page", "Resources: Featured document"},
                        {"Trying to", "Show downloaded featured document (iOS)" }
                    };
                    // When the path is still empty, for example because the download found no url,
                    // the error is reported and nothing opens.
                    Crashes.TrackError(new Exception("Unable to display resource: null LocalPath"), properties);
                    return;
                }
                // When the record has no Filename, the name "valor.pdf" is used.
                DependencyService.Get<IPreview>().OpenPDF(file?.LocalPath, file?.Filename ?? "valor.pdf");
            }
            else
            {
                // Apart from the final step, these steps match the iOS branch.
                var res = await localResourcesRepository.GetLocalResourceById(publication.id);
                // Set initial value if record is untracked
                if (res == null)
                {
                    publication.IsLocal = false;
                }
                // Set value from db otherwise
                else
                {
                    publication.IsLocal = !string.IsNullOrEmpty(res.LocalPath);
                }
                // Download if not present already
                if (!publication.IsLocal)
                {
                    await DowloadDocument(publication);
                }
                var file = await localResourcesRepository.GetLocalResourceById(publication.id);
                // With no local path, this falls back to the url with locationTypeID 1, or null
                // when the document has no such file.
                await _current.Navigation.PushAsync(new ResourcesReadDisplayPDF(publication, file?.LocalPath ?? publication.file.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url));
            }
        }

        #region Properties
        private ResourceApi _featuredResources { get; set; }

        /// <summary>
        /// These plain auto-properties raise no change event themselves. FeaturedFirstImage is
        /// announced by GetFeatureVideos, and FeaturedSecondImage by the FeaturedSecond setter and
        /// GetFeatureVideos.
        /// </summary>
        public object FeaturedFirstImage { get; set; }
        public object FeaturedSecondImage { get; set; }

        private Document _featuredFirst;
        private Document _featuredSecond;
        private Document _publicationFirst;
        private Document _publicationSecond;
        private Document _podcastFirst;
        private Document _podcastSecond;

        #region Images
        /// <summary>
        /// An item is locked only when it exists, requires login and Token is empty. An empty slot
        /// is never locked and gets a null overlay icon.
        /// </summary>
        public bool VideoFirstIsLocked => FeaturedFirst == null ? false : FeaturedFirst.fileRequiresLogin && string.IsNullOrEmpty(Token);
        public string VideoOverlayFirstIcon => FeaturedFirst == null ? null : FeaturedFirst.fileRequiresLogin && string.IsNullOrEmpty(Token) ? "LockOverlay" : "VideoPlayOverlay";

        public bool VideoSecondIsLocked => FeaturedSecond == null ? false : FeaturedSecond.fileRequiresLogin && string.IsNullOrEmpty(Token);
        public string VideoOverlaySecondIcon => FeaturedSecond == null ? null : FeaturedSecond.fileRequiresLogin && string.IsNullOrEmpty(Token) ? "LockOverlay" : "VideoPlayOverlay";
        /// <summary>
        /// Neither icon property notifies on its own. GetFeaturePodcast raises PodCastFirstIcon and
        /// PodCastSecondIcon after both slots are filled.
        /// </summary>
        public string PodCastFirstIcon => PodCastFirst == null ? null : PodCastFirst.fileRequiresLogin && string.IsNullOrEmpty(Token) ? "FeaturedPodcastLocked" : "FeaturedPodcast";
        public string PodCastSecondIcon => PodCastSecond == null ? null : PodCastSecond.fileRequiresLogin && string.IsNullOrEmpty(Token) ? "FeaturedPodcastLocked" : "FeaturedPodcast";

        /// <summary>
        /// The result is "ReadIconSolo" when the user is signed in or neither publication is
        /// locked. With no Token and this one locked, it is "ReadIconLocked". With this one open
        /// but the other locked, it is "ReadIcon". For example, with First free, Second locked and
        /// no Token, neither solo test passes and First is not locked, so the result is "ReadIcon".
        /// </summary>
        public string ReadFirstIcon => PublicationFirst == null ? null : 
                                        !string.IsNullOrEmpty(Token) || (PublicationSecond == null && !PublicationFirst.fileRequiresLogin) || (PublicationSecond?.fileRequiresLogin == false && !PublicationFirst.fileRequiresLogin) ? "ReadIconSolo" : 
                                        PublicationFirst.fileRequiresLogin && string.IsNullOrEmpty(Token) ? "ReadIconLocked" : "ReadIcon";
        /// <summary>
        /// Same rules as ReadFirstIcon with the roles of the two publications swapped.
        /// </summary>
        public string ReadSecondIcon => PublicationSecond == null ? null : 
                                        !string.IsNullOrEmpty(Token) || (PublicationFirst == null && !PublicationSecond.fileRequiresLogin) || (PublicationFirst?.fileRequiresLogin == false && !PublicationSecond.fileRequiresLogin) ? "ReadIconSolo" : 
                                        PublicationSecond.fileRequiresLogin && string.IsNullOrEmpty(Token) ? "ReadIconLocked" : "ReadIcon";
        #endregion

        /// <summary>
        /// This is the only slot setter that also announces its image, and only when the new value
        /// is non-null.
        /// </summary>
        public Document FeaturedSecond
        {
            get { return _featuredSecond; }
            set
            {
                _featuredSecond = value;
                OnPropertyChanged(nameof(FeaturedSecond));
                if (_featuredSecond != null)
                {
                    OnPropertyChanged(nameof(FeaturedSecondImage));
                }
            }
        }

        public Document PodCastFirst
        {
            get { return _podcastFirst; }
            set
            {
                _podcastFirst = value;
                OnPropertyChanged(nameof(PodCastFirst));
            }
        }

        public Document PodCastSecond
        {
            get { return _podcastSecond; }
            set
            {
                _podcastSecond = value;
                OnPropertyChanged(nameof(PodCastSecond));
            }
        }

        public Document PublicationFirst
        {
            get { return _publicationFirst; }
            set
            {
                _publicationFirst = value;
                OnPropertyChanged(nameof(PublicationFirst));
            }
        }

        public Document PublicationSecond
        {
            get { return _publicationSecond; }
            set
            {
                _publicationSecond = value;
                OnPropertyChanged(nameof(PublicationSecond));
            }
        }

        /// <summary>
        /// Setting this slot does not announce FeaturedFirstImage. GetFeatureVideos raises that
        /// change after it assigns the image.
        /// </summary>
        public Document FeaturedFirst
        {
            get { return _featuredFirst; }
            set
            {
                _featuredFirst = value;
                OnPropertyChanged(nameof(FeaturedFirst));
            }
        }
        #endregion

        /// <summary>
        /// Refuses to download a document that has no On_Demand url and records the failure
        /// instead. Otherwise it toggles the document's progress flags around the base download and
        /// the image update.
        /// </summary>
        protected override async Task DowloadDocument(Document doc)
        {
            // Nothing to download without an internal url
            var outUrl = doc?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url;
            if (outUrl == null)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>{
                        {"Page", "Resources: Featured document"},
                        {"Trying to", "Download featured document 1 (iOS) for QLPreviewController"  }
                    };
                Crashes.TrackError(new Exception("Unable to download resource: null url"), properties);
                return;
            }
            // DownLoading and ShowDowload are swapped for the length of the download and swapped
            // back once UpdateImage finishes.
            doc.DownLoading = true;
            doc.ShowDowload = false;
            await base.DowloadDocument(doc);
            await UpdateImage(doc);
            doc.DownLoading = false;
            doc.ShowDowload = true;
        }

        #region Privates
        /// <summary>
        /// On Android, audio that is still playing is paused first, and then the page content is
        /// rebuilt through Reload.
        /// </summary>
        private async void _current_Appearing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.Android && DependencyService.Get<IAudioService>().IsPlaying)
            {
                DependencyService.Get<IAudioService>().Pause();
            }
            Reload();
        }

        /// <summary>
        /// All callers in this document call it with no argument, so it only refetches from
        /// ApiService when App.FeaturedResource is null and a stored copy exists. The method is
        /// async void, so callers cannot wait for the slots to refill.
        /// </summary>
        private async void Reload(bool reload = false)
        {
            // All six slots are cleared first, so a failed or early-returning reload leaves empty
            // slots instead of stale items.
            FeaturedFirst = FeaturedSecond = PodCastFirst = PodCastSecond = PublicationFirst = PublicationSecond = null;

            // It's possible that UpdateViewContent was not called yet and the properties are not set - reload them from db
            if (App.FeaturedResource == null)
            {
                var featured = await featuredResourcesRepository.GetItem();
                if (featured != null && featured.Content != null)
                {
                    // apiReturnValue is assigned before GetPodCastsInfo, which runs right after
                    // it, because the stored content is placed there first.
                    APIService.apiReturnValue = featured.Content;
                    App.FeaturedResource = await ApiService.GetPodCastsInfo();
                }
                else
                {
                    // With no stored content, the method returns with all slots empty and the
                    // playing flag left unchanged.
                    return;
                }
            }

            if (reload)
            {
                // Passing true replaces the cached value with a fresh FeaturedResources call that
                // uses the current Token.
                App.FeaturedResource = await ApiService.FeaturedResources(Token);
            }

            GetFeatureVideos();
            GetFeaturePublications();
            GetFeaturePodcast();

            // This line runs only after the slots are refilled, which re-enables the open commands
            // for videos and podcasts.
            playing = false;
        }

        /// <summary>
        /// Takes the first and last ids of featuredVideos as the two slots. With a single id both
        /// slots show the same video, and an id of 0 leaves its slot empty.
        /// </summary>
        private async void GetFeatureVideos()
        {
            var firstVideo = App.FeaturedResource?.featuredItems?.featuredVideos?.FirstOrDefault();
            var secondVideo = App.FeaturedResource?.featuredItems?.featuredVideos?.LastOrDefault();

            // One stream is passed by ref to both GetFileImage calls.
            System.IO.MemoryStream dataStream = new System.IO.MemoryStream();

            // FeaturedFirst video
            if (firstVideo != 0)
            {
                FeaturedFirst = App.FeaturedResource?.videos?.document?.FirstOrDefault(c => c.id == firstVideo);
                if (FeaturedFirst != null)
                {
                    // GetFileImage is called with whether a Token is present.
                    FeaturedFirstImage = GetAndroidImageSupport(FeaturedFirst.image).GetFileImage(!string.IsNullOrEmpty(Token),ref dataStream);
                    // The notification is raised by hand because FeaturedFirstImage does not
                    // notify when it is set.
                    OnPropertyChanged("FeaturedFirstImage");
                }
            }

            // FeaturedSecond video
            if (secondVideo != 0)
            {
                FeaturedSecond = App.FeaturedResource?.videos?.document?.FirstOrDefault(c => c.id == secondVideo);
                if (FeaturedSecond != null)
                {
                    FeaturedSecondImage = GetAndroidImageSupport(FeaturedSecond.image).GetFileImage(!string.IsNullOrEmpty(Token),ref dataStream);
                    OnPropertyChanged("FeaturedSecondImage");
                }
            }

            // The lock flags and overlay icons are computed values, so they are refreshed here
            // after both slots and the Token-dependent images are set.
            OnPropertyChanged(nameof(VideoFirstIsLocked));
            OnPropertyChanged(nameof(VideoOverlayFirstIcon));
            OnPropertyChanged(nameof(VideoSecondIsLocked));
            OnPropertyChanged(nameof(VideoOverlaySecondIcon));
        }
        
        /// <summary>
        /// Uses the same first/last-id selection as GetFeatureVideos, matched against the documents
        /// list.
        /// </summary>
        private async void GetFeaturePublications()
        {
            var firstPublication = App.FeaturedResource?.featuredItems?.featuredDocuments?.FirstOrDefault();
            var secondPublication = App.FeaturedResource?.featuredItems?.featuredDocuments?.LastOrDefault();

            if (firstPublication != 0)
            {
                PublicationFirst = App.FeaturedResource?.documents?.document?.FirstOrDefault(c => c.id == firstPublication);
                OnPropertyChanged(nameof(PublicationFirst));
            }

            if (secondPublication != 0)
            {
                PublicationSecond = App.FeaturedResource?.documents?.document?.FirstOrDefault(c => c.id == secondPublication);
                OnPropertyChanged(nameof(PublicationSecond));
            }

            // These are raised after both slots are set because each read icon depends on both
            // publications at once.
            OnPropertyChanged(nameof(ReadFirstIcon));
            OnPropertyChanged(nameof(ReadSecondIcon));
        }

        /// <summary>
        /// Uses the same first/last-id selection, matched against the podcasts list.
        /// </summary>
        private async void GetFeaturePodcast()
        {
            var firstPodcast = App.FeaturedResource?.featuredItems?.featuredPodcasts?.FirstOrDefault();
            var secondPodcast = App.FeaturedResource?.featuredItems?.featuredPodcasts?.LastOrDefault();

            if (firstPodcast != 0)
            {
                PodCastFirst = App.FeaturedResource?.podcasts?.document?.FirstOrDefault(c => c.id == firstPodcast);
                OnPropertyChanged(nameof(PodCastFirst));
            }

            if (secondPodcast != 0)
            {
                PodCastSecond = App.FeaturedResource?.podcasts?.document?.FirstOrDefault(c => c.id == secondPodcast);
                OnPropertyChanged(nameof(PodCastSecond));
            }

            // The podcast icons depend on the slot and on Token, so they are refreshed once both
            // slots are filled.
            OnPropertyChanged(nameof(PodCastFirstIcon));
            OnPropertyChanged(nameof(PodCastSecondIcon));
        }
        #endregion
    }
}
