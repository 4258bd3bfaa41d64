/*
 * Button stretched to fill its row's width, with a black border of radius 5 and width 0. It holds
 * an Expand flag and an associated ContentView; setting Expand only stores the value.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
    public class AccordionButton : Button
    {
        private bool mExpand;

        public AccordionButton()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;

            BorderColor = Color.Black;
            BorderRadius = 5;
            BorderWidth = 0;
        }

        public bool Expand
        {
            get { return mExpand; }
            set
            {
                mExpand = value;

            }
        }

        public ContentView AssosiatedContent
        {
            get;
            set;
        }
    }
}
