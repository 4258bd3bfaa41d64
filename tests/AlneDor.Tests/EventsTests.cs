using AlneDor.Model;
using Xunit;

namespace AlneDor.Tests
{
    public class EventsTests
    {
        [Theory]
        [InlineData("03/03/2020 08:00:00", "03/05/2020 17:00:00", "March 3–5, 2020")]
        [InlineData("03/30/2020 08:00:00", "04/02/2020 17:00:00", "March 30 – April 2, 2020")]
        [InlineData("12/30/2020 08:00:00", "01/02/2021 17:00:00", "December 30, 2020 – January 2, 2021")]
        [InlineData("03/03/2020 08:00:00", "03/03/2020 17:00:00", "March 3, 2020")]
        [InlineData("03/03/2020", null, "")]
        public void EventDateCollapsesRangesBySharedParts(string start, string end, string expected)
        {
            Assert.Equal(expected, new Event { StartDate = start, EndDate = end }.Date);
        }
    }
}
