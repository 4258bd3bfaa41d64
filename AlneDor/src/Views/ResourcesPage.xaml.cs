/*
 * Code-behind for a page that loads its XAML layout, binds a ResourcesViewModel that receives the
 * page itself, and adjusts the layout on every size change. Margins depend on device orientation,
 * and tablets get fixed box sizes in landscape. In portrait the nav grid height follows the page
 * width, and the video thumbnail heights follow their container's width. The hardware back button
 * is consumed.
 */
using System;
using Xamarin.Forms;
using FFImageLoading.Forms;
using AlneDor.Helpers;
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesPage : BaseContentPage
    {
        public ResourcesPage()
        {
            try
            {
                InitializeComponent();
                BindingContext = new ResourcesViewModel(this);
            }catch (Exception)
            {
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var orientation = Plugin.DeviceOrientation.CrossDeviceOrientation.Current.CurrentOrientation;
            // The orientation enum is compared by name: LandscapeFlipped gets a 25 left margin,
            // Landscape a 25 right margin, and any other value zero.
            if (orientation.ToString() == "LandscapeFlipped")
            {
                MainGrid.Margin = new Thickness(25, 0,0,0);
                // The else branch only resets the margin, so these tablet sizes of 200 by 300
                // remain in effect after rotating back to portrait.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    WatchBox.HeightRequest = 300;
                    ListenBox.HeightRequest = 300;
                    ReadBox.HeightRequest = 300;
                    WatchBox.WidthRequest = 200;
                    ListenBox.WidthRequest = 200;
                    ReadBox.WidthRequest = 200;
                }
            }
            else if (orientation.ToString() == "Landscape")
            {
                MainGrid.Margin = new Thickness(0,0,25,0);
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    WatchBox.HeightRequest = 300;
                    ListenBox.HeightRequest = 300;
                    ReadBox.HeightRequest = 300;
                    WatchBox.WidthRequest = 200;
                    ListenBox.WidthRequest = 200;
                    ReadBox.WidthRequest = 200;
                }
            }
            else
            {
                MainGrid.Margin = new Thickness(0, 0, 0, 0);
            }
            // For a 360 by 640 portrait page the nav grid height is 120; when width exceeds
            // height, the last value set is kept.
            if (height > width)
            {
                navGrid.HeightRequest = (1.0 / 3.0) * width;
            }
            // Both thumbnails get one height: the container's current Width times the constant
            // ratio, so they are resized on each allocation.
            FirstVideoThumbnail.HeightRequest = SecondVideoThumbnail.HeightRequest = FirstVideoThumbnailContainer.Width * Constants.VideoThumbnailHeightToWidthRatio;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the press was handled, so the page is never
            // popped by the back button.
            return true;
        }
    }
}
