/*
 * Builds the ViewCell for one history row. An outer grid holds a top-up or write-off glyph and, in
 * its third column, an inner grid with date, description and amount text beside ticket and
 * context-menu glyphs. Every shown value comes from string-named bindings on the cell's
 * BindingContext, so a renamed item property leaves its element blank or at its default rather
 * than failing to compile. Theme colors are dynamic resources, so a theme switch restyles rows
 * already built. Both tap targets run the same ContextCommand.
 */
using System;
using System.Threading.Tasks;
using Cyvito.Pages.Abstract;
using Cyvito.UserControls;
using Xamarin.Forms;

namespace Cyvito.Pages
{
    public partial class HistoryPage : MainTemplatePage
    {
        /// <summary>
        /// Builds one history row; the page's DataTemplate calls it for each entry.
        /// </summary>
        private object CreateHistoryCell()
        {
            //The Ui template
            {
				// A new cell and view tree is built on every call; nothing here is shared between
				// rows.
				var cell = new ViewCell();
				// Only the third column (Star) takes remaining width. The glyphs are never given a
				// column, so they sit in column 0, and column 1 holds nothing.
				var grid = new Grid()
				{
					Margin = new Thickness(0, 5, 0, 5),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					},
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					}
				};

				// The text is a glyph name that JamFontBehavior renders as an icon at 30pt.
				var topUpIcon = new CustomLabel
				{
					Text = "plus-circle",
                    FontSize = 30,
					VerticalOptions = LayoutOptions.Center,
					Behaviors = { new Behaviors.JamFontBehavior() }
				};

				topUpIcon.SetDynamicResource(Label.TextColorProperty, "ThemeMainAccentColor");
				// The negative vertical margins keep the 30pt glyph from adding that much height
				// to the row it shares with the inner grid; Device.OnPlatform picks the Thickness
				// for the running platform.
				topUpIcon.Margin = Device.OnPlatform(
					iOS: new Thickness(10, -10, 10, -10),
					Android: new Thickness(10, -5, 10, -10),
					WinPhone: new Thickness(0));

				// The top-up and write-off glyphs share one cell of the grid, so these two
				// visibility bindings decide which one appears.
				topUpIcon.SetBinding(Label.IsVisibleProperty, "IsTopup");

				grid.Children.Add(topUpIcon);

				var writeOffIcon = new CustomLabel
				{
					Text = "minus-circle",
					FontSize = 30,
					VerticalOptions = LayoutOptions.Center,
					Behaviors = { new Behaviors.JamFontBehavior() }
				};

				writeOffIcon.SetDynamicResource(Label.TextColorProperty, "ThemeMainAccentColor");
				writeOffIcon.Margin = Device.OnPlatform(
					iOS: new Thickness(10, -10, 10, -10),
					Android: new Thickness(10, -5, 10, -10),
					WinPhone: new Thickness(0));

				// IsVisibleProperty here is the static VisualElement field inherited by the page,
				// the same property as Label.IsVisibleProperty.
				writeOffIcon.SetBinding(IsVisibleProperty, "IsWriteOff");

				grid.Children.Add(writeOffIcon);

