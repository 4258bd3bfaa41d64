/*
 * Holds one event whose StartDate and EndDate strings begin with a date in MM/dd/yyyy form, and
 * formats them for display. Month, Day and Date parse only those first ten characters with the
 * invariant culture, then format in the current culture, so any text after them is ignored.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace AlneDor.Model
{
    public class Event
        
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string City { get; set; }

        public string State { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string regLink { get; set; }
        public ObservableCollection<int> EventCategoryIds { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }

        /// <summary>
        /// The comma is always inserted, so an empty City leaves a leading ", " before the state.
        /// </summary>
        public string Location => City + ", " + State;

       /// <summary>
       /// Parses the first 10 characters as MM/dd/yyyy, as Date does, and throws when StartDate is
       /// null or shorter than 10.
       /// </summary>
       public string Month
        {
            get { return DateTime.ParseExact(StartDate.Substring(0,10), "MM/dd/yyyy", CultureInfo.InvariantCulture).ToString("MMMM"); }
        }

        /// <summary>
        /// Same parse as Month, formatted as a two-digit day, so the seventh gives "07"; it also
        /// throws on a null or short StartDate.
        /// </summary>
        public string Day
        {
            get { return DateTime.ParseExact(StartDate.Substring(0,10), "MM/dd/yyyy", CultureInfo.InvariantCulture).ToString("dd"); }
        }

        public string Date
        {
            get
            {
                // Date needs at least eleven characters, so a ten-character StartDate holding only
                // the date returns empty here even though Month and Day parse it.
                if (string.IsNullOrWhiteSpace(StartDate) || StartDate.Length < 11)
                    return String.Empty;

                var startDate = System.DateTime.ParseExact(StartDate.Substring(0, 10), "MM/dd/yyyy", CultureInfo.InvariantCulture);

                DateTime? endDate = null;

                // EndDate is only checked for being blank; non-blank text shorter than ten
                // characters makes Substring throw.
                if (!string.IsNullOrWhiteSpace(EndDate))
                    endDate = DateTime.ParseExact(EndDate.Substring(0, 10), "MM/dd/yyyy", CultureInfo.InvariantCulture);

                // Both values carry no time of day, so a one-day event compares equal and prints
                // one full date, as does a missing end. Otherwise repeated parts are dropped from
                // the start: different years print both full dates, same year but different months
                // drop the start year, and the same month prints the month once with an unspaced
                // dash, e.g. days 3 and 5 give the month name, "3–5," and the year.
                if (endDate.HasValue && endDate != startDate)
                {
                    if (startDate.Year != endDate.Value.Year)
                        return $"{startDate.ToString("MMMM d, yyyy")} – {endDate.Value.ToString("MMMM d, yyyy")}";
                    else if (startDate.Month != endDate.Value.Month)
                        return $"{startDate.ToString("MMMM d")} – {endDate.Value.ToString("MMMM d, yyyy")}";
                    else
                        return $"{startDate.ToString("MMMM d")}–{endDate.Value.ToString("d, yyyy")}";
                }
                else
                    return $"{startDate.ToString("MMMM d, yyyy")}";
            }
        }
    }
}
