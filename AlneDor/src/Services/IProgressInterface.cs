/*
 * Contract to show and hide a titled progress message, plus enableLocation.
 */
namespace AlneDor.Services
{
    public interface IProgressInterface
    {
        void Show(string title, string message);
        void Hide();
        void enableLocation();
    }
}
