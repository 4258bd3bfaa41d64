/*
 * Backs a tab with a single command: tapping the bound link runs OnCreateAccountLink, which parses
 * a fixed registration page URI and hands it to Device.OpenUri to open outside the app.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using System.Windows.Input;

namespace AlneDor.ViewModel {
    public class InfoCreateAccountViewModel : BaseViewModel {

        public ICommand OnCreateAccountLinkTapped { get; set; }
        public InfoCreateAccountViewModel() {
            Title = "Create Account";
            Icon = "TabInfo";
            OnCreateAccountLinkTapped = new Command(async () => await OnCreateAccountLink());
        }
        public async Task OnCreateAccountLink() {
            Device.OpenUri(new Uri("https://www.org-site.example/Register.aspx"));

        }

    }
}
