/*
 * Builds the ticket card in code on a four-column, five-row grid. It holds a header, a route, use
 * and show buttons, a price shown only while IsActivated is false, validity labels and a pager.
 * Taps go to OnShowTapped, OnUseTapped, OnLeftTapped and OnRightTapped.
 */
using Cyvito.Behaviors;
using Cyvito.Converters;
using Cyvito.MarkupExtensions;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public partial class Ticket : ContentView
    {
        // The named parts that InitializeComponent builds and the handlers in Ticket.xaml.cs use.
        private Frame TicketFrame, LeftBarFrame, RightBarFrame, LeftBarHole, TicketsNumBar;
        private BoxView LeftBarBox, RightBarBox, LeftBox, RightBox;
        private Label ServiceLabel, LineLabel, FareLabel, FromLabel, ToLabel, PriceLabel,
            ValidFromLabel1, ValidToLabel1, ValidFromLabel2, ValidToLabel2, TicketsNumLabel, TicketsLabel;
        private StackLayout FromBlock, ToBlock;
        private Button UseButton, ShowButton;
        private CustomLabel LeftArrow, RightArrow;

        /// <summary>
        /// Builds the ticket card in code; later children overlay earlier ones in shared cells.
        /// </summary>
        private void InitializeComponent()
        {
            var inverseBooleanConverter = new InverseBooleanConverter();
            Resources = new ResourceDictionary();
            Resources.Add("inverseBooleanConverter", inverseBooleanConverter);

            var rootGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 12 },
                    new ColumnDefinition { Width = 15 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 17 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 10 },
                    new RowDefinition { Height = 140 },
                    new RowDefinition { Height = 2 },
                    new RowDefinition { Height = 55 },
                    new RowDefinition { Height = 10 }
                }
            };

            TicketFrame = new Frame
            {
                CornerRadius = 6,
                HasShadow = false,
                Opacity = 0.5,
                Margin = new Thickness(0, 0, 1, 0)
            };
            TicketFrame.SetDynamicResource(Frame.BorderColorProperty, "AppTextColor");
            Grid.SetColumn(TicketFrame, 0);
            Grid.SetRow(TicketFrame, 1);
            Grid.SetColumnSpan(TicketFrame, 4);
            Grid.SetRowSpan(TicketFrame, 3);
            rootGrid.Children.Add(TicketFrame);

            LeftBarFrame = new Frame
            {
                CornerRadius = 6,
                HasShadow = false
            };
            LeftBarFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeMainColor");
            Grid.SetRow(LeftBarFrame, 1);
            Grid.SetRowSpan(LeftBarFrame, 3);
            rootGrid.Children.Add(LeftBarFrame);

            LeftBarBox = new BoxView
            {
                WidthRequest = 6,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill
            };
            LeftBarBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeMainColor");
            Grid.SetRow(LeftBarBox, 1);
            Grid.SetRowSpan(LeftBarBox, 3);
            rootGrid.Children.Add(LeftBarBox);

            RightBarFrame = new Frame
            {
                CornerRadius = 6,
                Margin = new Thickness(0, 1, 5, 1),
                HasShadow = false
            };
            RightBarFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppMainBackgroundColor");
            Grid.SetColumn(RightBarFrame, 3);
            Grid.SetRow(RightBarFrame, 1);
            Grid.SetRowSpan(RightBarFrame, 3);
            rootGrid.Children.Add(RightBarFrame);

            RightBarBox = new BoxView
            {
                Margin = new Thickness(0, 1, 0, 2),
                WidthRequest = 6,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill
            };
            RightBarBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppMainBackgroundColor");
            Grid.SetColumn(RightBarBox, 3);
            Grid.SetRow(RightBarBox, 1);
            Grid.SetRowSpan(RightBarBox, 3);
            rootGrid.Children.Add(RightBarBox);

            LeftBarHole = new Frame
            {
                HeightRequest = 20,
                WidthRequest = 12,
                CornerRadius = 5,
                HasShadow = false
            };
            LeftBarHole.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppMainBackgroundColor");
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    LeftBarHole.Margin = new Thickness(-5, -5, 5, -5);
                    break;
                case Device.Android:
                    LeftBarHole.Margin = new Thickness(-4, -4, 7, -4);
                    break;
            }
            Grid.SetColumn(LeftBarHole, 0);
            Grid.SetRow(LeftBarHole, 2);
            rootGrid.Children.Add(LeftBarHole);

            var contentStack = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0)
            };
            Grid.SetColumn(contentStack, 2);
            Grid.SetRow(contentStack, 1);

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = 1 },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 60 }
                },
                ColumnSpacing = 10
            };

            var serviceStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start
            };

            ServiceLabel = new Label
            {
                IsVisible = false,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            ServiceLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            serviceStack.Children.Add(ServiceLabel);

            LineLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            LineLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            serviceStack.Children.Add(LineLabel);
            headerGrid.Children.Add(serviceStack);

            var separator = new BoxView
            {
                BackgroundColor = Color.LightGray
            };
            Grid.SetColumn(separator, 1);
            headerGrid.Children.Add(separator);

            var fareStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(fareStack, 2);

            FareLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(FareLabel, 2);
            FareLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            FareLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFareVisible");
            fareStack.Children.Add(FareLabel);
            headerGrid.Children.Add(fareStack);
            contentStack.Children.Add(headerGrid);

            var bodyGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 20 }
                }
            };

            bodyGrid.Children.Add(new CollectionView());

            var showBox = new BoxView();
            var showTap = new TapGestureRecognizer();
            showTap.Tapped += OnShowTapped;
            showBox.GestureRecognizers.Add(showTap);
            bodyGrid.Children.Add(showBox);

            var routeStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };

            FromBlock = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = new Thickness(0),
                IsVisible = false
            };
            Grid.SetColumn(FromBlock, 0);

            var fromIcon = new CustomLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(CustomLabel)),
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            fromIcon.SetValue(CustomLabel.TextProperty, "store");
            fromIcon.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            fromIcon.Behaviors.Add(new JamFontBehavior());
            FromBlock.Children.Add(fromIcon);

            FromLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#222222"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(FromLabel, 2);
            Grid.SetRow(FromLabel, 1);
            FromBlock.Children.Add(FromLabel);

            var arrowIcon = new CustomLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(CustomLabel)),
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            arrowIcon.SetValue(CustomLabel.TextProperty, "arrow-right");
            arrowIcon.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            arrowIcon.Behaviors.Add(new JamFontBehavior());
            FromBlock.Children.Add(arrowIcon);
            routeStack.Children.Add(FromBlock);

            ToBlock = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = new Thickness(0),
                IsVisible = false
            };
            Grid.SetColumn(ToBlock, 0);
            Grid.SetRow(ToBlock, 1);

            var toIcon = new CustomLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(CustomLabel)),
                Margin = new Thickness(0, 3, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            toIcon.SetValue(CustomLabel.TextProperty, "store");
            toIcon.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            toIcon.Behaviors.Add(new JamFontBehavior());
            ToBlock.Children.Add(toIcon);

            ToLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            ToLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            ToBlock.Children.Add(ToLabel);
            routeStack.Children.Add(ToBlock);
            bodyGrid.Children.Add(routeStack);

            var actionGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 35 }
                },
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumn(actionGrid, 1);

            UseButton = new Button
            {
                Text = (string)new TranslateExtension { Text = "TicketsPage_Use" }.ProvideValue(null),
                Style = (Style)Application.Current.Resources["AccentButtonStyle"],
                Padding = new Thickness(5),
                CornerRadius = 10,
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center
            };
            UseButton.Clicked += OnUseTapped;
            actionGrid.Children.Add(UseButton);

            ShowButton = new Button
            {
                Text = (string)new TranslateExtension { Text = "TicketsPage_Show" }.ProvideValue(null),
                Style = (Style)Application.Current.Resources["DefaultButtonStyle"],
                Padding = new Thickness(5),
                CornerRadius = 10,
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center
            };
            ShowButton.Clicked += OnShowTapped;
            actionGrid.Children.Add(ShowButton);

            var priceBackground = new BoxView
            {
                Opacity = 0.8,
                HeightRequest = 25,
                WidthRequest = 85,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };
            Grid.SetRow(priceBackground, 1);
            priceBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeAccentColor2");
            priceBackground.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsActivated", converter: inverseBooleanConverter));
            actionGrid.Children.Add(priceBackground);

            PriceLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(PriceLabel, 1);
            PriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsActivated", converter: inverseBooleanConverter));
            actionGrid.Children.Add(PriceLabel);
            bodyGrid.Children.Add(actionGrid);

            var mediumLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Margin = new Thickness(0, 0, 0, 5)
            };
            Grid.SetRow(mediumLabel, 1);
            mediumLabel.SetBinding(Label.TextProperty, "MediumName");
            mediumLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            bodyGrid.Children.Add(mediumLabel);

            contentStack.Children.Add(bodyGrid);
            rootGrid.Children.Add(contentStack);

            var divider = new BoxView
            {
                Opacity = 0.25
            };
            Grid.SetColumn(divider, 2);
            Grid.SetRow(divider, 2);
            divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "AppTextColor");
            rootGrid.Children.Add(divider);

            var validityGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnSpacing = 10,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(validityGrid, 2);
            Grid.SetRow(validityGrid, 3);

            ValidFromLabel1 = new Label
            {
                Text = (string)new TranslateExtension { Text = "Common_ValidFrom" }.ProvideValue(null),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            ValidFromLabel1.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            Grid.SetColumn(ValidFromLabel1, 0);
            Grid.SetRow(ValidFromLabel1, 0);
            validityGrid.Children.Add(ValidFromLabel1);

            ValidToLabel1 = new Label
            {
                Text = (string)new TranslateExtension { Text = "Common_ValidTo" }.ProvideValue(null),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            ValidToLabel1.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            Grid.SetColumn(ValidToLabel1, 0);
            Grid.SetRow(ValidToLabel1, 1);
            validityGrid.Children.Add(ValidToLabel1);

            ValidFromLabel2 = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                IsVisible = false
            };
            ValidFromLabel2.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            Grid.SetColumn(ValidFromLabel2, 1);
            Grid.SetRow(ValidFromLabel2, 0);
            validityGrid.Children.Add(ValidFromLabel2);

            ValidToLabel2 = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                IsVisible = false
            };
            ValidToLabel2.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            Grid.SetColumn(ValidToLabel2, 1);
            Grid.SetRow(ValidToLabel2, 1);
            validityGrid.Children.Add(ValidToLabel2);
            rootGrid.Children.Add(validityGrid);

            var pagerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 30 },
                    new ColumnDefinition { Width = 15 },
                    new ColumnDefinition { Width = 15 },
                    new ColumnDefinition { Width = 30 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 30 }
                },
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(pagerGrid, 2);
            Grid.SetRow(pagerGrid, 3);

            LeftArrow = new CustomLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(CustomLabel)),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };
            LeftArrow.SetValue(CustomLabel.TextProperty, "chevron-left");
            Grid.SetColumn(LeftArrow, 0);
            LeftArrow.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
            LeftArrow.Behaviors.Add(new JamFontBehavior());
            pagerGrid.Children.Add(LeftArrow);

            TicketsNumBar = new Frame
            {
                CornerRadius = 5,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(TicketsNumBar, 1);
            Grid.SetColumnSpan(TicketsNumBar, 2);
            TicketsNumBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "ThemeMainColor");
            pagerGrid.Children.Add(TicketsNumBar);

            TicketsNumLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(TicketsNumLabel, 1);
            Grid.SetColumnSpan(TicketsNumLabel, 2);
            TicketsNumLabel.SetDynamicResource(Label.TextColorProperty, "AppMainBackgroundColor");
            pagerGrid.Children.Add(TicketsNumLabel);

            RightArrow = new CustomLabel
            {
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(CustomLabel)),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 2, 0, 0)
            };
            RightArrow.SetValue(CustomLabel.TextProperty, "chevron-right");
            Grid.SetColumn(RightArrow, 3);
            RightArrow.SetDynamicResource(Label.TextColorProperty, "ThemeMainColor");
            RightArrow.Behaviors.Add(new JamFontBehavior());
            pagerGrid.Children.Add(RightArrow);

            TicketsLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(TicketsLabel, 4);
            Grid.SetRow(TicketsLabel, 0);
            TicketsLabel.SetDynamicResource(Label.TextColorProperty, "AppTextColor");
            pagerGrid.Children.Add(TicketsLabel);

            LeftBox = new BoxView();
            Grid.SetColumn(LeftBox, 0);
            Grid.SetColumnSpan(LeftBox, 2);
            Grid.SetRow(LeftBox, 0);
            var leftTap = new TapGestureRecognizer();
            leftTap.Tapped += OnLeftTapped;
            LeftBox.GestureRecognizers.Add(leftTap);
            pagerGrid.Children.Add(LeftBox);

            RightBox = new BoxView();
            Grid.SetColumn(RightBox, 2);
            Grid.SetColumnSpan(RightBox, 2);
            Grid.SetRow(RightBox, 0);
            var rightTap = new TapGestureRecognizer();
            rightTap.Tapped += OnRightTapped;
            RightBox.GestureRecognizers.Add(rightTap);
            pagerGrid.Children.Add(RightBox);
            rootGrid.Children.Add(pagerGrid);

            Content = rootGrid;
        }
    }
}
