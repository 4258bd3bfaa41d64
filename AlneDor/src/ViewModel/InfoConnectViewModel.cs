/*
 * Backs a tab of contact and social links. Each of five commands, bound to a tappable element in
 * the view, calls a handler that asks the platform to open one fixed URI: either a mail address or
 * a web page. The handlers share no state and can run in any order or repeatedly.
 */
using System;

using System.Threading.Tasks;

using Xamarin.Forms;
using System.Windows.Input;

namespace AlneDor.ViewModel {
    public class InfoConnectViewModel : BaseViewModel {

        public ICommand OnContactUsTapped { get; set; }
        public ICommand OnFacebookTapped { get; set; }
        public ICommand OnTwitterTapped { get; set; }
        public ICommand OnWebsiteTapped { get; set; }
        public ICommand OnBJATapped { get; set; }

        /// <summary>
        /// Sets the tab caption and icon name, then creates every command here, so each one exists
        /// before a view binds to it.
        /// </summary>
        public InfoConnectViewModel() {
            Title = "Connect";
            Icon = "TabInfo";
            OnContactUsTapped = new Command(async () => await OnContactUs());
            OnFacebookTapped = new Command(async () => await OnFacebook());
            OnTwitterTapped = new Command(async () => await OnTwitter());
            OnWebsiteTapped = new Command(async () => await OnWebsite());
            OnBJATapped = new Command(async () => await OnBJA());
        }

        public async Task OnContactUs() {
            try {
                // The mailto scheme passes the address to the mail app the device has registered.
                // The fixed string is parsed into a Uri again on every tap.
                Device.OpenUri(new Uri("mailto:info@org-site.example"));
            }
            catch (Exception ex) {
                throw ex;
            }
        }


        public async Task OnFacebook() {
            try {
                Device.OpenUri(new Uri("https://www.facebook.com/exampleorg"));
            }
            catch (Exception ex) {
                throw ex;
            }
        }


        public async Task OnTwitter() {
            try {
                Device.OpenUri(new Uri("https://twitter.com/exampleorg"));
            }
            catch (Exception ex) {
                throw ex;
            }
        }


        public async Task OnWebsite() {
            try {
                Device.OpenUri(new Uri("https://www.org-site.example"));
            }
            catch (Exception ex) {
                throw ex;
            }
        }


        public async Task OnBJA() {
            try {
                Device.OpenUri(new Uri("https://www.bja.gov"));
            }
            catch (Exception ex) {
                throw ex;
            }
        }

    }
}
