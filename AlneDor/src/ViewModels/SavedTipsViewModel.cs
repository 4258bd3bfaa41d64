/*
 * Loads the tips marked as saved from the local database into a bindable collection for a list
 * view. Running LoadSavedItemsCommand replaces SavedTips with a new collection, which raises a
 * property change so bindings pick up the new instance. A load error is shown to the user as an
 * alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using AlneDor.Model;
using AlneDor.Views;

namespace AlneDor.ViewModels
{
    public class SavedTipsViewModel : BaseViewModel
    {
        public ObservableCollection<Tip> SavedTips
        {
            get => _savedTips;
            set
            {
                _savedTips = value;
                OnPropertyChanged(nameof(SavedTips));
            }
        }
        Command loadSavedItemsCommand;

        public Command LoadSavedItemsCommand
        {
            get
            {
                return loadSavedItemsCommand ?? (loadSavedItemsCommand = new Command(async () => await ExecuteLoadSavedItemsCommand()));
            }
        }


        async Task ExecuteLoadSavedItemsCommand()
        {
            // A second run while one is still in progress returns at once, so overlapping taps
            // make only one query.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                _savedTips.Clear();
                var savedTips = await Database.GetItemsSavedAsync();
                SavedTips = new ObservableCollection<Tip>(savedTips);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
            IsBusy = false;
        }


        public ObservableCollection<Tip> _savedTips = new ObservableCollection<Tip>();

        public SavedTipsViewModel()
        {
        }
    }
}