				// Fixed rows of 15, 60 and 15 give the inner grid a height of 90. Counting the
				// outer 5+5 margin, each row is 100 high however long its text is.
				var rootInnerGrid = new Grid()
				{
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(30) },
						new ColumnDefinition { Width = new GridLength(40) }
					},
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(15) },
						new RowDefinition { Height = new GridLength(60)},
						new RowDefinition { Height = new GridLength(15) }
					}
				};

				// Places the inner grid in the outer grid's Star column, after the two Auto
				// columns.
				rootInnerGrid.SetValue(Grid.ColumnProperty, 2);

				// The date uses a fixed grey rather than a theme resource, so it stays the same
				// when the theme changes.
				var date = new Label
				{
					FontSize = 13,
					TextColor = Color.FromRgb(151, 151, 151),
					Margin = new Thickness(0)
				};

				date.SetValue(Grid.RowProperty, 0);
				date.SetBinding(Label.TextProperty, "DisplayDate");
				date.SetValue(Label.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
				date.SetValue(Label.VerticalOptionsProperty, LayoutOptions.Center);

				date.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);

				rootInnerGrid.Children.Add(date);

				var description = new Label
				{
					Margin = new Thickness(0),
					FontSize = 13
				};

				// The description wraps within the fixed 60-unit middle row instead of making the
				// row taller.
				description.SetValue(Grid.RowProperty, 1);
				description.SetBinding(Label.TextProperty, "Description");
				description.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
				description.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
				description.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
				description.SetValue(Label.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
				description.SetValue(Label.VerticalOptionsProperty, LayoutOptions.Center);

				rootInnerGrid.Children.Add(description);

				var amount = new Label
				{
					Margin = new Thickness(0),
					FontSize = 13
				};

				amount.SetValue(Grid.RowProperty, 2);
				// The third line shows DescriptionWithAmount, not a bare amount value.
				amount.SetBinding(Label.TextProperty, "DescriptionWithAmount");
				amount.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
				amount.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
				amount.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
				amount.SetValue(Label.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
				amount.SetValue(Label.VerticalOptionsProperty, LayoutOptions.Center);

				rootInnerGrid.Children.Add(amount);

				// The ticket glyph spans all three rows of the 30-wide column 1.
				var ticketIcon = new CustomLabel
				{
					Text = "document",
					FontSize = 30,
					Margin = new Thickness(0, 5, 0, 0),
					Behaviors = { new Behaviors.JamFontBehavior() }
				};

                // This assignment replaces the margin set in the initializer just above.
                ticketIcon.Margin = Device.OnPlatform(
                    iOS: new Thickness(0),
                    Android: new Thickness(0, 5, 0, 0),
                    WinPhone: new Thickness(0));

				ticketIcon.SetValue(Grid.ColumnProperty, 1);
				ticketIcon.SetValue(Grid.RowSpanProperty, 3);
				ticketIcon.SetBinding(IsVisibleProperty, "HasTicket");

				ticketIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
				ticketIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

				rootInnerGrid.Children.Add(ticketIcon);

				// A transparent BoxView serves only as a tap target over column 2 when the item
				// has a ticket.
				var clickableView = new BoxView()
				{
					BackgroundColor = Color.Transparent
				};

				clickableView.SetValue(Grid.ColumnProperty, 2);
				clickableView.SetValue(Grid.RowSpanProperty, 3);
				clickableView.SetBinding(IsVisibleProperty, "HasTicket");

				var ticketTapped = new TapGestureRecognizer();
				// The tap runs ContextCommand, the same command the context glyph uses below.
				ticketTapped.SetBinding(TapGestureRecognizer.CommandProperty, "ContextCommand");

				clickableView.GestureRecognizers.Add(ticketTapped);

				rootInnerGrid.Children.Add(clickableView);

				var contextIcon = new CustomLabel
				{
					Text = "more-vertical",
					FontSize = 30,
					Margin = new Thickness(0, 5, 0, 0),
					Behaviors = { new Behaviors.JamFontBehavior() }
				};

				// The context glyph shares column 2 with the tap area. Being added after it, the
				// glyph sits on top and receives its own taps.
				contextIcon.SetValue(Grid.ColumnProperty, 2);
				contextIcon.SetValue(Grid.RowSpanProperty, 3);
				contextIcon.Margin = Device.OnPlatform(
					iOS: new Thickness(0),
					Android: new Thickness(0, 5, 0, 0),
					WinPhone: new Thickness(0));
				// Its visibility is bound separately from HasTicket, so the glyph and the tap area
				// beneath it can show or hide independently.
				contextIcon.SetBinding(IsVisibleProperty, "IsContextMenuVisible");
				contextIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
				contextIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

				var contextTapped = new TapGestureRecognizer();
				contextTapped.SetBinding(TapGestureRecognizer.CommandProperty, "ContextCommand");

				contextIcon.GestureRecognizers.Add(contextTapped);

				rootInnerGrid.Children.Add(contextIcon);

				grid.Children.Add(rootInnerGrid);

				// Only the outer grid becomes the cell's view. The inner grid and all glyphs reach
				// the screen through it.
				cell.View = grid;

				return cell;
			}
        }
    }
}
