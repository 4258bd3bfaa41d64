/*
 * Each time the view is sized, sets the template element's margin from the device orientation: 25
 * units on one side in either landscape orientation, zero otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PodcastItem : ContentView
	{
		public PodcastItem()
		{
			InitializeComponent();
		}

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Orientation is matched by its enum name as text; flipped landscape pads the left
            // side, plain landscape the right.
            if (Plugin.DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation.ToString() == "LandscapeFlipped")
            {
                template.Margin = new Thickness(25, 0,0, 0);
            }
            else if (Plugin.DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation.ToString() == "Landscape")
            {
                template.Margin = new Thickness(0, 0, 25,0);
            }
            else
            {
                template.Margin = new Thickness(0, 0, 0, 0);
            }
        }
	}
}
