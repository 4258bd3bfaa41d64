/*
 * Holds one incident record with its id, place, date, officer and suspect counts, circumstances
 * such as weapon, contact reason and first aid, and article references. Every field is a string,
 * including the counts and the Latitude and Longitude, so callers must parse any number they need.
 */
namespace AlneDor.Model
{
    public class MapCoordinates
    {
        public string IncidentID { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string Date { get; set; }
        public string Location { get; set; }
        public string NumberOfOfficers { get; set; }
        public string NumberOfSuspects { get; set; }
        public string OfficerKilled { get; set; }
        public string Ambush { get; set; }
        public string ContactReason { get; set; }
        public string Weapon { get; set; }
        public string MultipleOfficers { get; set; }
        public string TaserStunGun { get; set; }
        public string FirstAid { get; set; }
        public string LessThanLethal { get; set; }
        public string Articles { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
