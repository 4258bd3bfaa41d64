using Xamarin.Forms;

namespace AlneDor.Controls
{
    /// <summary>
    /// Plain data for one accordion item. Its properties raise no change notifications, so set them
    /// before the item is shown. ContentItems holds a single View.
    /// </summary>
    public class AccordionSource
    {
        /// <summary>
        /// Header text of accordion item
        /// </summary>
        /// <value>The header text.</value>
        public string HeaderText { get; set; }

        /// <summary>
        /// Text color of header text item
        /// </summary>
        /// <value>The color of the header text.</value>
        public Color HeaderTextColor { get; set; }

        /// <summary>
        /// Background color of accordion item
        /// </summary>
        /// <value>The color of the header back ground.</value>
        public Color HeaderBackGroundColor { get; set; }

        /// <summary>
        /// Items to be loaded in content area of accordion item
        /// </summary>
        /// <value>The content items.</value>
        public Xamarin.Forms.View ContentItems { get; set; }
    }
}
