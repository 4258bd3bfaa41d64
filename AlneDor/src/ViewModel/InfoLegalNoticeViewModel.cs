/*
 * Only sets the caption and icon name for a legal notice tab.
 */
namespace AlneDor.ViewModel {
    public class InfoLegalNoticeViewModel : BaseViewModel {

        public InfoLegalNoticeViewModel() {
            Title = "Legal Notice";
            Icon = "TabInfo";
        }
    }
}
