/*
 * Builds the history page in code: a bound list under date, time and type filters, with a find
 * button.
 */
using MagicGradients;
using Cyvito.Behaviors;
using Cyvito.MarkupExtensions;
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GradientStop = MagicGradients.GradientStop;

namespace Cyvito.Pages
{
    public partial class HistoryPage : MainTemplatePage
    {
        /// <summary>
        /// Each date picker bounds the other, so the picked start date stays no later than the end
        /// date.
        /// </summary>
        private void InitializeComponent()
        {
            var itemTemplate = new DataTemplate(CreateHistoryCell);
            Resources = new ResourceDictionary();
            Resources.Add("itemTemplate", itemTemplate);

            var historyList = new CustomListView
            {
                Margin = new Thickness(0, 60, 0, 0),
                ItemTemplate = itemTemplate,
                HasUnevenRows = true
            };
            historyList.SetBinding(ListView.ItemsSourceProperty, "History");
            historyList.SetValue(CustomListView.SelectionDisabledProperty, true);
            historyList.SetBinding(CustomListView.SelectionCommandProperty, "HistoryItemSelect");

            var topFadeStart = new GradientStop();
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)topFadeStart).SetDynamicResource(GradientStop.ColorProperty, "AppMainBackgroundColor");
            topFadeStart.SetValue(GradientStop.OffsetProperty, new MagicGradients.Xaml.OffsetTypeConverter().ConvertFromInvariantString("0.75"));
            var topFadeEnd = new GradientStop();
            topFadeEnd.SetValue(GradientStop.ColorProperty, Color.Transparent);
            topFadeEnd.SetValue(GradientStop.OffsetProperty, new MagicGradients.Xaml.OffsetTypeConverter().ConvertFromInvariantString("1"));
            var topGradient = new LinearGradient();
            topGradient.Stops.Add(topFadeStart);
            topGradient.Stops.Add(topFadeEnd);
            var topGradients = new GradientCollection();
            topGradients.Gradients.Add(topGradient);
            var topGradientView = new GradientView();
            topGradientView.SetValue(GradientView.GradientSourceProperty, topGradients);

