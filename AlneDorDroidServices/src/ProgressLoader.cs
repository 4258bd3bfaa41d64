/*
 * Shows and hides a blocking Android progress dialog for the shared code, and opens the system
 * location settings screen.
 */
using Android.App;
using Android.Content;
using AlneDor.Droid.Services;
using AlneDor.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(ProgressLoader))]

namespace AlneDor.Droid.Services
{
    public class ProgressLoader : IProgressInterface
    {
        ProgressDialog progress;

        public ProgressLoader()
        {
        }

        public void enableLocation()
        {
            // Starts the system location settings screen from the current Forms context.
            Intent myIntent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            Forms.Context.StartActivity(myIntent);
        }

        public void Hide()
        {
            // Does nothing when Show never ran or the dialog is already closed; only the most
            // recent dialog from Show is held.
            if (progress != null && progress.IsShowing)
            {
                progress.Dismiss();
            }

        }

        public void Show(string title, string message)
        {
            // Each call makes a new dialog and replaces the field. Back and outside taps can't
            // close it, so Hide must be called to dismiss it.
            progress = new ProgressDialog(Forms.Context);
            progress.SetMessage(message);
            progress.SetCancelable(false);
            progress.SetCanceledOnTouchOutside(false);
            progress.SetTitle(title);
            if(progress!=null)
            progress.Show();
        }
    }
}
