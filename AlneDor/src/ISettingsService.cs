/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace AlneDor {
	public class ISettingsService {
		public ISettingsService() {
		}
	}
}
