/*
 * Loads all events and the category list once, at construction, and then keeps Events as a new
 * copy of the loaded events, narrowed whenever SelectedCategory changes. Filter rebuilds the
 * collection instead of editing it, so a bound list sees one Events change per filter. A failed
 * load shows an alert and leaves the lists from before in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AlneDor.Helpers;
using AlneDor.Model;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    /// <summary>
    /// Upcoming training events from the public catalogue, narrowed to one category when one is
    /// picked; tapping an event opens its registration link in the browser.
    /// </summary>
    public class EventsViewModel : BaseViewModel
    {
        /// <summary>
        /// The unfiltered load. Filter always starts from this, so picking a category and then null
        /// brings back every event without a reload.
        /// </summary>
        private ObservableCollection<Event> allEvents = new ObservableCollection<Event>();

        private ObservableCollection<Event> _events = new ObservableCollection<Event>();
        public ObservableCollection<Event> Events
        {
            get => _events;
            set
            {
                _events = value;
                OnPropertyChanged(nameof(Events));
            }
        }

        private List<EventCategory> _categories = new List<EventCategory>();
        public List<EventCategory> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                OnPropertyChanged(nameof(Categories));
            }
        }

        private EventCategory _selectedCategory;
        /// <summary>
        /// Null shows every event; a category shows only the events that name its id.
        /// </summary>
        public EventCategory SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                _selectedCategory = value;
                OnPropertyChanged(nameof(SelectedCategory));
                // Runs on every set, even to the same value. It can run before the first load
                // finishes, while allEvents is still empty.
                Filter();
            }
        }

        public Command LoadItemsCommand { get; set; }
        public Command OpenEventCommand { get; set; }

        public EventsViewModel(Page page) : base(page)
        {
            Title = Constants.EventsTitle;
            Icon = "TabEvents";
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            OpenEventCommand = new Command<Event>(evt => Device.OpenUri(new Uri(evt.regLink)));
            LoadItemsCommand.Execute(null);
        }

        async Task ExecuteLoadItemsCommand()
        {
            // A second load started while one runs is dropped, not queued.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                allEvents = await ApiService.GetEventsAll();
                Categories = await ApiService.GetRegularListEventCategoriesAll();
                // Applies again any category picked before or during the load. With none picked,
                // Events becomes a copy of every event.
                Filter();
            }
            catch (Exception)
            {
                // Offline the catalogue comes back empty and cannot be parsed.
                await _current.DisplayAlert("Error", "Unable to load events.", "OK");
            }
            // Also reached after a failure, since the catch does not rethrow, so a later load is
            // not blocked.
            IsBusy = false;
        }

        void Filter()
        {
            // Example: with one event naming categories [1, 2] and another naming [3], picking
            // category 3 keeps only the second event.
            Events = new ObservableCollection<Event>(SelectedCategory == null
                ? allEvents
                : allEvents.Where(c => c.EventCategoryIds.Contains(SelectedCategory.EventCategoryId)));
        }
    }
}
