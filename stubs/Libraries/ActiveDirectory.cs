// Stand-in for Microsoft.IdentityModel.Clients.ActiveDirectory 5.3.0: NuGet serves it, but its
// portable build has no PlatformParameters(Activity) and its Android build needs Android. This
// keeps the members the app calls; AcquireTokenAsync signs the person at the stand-in device in
// (StandInDevice.SignInUserName) against the authority's token endpoint ({authority}oauth2/token).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.StandIn;
using Newtonsoft.Json.Linq;

namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    public interface IPlatformParameters { }

    public class PlatformParameters : IPlatformParameters
    {
        public PlatformParameters(Android.App.Activity callerActivity) { CallerActivity = callerActivity; }

        public Android.App.Activity CallerActivity { get; }
    }

    public class AdalException : Exception
    {
        public AdalException(string errorCode, string message) : base(message) { ErrorCode = errorCode; }

        public string ErrorCode { get; }
    }

    public class UserInfo
    {
        public string UniqueId { get; set; }
        public string DisplayableId { get; set; }
    }

    public class AuthenticationResult
    {
        public string AccessToken { get; set; }
        public string AccessTokenType { get; set; }
        public DateTimeOffset ExpiresOn { get; set; }
        public UserInfo UserInfo { get; set; }
        internal string Resource { get; set; }
    }

    public class TokenCache
    {
        internal readonly List<AuthenticationResult> Items = new List<AuthenticationResult>();

        public void Clear() => Items.Clear();
    }

    public class AuthenticationContext
    {
        public AuthenticationContext(string authority, bool validateAuthority)
        {
            Authority = authority.EndsWith("/") ? authority : authority + "/";
        }

        public string Authority { get; }

        public TokenCache TokenCache { get; } = new TokenCache();

        /// <summary>
        /// The redirectUri and parameters are ignored and no sign-in page opens, unlike ADAL on
        /// Android, which shows an interactive sign-in in the caller's activity; here the device's
        /// stored name and password go straight to the token endpoint.
        /// </summary>
        public async Task<AuthenticationResult> AcquireTokenAsync(string resource, string clientId, Uri redirectUri, IPlatformParameters parameters)
        {
            // The cache is matched on resource alone, ignoring clientId and authority, which
            // ADAL's cache also keys on.
            var cached = TokenCache.Items.FirstOrDefault(r => r.Resource == resource && r.ExpiresOn > DateTimeOffset.UtcNow);
            if (cached != null)
                return cached;

            // The sign-in page: the person at the device signs in, or cancels when there's no account.
            if (string.IsNullOrEmpty(StandInDevice.SignInUserName))
                throw new AdalException("authentication_canceled", "User canceled authentication.");

            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(Authority + "oauth2/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "password",
                    ["username"] = StandInDevice.SignInUserName,
                    ["password"] = StandInDevice.SignInPassword ?? "",
                    ["resource"] = resource,
                    ["client_id"] = clientId
                }));
                var body = JObject.Parse(await response.Content.ReadAsStringAsync());
                if (!response.IsSuccessStatusCode)
                    throw new AdalException((string)body["error"] ?? "failed_to_acquire_token", (string)body["error_description"]);

                var result = new AuthenticationResult
                {
                    AccessToken = (string)body["access_token"],
                    AccessTokenType = (string)body["token_type"],
                    ExpiresOn = DateTimeOffset.UtcNow.AddSeconds((int)body["expires_in"]),
                    UserInfo = new UserInfo { UniqueId = (string)body["unique_id"], DisplayableId = (string)body["displayable_id"] },
                    Resource = resource
                };
                TokenCache.Items.Add(result);
                return result;
            }
        }
    }
}
