/*
 * Page that loads its XAML layout, then sets its title to INFO and its tab icon.
 */
using Xamarin.Forms;

namespace AlneDor.Views
{
    public partial class ProfilePage : BaseContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
            Title = "INFO";
            Icon = "TabInfo";


        }
    }
}
