// Stand-in for Xamarin.Auth (no registry serves a build that works here): the account type the
// app stores, and the legacy account store that the app migrates from, kept as a file in the
// app's data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        public static AccountStore Create() => new AccountStore();

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            var path = Path.Combine(StandInDevice.DataFolder, "xamarin.auth", serviceId + ".json");
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(path))
                : Enumerable.Empty<Account>();
        }
    }
}
