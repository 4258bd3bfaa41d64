/*
 * Fills the slide-out menu list with five fixed entries and, when the user picks one, asks the
 * MasterMenu passed to the constructor to navigate to that entry's MenuType.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using AlneDor.Model;

namespace AlneDor.Views
{
    public partial class MenuPage : ContentPage
    {
        MasterMenu root;
        List<HomeMenuItem> menuItems;
        /// <summary>
        /// This parameterless constructor only loads the XAML; without a root, no menu items or
        /// selection handler are set up.
        /// </summary>
        public MenuPage()
        {
            InitializeComponent();
        }

        public MenuPage(MasterMenu root)
        {
            this.root = root;
            InitializeComponent();
            if (App.IsWindows10 == false)
            {
                ListViewMenu.BackgroundColor = Color.FromRgb(53, 94, 103);
            }

            BindingContext = new BaseViewModel()
            {
                Title = " ",
                Icon = "slideout.png"
            };

            ListViewMenu.ItemsSource = menuItems = new List<HomeMenuItem> {
            new HomeMenuItem { Title = "Tips", MenuType = MenuType.Tips, Icon = "Tips.png" },
            new HomeMenuItem { Title = "Events", MenuType = MenuType.Events, Icon = "Events.png" },
            new HomeMenuItem { Title = "Dashboard", MenuType = MenuType.Dashboard, Icon = "Home.png" },
            new HomeMenuItem { Title = "Resources", MenuType = MenuType.Media, Icon = "Media.png" },
            new HomeMenuItem { Title = "Settings", MenuType = MenuType.Profile, Icon = "Settings.png" },
            };

            // The first entry is selected before the handler is attached, so this initial
            // selection does not trigger navigation.
            ListViewMenu.SelectedItem = menuItems[0];
            ListViewMenu.ItemSelected += async (sender, e) =>
            {
                // Skips navigation when the selection has been cleared.
                if (ListViewMenu.SelectedItem == null)
                    return;

                await this.root.NavigateAsync(((HomeMenuItem)e.SelectedItem).MenuType);
            };
        }
    }
}
