/*
 * Drives the tips screen: it shows tips from the local database, brings them in line with the API,
 * lists saved tips, and opens detail or saved-tips pages. LoadLocaltips fills Tips from the store.
 * LoadItemsCommand then fetches the API list and merges it into Tips and the store, but only when
 * the device reports internet access. Saved tips load separately into SavedTips. CheckForPushAsync
 * consumes a pending push id held on App.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using AlneDor.Model;
using AlneDor.Services;
using AlneDor.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    public class TipsViewModel : BaseViewModel
    {
        public ObservableCollection<Tip> _tips = new ObservableCollection<Tip>();
        public ObservableCollection<Tip> SavedTips
        {
            get => _savedTips;
            set
            {
                _savedTips = value;
                OnPropertyChanged(nameof(SavedTips));
            }
        }
        public ObservableCollection<Tip> _savedTips = new ObservableCollection<Tip>();

        Command loadSavedItemsCommand;

        public Command LoadSavedItemsCommand
        {
            get
            {
                return loadSavedItemsCommand ?? (loadSavedItemsCommand = new Command(async () => await ExecuteLoadSavedItemsCommand()));
            }
        }

        public ObservableCollection<Tip> Tips
        {
            get => _tips;
            set
            {
                _tips = value;
                OnPropertyChanged(nameof(Tips));
            }
        }

        private string _featuredTip;
        public string FeaturedTip
        {
            get { return _featuredTip; }
            set
            {
                _featuredTip = value;
                OnPropertyChanged(nameof(FeaturedTip));
            }
        }

        private bool _showSavedText;
        public bool ShowSavedText
        {
            get { return _showSavedText; }
            set
            {
                _showSavedText = value;
                OnPropertyChanged(nameof(ShowSavedText));
            }
        }

        Command tapCommand;
        Command savedTipsCommand;

        public Command TapCommand
        {
            get { return tapCommand ?? (tapCommand = new Command(async () => await ExecuteTapCommand())); }
        }

        public Command SavedTipsCommand
        {
            get { return savedTipsCommand ?? (savedTipsCommand = new Command(async () => await ExecuteGetSavedTipsCommand())); }
        }

        /// <summary>
        /// Refreshes SavedTips from the store with a new collection instance, and shows an alert on
        /// error. ShowSavedText becomes true exactly when the query returns no saved tip.
        /// </summary>
        async System.Threading.Tasks.Task ExecuteLoadSavedItemsCommand()
        {
            IsBusy = true;
            try
            {
                _savedTips.Clear();
                var savedTips = await Database.GetItemsSavedAsync();
                SavedTips = new ObservableCollection<Tip>(savedTips);
                ShowSavedText = SavedTips == null || !SavedTips.Any();
            }
            catch (Exception ex)
            {
                await _current.DisplayAlert("Error", ex.Message, "OK");
            }

            IsBusy = false;
        }

        async System.Threading.Tasks.Task ExecuteGetSavedTipsCommand()
        {
            await Navigation.PushAsync(new SavedTipsPage());
        }

        async System.Threading.Tasks.Task ExecuteTapCommand()
        {
            // Nothing happens while the service has no featured tip, so a tap before one is loaded
            // is ignored.
            if (TipsAPIService.Instance.FeaturedTip != null)
            await Navigation.PushAsync(new TipsDetailPage(TipsAPIService.Instance.FeaturedTip, true));
        }

        Command loadItemsCommand;

        public Command LoadItemsCommand
        {
            get
            {
                return loadItemsCommand ?? (loadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand()));
            }
        }

        async System.Threading.Tasks.Task ExecuteLoadItemsCommand()
        {
            // Returns at once while IsBusy is set, so a second load started during one in progress
            // does not merge at the same time.
            if (IsBusy)
                return;

            IsBusy = true;

            var errors = false;

            try
            {
                // The API is queried before the connectivity check. Any exception from the fetch
                // or the merge sets errors, which leads to one generic alert; the exception's
                // message is not shown.
                var remoteTips = await TipsAPIService.Instance.GetTipItems();

                // Without internet access the fetched list is not merged, so Tips and the store
                // keep their current rows.
                if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    await MergeLocalWithApiTips(remoteTips);
                }
            }
            catch
            {
                errors = true;
            }

            if (errors)
                await _current.DisplayAlert("Error", $"Unable to load Tips.", "OK");

            IsBusy = false;
        }

        /// <summary>
        /// Makes the list and the store match the API by DataID, the featured tip aside. For example, local {1,2} and API
        /// {2,3} end up as {2,3}: 1 is removed and deleted, and 3 is added and saved.
        /// </summary>
        async System.Threading.Tasks.Task MergeLocalWithApiTips(ObservableCollection<Tip> apiTips)
        {
            // The loop runs over a copy, because removing from Tips while enumerating Tips itself
            // would throw a collection-modified exception.
            var localTips = Tips.ToList();

            foreach (var tip in localTips)
            {
                // A featured API entry does not keep a local tip. Local 5 with API 5 only as
                // featured is deleted.
                if (!apiTips.Any(c => c.DataID == tip.DataID && !c.IsFeaturedTip))
                {
                    Tips.Remove(tip);
                    await Database.DeleteItemAsync(tip);
                }
            }

            // The featured tip stays apart: adding it here would replace its stored row as unfeatured.
            var featuredId = (await TipsAPIService.Instance.GetFeaturedTip())?.DataID;
            foreach (var tip in apiTips)
            {
                // Tips now holds only the surviving tips and the ones just added. Checking it here
                // also stops a DataID that appears twice in the API list from being added twice.
                if (tip.DataID != featuredId && !Tips.Any(c => c.DataID == tip.DataID))
                {
                    Tips.Add(tip);
                    await Database.SaveItemAsync(tip, nameof(MergeLocalWithApiTips));
                }
            }
        }


        public async System.Threading.Tasks.Task<Tip> CheckForPushAsync()
        {
            // The push id is cleared before parsing, so each pending id is handled at most once,
            // even when it is not a number. A non-numeric id yields null.
            if (!string.IsNullOrEmpty(App.idPush))
            {
                var pushId = App.idPush;
                App.idPush = null;

                if (int.TryParse(pushId, out var dataId))
                {
                    return await TipsAPIService.Instance.GetTipById(dataId);
                    
                }
            }

            return null;
        }


        public TipsViewModel(Page page) : base(page) { }

        /// <summary>
        /// Replaces Tips with every tip in the store, which gives MergeLocalWithApiTips the local
        /// set to compare against.
        /// </summary>
        public async System.Threading.Tasks.Task LoadLocaltips()
        {
            var localtips = await Database.GetItemsAsync();
            Tips = new ObservableCollection<Tip>(localtips);
        }
    }

    
}
