/*
 * Opens a locally stored PDF in an installed viewer app. It resolves the file's local path, turns
 * it into a file URI and sends a view intent for the PDF type; if starting the activity throws, a
 * short toast is shown instead.
 */
using Android.Content;
using Android.Net;
using Android.Widget;
using Java.IO;
using System;
using Xamarin.Forms;
using AlneDor.Droid.Services;
using AlneDor.Services;

[assembly: Dependency(typeof(Preview))]

namespace AlneDor.Droid.Services
{
    public class Preview : IPreview
    {
        public void OpenPDF(string filePath, string fileName)
        {
            var path = DependencyService.Get<IFileHelper>().GetLocalPathResource(filePath);
            var uri = Android.Net.Uri.Parse("file:///" + path);
            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/pdf");
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);
            try
            {
                // StartActivity throws when no installed app handles this intent, which the catch
                // below reports.
                Forms.Context.StartActivity(intent);
            }
            catch (Exception)
            {
                Toast.MakeText(Forms.Context, "No Application Available to View PDF", ToastLength.Short).Show();
            }
        }
    }
}
