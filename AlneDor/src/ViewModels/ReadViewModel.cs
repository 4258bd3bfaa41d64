/*
 * Keeps the list of downloadable documents behind the reading page. The constructor shows the
 * stored "Publication" documents first, then runs a load that either fetches from ApiService (when
 * online and a pull is asked for) or reuses App.FeaturedResource.documents, and merges that with
 * the stored list into Docs. Commands open a document, download or delete its local copy, and sign
 * in. IsBusy keeps loads from overlapping, and per-row changes reach the view through
 * Docs.ReportItemChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    public class ReadViewModel : BaseViewModel
    {
        private CustomObservableCollection<Document> _docs;
        Command loadItemsCommand;
        Command refreshCommand;


        public Command LoadItemsCommand
        {
            get
            {
                // Created on first read and cached; every execution asks for a network pull.
                return loadItemsCommand ??
                    (loadItemsCommand
                    = new Command(async () => await ExecuteLoadItemsCommand(true)));
            }
        }

        public Command RefreshCommand
        {
            get
            {
                return refreshCommand ??
                    (refreshCommand
                    = new Command(async () => await ExecuteRefreshCommand()));
            }
        }

        public CustomObservableCollection<Document> Docs
        {
            get { return _docs; }
            set
            {
                _docs = value;
                OnPropertyChanged("Docs");
            }
        }

        private async Task ExecuteRefreshCommand()
        {
            // IsRefreshing is cleared even when the load returned at once because another load was
            // busy.
            IsRefreshing = true;

            await ExecuteLoadItemsCommand(true);

            IsRefreshing = false;
        }

        async Task ExecuteLoadItemsCommand(bool pull = false)
        {
            // A call made while another load runs returns without loading anything, so its pull
            // request is dropped.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {

                Documents featured = null;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet && pull)
                {
                    // The fetched result is also kept on App so later loads without a pull or
                    // without network reuse it.
                    featured = await ApiService.GetApiInfo<Documents>(Token);
                    App.FeaturedResource.documents = featured;

                }
                else
                {
                    featured = App.FeaturedResource.documents;
                }

                // local is the stored list read in the constructor; the merge combines it with the
                // documents from the server or the App cache.
                var allitems = await MergeWithServer(local, featured.document);

                // Assigning Docs already raises its change notice; it is raised once more below
                // after SetDocumentImage has changed the items.
                Docs = new CustomObservableCollection<Document>(allitems);

                SetDocumentImage(Docs);

                OnPropertyChanged("Docs");

            }
            catch (Exception e)
            {
                 // The error is shown rather than rethrown, so IsBusy below is still reset and
                 // later loads can run.
                 await _current.DisplayAlert("Error", e.Message, "OK");
            }

            IsBusy = false;
        }


        public ReadViewModel(Page page) : base(page)
        {
            Title = "Read";
            Icon = "TabResources";



            // Arguments that are not a Document are ignored.
            OpenDocument = new Command(async (arg) =>
            {
                var publication = arg as Document;
                if (publication == null)
                    return;

                bool result = false;
                // A restricted document without a token prompts sign-in instead of opening; after
                // a successful sign-in the list is cleared and reloaded from the server.
                if (publication.fileRequiresLogin && string.IsNullOrEmpty(Token))
                {
                    result = await AskForLogin();
                    if (result)
                    {
                        Docs.Clear();
                        await ExecuteLoadItemsCommand(true);
                    }
                    return;
                }

                // The title keeps at most 125 characters: a 200-character name sends its first
                // 125, and a null name sends null.
                Analytics.TrackEvent("Resource opened", new Dictionary<string, string> {
                            {"Type", "document" },
                            {$"Resource ID", publication.id.ToString() },
                            {$"Title", publication.name?.Substring(0, Math.Min(publication.name.Length, 125)) },
                            {$"Signed In", string.IsNullOrEmpty(Token) ? "No" : "Yes" }
                        });

                await DisplayDocument(publication);

                if (result)
                    await ExecuteLoadItemsCommand();

            });

            DownLoadDocument = new Command(async (args) =>
            {

                // Offline, nothing downloads and an alert is shown; on mobile data the user must
                // confirm first, on any other connection type the download starts directly.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    if (App.VerifyConnectionType() == Connection.Mobile)
                    {
                        if (await Application.Current.MainPage.DisplayAlert("Alert", "Are you sure you want to download this while on mobile data? ", "Ok", "Cancel"))
                            DowloadDocument((Document)args);
                    }
                    else
                        DowloadDocument((Document)args);
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please check your connection and try again", "Ok");

            });

            LoginUser = new Command(async () =>
            {
                // After sign-in the list reloads without a pull, so it is built from
                // App.FeaturedResource.documents rather than the network.
                await AskForLogin(true);
                await ExecuteLoadItemsCommand();
            });

            // Runs off the UI thread so the cached list appears before the network load; the final
            // load passes false and so uses no network.
            // It starts once the commands exist, since the loaded items are given them.
            Task.Run(async () =>
            {
                // When stored documents exist they are shown at once, with false passed to
                // SetDocumentImage, before the load below replaces them.
                local = await GetDocumentsAsync("Publication");

                if (local.Any())
                {
                    var storedDocuments = new CustomObservableCollection<Document>(local);

                    SetDocumentImage(storedDocuments, false);
                    Docs = storedDocuments;
                }

                await ExecuteLoadItemsCommand(false);
            });
        }

        /// <summary>
        /// On iOS makes sure a local copy exists, downloading it when missing, then hands the
        /// stored path to IPreview; other platforms push a reader page instead.
        /// </summary>
        private async Task DisplayDocument(Document publication)
        {

            if (Device.RuntimePlatform == Device.iOS)
            {
                var localItem = await localResourcesRepository.GetLocalResourceById(publication.id);

                // No stored record, or a record with an empty LocalPath, counts as not local.
                if (localItem == null)
                    publication.IsLocal = false;
                else 
                    publication.IsLocal = !String.IsNullOrEmpty(localItem.LocalPath);

                if (!publication.IsLocal)
                    await DowloadDocument(publication);

                // Read again so any path stored during the download above is picked up.
                var downloadedItem = await localResourcesRepository.GetLocalResourceById(publication.id);

                if (string.IsNullOrEmpty(downloadedItem?.LocalPath))
                {
                    var properties = new Dictionary<string, string> {
                        { "Page", "Resources: Featured document" },
                        { "Trying to", "Show downloaded featured document (iOS)" }
                    };

                    // When no path is stored even after the download, the error is logged and
                    // nothing opens.
                    Crashes.TrackError(new Exception("Unable to display resource: null LocalPath"), properties);
                    return;
                }

                // "valor.pdf" is used as the file name when the record has none.
                DependencyService.Get<IPreview>().OpenPDF(downloadedItem?.LocalPath, downloadedItem?.Filename ?? "valor.pdf");
            }
            else
            {
                var localItem = await localResourcesRepository.GetLocalResourceById(publication.id);

                // Uses the local path when one exists, else the first remote file with location
                // type 1, or null when there is none.
                await _current.Navigation.PushAsync(new Views.ResourcesReadDisplayPDF(publication, localItem?.LocalPath ?? publication.file.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url));
            }
        }

        /// <summary>
        /// Toggles the local copy: a local document is offered for deletion, any other one has its
        /// On_Demand file downloaded.
        /// </summary>
        protected async override Task DowloadDocument(Document doc)
        {

            if (doc.IsLocal)
            {
                await AskForDeleteLocalFile(doc);
                // The row is refreshed only when the deletion went through, which leaves IsLocal
                // false.
                if(!doc.IsLocal)
                    Docs.ReportItemChange(doc);
            }
            else
            {

                // Documents with no On_Demand file, or whose url is null, are left unchanged.
                if (doc?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url is string url)
                {
                    try
                    {
                        // Flags are flipped and reported before and after the download so the row
                        // shows progress; on failure they are reset so the download can be tried again.
                        doc.DownLoading = true;
                        doc.ShowDowload = false;
                        Docs.ReportItemChange(doc);
                        await base.DowloadDocument(doc);

                        // The row image is updated only after the base class download has
                        // finished.
                        await UpdateImage(doc);

                        doc.DownLoading = false;
                        doc.ShowDowload = true;
                        Docs.ReportItemChange(doc);
                    }
                    catch (Exception e)
                    {
                        var properties = new Dictionary<string, string>
                        {
                            { "Type", "Resource" },
                            { "Resource ID", doc.id.ToString() },
                            { "Title", doc.name?.Substring(0, Math.Min(doc.name.Length, 125)) },
                            { "URL", url }
                        };

                        // The failure is logged with its URL and not rethrown, so the caller sees
                        // a normal completion.
                        Crashes.TrackError(e, properties);
                        doc.DownLoading = false;
                        doc.ShowDowload = true;
                        Docs.ReportItemChange(doc);
                    }
                }
            }
        }
    }
}
