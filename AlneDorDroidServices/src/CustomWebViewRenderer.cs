/*
 * Shows a PDF in a Forms WebView on Android by loading the bundled pdf.js viewer page from the app
 * assets and passing the element's Uri as its file query parameter.
 */
using System.Net;
using Android.Content;
using Android.Widget;
using AlneDor.Controls;
using AlneDor.Droid.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace AlneDor.Droid.Services
{
    public class CustomWebViewRenderer : WebViewRenderer
    {

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var customWebView = Element as CustomWebView;
                // File URLs may read other file URLs, which lets the asset viewer load local
                // documents, while universal access from file pages stays off.
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowUniversalAccessFromFileURLs = false;
                // UrlEncode stops characters such as & or ? in the Uri from splitting the query
                // string.
                Control.LoadUrl(string.Format("file:///android_asset/pdfjs/web/viewer.html?file={0}", WebUtility.UrlEncode(customWebView.Uri)));
            }
        }
    }
}
