[assembly: Xamarin.Forms.Dependency(typeof(AlneDor.Droid.Services.NotificationsService))]
namespace AlneDor.Droid.Services
{
    using AlneDor.Services;
    using Android.Content;
    using Android.App;
    using Android.OS;
    using Android.Net;
    using System;
    using Android.Provider;

    public class NotificationsService : INotificationsService
    {
        private Context context = Application.Context;
        private const string CHECK_OP_NO_THROW = "checkOpNoThrow";
        private const string OP_POST_NOTIFICATION = "OP_POST_NOTIFICATION";


        /// <summary>
        /// Returns true when notifications are allowed, false when they are blocked, and null when
        /// the reflective lookup fails.
        /// </summary>
        public bool? NotificationsAllowed
        {
            get
            {
                var mAppOps = (AppOpsManager)context.GetSystemService(Context.AppOpsService);
                var appInfo = context.ApplicationInfo;
                var pkg = context.ApplicationContext.PackageName;
                int uid = appInfo.Uid;

                /* Uses reflection on AppOpsManager to check whether notifications
                 * from the app are disabled in the phone settings
                 */
                try
                {
                    Java.Lang.Class appOpsClass = Java.Lang.Class.ForName("android.app.AppOpsManager");


                    Java.Lang.Reflect.Method checkOpNoThrowMethod = appOpsClass.GetMethod(CHECK_OP_NO_THROW, new Java.Lang.Class[] { Java.Lang.Integer.Type, Java.Lang.Integer.Type, new Java.Lang.String().Class });
                    Java.Lang.Reflect.Field opPostNotificationValue = appOpsClass.GetDeclaredField(OP_POST_NOTIFICATION);

                    // The field is static, so the argument passed to GetInt is ignored.
                    int value = opPostNotificationValue.GetInt(Java.Lang.Integer.Type);

                    // Zero is the mode value for allowed, which is why a result of 0 means
                    // notifications are permitted.
                    int res_no = (int)checkOpNoThrowMethod.Invoke(mAppOps, value, uid, pkg);

                    return res_no == 0;
                }
                catch (Exception) { }

                return null;
            }
        }

        public void OpenSettings()
        {
            var intent = new Intent();

            // If APIs with greater than (26 level), use this
            if ((int)Build.VERSION.SdkInt > 25)
            { 
                intent.SetAction(Settings.ActionAppNotificationSettings);
                intent.PutExtra(Settings.ExtraAppPackage, context.PackageName);
            }
            else if ((int)Build.VERSION.SdkInt >= 21)
            {
                /* Open Notifications Dialog for Android Lollipop
                 * This will redirect the user into full app phone settings
                 * where they have to manually tap into notifications
                 */

                intent.SetAction(Settings.ActionAppNotificationSettings);
                // Before API 26, the settings screen reads these undocumented "app_package" and
                // "app_uid" extras instead.
                intent.PutExtra("app_package", context.PackageName);
                intent.PutExtra("app_uid", context.ApplicationInfo.Uid);
            }
            else
            {
                // If version is below 21, we use direct settings method
                // This is helpful when the API is >= 19 and <= 20
                intent.SetAction(Settings.ActionApplicationDetailsSettings);
                intent.AddCategory(Intent.CategoryDefault);
                intent.SetData(Android.Net.Uri.Parse("package:" + context.PackageName));
            }
            // NewTask is required because the intent is started from the application context
            // rather than an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public bool NotificationLaunchedApp(string notificationMessage, string notificationTitle)
        {
            // Returns true only when both the title and the message are empty or null.
            return string.IsNullOrEmpty(notificationTitle + notificationMessage);
        }
    }
}
