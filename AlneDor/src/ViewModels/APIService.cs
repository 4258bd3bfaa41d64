/*
 * Fetches JSON text from a public or a secure endpoint over HTTP and hands it to parsing methods
 * that turn it into events, categories, announcements or a ResourceApi. A non-empty token selects
 * the secure URI with a Bearer header, and a null or empty token selects the public URI. Most
 * fetch methods store the response in the static apiReturnValue, and the Get*Info methods then
 * parse whatever that field holds. Because the field is static, every instance shares it, so the
 * text from the latest fetch is what gets parsed. GetAnnouncementsAll keeps its responses in
 * locals instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using AlneDor.Model;
using Xamarin.Forms;
using System.ComponentModel;
using AlneDor.Helpers;
using System.Runtime.CompilerServices;

namespace AlneDor.ViewModels
{
    public class APIService : Services.ServiceBase
    {
        #region  **********  Public Interface for Getting Posts  **********
        #region  Get Events Functions

        /// <summary>
        /// Raw response text from the latest fetch. It is an empty string when that request failed.
        /// </summary>
        internal static string apiReturnValue;
        private IAuthenticatorService authService;
        public APIService([CallerMemberName]string callerName = "")
        {
            authService = DependencyService.Get<IAuthenticatorService>();
        }

        internal async Task<ObservableCollection<Event>> GetEventsAll()
        {
            apiReturnValue = await GetAPIInfo(authService.Token, true, new Uri(Constants.publicAPI));
            return GetEventInfo();
        }
        #endregion
        #region  Get Events Category Functions
        internal async Task<ObservableCollection<EventCategory>> GetEventsCategoryAll()
        {
            apiReturnValue = await GetAPIInfo(authService.Token, true, new Uri(Constants.publicAPI));
            return GetEventCategoryInfo();
        }
        #endregion

        #region  Get Regular List Event Category Functions
        internal async Task<List<EventCategory>> GetRegularListEventCategoriesAll()
        {
            apiReturnValue = await GetAPIInfo(authService.Token, true, new Uri(Constants.publicAPI));
            return GetRegularListEventCategories();
        }
        #endregion
        #region  Get Podcasts Functions
        /// <summary>
        /// Completes with null, so the fetched response is left only in apiReturnValue.
        /// </summary>
        internal async Task<PodCast> GetPodCastsAll(string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                apiReturnValue = await GetAPIInfo(token, false, new Uri(Constants.secureAPI));
            }
            else
                apiReturnValue = await GetAPIInfo(token, true, new Uri(Constants.publicAPI));
            await GetPodCastsInfo();
            return null;
        }

        #endregion
        #region Get Widget Response

        /// <summary>
        /// Fetches, parses the text into a ResourceApi, and then returns the single part of it
        /// whose type is T.
        /// </summary>
        internal async Task<T> GetApiInfo<T>(string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                apiReturnValue = await GetAPIInfo(token, false, new Uri(Constants.secureAPI));
                return GetTValue<T>(await GetPodCastsInfo());
            }
            apiReturnValue = await GetAPIInfo(token, true, new Uri(Constants.publicAPI));
            return GetTValue<T>(await GetPodCastsInfo());
        }

        /// <summary>
        /// Uses reflection to pick the first public property of the result whose type's simple Name
        /// equals T's. The match is by Name, not full name, so two types with the same name in
        /// different namespaces would match, and every List&lt;X&gt; has the Name List`1.
        /// </summary>
        private T GetTValue<T>(ResourceApi result)
        {
            var propertiesarray = result.GetType().GetProperties();
            Type t = typeof(T);
            return (T)propertiesarray.FirstOrDefault(prop => prop.PropertyType.Name == t.Name).GetValue(result, null);

        }
        #endregion
        #region Get Announcements Functions
        internal async Task<ObservableCollection<Model.Announcements>> GetAnnouncementsAll()
        {
            var announce = new ObservableCollection<Announcements>();
            // Get the ids for the announcments.
            String response = await GetAPIInfo(authService.Token, true, new Uri(Constants.AnnouncementsIdAPI));
            List<int> ids = new List<int>(GetAnnouncementsIDList(response));
            foreach (int id in ids)
            {
                // For each valid Id, get the announcement and add it to the list and return it.
                String content = await GetAPIInfo(authService.Token, true, new Uri(Constants.AnnouncementsDataAPI + id.ToString()));
                ObservableCollection<Announcements> announcements = GetAnnouncementsList(content);

                // A null list from the parser is skipped, so one bad id does not stop the rest
                // from loading.
                if (announcements != null)
                {                   
                    foreach (Announcements ann in announcements)
                    {
                        announce.Add(ann);
                    }                    
                }
            }
            return announce;
        }
        #endregion
        
        #endregion
        /// <summary>
        /// When no argument is passed, callerName is filled with the calling method's name, for
        /// example GetEventsAll. It labels every error report. A new HttpClient is created and
        /// disposed for each call, so the headers set here apply only to this request.
        /// </summary>
        private static async Task<string> GetAPIInfo(string token, bool IsPublic, Uri baseAddress, [CallerMemberName]string callerName = "")
        {
            string retContent = "";
            IDeviceService devService = DependencyService.Get<IDeviceService>();
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    if (!IsPublic)
                    {
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }
                    // Device and app details go with every request, public or secure.
                    httpClient.DefaultRequestHeaders.Add("DeviceId", devService.DeviceInfo.DeviceId);
                    httpClient.DefaultRequestHeaders.Add("AppVersion", devService.DeviceInfo.AppVersion);
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("OperatingSystemName", devService.DeviceInfo.OperatingSystemName));
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("OperatingSystemVersionNbr", devService.DeviceInfo.OperatingSystemVersionNbr));
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("DeviceTypeName", devService.DeviceInfo.DeviceTypeName));
                    // Spaces are removed because ProductInfoHeaderValue accepts only a token
                    // without spaces. For the other values, a space or a null makes the
                    // constructor throw, and the outer catch handles that.
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("DeviceManufactureName", devService.DeviceInfo.DeviceManufactureName?.Replace(" ", "")));
                    httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("OperatingSystemDeviceId", devService.DeviceInfo.OperatingSystemDeviceId));
                    try
                    {
                        HttpResponseMessage response = await httpClient.GetAsync(baseAddress);
                        // For a non-success status, retContent stays empty and the status code is
                        // reported to App Center.
                        if (response.IsSuccessStatusCode)
                        {
                            retContent = await response.Content.ReadAsStringAsync();
                        }
                        else
                        {
                            var thisDict = new Dictionary<string, string> { { "Caller", callerName }, { "Status code", response.StatusCode.ToString() } };
                            Crashes.TrackError(new Exception("httpClient.GetAsync problem"), thisDict);
                        }
                       
                    }
                    catch (Exception ex)
                    {
                        var thisDict = new Dictionary<string, string> { { "Caller", callerName }, { "Problem", "Completely crashed" } };
                        Crashes.TrackError(ex, thisDict);
                    }
                }
            }

            catch (Exception ex)
            {
                var thisDict = new Dictionary<string, string> { { "Caller", callerName }, { "Problem", "Completely crashed" } };
                Crashes.TrackError(ex, thisDict);
            }
            // Only secure responses are scanned for an error payload.
            if (!IsPublic)
            {
                CheckAPIResultForErrorMessage(retContent);
            }
            // Callers never receive null from here. They get either the body or an empty string.
            return retContent;
        }

        internal async Task<ResourceApi> GetPodCastsInfo()
        {
            return GetPodCastList(apiReturnValue);
        }

        internal ObservableCollection<Model.Event> GetEventInfo()
        {
            return GetEventsList(apiReturnValue);
        }
        internal ObservableCollection<Model.EventCategory> GetEventCategoryInfo()
        {
            return GetEventsCategoriesList(apiReturnValue);
        }

        internal List<EventCategory> GetRegularListEventCategories()
        {
            // A null parse result is turned into an empty list, so callers can iterate without a
            // null check.
            return GetRegularListEventCategoriesFromJson(apiReturnValue) ?? new List<EventCategory>();
        }

        internal async Task<ResourceApi> FeaturedResources(string token)
        {
            // Both a null and an empty token count as public.
            bool IsPublic = string.IsNullOrEmpty(token);
            apiReturnValue = await GetAPIInfo(token, IsPublic,new Uri(!IsPublic ? Constants.secureAPI : Constants.publicAPI));

            return await GetPodCastsInfo();
        }

        /// <summary>
        /// Performs the same fetch as FeaturedResources but returns the raw text without parsing
        /// it.
        /// </summary>
        internal async Task<string> FeaturedSave(string token)
        {
            bool IsPublic = string.IsNullOrEmpty(token);
            apiReturnValue = await GetAPIInfo(token, IsPublic, new Uri(!IsPublic ? Constants.secureAPI : Constants.publicAPI));

            return apiReturnValue;

        }
        /// <summary>
        /// Returns true only if the text contains the quoted key "errorMessage" anywhere, nested or
        /// not. An empty response returns false.
        /// </summary>
        protected static bool CheckAPIResultForErrorMessage(string apiReturnString)
        {
            return apiReturnString.Contains("\"errorMessage\"");
        }
    }

}
