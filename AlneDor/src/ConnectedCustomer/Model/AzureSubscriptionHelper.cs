/*
 * Maps a subscription environment and relative path to a service URL and subscription key,
 * returned together as one tuple.
 */
using System;

namespace ConnectedCustomer.Model
{
    public static class AzureSubscriptionHelper
    {
        /// <summary>
        /// Item1 holds the URL and Item2 the key; remote environments append path after the host's
        /// slash, so 'orders' gives a URL ending '/orders'.
        /// </summary>
        public static Tuple<string, string> Resolve(AzureSubscription subscription, string path)
        {
            var url = "";
            var key = "";

            switch (subscription)
            {
                case AzureSubscription.Local:
                    // Local drops path and yields a null key.
                    url = "http://127.0.0.1/";
                    key = null;
                    break;

                case AzureSubscription.Dev:
                    url = $"https://services-dev.example/{path}";
                    key = "<DEV_SUBSCRIPTION_KEY>";
                    break;

                case AzureSubscription.QA:
                    url = $"https://services-qa.example/{path}";
                    key = "<QA_SUBSCRIPTION_KEY>";
                    break;

                case AzureSubscription.Staging:
                    url = $"https://services-staging.example/{path}";
                    key = "<STAGING_SUBSCRIPTION_KEY>";
                    break;

                case AzureSubscription.Prod:
                    url = $"https://services-prod.example/{path}";
                    key = "<PROD_SUBSCRIPTION_KEY>";
                    break;

                default:
                    // Hit by any value outside the five named members, such as a cast integer.
                    throw new Exception($"Invalid AzureSubscription '{subscription}'");
            }

            return Tuple.Create(url, key);
        }
    }
}
