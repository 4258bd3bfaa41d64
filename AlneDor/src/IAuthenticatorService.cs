/*
 * Declares an authentication contract built on ADAL results, with credential saving, a current
 * token and asynchronous logout.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Threading.Tasks;

namespace AlneDor
{
    public interface IAuthenticatorService
    {
        Task<AuthenticationResult> AuthenticateAsync();

        void SaveCredentials(string email, string token, string expirationDate);

        string Token { get; set; }

        Task Logout();
    }
}
