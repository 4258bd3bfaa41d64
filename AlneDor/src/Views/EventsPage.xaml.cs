/*
 * Binds the page to a new EventsViewModel, which starts loading at once, and turns a tap on a row
 * into that view model's open command for the tapped event.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlneDor.Model;
using AlneDor.ViewModels;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsPage : BaseContentPage
    {
        public EventsPage()
        {
            InitializeComponent();
            var viewModel = new EventsViewModel(this);
            BindingContext = viewModel;

            listEvents.ItemTapped += (sender, args) =>
            {
                viewModel.OpenEventCommand.Execute(args.Item as Event);
                // Clearing the selection lets the same event be tapped again.
                listEvents.SelectedItem = null;
            };
        }
    }
}
