/*
 * Builds a collapsible section: a horizontal header with an icon and a title sits above a content
 * stack that holds one view per ItemsSource item, each made from the template given to the
 * constructor. Setting ItemsSource rebuilds the content, and setting Title or ImageIcon rewrites
 * the header. Tapping the header either hides the content at zero height or shows it at 70 units
 * per child. The tap also stores the new state in the bound ChecklistSections' show flag and sends
 * that object with "SaveSection". A new binding context whose show is true opens the section
 * already expanded.
 */
using AlneDor.Model;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;
using System.Collections;
using System.Runtime.CompilerServices;

namespace AlneDor.Controls
{
    public class AccordionSectionView : StackLayout
    {
        /// <summary>
        /// Chooses the direction of the next toggle, and is also set by OnPropertyChanged when a
        /// saved open state is restored.
        /// </summary>
        public bool _isExpanded;
        /// <summary>
        /// Starts at zero height, so the section appears collapsed until it is toggled or restored.
        /// </summary>
        public StackLayout _content = new StackLayout { HeightRequest = 0 };
        Color _headerColor = Color.FromHex("#17388a");
        ImageSource _arrowRight = ImageSource.FromFile("ic_keyboard_arrow_right_white_24dp.png");
        ImageSource _arrowDown = ImageSource.FromFile("ic_keyboard_arrow_down_white_24dp.png");
        StackLayout _header = new StackLayout();
        Image _headerIcon = new Image { VerticalOptions = LayoutOptions.Center };
        Label _headerTitle = new Label { TextColor = Color.White, VerticalTextAlignment = TextAlignment.Center, HeightRequest = 50 };

        DataTemplate _template;

        /// <summary>
        /// The change callback rebuilds the content views whenever a different list is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IList), typeof(AccordionSectionView), null, BindingMode.TwoWay, null, PopulateList);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(AccordionSectionView), null, BindingMode.OneWay, null, ChangeTitle);

        /// <summary>
        /// Shares the ChangeTitle callback with Title, so changing either one rewrites both the
        /// label text and the icon source.
        /// </summary>
        public static readonly BindableProperty ImageIconProperty =
            BindableProperty.Create("ImageIcon", typeof(string), typeof(AccordionSectionView), null, BindingMode.OneWay, null, ChangeTitle);

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string ImageIcon
        {
            get { return (string)GetValue(ImageIconProperty); }
            set { SetValue(ImageIconProperty, value); }
        }


        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public AccordionSectionView(DataTemplate itemTemplate, ContentView parent)
        {

            _headerTitle.BackgroundColor = _headerColor;
            _headerTitle.Font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold);
            _headerIcon.Source = _arrowRight;
            _header.BackgroundColor = _headerColor;
            _header.Orientation = StackOrientation.Horizontal;
            _header.Children.Add(_headerIcon);
            _header.Children.Add(_headerTitle);
            _headerIcon.Margin = new Thickness(15,0,0,0);
            _headerTitle.Margin = new Thickness(12,0,20,0);

            // Zero spacing keeps the content directly under the header with no gap.
            Spacing = 0;
            Children.Add(_header);
            Children.Add(_content);
            _template = itemTemplate;

            _content.BackgroundColor = Color.FromHex("#708df1dd");

            // The tap calls ToggleSection, which reads the header's inherited binding context
            // itself rather than this parameter.
            _header.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(ToggleSection),
                    CommandParameter = _header.BindingContext
                });
        }

        async void ToggleSection(object args)
        {
            // The header inherits this view's binding context, which has to be a ChecklistSections
            // for this cast.
            var section = (ChecklistSections)_header.BindingContext;
            if (_isExpanded)
            {
                _content.HeightRequest = 0;
                _content.IsVisible = false;
                _isExpanded = false;
                section.show = false;
            }
            else
            {
                // Each child gets 70 units, so four item views give a height of 280.
                _content.HeightRequest = _content.Children.Count * 70;
                _content.IsVisible = true;
                _isExpanded = true;
                section.show = true;
            }

            // Sent after show is updated, so subscribers receive the section in its new state.
            MessagingCenter.Send(section, "SaveSection");
        } 

        private void ChangeTitle()
        {
            _headerTitle.Text = Title;
            _headerIcon.Source = ImageIcon;
        }

        /// <summary>
        /// Clears first so reassigning the list replaces the views instead of appending to them.
        /// The template's content has to be a View for the cast below.
        /// </summary>
        private void PopulateList()
        {
            _content.Children.Clear();

            foreach (object item in ItemsSource)
            {
                Xamarin.Forms.View content = (Xamarin.Forms.View)_template.CreateContent();
                content.BindingContext = item;
                _content.Children.Add(content);
            }
        }

        /// <summary>
        /// Callback for both Title and ImageIcon. It skips the refresh when the old and new values
        /// are the same reference.
        /// </summary>
        static void ChangeTitle(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            AccordionSectionView accordionSectionView = (AccordionSectionView)bindable;
            accordionSectionView.ChangeTitle();
        }

        static void PopulateList(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            AccordionSectionView accordionSectionView = (AccordionSectionView)bindable;
            accordionSectionView.PopulateList();
        }

        /// <summary>
        /// Restores the expanded state when the binding context changes. It reads the properties
        /// named "show" and "items" by reflection, so any context with a bool show and an IList
        /// items works. When show is false, the current layout is left as it is. For example, three
        /// items give a height of 210.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == BindingContextProperty.PropertyName)
            {
                if (BindingContext != null)
                {
                    if (!(bool)BindingContext.GetType().GetProperty("show").GetValue(BindingContext, null))
                        return;
                    IList items = (IList)BindingContext.GetType().GetProperty("items").GetValue(BindingContext, null);
                    _content.HeightRequest = items.Count * 70;

                    _content.IsVisible = true;
                    _isExpanded = true;
                }
            }
        }
    }
}
