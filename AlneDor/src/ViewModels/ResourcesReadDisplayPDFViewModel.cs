/*
 * Holds the bindable values for a PDF reader page: the address to show, whether the document is
 * local and whether it needs sign-in, each raising its change notice when set.
 */
using System.Linq;
using AlneDor.Model;
using Xamarin.Forms;

namespace AlneDor.ViewModels
{
    public class ResourcesReadDisplayPDFViewModel : BaseViewModel
    {
        string _url;
        public string Url { get { return _url; } set { _url = value; OnPropertyChanged("Url"); } }

        bool _local;
        public bool Local { get { return _local; } set { _local = value; OnPropertyChanged("Local"); } }

        bool _login;
        public bool Login { get { return _login; } set { _login = value; OnPropertyChanged("Login"); } }



        public ResourcesReadDisplayPDFViewModel(Document doc, string url)
        {
            Title = "Display PDF";
            Local = doc.IsLocal;
            Login = doc.fileRequiresLogin;
            // The passed url is used only when the document is flagged local; otherwise the first
            // On_Demand file's url is used, or null when none exists.
            Url = Local? url: doc?.file?.FirstOrDefault(x => x.locationTypeID == (int)DocumentTypeEnum.On_Demand)?.url;
        }
    }
}
