/*
 * Page binds an InfoViewModel given the page itself, swallows the hardware back button, and on
 * every size change pads MainGrid by 25 on one side when the device is in landscape.
 */
using Xamarin.Forms;
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;
using AlneDor.Helpers;
using Plugin.DeviceOrientation;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : BaseContentPage
    {
        public InfoPage()
        {

            InitializeComponent();
            BindingContext = new InfoViewModel(this);

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var orientation = CrossDeviceOrientation.Current.CurrentOrientation;

            // Orientation is matched by its enum name; portrait and any other value fall through
            // to zero margin.
            if (orientation.ToString() == "LandscapeFlipped")
            {
                MainGrid.Margin = new Thickness(25, 0, 0, 0);
            }
            else if (orientation.ToString() == "Landscape")
            {
                MainGrid.Margin = new Thickness(0, 0, 25, 0);
            }
            else
            {
                MainGrid.Margin = new Thickness(0, 0, 0, 0);
            }
        }
    }
}
