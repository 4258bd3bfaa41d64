/*
 * A lazily created singleton that fetches tips over HTTP and keeps the featured tip in a local
 * database file for offline use. The constructor opens the database and starts loading the
 * featured tip on a background task, so FeaturedTip may still be null when GetFeaturedTip is first
 * awaited; that method then runs the same load itself. Online, the status endpoint supplies the
 * current tip id, and that tip is fetched, flagged as featured, stored and published through
 * FeaturedTip, which raises PropertyChanged. Offline, the stored featured tip is read instead.
 * Network failures are swallowed: tip lookups yield null and status lookups yield an empty
 * TipStatus.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.Model.DAO;
using Xamarin.Forms;

namespace AlneDor.Services
{
    public sealed class TipsAPIService : INotifyPropertyChanged
    {
        private Tip _featuredTip;
        TipsDatabase tipsDatabase;
        public Tip Featured;

        /// <summary>
        /// Lazy&lt;T&gt; with the default mode runs the factory once even under concurrent first
        /// access, so only one instance and one database handle exist.
        /// </summary>
        private static readonly Lazy<TipsAPIService> lazy =
                new Lazy<TipsAPIService>(() => new TipsAPIService());

        public static TipsAPIService Instance { get { return lazy.Value; } }

        TipsAPIService()
        {
            tipsDatabase = new TipsDatabase(DependencyService.Get<IFileHelper>().GetLocalFilePath("TipsSQLite.db3"));

            // The task is not awaited, so construction returns before the featured tip is known.
            Task.Run(async () =>
            {
                await SetFeaturedTip();
            });
        }

        public Tip FeaturedTip
        {
            get { return _featuredTip; }
            set
            {
                // Only a different value is stored and announced, so reassigning the same tip
                // raises no PropertyChanged.
                if (_featuredTip != value)
                {
                    _featuredTip = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public async Task<Tip> GetFeaturedTip()
        {
            // If the constructor's background load has not finished, this starts a second load;
            // each load checks FeaturedTip before doing any work.
            if (FeaturedTip == null)
            {
                await SetFeaturedTip();
            }

            return FeaturedTip;
        }

        private async Task SetFeaturedTip()
        {
            // Once a featured tip is set, this method never reloads it.
            if (FeaturedTip != null)
            {
                return;
            }

            // Anything short of full Internet access, including constrained access, takes the
            // database path.
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                // use database
                FeaturedTip = await tipsDatabase.GetFeaturedTipAsync();
            }
            else
            {
                // call api
                var apiStatus = await GetTipAPIStatus();
                // A null status or null CurrentTipId falls back to id 0; a non-numeric id makes
                // int.Parse throw here, outside any catch in this method.
                var newFeaturedTip = await GetTipFromService(int.Parse(apiStatus?.CurrentTipId ?? "0"));
                // If the fetch fails, the database is not touched and FeaturedTip stays null, so a
                // later GetFeaturedTip tries again.
                if (newFeaturedTip != null)
                {
                    newFeaturedTip.IsFeaturedTip = true;
                    await tipsDatabase.SetFeaturedTip(newFeaturedTip);
                    FeaturedTip = newFeaturedTip;
                }
            }
        }

        public async Task<Tip> GetTipById(int id)
        {
            return await GetTipFromService(id);
        }

        /// <summary>
        /// Returns null on a non-success status or on any exception, including parse failures in
        /// GetTipFromJson.
        /// </summary>
        private async Task<Tip> GetTipFromService(int id)
        {
            HttpClient client = new HttpClient();
            try
            {
                // The id is appended as text to the base URL; for example, id 12 adds "12" to the
                // end of TipsAPIUrl.
                HttpResponseMessage response = await client.GetAsync(Constants.TipsAPIUrl + id.ToString());
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    return GetTipFromJson(content);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public async Task<TipStatus> GetTipAPIStatus()
        {
            HttpClient client = new HttpClient();
            try
            {
                HttpResponseMessage response = await client.GetAsync(Constants.TipAPIStatus);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    return GetTipStatus(content);
                }
            }
            catch (Exception)
            {
            }

            // Failure returns a fresh TipStatus rather than null, so callers see its default field
            // values.
            return new TipStatus();
        }

        public async Task<ObservableCollection<Tip>> GetTipItems()
        {
            ObservableCollection<Tip> returnValue = new ObservableCollection<Tip>();

            foreach (int id in Constants.tipIds)
            {
                // A failed fetch adds a null entry, so the collection keeps one slot per
                // configured id, in the order of Constants.tipIds.
                returnValue.Add(await GetTipFromService(id));
            }

            return returnValue;
        }

        private TipStatus GetTipStatus(string content)
        {
            JObject jContent = JObject.Parse(content);

            // A missing LastUpdateUtc or CurrentMessages throws here; GetTipAPIStatus catches that
            // and returns an empty TipStatus.
            return new TipStatus
            {
                CurrentTipId = (string)jContent["CurrentTipDataID"],
                CurrentTipDate = DateTimeOffset.Parse((string)jContent["LastUpdateUtc"]).UtcDateTime,
                CurrentMessages = jContent["CurrentMessages"].ToObject<List<string>>()
            };
        }

        private Tip GetTipFromJson(string content)
        {
            JObject jContent = JObject.Parse(content);
            // DataID is read twice, once cast to int for ID and once as a string; a non-numeric
            // DataID throws, and GetTipFromService then returns null.
            var retVal = new Tip
            {
                ID = (int)jContent["DataID"],
                DataID = (string)jContent["DataID"],
                NotificationText = (string)jContent["NotificationText"],
                MainText = (string)jContent["MainText"],
                SupplementalText = (string)jContent["SupplementalText"]
            };
            // For example, "Tip: Drink water" becomes "Drink water"; 5 is the length of "Tip: ". A
            // null NotificationText throws here and makes the caller return null.
            if (retVal.NotificationText.StartsWith("Tip: ", StringComparison.CurrentCultureIgnoreCase))
            {
                retVal.NotificationText = retVal.NotificationText.Substring(5);
            }
            return retVal;
        }
    }
}
