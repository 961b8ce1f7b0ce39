/*
 * Builds a data template that turns each bound item into a three-row grid: the item's Name on top,
 * a small rounded marker in the middle and its Value below. The text and marker colors come from
 * the AppMainBackgroundColor resource.
 */
using Cyvito.Pages.Abstract;
using Cyvito.UserControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using MagicGradients;

namespace Cyvito.Pages {
  public partial class NORRAROBuyTicketPage : MainTemplatePage {

    private DataTemplate CreateStepTemplate() {
      // The factory lambda runs once per displayed item, so each item gets its own grid and
      // controls rather than sharing instances.
      return new DataTemplate(() => {
        // The 10-unit middle column and row make cell (1,1) a 10x10 square, and the equal star
        // columns on either side keep it centered.
        var grid = new Grid {
          ColumnDefinitions = {
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = 10 },
            new ColumnDefinition { Width = GridLength.Star }
          },
          RowDefinitions = {
            new RowDefinition { Height = 35 },
            new RowDefinition { Height = 10 },
            new RowDefinition { Height = 35 }
          }
        };

        var nameLabel = new Label {
          FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
          FontAttributes = FontAttributes.Bold,
          HorizontalOptions = LayoutOptions.Center,
          VerticalOptions = LayoutOptions.Center,
          LineBreakMode = LineBreakMode.TailTruncation
        };
        Grid.SetColumn(nameLabel, 0);
        // Spanning all three columns centers the name across the full width instead of squeezing
        // it into the 10-unit middle cell.
        Grid.SetColumnSpan(nameLabel, 3);
        Grid.SetRow(nameLabel, 0);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        // A dynamic resource reference picks up later changes to the resource value.
        nameLabel.SetDynamicResource(Label.TextColorProperty, "AppMainBackgroundColor");
        grid.Children.Add(nameLabel);

        var divider = new Frame {
          CornerRadius = 5f
        };
        Grid.SetColumn(divider, 1);
        Grid.SetRow(divider, 1);
        divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppMainBackgroundColor");
        grid.Children.Add(divider);

        var valueLabel = new Label {
          FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
          FontAttributes = FontAttributes.Bold,
          HorizontalOptions = LayoutOptions.Center,
          VerticalOptions = LayoutOptions.Center,
          LineBreakMode = LineBreakMode.TailTruncation
        };
        Grid.SetColumn(valueLabel, 0);
        Grid.SetColumnSpan(valueLabel, 3);
        Grid.SetRow(valueLabel, 2);
        // The bottom label mirrors the top one, binding to each item's Value instead of its Name.
        valueLabel.SetBinding(Label.TextProperty, "Value");
        valueLabel.SetDynamicResource(Label.TextColorProperty, "AppMainBackgroundColor");
        grid.Children.Add(valueLabel);

        return grid;
      });
    }
  }

}
