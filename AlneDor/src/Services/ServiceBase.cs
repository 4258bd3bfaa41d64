/*
 * Turns JSON response strings into model objects and collections for derived service classes. Most
 * helpers parse the whole string first, then build items one at a time. An item that fails to
 * convert is swallowed and dropped, while a failure to parse the outer JSON reaches the caller.
 * GetPodCastList passes the whole string to the deserializer and returns null only for null input.
 * GetAnnouncementsList catches everything and returns an empty collection on failure. The two
 * category helpers read the same "events"."eventCategories" path and differ only in the collection
 * type they return.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AlneDor.Model;

namespace AlneDor.Services
{
    public class ServiceBase
    {
        /// <summary>
        /// Null content short-circuits to null; deserialization errors are not caught here and go
        /// to the caller.
        /// </summary>
        protected ResourceApi GetPodCastList(string content)
        {
            if (content == null)
                return null;
            
            return JsonConvert.DeserializeObject<ResourceApi>(content);
        }

        protected ObservableCollection<Announcements> GetAnnouncementsList(string content)
        {
            // The whole content is read as one Announcements object, not an array, so the
            // collection holds at most one item and stays empty if deserialization throws.
            ObservableCollection<Announcements> items = new ObservableCollection<Announcements>();

            try
            {
                items.Add(JsonConvert.DeserializeObject<Announcements>(content));
            }
            catch (Exception)
            {
            }

            return items;
        }

        protected List<int> GetAnnouncementsIDList(string content)
        {
            var items = new List<int>();

            // This parse is outside the try, so malformed JSON throws to the caller. A non-integer
            // element is skipped, and the other IDs are kept.
            JArray ids = JArray.Parse(content);

            foreach (JToken id in ids)
            {
                try
                {
                    items.Add(id.ToObject<int>());
                }
                catch (Exception)
                {
                }
            }

            return items;
        }

        protected ObservableCollection<Event> GetEventsList(string content)
        {
            // This parse is outside the try, so malformed JSON throws. An event that fails inside
            // the loop is left out and the others are kept. One such failure is a missing
            // "eventCategoryIDs".
            JObject jContent = JObject.Parse(content);
            ObservableCollection<Event> items = new ObservableCollection<Event>();

            // A missing "events" or "event" key gives a null token here, outside the per-item try,
            // so the resulting exception reaches the caller instead of yielding an empty list.
            foreach (var evt in jContent["events"]["event"])
            {
                try
                {
                    Event item = new Event();
                    // Casting an absent key to string gives null rather than throwing, so a
                    // missing name or date still keeps the event.
                    item.Id = (string)evt["id"];
                    item.Name = (string)evt["name"];
                    item.City = (string)evt["city"];
                    item.State = (string)evt["state"];
                    item.StartDate = (string)evt["startDate"];
                    item.EndDate = (string)evt["endDate"];
                    item.regLink = (string)evt["regLink"];
                    item.Latitude = (string)evt["Latitude"];
                    item.Longitude = (string)evt["Longitude"];
                    item.EventCategoryIds = evt["eventCategoryIDs"].ToObject<ObservableCollection<int>>();
                    items.Add(item);
                }
                catch (Exception)
                {
                }
            }

            return items;
        }

        protected ObservableCollection<EventCategory> GetEventsCategoriesList(string content)
        {
            // Same parse-outside-try rule as the events list. A category whose "eventCategoryID"
            // is absent or non-numeric is left out.
            JObject jContent = JObject.Parse(content);
            ObservableCollection<EventCategory> items = new ObservableCollection<EventCategory>();

            foreach (var evt in jContent["events"]["eventCategories"])
            {
                try {
                    EventCategory element = new EventCategory();
                    element.EventCategoryId = (int)evt["eventCategoryID"];
                    element.DisplayName = (string)evt["displayName"];
                    items.Add(element);
                }
                catch (Exception)
                {
                }
            }

            return items;
        }

        /// <summary>
        /// Same parsing as GetEventsCategoriesList, returned as a List rather than an
        /// ObservableCollection; a missing path or malformed JSON throws to the caller.
        /// </summary>
        protected List<EventCategory> GetRegularListEventCategoriesFromJson(string content)
        {
            JObject jContent = JObject.Parse(content);
            List<EventCategory> items = new List<EventCategory>();

            foreach (var evt in jContent["events"]["eventCategories"])
            {
                try
                {
                    EventCategory element = new EventCategory();
                    element.EventCategoryId = (int)evt["eventCategoryID"];
                    element.DisplayName = (string)evt["displayName"];
                    items.Add(element);
                }
                catch (Exception)
                {
                }
            }

            return items;
        }
    }
}
