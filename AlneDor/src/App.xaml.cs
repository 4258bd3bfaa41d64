using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using AlneDor.Services;
using AlneDor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlneDor.Model;
using AlneDor.ViewModels;
using AlneDor.Data.Repositories;
using AlneDor.Model.DAO;
using AlneDor.Helpers;
using AlneDor.View;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;

namespace AlneDor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static readonly string AppName = "VALOR";

        public static bool IsWindows10
        {
            get;
            set;
        }

        private AnnouncementsRepository _announcementsRepository = new AnnouncementsRepository(DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));
        private TipsDatabase Database = new TipsDatabase(DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));
        private FeaturedResourcesRepository featuredResourcesRepository = new FeaturedResourcesRepository(DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));
        public static Services.Connection? ConnectionType;
        public static int density;
        public static string idPush;
        public static int openPush;
        private static KeyValuePair<string, string> notificationPush;
        public static ResourceApi FeaturedResource;

        public APIService ApiServices
        {
            get;
            private set;
        }

        public bool HasExpiredToken
        {
            get;
            private set;
        }

        public static string AppCenterInstallId
        {
            get;
            set;
        }

        public App()
        {
            InitializeComponent();

            density = DependencyService.Get<IDeviceService>().GetDensity();

            ApiServices = new APIService();

            Task.Run(() =>
            {
                 DownloadData();
            });

            if(Device.RuntimePlatform == "iOS")
            {
                MainPage = new iOSTabbedPage();

            }
            else
            {
                MainPage = new MasterMenu();
            }
        }

        public async Task DownloadData()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                return;

            //Download Tips and add to database
            var tipsList = await TipsAPIService.Instance.GetTipItems();

            foreach (Tip tip in tipsList)
            {
                if (!(await Database.Any(tip.DataID)))
                {
                    await Database.SaveItemAsync(tip);
                }
            }

            //Download announcements
            ObservableCollection<Announcements> apiresult = await ApiServices.GetAnnouncementsAll();
            
            ObservableCollection<Announcements> dbResultAnnouncementsList = await _announcementsRepository.GetDbAnnouncements();

            foreach (var item in apiresult)
            {
                var dataFound = dbResultAnnouncementsList.FirstOrDefault(x => x.MessageId == item.MessageId);

                if (dataFound == null)
                {
                    item.Id = item.MessageId;

                    if (item.SentDateUTC == null)
                    {
                        item.SentDateUTC = DateTime.UtcNow;
                    }

                    await _announcementsRepository.Add(item);
                }
                else
                {
                    item.Deleted = dataFound.Deleted;
                    item.Id = dataFound.Id;
                    item.Read = dataFound.Read;
                    await _announcementsRepository.Update(item);
                }
            }
            await FeaturedResources();
        }


        /// <summary>
        /// UPDATE FEATURED RESOURCE
        /// </summary>
        private async Task FeaturedResources()
        {
            var featuredResourceContent = await ApiServices.FeaturedSave(Token);
            await featuredResourcesRepository.DeleteAll();
            await featuredResourcesRepository.Add(new FeaturedResource() { Content = featuredResourceContent });
            FeaturedResource = await ApiServices.GetPodCastsInfo();
        }


        public string Token
        {
            get
            {
                return GetToken().GetAwaiter().GetResult();
            }
        }

        public string AppToken;
        public async Task<string> GetToken()
        {

            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(AppName);

            if (accounts.FirstOrDefault() == null)
            {
                AppToken = string.Empty;
                return AppToken;
            }

            var token    = accounts.FirstOrDefault()?.Properties.FirstOrDefault(c => c.Key == "Token");
            var deadLine = accounts.FirstOrDefault()?.Properties.FirstOrDefault(c => c.Key == "ExpirationDate");
            DateTime deadLineDate = DateTime.Parse(deadLine.Value.Value);

            //Expired Token
            HasExpiredToken = deadLineDate.Date <= DateTime.Now.Date;

            AppToken = token.Value.Value.ToString();
            
            return AppToken;
            
        }

        public static Services.Connection? VerifyConnectionType()
        {
            ConnectionType = DependencyService.Get<IConnectivity>().ConnectionType;
            return ConnectionType;
        }

        bool ConfirmationHandler()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var question = "Send Crash Report? \nWe're sorry the app recently crashed. Please help us fix the problem by sending an anonymous crash report.";
                var send = "Send";
                var alwaysSend = "Always Send";
                var dontSend = "Don't Send";
                
                var answer = string.Empty;
 
                if (Device.RuntimePlatform == "Android")
                {
                    answer = await DependencyService.Get<IActionSheet>().UseActionSheet(MainPage, question, null, new string[] { send, alwaysSend, dontSend });
                }
                else
                {
                    answer = await Current.MainPage.DisplayActionSheet(question, null, null, new string[] { send, alwaysSend, dontSend });
                }

                var result = answer == send ?  UserConfirmation.Send : answer == alwaysSend ? UserConfirmation.AlwaysSend : UserConfirmation.DontSend;
                Crashes.NotifyUserConfirmation(result);
            });
            return true;
        }

        protected override async void OnStart()
        {

            Crashes.ShouldAwaitUserConfirmation = ConfirmationHandler;

            if (!AppCenter.Configured)
            {
                Push.PushNotificationReceived += OnPushNotificationReceived;
            }

            // Handle when your app starts
            var appSecret = string.Empty;
#if DEBUG
            var iOSappSecret = "";
            var androidAppSecret = "YOUR_ANDROID_APP_SECRET";
#else
            var iOSappSecret = "";
            var androidAppSecret = "YOUR_ANDROID_APP_SECRET";
#endif

            if (!string.IsNullOrEmpty(iOSappSecret))
                appSecret = $"ios={iOSappSecret};";

            if (!string.IsNullOrEmpty(androidAppSecret))
                appSecret += $"android={androidAppSecret};";

            if (!string.IsNullOrEmpty(appSecret))
            {
                AppCenter.Start(appSecret, typeof(Analytics), typeof(Crashes), typeof(Push));

                AppCenterInstallId = (await AppCenter.GetInstallIdAsync())?.ToString();

                Console.WriteLine("AID: " + AppCenterInstallId);
            }
        }

        private static void OnPushNotificationReceived(object sender, PushNotificationReceivedEventArgs e)
        {
            // Add the notification message and title to the message
            Device.BeginInvokeOnMainThread(() => //Update the UI
            {
                //If it's announcements * 1 Tip * 2
                openPush = 0;

                string summary = $"Push notification received:" +
                                    $"\n\tNotification title: {e.Title}" +
                                    $" \n\tMessage: {e.Message} ";

                //Add the custom data values to the message
                if (e.CustomData != null)
                {
                    summary += $"\n\tCustom data: ";
                    foreach (var key in e.CustomData.Keys)
                    {
                        summary += $"{key} : {e.CustomData[key]} ";

                    }

                    notificationPush = (from c in e.CustomData
                                         where c.Key.Equals("m")
                                         select c).FirstOrDefault();

                    //Opening Announcements
                    if(notificationPush.Key != null)
                    {
                        openPush = 1;
                    }

                    //Opening Tips
                    if ((from c in e.CustomData
                         where c.Key.Equals("t")
                         select c).Any())
                    {
                        openPush = 2;
                    }

                    notificationPush = (notificationPush.Key != null) ? notificationPush : (from c in e.CustomData
                         where c.Key.Equals("t")
                         select c).FirstOrDefault();

                }

                var text = $"{e.Message}";

                //Add the custom data values to the message
                if (e.CustomData != null)
                {
                    text += $"\nCustom data = {{{string.Join(",", e.CustomData.Select(kv => kv.Key + "=" + kv.Value).ToArray())}}}";
                }

                var appLaunched = DependencyService.Get<INotificationsService>().NotificationLaunchedApp(e.Message, e.Title);
                text += $"\nNotification launched app: {appLaunched}";

                //if Tip and App is not running
                if (notificationPush.Key != null && openPush == 2 && appLaunched)
                {
                    idPush = notificationPush.Value;
                    MessagingCenter.Send(notificationPush.Value, "OpenTips");
                } //if Announcement and App is not running
                else if (notificationPush.Key != null && openPush == 1 && appLaunched)                
                {
                    idPush = notificationPush.Value;
                    MessagingCenter.Send(notificationPush.Value, "OpenAnnouncements");
                }
            });
        }

        protected override void OnSleep()
        {
            MessagingCenter.Send(this, "OnResume");

            Task.Run(() =>
            {
                DownloadData();
            });
        }

        protected override void OnResume()
        {

            // Handle when your app resumes
        }
    }
}
