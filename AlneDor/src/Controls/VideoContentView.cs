/*
 * Content view that adds no behavior of its own to ContentView.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
    public class VideoContentView : ContentView
    {
        public VideoContentView()
        {
        }
    }
}
