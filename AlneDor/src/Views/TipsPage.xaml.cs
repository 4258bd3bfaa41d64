/*
 * Backs the Tips page: it creates a TipsViewModel as the binding context, reloads local and saved
 * tips each time the page appears, and opens a TipsDetailPage for a tip returned by the push check
 * or tapped in either list. On Android the pushed tip goes through the MasterMenu detail
 * navigation; on iOS it goes through this page's navigation without animation.
 */
using System;
using System.Threading.Tasks;
using Plugin.DeviceOrientation;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.View;
using AlneDor.ViewModels;
using Xamarin.Forms;

namespace AlneDor.Views
{
    public partial class TipsPage : BaseContentPage
    {
        /// <summary>
        /// The cast uses as, so this is null if BindingContext is replaced by another type.
        /// </summary>
        private TipsViewModel ViewModel => BindingContext as TipsViewModel;

        private async void PageAppearing(object sender, EventArgs e)
        {
            //this re-load from the local db everytime you goes in page for a visible effect
            await ViewModel.LoadLocaltips();
            // This runs only after the awaited local load completes.
            ViewModel.LoadSavedItemsCommand.Execute(null);

            var tip = await ViewModel.CheckForPushAsync();
            if (tip != null)
            {
                // This casts MainPage to MasterMenu, which throws if the main page is any other
                // type.
                if (Device.RuntimePlatform == Device.Android)
                    await ((MasterMenu)Application.Current.MainPage).Detail.Navigation.PushAsync(
                        new TipsDetailPage(tip, true));
                else if(Device.RuntimePlatform == Device.iOS)
                    await Navigation.PushAsync(
                    new TipsDetailPage(tip, true), false);
            }
        }

        public TipsPage()
        {
            InitializeComponent();

            this.Title = "Tips";
            Icon = "TabTips";

            // This is assigned before Appearing is hooked, so PageAppearing always finds a view
            // model.
            BindingContext = new TipsViewModel(this) {Navigation = this.Navigation};

            Appearing += PageAppearing;

            listTips.ItemTapped += (sender, args) =>
            {
                if (listTips.SelectedItem == null)
                    return;

                Navigation.PushAsync(new TipsDetailPage(listTips.SelectedItem as Tip,
                    true));
                // Clearing the selection lets the same tip be tapped again.
                listTips.SelectedItem = null;
            };

            listSavedTips.ItemTapped += (sender, args) =>
            {
                // This shared flag is set only for saved tips, not for the main list.
                Constants.NavigationBar = true;
                Navigation.PushAsync(new TipsDetailPage(listSavedTips.SelectedItem as Tip,
                    true));
                listSavedTips.SelectedItem = null;
            };
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so this page is never popped by it.
            return true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var orientation = CrossDeviceOrientation.Current.CurrentOrientation.ToString();
            // The orientation is matched by its enum name, so portrait and any other value reset
            // the margin to zero.
            switch (orientation)
            {
                case "LandscapeFlipped":
                    listTips.Margin = new Thickness(25, 0, 0, 0);
                    break;
                case "Landscape":
                    listTips.Margin = new Thickness(0, 0, 25, 0);
                    break;
                default:
                    listTips.Margin = new Thickness(0, 0, 0, 0);
                    break;
            }
        }
    }
}
