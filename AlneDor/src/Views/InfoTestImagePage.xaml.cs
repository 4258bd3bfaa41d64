/*
 * Defines a diagnostics tab page that, once its XAML components load, titles itself DIAGNOSTICS
 * with the TabInfo icon.
 */
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoTestImagePage : BaseContentPage
    {
        public InfoTestImagePage()
        {
            InitializeComponent();
            Title = "DIAGNOSTICS";
            Icon = "TabInfo";
        }
    }
}
