/*
 * Signs the user in through ADAL on Android and keeps the resulting access token in Token. Each
 * AuthenticateAsync first runs Logout, clearing web cookies and the token cache before the new
 * token request. A non-empty token is then saved with its expiry date to the secure account store
 * under App.AppName.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Threading.Tasks;
using AlneDor.Droid.Services;
using AlneDor.Services;
using AlneDor.Helpers;
using Xamarin.Forms;
using Android.Content;
using Xamarin.Auth;
using Android.Webkit;

[assembly: Dependency(typeof(AuthenticatorService))]

namespace AlneDor.Droid.Services
{
    //This is the Android-specific implementation for Authentication.  
    public class AuthenticatorService : IAuthenticatorService
    {
        public string Token { get; set; }
        private AuthenticationContext authContext;
        public AuthenticatorService()
        {
            // The false argument turns off authority validation.
            this.authContext = new AuthenticationContext(Constants.authority, false);
        }

        async Task<AuthenticationResult> IAuthenticatorService.AuthenticateAsync()
        {
            // The current Forms activity hosts the sign-in UI through PlatformParameters.
            var context = (Android.App.Activity)Xamarin.Forms.Forms.Context;

           return await ChallengeUserAsync(null, context, this.authContext);
        }

        private async Task<AuthenticationResult> ChallengeUserAsync(AuthenticationResult res, Android.App.Activity activity, AuthenticationContext authContext) {
            try
            {
                await Logout();
                res = await authContext.AcquireTokenAsync(Constants.graphResourceUri, Constants.clientId, Constants.returnUri, new PlatformParameters(activity));

                if (res != null && !string.IsNullOrWhiteSpace(res.AccessToken))
                {
                    this.Token = res.AccessToken;
                    // Without a UniqueId a random GUID is used, so the saved account name then
                    // differs on every sign-in.
                    var deviceId = res?.UserInfo?.UniqueId ?? Guid.NewGuid().ToString();
                    // Only the date part of the expiry is kept, so a token expiring at 2:30 PM is
                    // saved as that day at midnight, as text.
                    SaveCredentials(deviceId, res.AccessToken, res.ExpiresOn.Date.ToString());
                    return res;
                }

            }
            catch (System.Exception)
            {

            }
            // Exceptions are swallowed, so a failed or cancelled sign-in returns null, and an
            // empty token returns the result without saving it.
            return res;
        }

        public async void SaveCredentials(string email, string token, string expirationDate)
        {
            // Nothing is saved when either value is blank; the device id becomes the account
            // Username.
            if (!string.IsNullOrWhiteSpace(email) && !string.IsNullOrWhiteSpace(token))
            {
                var account = new Xamarin.Auth.Account { Username = email };
                account.Properties.Add("Token", token);
                account.Properties.Add("ExpirationDate", expirationDate);
                await SecureStorageAccountStore.SaveAsync(account, App.AppName);
            }
        }

        public async Task Logout()
        {

            CookieSyncManager.CreateInstance(Forms.Context);
            var cookieManager = CookieManager.Instance;

            cookieManager.RemoveAllCookie();
            CookieSyncManager.Instance.Sync();
            authContext.TokenCache.Clear();
        }
    }
}
