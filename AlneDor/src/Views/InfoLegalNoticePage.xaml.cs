/*
 * Binds this page's XAML to a new InfoLegalNoticeViewModel, which is created without a page.
 */
using Xamarin.Forms.Xaml;
using AlneDor.ViewModel;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoLegalNoticePage : BaseContentPage
    {
        public InfoLegalNoticePage()
        {
            InitializeComponent();
            BindingContext = new InfoLegalNoticeViewModel();
        }
    }
}
