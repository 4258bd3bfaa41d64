using System.Globalization;
using System.IO;
using System.Linq;
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.ViewModels;
using Android.Content;
using Android.StandIn;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace AlneDor.Tests
{
    /// <summary>
    /// In the "App" collection, so these tests share AppFixture with AppTests and never run at the
    /// same time as them.
    /// </summary>
    [Collection("App")]
    public class EventsTests
    {
        /// <summary>Opens EVENTS from the side menu and waits for its list to load.</summary>
        static (Page page, EventsViewModel vm) OpenEvents()
        {
            var page = AppFixture.Open("EVENTS");
            var vm = AppFixture.OnMain(() => (EventsViewModel)page.BindingContext);
            // The page appears before its list has loaded; IsBusy going false marks the end of the
            // load.
            AppFixture.WaitFor(() => !vm.IsBusy, "the events to load");
            return (page, vm);
        }

        /// <summary>
        /// Read on the main thread, where the page fills the Events collection.
        /// </summary>
        static string[] Ids(EventsViewModel vm) => AppFixture.OnMain(() => vm.Events.Select(e => e.Id).ToArray());

        [Fact]
        public void EventsListsUpcomingEventsAndTappingOneOpensItsRegistrationLink()
        {
            var (page, vm) = OpenEvents();
            var list = AppFixture.OnMain(() => page.FindByName<ListView>("listEvents"));

            Assert.Equal(Constants.EventsTitle, AppFixture.OnMain(() => page.Title));
            Assert.Equal(new[] { "1001", "1002", "1003", "1004" }, Ids(vm));
            // The row of the event that spans two months, as drawn.
            var row = AppFixture.OnMain(() => Tree.Texts(list.TemplatedItems[1]));
            // The texts of the second row in drawing order: month and day from the start date,
            // then the title, place and the collapsed date range.
            Assert.Equal(new[] { "January", "28", "Ambush Awareness", "Phoenix, AZ", "January 28 – February 2, 2027" }, row);

            // Counting the intents before the tap lets Single fail if the tap starts none or more
            // than one.
            var before = StandInDevice.StartedIntents.Count;
            AppFixture.OnMain(() => list.NotifyRowTapped(1, list.TemplatedItems[1]));
            var intent = StandInDevice.StartedIntents.Skip(before).Single();
            Assert.Equal(Intent.ActionView, intent.Action);
            Assert.Equal(vm.Events[1].regLink, intent.Data.ToString());
            Assert.EndsWith("/events/register/1002", intent.Data.ToString());
        }

        [Fact]
        public void CategoryFilterShowsOnlyEventsNamingThePickedCategory()
        {
            var (page, vm) = OpenEvents();
            // Single also checks that the page has exactly one Picker.
            var picker = AppFixture.OnMain(() => Tree.All(page).OfType<Picker>().Single());

            Assert.Equal(new[] { "Leadership", "Officer Safety" }, AppFixture.OnMain(() => vm.Categories.Select(c => c.DisplayName).ToArray()));
            // Index 0 is Leadership and index 1 is Officer Safety, as listed above; event 1003
            // names both categories, so it appears under each.
            AppFixture.OnMain(() => picker.SelectedIndex = 0);
            Assert.Equal(new[] { "1001", "1003" }, Ids(vm));
            AppFixture.OnMain(() => picker.SelectedIndex = 1);
            Assert.Equal(new[] { "1002", "1003", "1004" }, Ids(vm));
        }

        [Fact]
        public void AnEventWithNoCategoryIsLeftOutAndTheOthersKept()
        {
            // A copy of the server's data whose third event lacks its category ids.
            var source = Path.Combine(Path.GetDirectoryName(typeof(StandInServer.StandInServer).Assembly.Location), "data");
            // A folder of its own, so this edited copy never touches the data the fixture's server
            // reads.
            var folder = Path.Combine(Path.GetTempPath(), "alnedor-events-" + System.Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // The relative path keeps the data's subfolders in the copy.
                var target = Path.Combine(folder, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                System.IO.File.Copy(file, target);
            }
            var catalogue = JObject.Parse(System.IO.File.ReadAllText(Path.Combine(folder, "catalogue.json")));
            ((JObject)catalogue["events"]["event"][2]).Remove("eventCategoryIDs");
            System.IO.File.WriteAllText(Path.Combine(folder, "catalogue.json"), catalogue.ToString());

            // Saved so the finally block can point the app back at the fixture's server.
            var publicApi = Constants.publicAPI;
            // Port 0 asks for a free port, as the start program does when no port is given.
            using (var server = StandInServer.StandInServer.Start(0, folder))
            {
                try
                {
                    // Only the public API moves to the new server, keeping its path and query;
                    // every other address still goes to the fixture's server.
                    Constants.publicAPI = server.BaseUrl + new System.Uri(publicApi).PathAndQuery;
                    var (_, vm) = OpenEvents();
                    // Event 1003 is dropped and the rest keep their order; both categories are
                    // still offered.
                    Assert.Equal(new[] { "1001", "1002", "1004" }, Ids(vm));
                    Assert.Equal(2, AppFixture.OnMain(() => vm.Categories.Count));
                }
                finally
                {
                    Constants.publicAPI = publicApi;
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void EventMonthAndDayReadTheStartMonthFirstUnderADayFirstCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // en-GB reads dates day first, so "01/28/2027" would have no month 28 under that
            // culture. The test passes only if the start date is read month first whatever the
            // culture is.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                var evt = new Event { StartDate = "01/28/2027 08:00:00" };
                Assert.Equal(("January", "28"), (evt.Month, evt.Day));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("03/03/2020 08:00:00", "03/05/2020 17:00:00", "March 3–5, 2020")]
        [InlineData("03/30/2020 08:00:00", "04/02/2020 17:00:00", "March 30 – April 2, 2020")]
        [InlineData("12/30/2020 08:00:00", "01/02/2021 17:00:00", "December 30, 2020 – January 2, 2021")]
        [InlineData("03/03/2020 08:00:00", "03/03/2020 17:00:00", "March 3, 2020")]
        [InlineData("03/03/2020", null, "")]
        public void EventDateCollapsesRangesBySharedParts(string start, string end, string expected)
        {
            // A range in one month collapses to "March 3–5, 2020"; across months in one year the
            // year is written once; across years both dates are written in full; the same day
            // gives a single date; a missing end date gives an empty string.
            Assert.Equal(expected, new Event { StartDate = start, EndDate = end }.Date);
        }
    }
}
