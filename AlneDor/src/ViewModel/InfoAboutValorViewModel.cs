/*
 * Exposes a bindable command that opens the VALOR Initiative page on the BJA website in the system
 * browser. A failure to open the URI is reported to App Center Crashes, tagged with the page and
 * the attempted action, and is not shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AlneDor.View;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using System.Threading.Tasks;

namespace AlneDor.ViewModel
{
    public class InfoAboutValorViewModel : BaseViewModel
    {
        public ICommand OnVALORInitiativeTapped { get; set; }

        public InfoAboutValorViewModel()
        {
            Title = "VALOR Initiative";
            Icon = "TabInfo";
            // OnVALORInitiative contains no await and runs synchronously; the async lambda only
            // adapts it to Command.
            OnVALORInitiativeTapped = new Command(async () => await OnVALORInitiative());
        }

        public async Task OnVALORInitiative()
        {
            try
            {
                Device.OpenUri(new Uri("https://www.bja.gov/programs/valor.html"));
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>
                {
                    { "Page", "Info: About VALOR" },
                    { "Trying to", "Launch the VALOR Initiative page on the BJA website in the system browser" }
                };

                // The exception is recorded and not rethrown, so a failed tap ends without any
                // message.
                Crashes.TrackError(ex, properties);
            }
        }
    }
}
