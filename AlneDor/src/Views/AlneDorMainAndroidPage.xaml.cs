/*
 * Loads the dashboard layout from its XAML, then pushes a new announcements, checklist or blog
 * page onto the navigation stack when the matching item is tapped.
 */
using System;
using AlneDor.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlneDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlneDorMainAndroidPage : ContentPage
    {
        /// <summary>
        /// The XAML declares no title, so "Dashboard" comes from here.
        /// </summary>
        public AlneDorMainAndroidPage()
        {
            InitializeComponent();
            Title = "Dashboard";
        }

        /// <summary>
        /// Each tap builds a fresh page instance, so no page state carries over between visits.
        /// </summary>
        async void Announcements_Tapped(object sender, EventArgs e) => await Navigation.PushAsync(new AnnouncementsPage());

        async void Checklist_Tapped(object sender, EventArgs e) => await Navigation.PushAsync(new ChecklistPage());

        async void Blog_Tapped(object sender, EventArgs e) => await Navigation.PushAsync(new BlogPage());
    }
}
