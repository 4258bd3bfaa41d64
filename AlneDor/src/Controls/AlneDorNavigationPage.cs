/*
 * Navigation page that gives its bar a fixed background color and white text.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
    public class AlneDorNavigationPage : NavigationPage
    {
        public AlneDorNavigationPage(Page root) : base(root)
        {
            Init();
        }

        public AlneDorNavigationPage()
        {
            Init();
        }

        /// <summary>
        /// Both constructors call this, so the bar is styled the same whichever way the page is
        /// built.
        /// </summary>
        void Init()
        {
            BarBackgroundColor = Color.FromHex("#06656b");
            BarTextColor = Color.White;
        }
    }
}
