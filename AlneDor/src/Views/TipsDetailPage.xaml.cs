using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    /// <summary>
    /// One tip: its text, its HTML body and Save/Saved. hasNavigationBar is true when TipsPage
    /// opens it (list, saved list, featured tip, push) and false from SavedTipsPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipsDetailPage : BaseContentPage
    {
        public TipsDetailPage(Tip tip, bool hasNavigationBar)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, hasNavigationBar);
            var viewModel = new TipDetailsViewModel(tip, this);
            BindingContext = viewModel;
            // The view model may stand the stored or the featured tip in for the one given.
            tipBody.Source = new HtmlWebViewSource
            {
                Html = string.Format(Constants.TipDetailsFormatHTML, viewModel.CurrentTip.SupplementalText)
            };
        }
    }
}
