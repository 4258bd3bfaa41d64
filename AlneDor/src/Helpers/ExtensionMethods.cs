/*
 * ForEach runs an action on each element in order. GetFileImage turns a URL string into an image
 * source, either loading it straight from the URI or, for private files, downloading it with the
 * current page's bearer token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace AlneDor.Helpers
{
    public static class ExtensionMethods
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T item in enumerable)
            {
                action(item);
            }
        }

        public static object GetFileImage(this string value, bool isPrivate, ref MemoryStream streamImage)
        {
            ImageSource imageSource = null;

            try
            {
                if (isPrivate)
                {
                    BaseViewModel viewModel;
                    // On Android the main page is a MasterDetailPage whose detail is a navigation
                    // page; elsewhere it is a TabbedPage of navigation pages. Any other layout
                    // fails these casts and ends in the catch, which returns null.
                    if (Device.RuntimePlatform == "Android")
                    {
                        viewModel = (BaseViewModel)((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext;
                    }
                    else
                    {
                        viewModel = (BaseViewModel)((NavigationPage)((TabbedPage)Application.Current.MainPage).CurrentPage).CurrentPage.BindingContext;
                    }

                    var httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", viewModel.Token);
                    // The download blocks until it completes. Its bytes feed both the caller's ref
                    // stream and an image source that builds a fresh stream on each read, because
                    // a stream that has been read once cannot be read again.
                    var contents = httpClient.GetByteArrayAsync(value).Result;
                    streamImage = new MemoryStream(contents);

                    imageSource = ImageSource.FromStream(() => new MemoryStream(contents));
                }
                else
                {

                    imageSource = ImageSource.FromUri(new Uri(value));
                }
                return imageSource;
            }
            catch (Exception)
            {
            }

            return imageSource;
        }
    }
}
