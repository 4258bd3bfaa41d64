using System;
using Xamarin.Forms;

namespace AlneDor.Controls
{
    /// <summary>
    /// Uri, Local and Login are bindable values that this class only stores. Nothing here reads
    /// them or sets the WebView's Source. Their defaults are null, false and false.
    /// </summary>
    public class CustomWebView : WebView
    {
        /// <summary>
        /// The URI property
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), null, BindingMode.OneWay);

        /// <summary>
        /// The local property
        /// </summary>
        public static readonly BindableProperty LocalProperty = BindableProperty.Create(nameof(Local), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWay);

        /// <summary>
        /// The login property
        /// </summary>
        public static readonly BindableProperty LoginProperty = BindableProperty.Create(nameof(Login), typeof(bool), typeof(CustomWebView), false, BindingMode.OneWay);

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public string Uri
        {
            // Uri is held as a string, not a System.Uri.
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }

        }

        /// <summary>
        /// Gets or sets the local.
        /// </summary>
        /// <value>The local.</value>
        public bool Local
        {
            get { return (bool)GetValue(LocalProperty); }
            set { SetValue(LocalProperty, value); }

        }

        /// <summary>
        /// Gets or sets the login.
        /// </summary>
        /// <value>The login.</value>
        public bool Login
        {
            get { return (bool)GetValue(LoginProperty); }
            set { SetValue(LoginProperty, value); }

        }

    }
}
