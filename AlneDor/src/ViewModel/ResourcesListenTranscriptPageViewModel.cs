/*
 * Only sets the caption and icon name for a transcript tab.
 */
namespace AlneDor.ViewModel
{
    public class ResourcesListenTranscriptPageViewModel : BaseViewModel
    {
        public ResourcesListenTranscriptPageViewModel()
        {
			Title = "Transcript";
			Icon = "TabInfo";
        }
    }
}
