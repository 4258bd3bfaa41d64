using System;
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementsDetailPage : BaseContentPage
    {
        readonly AnnouncementsViewModel _viewModel;

        /// <summary>
        /// Shares the list's view model, whose AnnouncementsSelected is the announcement shown.
        /// </summary>
        public AnnouncementsDetailPage(AnnouncementsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        async void ReadUnread_Clicked(object sender, EventArgs e)
        {
            await _viewModel.ChangeReadStatus(_viewModel.AnnouncementsSelected);
            // The announcement raises no change of its own, so the button label is refreshed here.
            _viewModel.OnPropertyChanged(nameof(_viewModel.AnnouncementsSelected));
        }
    }
}
