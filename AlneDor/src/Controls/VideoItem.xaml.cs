/*
 * A XAML-backed view that, on each layout pass, pads its template element by 25 units on one side
 * when the device is in either landscape orientation, and clears that padding otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoItem : ContentView
    {
        public VideoItem()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            string orientation = Plugin.DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation.ToString();
            // Orientation is matched by its enum name, so portrait and any other value fall
            // through to zero margin.
            if (orientation == "LandscapeFlipped")
            {
                template.Margin = new Thickness(25, 0, 0, 0);
            }
            else if (orientation == "Landscape")
            {
                template.Margin = new Thickness(0, 0, 25, 0);
            }
            else
            {
                template.Margin = new Thickness(0, 0, 0, 0);
            }            
        }
    }
}
