/*
 * Builds two static list-cell templates for the ticket purchase page: one for a ticket price row
 * and one for a store row. Each template's factory lambda creates fresh controls for every cell,
 * bound by property name to that cell's item. The text colors come from fields of the partial page
 * class.
 */
using Cyvito.Behaviors;
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.UserControls;
using Cyvito.ViewModels;
using Xamarin.Forms;

namespace Cyvito.Pages
{
    public partial class NORRAROBuyTicketPage : MainTemplatePage
    {
        private static DataTemplate CreateTicketPriceTemplate()
        {
            // The lambda runs once per realized cell, so each row gets its own controls; a single
            // view cannot have two parents and so cannot be shared across cells.
            return new DataTemplate(() =>
            {
                // The star column takes all leftover width and the auto column sizes to the price
                // text, so the price stays right-aligned while the name fills the rest; the fixed
                // 60 height keeps every row the same size.
                var grid = new Grid
                {
                    ColumnSpacing = 10,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = 60 }
                    }
                };

                var nameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    TextColor = DarkTextColor,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(nameLabel, 0);
                // Bindings resolve by name against each cell's binding context, so the item type
                // must expose Name and PriceStr, and a renamed property is not caught at compile
                // time.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                grid.Children.Add(nameLabel);

                var priceLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    TextColor = PriceTextColor,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(priceLabel, 1);
                priceLabel.SetBinding(Label.TextProperty, "PriceStr");
                grid.Children.Add(priceLabel);

                return new ViewCell { View = grid };
            });
        }

        private static DataTemplate CreateStoreTemplate()
        {
            return new DataTemplate(() =>
            {
                var outerStack = new StackLayout();

                // The top and bottom margins of 10 give the store row its vertical spacing, since
                // the cell sets no row height.
                var rowStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Margin = new Thickness(0, 10, 0, 10)
                };

                var iconLabel = new CustomLabel
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = DarkTextColor,
                    Margin = new Thickness(0, 3, 5, 0)
                };
                iconLabel.SetValue(CustomLabel.TextProperty, "store");
                iconLabel.Behaviors.Add(new JamFontBehavior());
                rowStack.Children.Add(iconLabel);

                var nameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = DarkTextColor,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name");
                rowStack.Children.Add(nameLabel);

                outerStack.Children.Add(rowStack);

                return new ViewCell { View = outerStack };
            });
        }
    }
}
