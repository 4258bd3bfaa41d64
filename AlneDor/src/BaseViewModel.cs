/*
 * BaseViewModel is the shared base for the app's page view models. It provides change notification
 * for bindable state such as title, busy flags and refresh, a sign-in account held in one static
 * field for all instances, and bookkeeping for downloaded resources kept in a local SQLite file.
 * IsLogin calls DataMigrate, which loads the account, and the Token getter then reads the access
 * token and expiry from it. DowloadDocument fetches a resource's main file, thumbnail, captions
 * and transcript under one generated base name and then saves a LocalResources record.
 * GetDocumentsAsync, SetDocumentImage and UpdateImage read those records back to mark items as
 * local, and AskForDeleteLocalFile deletes the files and the record.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;
using Xamarin.Auth;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AlneDor.Model.DAO;
using AlneDor.Services;
using AlneDor.Helpers;
using AlneDor.Controls;
using Microsoft.AppCenter.Crashes;
using System.IO;
using Xamarin.Forms.PlatformConfiguration;
using AlneDor.Views;
using System.Net.Http;
using Xamarin.Essentials;
using AlneDor.Data.Repositories;
using AlneDor.Model;

namespace AlneDor
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected List<AlneDor.Model.Document> local;
        /// <summary>
        /// Page used to show the DisplayAlert prompts in AskForLogin and AskForDeleteLocalFile; it
        /// is set only by the two-argument constructor.
        /// </summary>
        protected Page _current;
        protected LocalResourcesRepository localResourcesRepository;
        /// <summary>
        /// Static, so an account loaded by DataMigrate in one view model is seen by every other
        /// instance; null means no stored account was found.
        /// </summary>
        protected static Account token;
        /// <summary>
        /// Written as a side effect each time the Token getter runs with a non-null account, so it
        /// is only current after Token has been read.
        /// </summary>
        protected bool HasExpiredToken;
        private bool _showHeader;
        protected bool isOpening;
        /// <summary>
        /// Created only by the two-argument constructor; the parameterless one leaves it null.
        /// </summary>
        protected AlneDor.ViewModels.APIService ApiService;
        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
			// Unlike the SetProperty-based properties, this raises PropertyChanged on every
			// assignment, even when the value is unchanged.
			set
			{
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
			}
		}

        public BaseViewModel()
        {
            // Opens the repository on the same TipsSQLite.db3 file that the static Database
            // property uses.
            localResourcesRepository = new LocalResourcesRepository(DatabasePath);
        }
        /// <summary>
        /// Chains to the parameterless constructor first so the repository exists; callerName is
        /// filled in by the compiler unless passed explicitly, and is handed to APIService.
        /// </summary>
        public BaseViewModel(Page current, [CallerMemberName] string callerName = "") : this()
        {
            _current = current;
            ApiService = new AlneDor.ViewModels.APIService(callerName);
        }

        /// <summary>
        /// True when no account is loaded, because Token returns an empty string then; this is not
        /// raised automatically, so AskForLogin raises it by name after sign-in.
        /// </summary>
        public bool ShowHeader => string.IsNullOrEmpty(Token);

        public const string TitlePropertyName = "Title";
        public const string SubtitlePropertyName = "Subtitle";
        public const string IconPropertyName = "Icon";
        public const string CanLoadMorePropertyName = "CanLoadMore";

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value, TitlePropertyName); }
        }

        static TipsDatabase database;
        /// <summary>
        /// Created lazily on first access and then shared by all view models for the rest of the
        /// process.
        /// </summary>
        public static TipsDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new TipsDatabase(DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));
                }
                return database;
            }
        }

        public INavigation Navigation { get; set; }

        string subtitle = string.Empty;
        public string Subtitle
        {
            get { return subtitle; }
            set { SetProperty(ref subtitle, value, SubtitlePropertyName); }
        }

        string icon = null;

        public string Icon
        {
            get { return icon; }
            set { SetProperty(ref icon, value, IconPropertyName); }
        }

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            // IsNotBusy is updated only when SetProperty reports a real change, so the two flags
            // stay inverses, e.g. IsBusy = true gives IsNotBusy = false.
            set
            {
                if (SetProperty(ref isBusy, value))
                    IsNotBusy = !isBusy;
            }
        }

        bool isNotBusy = true;

        public bool IsNotBusy
        {
            get { return isNotBusy; }
            private set { SetProperty(ref isNotBusy, value); }
        }

        bool canLoadMore = true;

        public bool CanLoadMore
        {
            get { return canLoadMore; }
            set { SetProperty(ref canLoadMore, value, CanLoadMorePropertyName); }
        }

        /// <summary>
        /// Returns false and raises nothing when the default equality comparer finds the values
        /// equal; otherwise it stores the value, runs onChanged, then raises PropertyChanged, so
        /// handlers already see the new value.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
                    [CallerMemberName] string propertyName = "",
                    Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The delegate is copied to a local first so a handler removed between the null check
            // and the call cannot make the invoke fail.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        protected string DatabasePath => DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3");

        /// <summary>
        /// Needs a loaded account; if ExpirationDate is missing, the default pair has a null value
        /// and DateTime.Parse throws. Only the date parts are compared, so an expiry on today's
        /// date still counts as valid here, while the Token getter sets HasExpiredToken for that
        /// same day because it uses &lt;=.
        /// </summary>
        protected bool ValidToken()
        {
            var valueKey = token.Properties.FirstOrDefault(c => c.Key == "ExpirationDate");
            var dateExpiration = DateTime.Parse(valueKey.Value);
            return dateExpiration.Date >= DateTime.Now.Date;
        }
        /// <summary>
        /// Only the presence of FirstTime matters, since it is only ever set to false. HasLaunchedBefore is
        /// therefore true on every launch after the first.
        /// </summary>
        protected async Task<bool> IsLogin()
        {
            Constants.HasLaunchedBefore = Preferences.ContainsKey("FirstTime");
            // DataMigrate must run after HasLaunchedBefore is computed and before FirstTime is
            // written, because it reads the flag to decide whether to migrate; the result is
            // whether it found an account.
            await DataMigrate();
            if (!Constants.HasLaunchedBefore)
            {
                Preferences.Set("FirstTime", false);

            }
            return token != null;
        }

        /// <summary>
        /// On a first launch, accounts saved by the Xamarin.Auth AccountStore for App.AppName are
        /// moved into SecureStorageAccountStore first; on every run the first stored account
        /// becomes the shared token, or null if none exists.
        /// </summary>
        public async Task DataMigrate()
        {
            if (!Constants.HasLaunchedBefore)
            {
                var accounts = AccountStore.Create().FindAccountsForService(App.AppName);
                await SecureStorageAccountStore.MigrateAllAccountsAsync(App.AppName, accounts);
            }
            var storedAccounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName);
            token = storedAccounts.FirstOrDefault();
        }

        /// <summary>
        /// Only records with a non-empty LocalPath are returned, so records created by
        /// DownloadTranscriptOnly without a main file are skipped. Missing date parts become 0, and
        /// localPreview points at the saved thumbnail.
        /// </summary>
        public async Task<List<AlneDor.Model.Document>> GetDocumentsAsync(string type)
        {
            List<AlneDor.Model.Document> documents = new List<AlneDor.Model.Document>();
            var docs = await localResourcesRepository.GetLocal(type);
            foreach (var p in docs.Where(x => !string.IsNullOrEmpty(x.LocalPath)))
            {

                documents.Add(new AlneDor.Model.Document()
                {
                    id = p.Id,
                    name = p.name,
                    length = p.length,
                    localPreview = p.LocalThumbnailPath,
                    fileRequiresLogin = p.fileRequiresLogin,
                    type = p.Type,
                    publishedDate = new PublishedDate()
                    {
                        year = p.PublishedDateYear.GetValueOrDefault(),
                        quarter = p.PublishedDateQuarter.GetValueOrDefault(),
                        month = p.PublishedDateMonth.GetValueOrDefault(),
                        day = p.PublishedDateDay.GetValueOrDefault()
                    }
                });
            }
            return documents;
        }
        /// <summary>
        /// Returns the server list with each server item that has a local copy replaced by that
        /// copy and moved to the end. Local items absent from the server are dropped. For example,
        /// local [A', C] and server [A, B] give [B, A'].
        /// </summary>
        public async Task<List<AlneDor.Model.Document>> MergeWithServer(List<AlneDor.Model.Document> local, List<AlneDor.Model.Document> server)
        {
            if (!local.Any())
                return server ?? new List<AlneDor.Model.Document>();
            if (!server.Any())
                return local ?? new List<AlneDor.Model.Document>();
            // A copy is made so that removing and adding entries does not change the caller's
            // server list.
            var documents = new List<AlneDor.Model.Document>(server);
            foreach (var item in local)
            {
                var doc = documents.FirstOrDefault(c => c.id == item.id);
                if (doc != null)
                {
                    documents.Remove(doc);
                    documents.Add(item);
                }
            }
            return documents;
        }

        /// <summary>
        /// Returns an empty string, not null, when no account is loaded. Each read re-parses
        /// ExpirationDate and marks HasExpiredToken when the expiry date is today or earlier; a
        /// missing Token or ExpirationDate property throws.
        /// </summary>
        public string Token
        {
            get
            {
                if (token == null)
                    return string.Empty;
                var valueKey = token?.Properties?.FirstOrDefault(c => c.Key == "Token");
                var valueKey1 = token?.Properties?.FirstOrDefault(c => c.Key == "ExpirationDate");
                var dateExpiration = DateTime.Parse(valueKey1.Value.Value);
                HasExpiredToken = dateExpiration.Date <= DateTime.Now.Date;
                return valueKey.Value.Value.ToString();
            }
        }


        /// <summary>
        /// Reuses any existing record and its LocalPathBaseName, so a repeat download writes to the
        /// same base name. Every file of the resource shares that name and differs only in the
        /// extension argument. The record is saved only after all awaited downloads finish, so an
        /// exception in any of them leaves the stored record unchanged.
        /// </summary>
        protected virtual async Task DowloadDocument(AlneDor.Model.Document doc)
        {
            var localDbEntry = await localResourcesRepository.GetLocalResourceById(doc.id);
            // "Video" maps to mp4, "Podcast" to mp3, and any other type, including null, to pdf.
            var extension = doc.type == "Video" ? "mp4" : doc.type == "Podcast" ? "mp3" : "pdf";
            var mainFile = doc?.file?.FirstOrDefault(c => c.locationTypeID == (int)DocumentTypeEnum.On_Demand);
            var url = mainFile?.url;
            var fileName = mainFile?.fileName;
            if (localDbEntry == null)
                localDbEntry = new LocalResources();
            if (string.IsNullOrEmpty(localDbEntry.LocalPathBaseName))
                localDbEntry.LocalPathBaseName = GenerateName();

            // The token and fileRequiresLogin are both passed so the file helper can decide
            // whether to send credentials.
            var mainFilePath = await DependencyService.Get<IFileHelper>().DonwloadFile(url, localDbEntry.LocalPathBaseName, extension, Token, doc.fileRequiresLogin);

            localDbEntry.Id = doc.id;
            localDbEntry.Title = doc.name;
            localDbEntry.Details = doc.description;
            localDbEntry.name = doc.name;
            localDbEntry.length = doc.length;
            localDbEntry.Filename = fileName;
            localDbEntry.LocalPath = mainFilePath;
            // Repeats the mainFile lookup, so ServerPath equals url.
            localDbEntry.ServerPath = doc.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url;
            localDbEntry.Type = doc.type;
            localDbEntry.fileRequiresLogin = doc.fileRequiresLogin;
            localDbEntry.PublishedDateYear = doc.publishedDate?.year;
            localDbEntry.PublishedDateQuarter = doc.publishedDate?.quarter;
            localDbEntry.PublishedDateMonth = doc.publishedDate?.month;
            localDbEntry.PublishedDateDay = doc.publishedDate?.day;
            // No thumbnail is fetched when no image matches the device density, and
            // LocalThumbnailPath is then stored as an empty string.
            var thumbUrl = GetAndroidImageSupport(doc.image);
            var thumbPath = "";
            if (thumbUrl != null)
            {
                thumbPath = await DependencyService.Get<IFileHelper>().DonwloadFile(thumbUrl,
                localDbEntry.LocalPathBaseName, "png", Token, doc.fileRequiresLogin);
            }

            localDbEntry.LocalThumbnailPath = thumbPath;


            // The file entry with locationTypeID 3 is saved as captions; a missing file name falls
            // back to "captions.srt".
            var captionsObject = doc?.file?.FirstOrDefault(c => c.locationTypeID == 3);

            if (!string.IsNullOrEmpty(captionsObject?.url))
            {
                localDbEntry.LocalCaptioningFilename = captionsObject.fileName ?? "captions.srt";

                var captionsPath = await DependencyService.Get<IFileHelper>().DonwloadFile(captionsObject.url,
                localDbEntry.LocalPathBaseName, "srt", Token, doc.fileRequiresLogin);



                localDbEntry.LocalCaptioningPath = captionsPath;
            }

            // The file entry with locationTypeID 5 is saved as the transcript, using
            // "transcript.txt" as the extension argument.
            var transcriptObject = doc?.file?.FirstOrDefault(c => c.locationTypeID == 5);

            if (!string.IsNullOrEmpty(transcriptObject?.url))
            {
                localDbEntry.LocalTranscriptFilename = transcriptObject.fileName ?? "transcript.txt";

                var transcriptPath = await DependencyService.Get<IFileHelper>().DonwloadFile(transcriptObject.url,
                localDbEntry.LocalPathBaseName, "transcript.txt", Token, doc.fileRequiresLogin);

                localDbEntry.LocalTranscriptPath = transcriptPath;
            }
            await localResourcesRepository.SaveOrUpdateAsync(localDbEntry);
        }

        /// <summary>
        /// A record created here has no LocalPath, so the resource still counts as not downloaded
        /// in GetDocumentsAsync and SetDocumentImage.
        /// </summary>
        protected virtual async Task<LocalResourceInfo> DownloadTranscriptOnly(AlneDor.Model.Document doc, bool forceRedownload = false)
        {
            var localDbEntry = await localResourcesRepository.GetLocalResourceById(doc.id);

            if (localDbEntry == null)
            {
                localDbEntry = new LocalResources()
                {
                    Id = doc.id,
                    Title = doc.name,
                    Details = doc.description,
                    name = doc.name,
                    length = doc.length,
                    LocalPathBaseName = GenerateName(),
                    Type = doc.type,
                    fileRequiresLogin = doc.fileRequiresLogin,
                    PublishedDateYear = doc.publishedDate?.year,
                    PublishedDateQuarter = doc.publishedDate?.quarter,
                    PublishedDateMonth = doc.publishedDate?.month,
                    PublishedDateDay = doc.publishedDate?.day
                };
            }
            else if (string.IsNullOrEmpty(localDbEntry.LocalPathBaseName))
            {
                localDbEntry.LocalPathBaseName = GenerateName();
            }

            // Returns the cached transcript unless forceRedownload is set; when forced, the old
            // file is deleted before fetching again.
            if (!forceRedownload && !string.IsNullOrEmpty(localDbEntry.LocalTranscriptPath))
            {
                return new LocalResourceInfo(localDbEntry.LocalTranscriptPath, localDbEntry.LocalTranscriptFilename);
            }
            else if (!string.IsNullOrEmpty(localDbEntry.LocalTranscriptPath))
            {
                // Remove file
                DependencyService.Get<IFileHelper>().DeleteFile(localDbEntry.LocalTranscriptPath);
            }

            var transcriptObject = doc?.file?.FirstOrDefault(c => c.locationTypeID == 5);
            // The document must have a locationTypeID 5 entry; without one, transcriptObject is
            // null and this line throws.
            localDbEntry.LocalTranscriptFilename = transcriptObject.fileName;

            localDbEntry.LocalTranscriptPath = await DependencyService.Get<IFileHelper>().DonwloadFile(transcriptObject.url,
                    localDbEntry.LocalPathBaseName, "transcript.txt", Token, doc.fileRequiresLogin);

            await localResourcesRepository.SaveOrUpdateAsync(localDbEntry);

            return new LocalResourceInfo(localDbEntry.LocalTranscriptPath, localDbEntry.LocalTranscriptFilename);
        }

        /// <summary>
        /// With withoutAsk the prompt is skipped and authentication starts at once. If the user
        /// cancels, IsLogin still runs, so the result reflects whatever account is already stored.
        /// </summary>
        public async Task<bool> AskForLogin(bool withoutAsk = false)
        {
            var response = false;

            if (!withoutAsk)
            {
                response = await _current.DisplayAlert("",
                                  "You must be signed in using your VALOR account to view this resource.",
                                 "Sign In", "Cancel");
            }
            if (response || withoutAsk)
            {
                await DependencyService.Get<IAuthenticatorService>().AuthenticateAsync();
            }
            var signedIn = await IsLogin();
            OnPropertyChanged("ShowHeader");
            return signedIn;
        }

        /// <summary>
        /// Produces 32 hex characters from a new GUID with hyphens removed; this becomes the shared
        /// base name for all files of one resource.
        /// </summary>
        string GenerateName()
        {
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and exceptions are not returned to them.
        /// Items are processed one at a time, and the derived class must have set the four commands
        /// before the call, since they are copied onto each item.
        /// </summary>
        protected async void SetDocumentImage(CustomObservableCollection<AlneDor.Model.Document> documents, bool isRead = false, [CallerMemberName] string callerName = "")
        {
            foreach (var item in documents)
            {
                item.OpenDocument = OpenDocument;
                item.DownLoadDocument = DownLoadDocument;
                item.ShowTranscript = ShowTranscript;
                item.ShowDowload = true;
                // The padlock shows only when the resource needs login and no account is loaded.
                item.ShowPadLock = item.fileRequiresLogin && string.IsNullOrEmpty(Token);

                var doc = await localResourcesRepository.GetLocalResourceById(item.id);
                if (doc == null)
                {
                    item.IsLocal = false;
                }
                else
                {
                    item.IsLocal = !string.IsNullOrEmpty(doc.LocalPath);
                }

                // The downloaded icon needs a local copy plus either a token or no login
                // requirement. For example, a local file that requires login with no token shows
                // "PodcastDownload".
                item.ImageDownload =
                    (item.IsLocal) ? item.fileRequiresLogin && !string.IsNullOrEmpty(Token) || !item.fileRequiresLogin ? "PodcastDownloaded" :
                    "PodcastDownload" : "PodcastDownload";

                // Image properties are changed on the UI thread, and ReportItemChange tells the
                // collection to refresh that item.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var localPath = item.localPreview;
                    // On iOS the stored preview path is resolved through GetLocalPathResource
                    // before use; other platforms use it as stored.
                    if (item.IsLocal && Device.RuntimePlatform == Device.iOS)
                    {
                        localPath = DependencyService.Get<IFileHelper>().GetLocalPathResource(localPath);
                    }

                    var path = item.IsLocal ? localPath : GetAndroidImageSupport(item.image);

                    // Remote images go through GetFileImage, which can also return a MemoryStream
                    // through ref; that stream is kept on the item as MemoryImage.
                    if (path != null && !item.IsLocal)
                    {
                        MemoryStream memory = null;
                        item.CurrentImage = path;
                        item.ImageThumb = path.GetFileImage(item.fileRequiresLogin, ref memory);
                        item.MemoryImage = memory;
                    }
                    else if (path != null)
                    {
                        item.ImageThumb = path;
                    }
                    documents.ReportItemChange(item);
                });
            }

        }
        /// <summary>
        /// Maps App.density 1 to 4 to a density tag and treats any other value as hdpi, then
        /// returns the URL of the first image whose lower-cased file name contains the tag. Because
        /// "hdpi" is a substring of "xhdpi" and "xxhdpi", the default case returns whichever of
        /// those comes first in the list.
        /// </summary>
        protected string GetAndroidImageSupport(List<Model.Image> images)
        {
            var support = string.Empty;
            switch (App.density)
            {
                case 1: //mdpi
                    support = "mdpi";
                    break;
                case 2: //x-hdpi
                    support = "xhdpi";
                    break;
                case 3: //xx-hdpi
                    support = "xxhdpi";
                    break;
                case 4: //xxx-hdpi
                    support = "xxxhdpi";
                    break;
                default: //hdpi
                    support = "hdpi";
                    break;
            }
            // A null list gives null, and so does a list with no match.
            if (images == null)
                return null;
            return images.FirstOrDefault(c => c.fileName.ToLower().Contains(support))?.url;
        }

        /// <summary>
        /// Recomputes IsLocal from the stored record and chooses the download icon from it;
        /// AskForDeleteLocalFile calls this again after deleting the record so the item shows as
        /// not downloaded.
        /// </summary>
        protected async Task UpdateImage(AlneDor.Model.Document doc)
        {
            var localDbEntry = await localResourcesRepository.GetLocalResourceById(doc.id);
            if (localDbEntry == null)
            {
                doc.IsLocal = false;
            }
            else
            {
                doc.IsLocal = !string.IsNullOrEmpty(localDbEntry.LocalPath);
            }
            doc.ImageDownload = Token == null && doc.fileRequiresLogin ?  "PodcastDownloaded" : doc.IsLocal ? "PodcastDownloaded" : "PodcastDownload";
        }

        public void SetMenuPage(Type type)
        {
            var currentPage = Application.Current.MainPage;
            // On the iOS tabbed layout, the tab whose navigation root page has this type is
            // selected. The cast assumes every tab is a AlneDorNavigationPage.
            if (currentPage is iOSTabbedPage)
            {
                var tabbedPage = (MultiPage<Page>)currentPage;
                var tab = tabbedPage.Children.FirstOrDefault(c => ((AlneDorNavigationPage)c).RootPage.GetType() == type);
                tabbedPage.CurrentPage = tab;
                return;
            }
            // Outside the iOS tabbed layout, the main page is assumed to be a MasterDetailPage
            // whose master is bound to MenuListViewModel; the first menu entry with this type is
            // selected, or null if none matches.
            var menuViewModel = (AlneDor.ViewModels.MenuListViewModel)((MasterDetailPage)currentPage).Master.BindingContext;
            menuViewModel.Selected = menuViewModel.MenuList.FirstOrDefault(c => c.Type == type);
        }
        protected async Task AskForDeleteLocalFile(AlneDor.Model.Document doc)
        {
            var answer = await _current.DisplayAlert("Remove Download",
                                  "Do you want to remove your downloaded copy of this resource?",
                                 "OK", "Cancel");
            // Cancelling leaves the files and the record untouched.
            if (!answer) return;
            // A stored record must exist here, since its paths are read without a null check.
            var localDoc = await localResourcesRepository.GetLocalResourceById(doc.id);
            await UpdateImage(doc);

            var filePath = localDoc.LocalPath;
            doc.IsLocal = false;

            // The main file is deleted without an empty check; the optional captions, transcript,
            // extra and thumbnail files are deleted only when their paths are set, and the record
            // is removed last.
            DependencyService.Get<IFileHelper>().DeleteFile(filePath);
            
            if (!string.IsNullOrEmpty(localDoc.LocalCaptioningPath))
                DependencyService.Get<IFileHelper>().DeleteFile(localDoc.LocalCaptioningPath);
            if (!string.IsNullOrEmpty(localDoc.LocalTranscriptPath))
                DependencyService.Get<IFileHelper>().DeleteFile(localDoc.LocalTranscriptPath);
            if (!string.IsNullOrEmpty(localDoc.LocalAdditionalPath))
                DependencyService.Get<IFileHelper>().DeleteFile(localDoc.LocalAdditionalPath);
            if (!string.IsNullOrEmpty(localDoc.LocalThumbnailPath))
                DependencyService.Get<IFileHelper>().DeleteFile(localDoc.LocalThumbnailPath);

            await localResourcesRepository.Delete(localDoc);
			await UpdateImage(doc);
        }

        /// <summary>
        /// These commands are meant to be assigned by derived view models; SetDocumentImage copies
        /// three of them onto every listed document.
        /// </summary>
        public Command OpenDocument { get; set; }
        public Command DownLoadDocument { get; set; }
        public Command LoginUser { get; set; }
        public Command ShowTranscript { get; set; }
    }
}
