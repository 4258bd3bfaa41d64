/*
 * Grid row that shows one ChecklistItems entry as a checkbox image followed by its text. Setting a
 * binding context fills in the text and picks the checked or unchecked image. Tapping the row
 * publishes the bound item as a "CheckItem" message. A "SetIconSource" message sent from elsewhere
 * refreshes the image when it concerns this row's item. The binding context must be a
 * ChecklistItems, since each of these paths casts it.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Image = Xamarin.Forms.Image;
using AlneDor.Model;
using AlneDor.Helpers;

namespace AlneDor.Controls
{
    public class DefaultTemplate : Grid
    {
        Image icon;
        Label text;

        public DefaultTemplate()
        {
                        
            Padding = new Thickness(15, 5, 15, 5);
            
            icon = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };

            text = new Label();
            text.Margin = new Thickness(10,0,0,0);
            text.HorizontalTextAlignment = TextAlignment.Start;
            text.VerticalTextAlignment = TextAlignment.Center;

            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            this.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });


            Children.Add(icon, 0, 0);
            Children.Add(text, 1, 0);

            // The tap action receives the tapped view, which is this grid, so its BindingContext
            // is the bound checklist item.
            GestureRecognizers.Add(
                new TapGestureRecognizer(new Action<Xamarin.Forms.View>((args) =>
                {

                    // BindingContext is typed object, so the message goes out with sender type
                    // object; only subscribers registered for object and "CheckItem" receive it.
                    MessagingCenter.Send(args.BindingContext, "CheckItem");
                    return;
                })));


            text.TextColor = Color.Black;

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                text.FontSize = 18;
                icon.HeightRequest = 20;
                icon.WidthRequest = 20;
            }

            // Every row receives this message, so the Id comparison limits the refresh to the row
            // bound to the changed item. The null source argument accepts the message from any
            // sender, and a row with no binding context never matches.
            MessagingCenter.Subscribe<ChecklistItems>(this, "SetIconSource", (changedItem) =>
            {
                ChecklistItems shownItem = (ChecklistItems)this.BindingContext;

                if (changedItem.Id == shownItem?.Id)
                {
                    setImage(changedItem);
                }
                return;

            },null);
        }

        private void setImage(ChecklistItems context)
        {
            if (context.isChecked)
            {
                icon.Source = Constants.checkedString;
            }
            else
            {
                icon.Source = Constants.uncheckedString;
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == BindingContextProperty.PropertyName && BindingContext != null)
            {

                ChecklistItems itemContext = (ChecklistItems)BindingContext;
                text.Text = itemContext.text;
                if (itemContext.isChecked)
                {
                    icon.Source = Constants.checkedString;
                }
                else
                {
                    icon.Source = Constants.uncheckedString;
                }
            }
        }
    }
}
