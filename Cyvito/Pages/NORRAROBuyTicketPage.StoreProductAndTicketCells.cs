/*
 * Builds list-cell layouts and ticket views in code for the page. The store cell puts a fixed icon
 * label beside the bound store name. The product cell lays out the bound name and price in a
 * two-column grid. Each cell binds to properties of whatever item becomes its binding context. The
 * ticket factories each return a new Ticket_* view.
 */
using Cyvito.Behaviors;
using Cyvito.Models;
using Cyvito.UserControls;
using Cyvito.UserControls.Tickets;
using Cyvito.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    public partial class NORRAROBuyTicketPage : Abstract.MainTemplatePage
    {
        /// <summary>
        /// Shared by both cell builders, so store names and product names use the same text color.
        /// </summary>
        private static readonly Color DarkTextColor = Color.FromHex("#222222");
        private static readonly Color PriceTextColor = Color.FromHex("#35B86C");

        private static ViewCell CreateStoreCell()
        {
            var storeIcon = new CustomLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = DarkTextColor,
                Margin = new Thickness(0, 3, 5, 0)
            };
            // The text is set once, not bound, so every store row shows the same icon text, which
            // JamFontBehavior then renders.
            storeIcon.SetValue(CustomLabel.TextProperty, "store");
            storeIcon.Behaviors.Add(new JamFontBehavior());

            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = DarkTextColor,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetColumn(nameLabel, 0);
            // The name comes from each row's binding context, and tail truncation keeps a long
            // name on one line.
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = new Thickness(0, 10, 0, 10),
                Children = { storeIcon, nameLabel }
            };

            return new ViewCell
            {
                View = new StackLayout
                {
                    Children = { row }
                }
            };
        }

        private static ViewCell CreateProductCell()
        {
            // The string converters parse the same syntax XAML uses. "*,Auto" lets the name take
            // the leftover width while the price column fits its text, and the single row is fixed
            // at 60 units high.
            var grid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,Auto"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("60"),
                ColumnSpacing = 10
            };

            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = DarkTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(nameLabel, 0);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            grid.Children.Add(nameLabel);

            var priceLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = PriceTextColor,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(priceLabel, 1);
            // PriceStr is shown as given, with no converter or format applied here.
            priceLabel.SetBinding(Label.TextProperty, "PriceStr");
            grid.Children.Add(priceLabel);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Each call returns a fresh view typed as object, matching the Func&lt;object&gt; a
        /// Xamarin.Forms DataTemplate constructor accepts.
        /// </summary>
        private static object CreateTicket10()
        {
            return new Ticket_10();
        }

        private static object CreateTicket11()
        {
            return new Ticket_11();
        }

        private static object CreateTicket12()
        {
            return new Ticket_12();
        }

        private static object CreateTicket14()
        {
            return new Ticket_14();
        }

        private static object CreateTicket110()
        {
            return new Ticket_110();
        }

        private static object CreateTicket111()
        {
            return new Ticket_111();
        }

        private static object CreateTicket112()
        {
            // Like the other factories, this one shares no instance between calls.
            return new Ticket_112();
        }
    }
}
