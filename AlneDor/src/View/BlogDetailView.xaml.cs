/*
 * Shows a blog entry page whose view model gets the entry ID, the file flag and the page itself.
 * Skeleton placeholders over the title and author images stay busy until each image's own Finish
 * handler clears them. Each size allocation re-reads the device orientation and shifts the main
 * grid's margin.
 */
using AlneDor.ViewModel;
using FFImageLoading.Forms;
using Plugin.DeviceOrientation;
using Xamarin.Forms.Skeleton;

namespace AlneDor.View
{
    public partial class BlogDetailView : Xamarin.Forms.ContentPage
    {
        public BlogDetailView(string ID, bool FileReq)
        {
            InitializeComponent();
            BindingContext = new BlogDetailViewModel(ID, FileReq, this);

            Skeleton.SetIsBusy(TitleSkeletonImage, true);
            Skeleton.SetIsBusy(AuthorSkeletonImage, true);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var orientation = CrossDeviceOrientation.Current.CurrentOrientation.ToString();
            // Compares the orientation enum's name as text: LandscapeFlipped gets 25 left margin,
            // Landscape 25 right, and any other value gets none.
            if (orientation == "LandscapeFlipped")
            {
                MainGrid.Margin = new Xamarin.Forms.Thickness(25, 0, 0, 0);
            }
            else if (orientation == "Landscape")
            {
                MainGrid.Margin = new Xamarin.Forms.Thickness(0, 0, 25, 0);
            }
            else
            {
                MainGrid.Margin = new Xamarin.Forms.Thickness(0, 0, 0, 0);
            }
        }

        private void CachedImage_Finish(object sender, CachedImageEvents.FinishEventArgs e)
        {
            // Clears only the title placeholder; the author one waits for its own image.
            Skeleton.SetIsBusy(TitleSkeletonImage, false);
        }
        private void AuthorCachedImage_Finish(object sender, CachedImageEvents.FinishEventArgs e)
        {
            Skeleton.SetIsBusy(AuthorSkeletonImage, false);
        }
    }
}
