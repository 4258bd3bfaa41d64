/*
 * Page that displays a PDF resource by passing the given document and URL to a new view model
 * bound to the page.
 */
using AlneDor.Helpers;
using AlneDor.Model;
using AlneDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesReadDisplayPDF : ContentPage
    {
        public ResourcesReadDisplayPDF(Document doc, string url)
        {
            InitializeComponent();
            // Each page instance gets its own view model, built from this constructor's arguments.
            BindingContext = new ResourcesReadDisplayPDFViewModel(doc,url);
        }
    }
}
