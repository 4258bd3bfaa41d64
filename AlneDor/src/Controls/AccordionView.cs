using System.Collections;
using Xamarin.Forms;

namespace AlneDor.Controls
{
    /// <summary>
    /// Stack of AccordionSectionView, one per item of ItemsSource. Template makes each section;
    /// bindings set on it are applied to every section, whose items are drawn with the template
    /// given to the constructor.
    /// </summary>
    public class AccordionView : ContentView
    {
        readonly StackLayout _sections = new StackLayout { Spacing = 0 };

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IList), typeof(AccordionView), null, BindingMode.TwoWay, null, PopulateList);

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate Template { get; }

        public AccordionView(DataTemplate itemTemplate)
        {
            Template = new DataTemplate(() => new AccordionSectionView(itemTemplate, this));
            Content = _sections;
        }

        /// <summary>
        /// Rebuilds every section from Template, with the item as its binding context.
        /// </summary>
        private void PopulateList()
        {
            _sections.Children.Clear();

            foreach (object item in ItemsSource)
            {
                Xamarin.Forms.View section = (Xamarin.Forms.View)Template.CreateContent();
                section.BindingContext = item;
                _sections.Children.Add(section);
            }
        }

        static void PopulateList(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            ((AccordionView)bindable).PopulateList();
        }
    }
}
