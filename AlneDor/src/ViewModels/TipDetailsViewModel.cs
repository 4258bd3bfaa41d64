/*
 * Backs a tip detail page: it picks the tip to show, reads its saved state and lets the user
 * toggle that state with SaveTipCommand. The constructor uses the stored copy of a given tip, or
 * the service's featured tip when no tip is given. UpdateSavedState then derives the label, star
 * image and flag that the view binds to. Each toggle writes the tip to the database before the
 * bound values are refreshed.
 */
using System;
using System.Threading.Tasks;
using AlneDor.Model;
using System.Windows.Input;
using AlneDor.Services;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    public class TipDetailsViewModel : BaseViewModel
    {
        public Tip CurrentTip { get; set; }
        public bool _isSaved;
        public bool IsSaved
        {
            get => _isSaved;
            set
            {
                _isSaved = value;
                OnPropertyChanged(nameof(IsSaved));
            }
        }
        
        private string _imageSaved;

        public string ImageSaved
        {
            get => _imageSaved;
            set
            {
                _imageSaved = value;
                OnPropertyChanged(nameof(ImageSaved));
            }
        }

        private string _savedText;
        public string SavedText
        {
            get => _savedText;
            set
            {
                _savedText = value;
                OnPropertyChanged(nameof(SavedText));
            }
        }

        Command saveTipCommand;

        public Command SaveTipCommand
        {
            get { return saveTipCommand ?? (saveTipCommand = new Command(async () => await saveTipAsync())); }
        }

        public ICommand BackCommand { get; set; }

        public TipDetailsViewModel(Tip tip, Page page) : base(page)
        {
            Title = "";
            Icon = "Tips.png";
            BackCommand = new Command(async () =>
            {
                BackCommandMethod();
            });

            CurrentTip = tip;

            // When no tip is given, the featured tip held by the service is shown, and CurrentTip
            // is then that same object.
            if(tip is null)
            {
                tip = CurrentTip = TipsAPIService.Instance.FeaturedTip;
            }
            else
            {
                // The stored copy holds the saved state (and the featured flag) of the tip given.
                CurrentTip = Database.GetItemAsync(tip.DataID).Result ?? tip;
            }
            

            UpdateSavedState();
        }

        /// <summary>
        /// Maps the saved flag to the bound values: a saved tip gives the text "Saved" and the
        /// "TipsStar" image, and an unsaved tip gives "Save" and no image.
        /// </summary>
        void UpdateSavedState()
        {
            SavedText = CurrentTip.Saved ? "Saved" : "Save";
            ImageSaved = CurrentTip.Saved ? "TipsStar" : null;
            IsSaved = CurrentTip.Saved;
        }

        /// <summary>
        /// Toggles the saved state. Unsaving asks for confirmation first and changes nothing on
        /// Cancel. Saving happens at once and stamps SavedDateTime in UTC.
        /// </summary>
        async Task saveTipAsync()
        {
            if (CurrentTip.Saved)
            {
                if( await _current.DisplayAlert("Remove", "Remove saved item?", "OK", "Cancel"))
                {
                    CurrentTip.Saved = false;
                    await Database.SaveItemAsync(CurrentTip, nameof(saveTipAsync));
                    UpdateSavedState();
                    // The service keeps its own featured tip object, so its flag is set here to
                    // match, as it is on saving. Otherwise the featured view would show the old state.
                    if (CurrentTip.IsFeaturedTip)
                    {
                        TipsAPIService.Instance.FeaturedTip.Saved = CurrentTip.Saved;
                    }
                }
            }
            else
            {
                CurrentTip.Saved = true;
                CurrentTip.SavedDateTime = DateTime.UtcNow;
                await Database.SaveItemAsync(CurrentTip, nameof(saveTipAsync));
                UpdateSavedState();
                if (CurrentTip.IsFeaturedTip)
                {
                    TipsAPIService.Instance.FeaturedTip.Saved = CurrentTip.Saved;
                }
            }
        }

        /// <summary>
        /// Pops the top modal page. Any exception from the pop is caught and ignored, so this
        /// method raises no error to its caller.
        /// </summary>
        public async void BackCommandMethod()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
