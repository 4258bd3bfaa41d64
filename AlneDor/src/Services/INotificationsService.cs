/*
 * Notification contract: a nullable permission flag, opening settings, and checking whether a
 * notification launched the app.
 */
namespace AlneDor.Services
{
    public interface INotificationsService
    {
        bool? NotificationsAllowed { get; }

        void OpenSettings();

        bool NotificationLaunchedApp(string notificationMessage, string notificationTitle);
    }
}
