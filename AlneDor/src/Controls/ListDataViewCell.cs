/*
 * Builds a list row that shows one blue label in a padded vertical stack, with the label's text
 * and class id bound to the row's item.
 */
using Xamarin.Forms;

namespace AlneDor.Controls
{
    public class ListDataViewCell : ViewCell
    {
        public ListDataViewCell()
        {
            var textLabel = new Label
            {
                Font = Font.SystemFontOfSize(NamedSize.Default),
                TextColor = Color.Blue,
            };

            // Paths resolve against the row's item, which the cell passes down to its view.
            textLabel.SetBinding(Label.TextProperty, new Binding("TextValue"));
            // DataValue goes on the label's ClassId and is not displayed.
            textLabel.SetBinding(ClassIdProperty, new Binding("DataValue"));

            var viewLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(12, 8),
            };

            viewLayout.Children.Add(textLabel);

            View = viewLayout;
        }
    }
}
