/*
 * Keeps each service's accounts as one JSON array stored under the service id in the device's
 * secure storage. Every write reads the current list, edits it in memory and writes the whole
 * array back. A missing entry makes deserialization throw, and that error, like unreadable JSON,
 * yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace AlneDor.Helpers
{
    public class SecureStorageAccountStore
    {
        public static async Task SaveAsync(Account account, string serviceId)
        {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // Accounts are keyed by Username: saving alice again drops the old alice entry and
            // appends the new one at the end of the list.
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);

            var json = JsonConvert.SerializeObject(accounts);
            await SecureStorage.SetAsync(serviceId, json);
        }

        public static async Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
        {
            var json = await SecureStorage.GetAsync(serviceId);
            try
            {
                return JsonConvert.DeserializeObject<List<Account>>(json);
            }
            catch
            {
                return new List<Account>();
            }
        }

        public static async Task MigrateAllAccountsAsync(string serviceId, IEnumerable<Account> accountStoreAccounts)
        {
            // this should only be done once
            var alreadyMigrated = await SecureStorage.GetAsync("XamarinAuthAccountStoreMigrated");
            if (alreadyMigrated == "1")
                return;

            await SecureStorage.SetAsync("XamarinAuthAccountStoreMigrated", "1");

            var existing = await FindAccountsForServiceAsync(serviceId);

            // migrated old accounts, but only if we don't already have them
            foreach (var account in accountStoreAccounts)
            {
                // Accounts already in secure storage take precedence; an old account is added only
                // when its username is not yet present.
                if (!existing.Any(a => a.Username == account.Username))
                    existing.Add(account);
            }

            // save
            var json = JsonConvert.SerializeObject(existing);
            await SecureStorage.SetAsync(serviceId, json);
        }

        public static async Task DeleteAsync(Account account, string serviceId)
        {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // Removes every entry with that username; a null account removes the entries whose
            // Username is null.
            accounts.RemoveAll(a => a.Username == account?.Username);
            await SecureStorage.SetAsync(serviceId, JsonConvert.SerializeObject(accounts));
        }
    }
}
