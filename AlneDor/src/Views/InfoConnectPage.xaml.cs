/*
 * Code-behind for a page that binds to a new InfoConnectViewModel and adapts its layout whenever a
 * size is allocated. The current orientation's name picks the main grid's margin, and in either
 * landscape orientation also picks the heights of Box1, Box2 and Box3.
 */
using Plugin.DeviceOrientation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlneDor.ViewModel;

namespace AlneDor.Views
{
	public partial class InfoConnectPage : BaseContentPage
	{
		public InfoConnectPage()
		{
			InitializeComponent();
            BindingContext =  new ViewModel.InfoConnectViewModel();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call runs before any of this page's layout changes.
            base.OnSizeAllocated(width, height);
            
            // determines what to do when the device is rotated
            if (CrossDeviceOrientation.Current.CurrentOrientation.ToString() == "LandscapeFlipped")
            {
                
                if (MainGrid != null)
                    MainGrid.Margin = new Thickness(25, 0, 0, 0);

                // On tablets only non-Android platforms get height 500; Android tablets keep
                // whatever heights they already had.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    if (Device.RuntimePlatform != Device.Android)
                    {
                        Box1.Height = 500;
                        Box2.Height = 500;
                        Box3.Height = 500;
                    }
                }
                else
               {
                   // Non-tablet idioms get 250 on every platform.
                   Box1.Height = 250;
                   Box2.Height = 250;
                   Box3.Height = 250;
                }
            }
            else if (CrossDeviceOrientation.Current.CurrentOrientation.ToString() == "Landscape")
            {
                
                // Plain landscape puts the 25-unit margin on the right, while the flipped case
                // above puts it on the left.
                if (MainGrid != null)
                    MainGrid.Margin = new Thickness(0, 0, 25, 0);
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    if (Device.RuntimePlatform != Device.Android)
                    {
                        Box1.Height = 500;
                        Box2.Height = 500;
                        Box3.Height = 500;
                    }
                }
                else
                {
                    Box1.Height = 250;
                    Box2.Height = 250;
                    Box3.Height = 250;
                }
            }
            else
            {
               
                // Only the margin is reset here; box heights keep any value set by an earlier
                // landscape pass.
                if (MainGrid != null)
                    MainGrid.Margin = new Thickness(0, 0, 0, 0);
            }
        }
    }
}
