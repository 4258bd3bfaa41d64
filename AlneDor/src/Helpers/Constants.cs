/*
 * Holds app-wide values shared through static members: service endpoints and sign-in settings,
 * dialog and button texts, image names, colour components and format strings. Most are const, but
 * the static fields without const or readonly, such as HasLaunchedBefore, NavigationBar and the
 * endpoint strings, can be reassigned by any code at run time.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlneDor.Helpers
{
    public static class Constants
    {
        public const string AppCenter_iOS_Secret = "";
        public const string AppCenter_Android_Secret = "APPCENTER_ANDROID_SECRET";

        public static string publicAPI = "https://api.safetyapp.example/Update/GetLatestEverythingPublic";

        public static string secureAPI = "https://api.safetyapp.example/Update/GetLatestEverything";

        public static string authority = "https://adfs.identity.example/adfs/";

        public static string graphResourceUri = "https://api.safetyapp.example/";

        public static string GetBlogAPI = "https://functions.safetyapp.example/GetBlogList";

        /// <summary>
        /// Ends with the blogID parameter left open, so an id is appended to complete it.
        /// </summary>
        public static string GetBlogDetailAPI = "https://functions.safetyapp.example/GetBlogByID?blogID=";

        public const string clientId = "CLIENT_ID";

        /// <summary>
        /// Red, green and blue components, each in the 0–255 range.
        /// </summary>
        public const int TabBarTintRed = 107;
        public const int TabBarTintGreen = 165;
        public const int TabBarTintBlue = 217;

        public const string Token = "Token";
        public const string ExpirationDate = "ExpirationDate";
        public const string SignOut = "Sign Out";

        public const string AskForLogout = "Are you sure you want to sign out?";
        public const string CancelText = "Cancel";
        
        /// <summary>
        /// ItemSelectedTextConverter returns its highlight colour when a value's text contains this
        /// substring.
        /// </summary>
        public const string BlueIcon = "Blue";
        /// <summary>
        /// DefaultTemplate assigns these two names as the icon source for checked and unchecked
        /// checklist items.
        /// </summary>
        public const string checkedString = "CheckboxChecked";
        public const string uncheckedString = "CheckboxUnchecked";

        public const string RemoveDownload = "Remove Download";
        public const string AskForRemove = "Do you want to remove your downloaded copy of this resource?";
        public const string OkText = "OK";
        public const string Podcast = "Podcast";

        public const string AskForResetAll = "Reset login information and remove all downloaded resources";
        public const string ResetAll = "Reset All";

        /// <summary>
        /// Red, green and blue components of the hyperlink colour, each in the 0–255 range.
        /// </summary>
        public const int HyperlinkColorRed = 255;
        public const int HyperlinkColorGreen = 193;
        public const int HyperlinkColorBlue = 7;

        /// <summary>
        /// Thumbnail height is the width times this ratio; for example, a width of 316 gives a
        /// height of 236.
        /// </summary>
        public const double VideoThumbnailHeightToWidthRatio = 0.746835443037975;

        public static bool HasLaunchedBefore = false;

        public static string AnnouncementsIdAPI = "https://appservices.training.example/Conference/GetMessagePullList/?conferenceID=13";

        public static string AnnouncementsDataAPI = "https://appservices.training.example/Conference/GetMessage/";

        public static string TipsAPIUrl = "https://appservices.training.example/VALOROfficerSafety/GetTip/";

        public static string TipAPIStatus = "https://appservices.training.example/VALOROfficerSafety/Status";

        public static string TitleBarColor = "#add8e6";

        public static string EventsTitle = "Upcoming Training Events";

        /// <summary>
        /// Meant for String.Format: each doubled brace comes out as a single CSS brace, and {0}
        /// receives the body markup.
        /// </summary>
        public static string TipDetailsFormatHTML = "<html><head><style>*{{ margin:0; padding:0;}}a {{color:#ffffff;}} body{{font-family:Roboto-Black;font-size:17px;color:#ffffff;}} p {{margin-bottom:20px;}}</style></head><body>{0}</body></html>";

        public static List<int> tipIds = new List<int> { 5, 7, 8, 9 };

        public static Uri returnUri = new Uri("http://localhost/VALOR-Mobile-App-Test-2-Signon");

        public static bool NavigationBar = false;

    }
}
