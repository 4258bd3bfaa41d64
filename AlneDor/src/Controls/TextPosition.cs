/*
 * Lists three horizontal placements for text: centered, left or right.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
    public enum TextPosition
    {
        Center, Left, Right
    }
}
