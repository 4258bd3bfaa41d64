/*
 * Declares a Label subtype with an empty constructor.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
    public class CustomFontLabel : Label
    {
        public CustomFontLabel()
        {
        }
    }
}
