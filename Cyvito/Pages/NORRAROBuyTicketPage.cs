/*
 * Builds Xamarin.Forms list cells in code. One cell shows an item's Name, one shows its LineName
 * after an icon, and one is a group header showing Key. Each CreateCell call builds a new
 * ViewCell. Its labels bind by property path, so they show whichever item becomes the cell's
 * BindingContext.
 */
using Cyvito.Behaviors;
using Cyvito.UserControls;
using Xamarin.Forms;
namespace Cyvito.Pages {
    public partial class NORRAROBuyTicketPage : Cyvito.Pages.Abstract.MainTemplatePage {
        private sealed partial class NameCell {
            internal object CreateCell() {
                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.FontSize = 22d;
                nameLabel.VerticalOptions = LayoutOptions.Center;
                // Tail truncation keeps a long name on one line, cut off with an ellipsis, instead
                // of wrapping and making the row taller.
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;

                // The horizontal row with 10-unit spacing holds only the name label here, so the
                // spacing has no visible effect until more children are added.
                var row = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d
                };
                row.Children.Add(nameLabel);

                return new ViewCell { View = row };
            }
        }
        private sealed class LineCell {
            internal object[] parentValues;
            internal NORRAROBuyTicketPage root;
            public LineCell () {
            }
            internal object CreateCell() {
                // The 10-unit top and bottom margins add 20 units to each line row's height,
                // spacing the rows apart.
                var row = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d,
                    Margin = new Thickness(0d, 10d, 0d, 10d)
                };

                var directionIcon = new CustomLabel();
                directionIcon.SetValue(CustomLabel.TextProperty, "direction");
                directionIcon.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, directionIcon));
                directionIcon.SetValue(Label.TextColorProperty, DarkTextColor);
                // The 3-unit top margin shifts the icon down, and the 5-unit right margin plus the
                // row's 10-unit spacing keeps a 15-unit gap before the line name.
                directionIcon.SetValue(View.MarginProperty, new Thickness(0d, 3d, 5d, 0d));
                directionIcon.Behaviors.Add(new JamFontBehavior());
                row.Children.Add(directionIcon);

                var lineLabel = new Label();
                Grid.SetColumn(lineLabel, 0);
                lineLabel.SetBinding(Label.TextProperty, "LineName");
                lineLabel.FontSize = Device.GetNamedSize(NamedSize.Large, lineLabel);
                lineLabel.TextColor = DarkTextColor;
                lineLabel.LineBreakMode = LineBreakMode.TailTruncation;
                row.Children.Add(lineLabel);

                // The cell's view is this outer StackLayout rather than the row itself.
                var container = new StackLayout();
                container.Children.Add(row);

                return new ViewCell { View = container };
            }
        }
        private sealed class GroupHeaderCell {
            internal object[] parentValues;
            internal NORRAROBuyTicketPage root;
            public GroupHeaderCell () {
            }
            internal object CreateCell() {
                // The single Auto column takes the label's width, and the fixed 60-unit row gives
                // every header the same height whatever the title font size.
                var grid = new Grid {
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },
                    RowDefinitions = { new RowDefinition { Height = new GridLength(60d) } }
                };

                var keyLabel = new Label();
                Grid.SetColumn(keyLabel, 0);
                keyLabel.SetBinding(Label.TextProperty, "Key");
                keyLabel.FontSize = Device.GetNamedSize(NamedSize.Title, keyLabel);
                keyLabel.TextColor = DarkTextColor;
                keyLabel.HorizontalOptions = LayoutOptions.Start;
                keyLabel.VerticalOptions = LayoutOptions.Center;
                // The 20-unit left margin indents the header text from the cell edge.
                keyLabel.Margin = new Thickness(20d, 0d, 0d, 0d);
                keyLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(keyLabel);

                return new ViewCell { View = grid };
            }
        }
        private sealed partial class adz {
            internal object[] parentValues;
            internal NORRAROBuyTicketPage root;
            public adz () {
            }
        }
    }
}
