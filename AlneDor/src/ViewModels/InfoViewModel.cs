/*
 * Backs the Info page. Each command pushes an information page, opens a web site or the
 * notification settings, or changes the sign-in. The sign-in label is worked out again from
 * IsLogin at construction, each time the page appears and after each sign-in or sign-out attempt.
 * Signing out goes through the authenticator service and deletes the stored token. A reset does
 * the same, then deletes each downloaded resource's files and its record.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlneDor.Helpers;
using AlneDor.Services;
using AlneDor.Views;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    /// <summary>
    /// Info tab: information pages, notification settings, sign in or out, account creation and
    /// reset of the sign-in and every download.
    /// </summary>
    public class InfoViewModel : BaseViewModel
    {
        public ICommand About_VALOR_Clicked { get; set; }
        public ICommand Legal_Notice_Clicked { get; set; }
        public ICommand Connect_Clicked { get; set; }
        public ICommand Notifications_Clicked { get; set; }
        public ICommand LoginLogoutCommand { get; set; }
        public ICommand Create_Account_Clicked { get; set; }
        public ICommand Reset_Clicked { get; set; }
        public ICommand OnLORREFENTapped { get; set; }
        public ICommand OnVALORTapped { get; set; }

        private string _loginLogoutText;
        public string LoginLogoutText
        {
            get => _loginLogoutText;
            set => SetProperty(ref _loginLogoutText, value);
        }

        public InfoViewModel(Page page) : base(page)
        {
            Title = "Info";
            Icon = "TabInfo";
            About_VALOR_Clicked = new Command(async () => await _current.Navigation.PushAsync(new InfoAboutValorPage()));
            Legal_Notice_Clicked = new Command(async () => await _current.Navigation.PushAsync(new InfoLegalNoticePage()));
            Connect_Clicked = new Command(async () => await _current.Navigation.PushAsync(new InfoConnectPage()));
            Create_Account_Clicked = new Command(async () => await _current.Navigation.PushAsync(new InfoCreateAccountPage()));
            Notifications_Clicked = new Command(() => DependencyService.Get<INotificationsService>().OpenSettings());
            LoginLogoutCommand = new Command(async () => await LoginLogout());
            Reset_Clicked = new Command(async () => await ResetAll());
            // The justice agency's site and the team's own site, as on the Connect tiles.
            OnLORREFENTapped = new Command(() => Device.OpenUri(new Uri("https://www.bja.gov")));
            OnVALORTapped = new Command(() => Device.OpenUri(new Uri("https://www.org-site.example")));

            // Sign-in may change on other pages, so the label is read again whenever this one shows.
            SetLoginLogoutText();
            _current.Appearing += (sender, e) => SetLoginLogoutText();
        }

        async Task SetLoginLogoutText()
        {
            LoginLogoutText = await IsLogin() ? Constants.SignOut : "Sign In";
        }

        async Task LoginLogout()
        {
            if (await IsLogin())
            {
                // Cancelling returns before the label refresh, because nothing has changed.
                if (!await _current.DisplayAlert(Constants.SignOut, Constants.AskForLogout, Constants.OkText, Constants.CancelText))
                    return;
                await SignOut();
            }
            else
            {
                // The label below is read from IsLogin afterwards, so it shows whatever state the
                // sign-in attempt left.
                await AskForLogin(true);
            }
            await SetLoginLogoutText();
        }

        async Task SignOut()
        {
            await DependencyService.Get<IAuthenticatorService>().Logout();
            // The token is read here as an argument, so clearing the field before this line would
            // pass null.
            await SecureStorageAccountStore.DeleteAsync(token, App.AppName);
            token = null;
        }

        /// <summary>
        /// Removes the sign-in, then each downloaded file with its companions and its record.
        /// </summary>
        async Task ResetAll()
        {
            if (!await _current.DisplayAlert(Constants.ResetAll, Constants.AskForResetAll, Constants.OkText, Constants.CancelText))
                return;

            // Sign-out runs first, so the sign-in is already gone if a file deletion further on
            // throws.
            await SignOut();

            var fileHelper = DependencyService.Get<IFileHelper>();
            foreach (var item in await localResourcesRepository.GetItems())
            {
                // A record can name up to five files. Null or empty paths are skipped, so a
                // resource without captions, transcript, extra file or thumbnail deletes only the
                // files it has.
                foreach (var path in new[] { item.LocalPath, item.LocalCaptioningPath, item.LocalTranscriptPath, item.LocalAdditionalPath, item.LocalThumbnailPath })
                {
                    if (!string.IsNullOrEmpty(path))
                        fileHelper.DeleteFile(path);
                }
                // The record is removed only after its files. If a deletion throws, the record
                // stays, and a later reset can try it again.
                await localResourcesRepository.Delete(item);
            }
            await SetLoginLogoutText();
        }
    }
}
