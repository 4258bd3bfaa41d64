/*
 * Shows the saved tips in a list bound to its own view model, which is given this page's
 * navigation. On appearing, it loads saved items only when the list is empty and more can be
 * loaded. Tapping a row opens a detail page. Each resize sets the list margin from the device
 * orientation.
 */
using System;
using Xamarin.Forms;
using Plugin.DeviceOrientation;

using AlneDor.Model;
using AlneDor.ViewModels;

namespace AlneDor.Views
{
    public partial class SavedTipsPage : BaseContentPage
    {
        SavedTipsViewModel ViewModel => BindingContext as SavedTipsViewModel;

        // Start refreshing when appearing
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Returns early when there is no view model, a load is already running, nothing more
            // can be loaded, or tips are already present, so coming back from the detail page
            // doesn't reload.
            if (ViewModel == null || !ViewModel.CanLoadMore || ViewModel.IsBusy || ViewModel.SavedTips.Count > 0)
            {
                return;
            }
            ViewModel.LoadSavedItemsCommand.Execute(null);
        }


        public SavedTipsPage()
        {
            InitializeComponent();
            BindingContext = new SavedTipsViewModel { Navigation = this.Navigation };
            Title = "Saved Tips";
            Icon = "Tips.png";

            listSavedTips.ItemTapped += (sender, args) =>
            {
                // don't do anything if we just de-selected the row
                if (listSavedTips.SelectedItem == null) return;
                // A selected item that is not a Tip reaches the detail page as null.
                Navigation.PushAsync(new TipsDetailPage(listSavedTips.SelectedItem as Tip, false));
                // Clears the selection so the row doesn't stay highlighted.
                listSavedTips.SelectedItem = null;
            };
        }

        /// <summary>
        /// Called when size of the page changed
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The orientation is compared by its enum name, so LandscapeFlipped puts 25 units on
            // the left and Landscape puts 25 on the right. Any other value, portrait included,
            // resets the margin to zero.
            string orientation = CrossDeviceOrientation.Current.CurrentOrientation.ToString();

            if (orientation.Equals("LandscapeFlipped"))
            {
                listSavedTips.Margin = new Thickness(25, 0, 0, 0);
            }
            else if (orientation.Equals("Landscape"))
            {
                listSavedTips.Margin = new Thickness(0, 0, 25, 0);
            }
            else
            {
                listSavedTips.Margin = new Thickness(0, 0, 0, 0);
            }
        }



    }
}
