/*
 * Holds the user's profile fields as strings; BirthDate is text rather than a date, and the
 * passcode appears only as PassCodeHash.
 */
namespace AlneDor.Model
{
    public class UserStorage
    {
        public string DeviceId { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Phone { get; set; }

        public string BirthDate { get; set; }

        public string Zip { get; set; }

        public string PassCodeHash { get; set; }

        public string Username { get; set; }
    }
}
