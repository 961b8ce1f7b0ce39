/*
 * Builds the Xamarin.Forms data templates the ticket purchase page uses to turn bound items into
 * views. The five ticket templates each create a new ticket control per item, while the cell
 * templates build list cells whose labels bind to an item's IconName and Name properties. The
 * icon-and-name cell uses the page's DarkTextColor, and both plain name templates share one
 * centered-cell builder.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using PanCardView.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using PanCardView.Enums;
using Xamarin.CommunityToolkit.Converters;
using Cyvito.Behaviors;
using Cyvito.UserControls;
using Cyvito.UserControls.Tickets;

namespace Cyvito.Pages{
    public partial class NORRAROBuyTicketPage : MainTemplatePage
    {
        private static DataTemplate CreateTicket21Template()
        {
            // The lambda runs once per displayed item, so each item gets its own Ticket_21
            // instance rather than sharing one view.
            return new DataTemplate(() => new Ticket_21());
        }

        private static DataTemplate CreateTicket31Template()
        {
            return new DataTemplate(() => new Ticket_31());
        }

        private static DataTemplate CreateTicket41Template()
        {
            return new DataTemplate(() => new Ticket_41());
        }

        private static DataTemplate CreateTicket51Template()
        {
            return new DataTemplate(() => new Ticket_51());
        }

        private static DataTemplate CreateTicket61Template()
        {
            return new DataTemplate(() => new Ticket_61());
        }

        private static DataTemplate CreateIconNameCellTemplate()
        {
            return new DataTemplate(() =>
            {
                // The icon text comes from IconName and is drawn by the JamFontBehavior added
                // below; the right margin of 5 adds to the row spacing of 10 before the name.
                var iconLabel = new CustomLabel
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = DarkTextColor,
                    Margin = new Thickness(0, 3, 5, 0)
                };
                iconLabel.SetBinding(CustomLabel.TextProperty, "IconName");
                iconLabel.Behaviors.Add(new JamFontBehavior());

                var nameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = DarkTextColor
                };
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name");

                // A horizontal row puts the icon to the left of the name, with 10 units of space
                // above and below each cell's content.
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Margin = new Thickness(0, 10, 0, 10)
                };
                row.Children.Add(iconLabel);
                row.Children.Add(nameLabel);

                var container = new StackLayout();
                container.Children.Add(row);

                return new ViewCell { View = container };
            });
        }

        private static DataTemplate CreateNameCellTemplate()
        {
            // Both this and the alternate template use the same builder, so their cells look
            // alike.
            return new DataTemplate(CreateCenteredNameCell);
        }

        private static DataTemplate CreateAlternateNameCellTemplate()
        {
            return new DataTemplate(CreateCenteredNameCell);
        }

        /// <summary>
        /// Returns object to match the Func&lt;object&gt; that the DataTemplate constructor takes.
        /// </summary>
        private static object CreateCenteredNameCell()
        {
            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            // A single 90-unit row fixes the cell's height, and the bold name is centered in it
            // both ways.
            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = 90 } }
            };
            grid.Children.Add(nameLabel);

            return new ViewCell { View = grid };
        }
    }
}