            // Start of the range
            var dateFromLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "HistoryPage_DateFromLabel" }.ProvideValue(null),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            dateFromLabel.FontSize = Device.GetNamedSize(NamedSize.Small, dateFromLabel);
            Grid.SetColumn(dateFromLabel, 0);

            var startDatePicker = new BorderlessDatepicker
            {
                Format = "d",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            startDatePicker.FontSize = Device.GetNamedSize(NamedSize.Small, startDatePicker);
            startDatePicker.SetBinding(DatePicker.DateProperty, "StartDate");
            startDatePicker.SetBinding(DatePicker.MaximumDateProperty, "EndDate");
            Grid.SetColumn(startDatePicker, 1);

            var startSeparator = new Label
            {
                Text = "|",
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            startSeparator.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
            Grid.SetColumn(startSeparator, 2);

            var startTimePicker = new BorderlessTimepicker
            {
                Format = "t",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            startTimePicker.FontSize = Device.GetNamedSize(NamedSize.Small, startTimePicker);
            startTimePicker.SetBinding(TimePicker.TimeProperty, "StartTime");
            Grid.SetColumn(startTimePicker, 3);

            var startIcon = new CustomLabel
            {
                FontSize = 30,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 5, 0, 0) : new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            startIcon.SetValue(CustomLabel.TextProperty, "calendar-alt");
            startIcon.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
            startIcon.Behaviors.Add(new JamFontBehavior());
            Grid.SetColumn(startIcon, 4);

            var startGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            startGrid.Children.Add(dateFromLabel);
            startGrid.Children.Add(startDatePicker);
            startGrid.Children.Add(startSeparator);
            startGrid.Children.Add(startTimePicker);
            startGrid.Children.Add(startIcon);

            var startFrame = new Frame
            {
                CornerRadius = 5f,
                BorderColor = Color.Gray,
                Padding = new Thickness(10, 3),
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = startGrid
            };

            // End of the range
            var dateToLabel = new Label
            {
                Text = (string)new TranslateExtension { Text = "HistoryPage_DateToLabel" }.ProvideValue(null),
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            dateToLabel.FontSize = Device.GetNamedSize(NamedSize.Small, dateToLabel);
            Grid.SetColumn(dateToLabel, 0);

            var endDatePicker = new BorderlessDatepicker
            {
                Format = "d",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            endDatePicker.FontSize = Device.GetNamedSize(NamedSize.Small, endDatePicker);
            endDatePicker.SetBinding(DatePicker.DateProperty, "EndDate");
            endDatePicker.SetBinding(DatePicker.MinimumDateProperty, "StartDate");
            Grid.SetColumn(endDatePicker, 1);

            var endSeparator = new Label
            {
                Text = "|",
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            endSeparator.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
            Grid.SetColumn(endSeparator, 2);

            var endTimePicker = new BorderlessTimepicker
            {
                Format = "t",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            endTimePicker.FontSize = Device.GetNamedSize(NamedSize.Small, endTimePicker);
            endTimePicker.SetBinding(TimePicker.TimeProperty, "EndTime");
            Grid.SetColumn(endTimePicker, 3);

            var endIcon = new CustomLabel
            {
                FontSize = 30,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 5, 0, 0) : new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            endIcon.SetValue(CustomLabel.TextProperty, "calendar-alt");
            endIcon.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
            endIcon.Behaviors.Add(new JamFontBehavior());
            Grid.SetColumn(endIcon, 4);

            var endGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            endGrid.Children.Add(dateToLabel);
            endGrid.Children.Add(endDatePicker);
            endGrid.Children.Add(endSeparator);
            endGrid.Children.Add(endTimePicker);
            endGrid.Children.Add(endIcon);

            var endFrame = new Frame
            {
                CornerRadius = 5f,
                BorderColor = Color.Gray,
                Padding = new Thickness(10, 3),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = endGrid
            };

            var typePicker = new RoundedPicker
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill
            };
            typePicker.SetBinding(Picker.ItemsSourceProperty, "Types");
            typePicker.SetBinding(Picker.SelectedIndexProperty, "SelectedTypeIndex");
            typePicker.SetBinding(Picker.SelectedItemProperty, "SelectedType");

            var filterLayout = new StackLayout
            {
                Spacing = 5,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0, 20, 0)
            };
            filterLayout.Children.Add(startFrame);
            filterLayout.Children.Add(endFrame);
            filterLayout.Children.Add(typePicker);

            var filterGrid = new Grid { VerticalOptions = LayoutOptions.Start };
            filterGrid.Children.Add(topGradientView);
            filterGrid.Children.Add(filterLayout);

            var contentGrid = new Grid();
            contentGrid.Children.Add(historyList);
            contentGrid.Children.Add(filterGrid);

            var bottomFadeStart = new GradientStop();
            bottomFadeStart.SetValue(GradientStop.ColorProperty, Color.Transparent);
            bottomFadeStart.SetValue(GradientStop.OffsetProperty, new MagicGradients.Xaml.OffsetTypeConverter().ConvertFromInvariantString("0"));
            var bottomFadeEnd = new GradientStop();
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)bottomFadeEnd).SetDynamicResource(GradientStop.ColorProperty, "AppMainBackgroundColor");
            bottomFadeEnd.SetValue(GradientStop.OffsetProperty, new MagicGradients.Xaml.OffsetTypeConverter().ConvertFromInvariantString("0.5"));
            var bottomGradient = new LinearGradient();
            bottomGradient.Stops.Add(bottomFadeStart);
            bottomGradient.Stops.Add(bottomFadeEnd);
            var bottomGradients = new GradientCollection();
            bottomGradients.Gradients.Add(bottomGradient);
            var bottomGradientView = new GradientView();
            bottomGradientView.SetValue(GradientView.GradientSourceProperty, bottomGradients);

            var findButton = new Button
            {
                Text = (string)new TranslateExtension { Text = "HistoryPage_FindButtonText" }.ProvideValue(null),
                Style = (Style)Application.Current.Resources["DefaultButtonStyle"],
                Margin = new Thickness(20, 0, 20, 20),
                VerticalOptions = LayoutOptions.End
            };
            findButton.SetBinding(Button.CommandProperty, "Filter");

            var bottomGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = new GridLength(100) } },
                VerticalOptions = LayoutOptions.End
            };
            bottomGrid.Children.Add(bottomGradientView);
            bottomGrid.Children.Add(findButton);

            var rootGrid = new Grid();
            rootGrid.Children.Add(contentGrid);
            rootGrid.Children.Add(bottomGrid);

            PageContent.Add(rootGrid);
        }
    }
}
