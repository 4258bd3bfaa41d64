using Android.Content;
using Android.OS;
using AlneDor.Helpers;
using AlneDor.Services;
using AlneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlneDor.Droid
{
    /// <summary>
    /// The app's start on Android: it starts Xamarin.Forms, loads the app, and plays what the app
    /// asks to play ("ShowVideoPlayer"): podcasts through the audio service, videos in the
    /// device's player.
    /// </summary>
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            MessagingCenter.Subscribe<ShowVideoPlayerArguments>(this, "ShowVideoPlayer", ShowPlayer);
            LoadApplication(new App());
        }

        protected override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<ShowVideoPlayerArguments>(this, "ShowVideoPlayer");
            base.OnDestroy();
        }

        /// <summary>
        /// A podcast replaces the one playing (which keeps its position); a video, downloaded or
        /// streamed, opens in the device's player with its captions and, when signed in, the token.
        /// </summary>
        void ShowPlayer(ShowVideoPlayerArguments media)
        {
            if (media.Type == Constants.Podcast)
            {
                DependencyService.Get<IAudioService>().Play(media.Url, media.Token);
                return;
            }
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.Parse(media.IsLocal ? "file://" + media.Url : media.Url), "video/*");
            if (!string.IsNullOrEmpty(media.Srt))
                intent.PutExtra("subtitles_location", media.Srt);
            if (!string.IsNullOrEmpty(media.Token))
                intent.PutExtra("headers", new[] { "Authorization", "Bearer " + media.Token });
            StartActivity(intent);
        }
    }
}
