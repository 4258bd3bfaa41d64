/*
 * Assembles an iOS tab bar of five tabs, each wrapping its page in AlneDorNavigationPage with home
 * first, and copies the selected tab's title onto the tabbed page itself. Home and resources are
 * also held in fields. When the events tab is selected, the change handler uses a shared constant
 * instead of that tab's own title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlneDor.Controls;
using System;
using AlneDor.Helpers;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iOSTabbedPage : TabbedPage
    {
        private readonly NavigationPage tabHomePage;
        private readonly NavigationPage tabResourcesPage;
        public iOSTabbedPage()
        {
            InitializeComponent();
            tabHomePage = new AlneDorNavigationPage(new AlneDorMainAndroidPage()) { Title = "HOME", Icon = "TabHome" };
            tabResourcesPage = new AlneDorNavigationPage(new ResourcesPage()) { Title = "RESOURCES", Icon = "TabResources" };
            Children.Add(tabHomePage);
            Children.Add(tabResourcesPage);
            Children.Add(new AlneDorNavigationPage(new TipsPage()) { Title = "TIPS", Icon = "TabTips" });
            Children.Add(new AlneDorNavigationPage(new EventsPage()) { Title = "EVENTS", Icon = "TabEvents" });
            Children.Add(new AlneDorNavigationPage(new InfoPage()) { Title = "INFO", Icon = "TabInfo" });

            CurrentPageChanged += CurrentPageHasChanged;
            CurrentPage = Children[0];
        }

        public void SwitchToHomeTab() 
        {
            // Index 0 is the home tab because it is added first in the constructor.
            CurrentPage = Children[0];
        }

        protected void CurrentPageHasChanged(object sender, System.EventArgs e)
        {
            if(CurrentPage != null)
            {
                // The as-cast yields null for a tab that is not a NavigationPage, so such a tab
                // falls through to its own Title.
                if ((CurrentPage as NavigationPage)?.RootPage is EventsPage)
                {
                    Title = Constants.EventsTitle;
                }
                else
                {
                    Title = CurrentPage.Title;
                }
            }
        }
    }
}
