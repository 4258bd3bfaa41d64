/*
 * Passes the given transcript text straight to a new TranscriptViewModel, and binds this page's
 * XAML to that view model.
 */
using AlneDor.ViewModels;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesListenTranscriptPage : BaseContentPage
    {
        public ResourcesListenTranscriptPage(string transcriptText)
        {
            InitializeComponent();
            BindingContext = new TranscriptViewModel(transcriptText);
        }
    }
}
