/*
 * Extension methods that each append one row to the end of a TariffPassStackLayout's Children, so
 * the order of calls sets the order on screen. The rows are a one-unit-high BoxView rule in the
 * theme colour, an empty spacer label, styled labels for a provider, service, type name or type
 * description, and a two-column grid holding a tariff's name and formatted price. Every style and
 * the colour are looked up by key in Application.Current.Resources, so those keys must exist when
 * these methods are called.
 */
using Cyvito.ApiModel.Client;
using System;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public static class TariffPassStackLayoutExtensions
    {
        public static void AddLine(this TariffPassStackLayout control)
        {
            control.Children.Add(new BoxView
            {
                BackgroundColor = ((Color) Application.Current.Resources["ThemeMainColor"]),
                HeightRequest = 1
            });
        }

        public static void AddProvider(this TariffPassStackLayout control, ListTariff.Provider provider)
        {
            control.Children.Add(new Label
            {
                Text = provider.Name,
                Style = ((Style)Application.Current.Resources["TariffProviderStyle"])
            });
        }

        public static void AddService(this TariffPassStackLayout control, ListTariff.Service service)
        {
            control.Children.Add(new Label()
            {
                Text = service.Name,
                Style = ((Style)Application.Current.Resources["TariffServiceStyle"])
            });
        }

        public static void AddSpace(this TariffPassStackLayout control)
        {
            // A label with no text is added only as a spacer between groups.
            control.Children.Add(new Label { });
        }

        public static void AddTariff(this TariffPassStackLayout control, ListTariff.Tariff tariff)
        {
            // Filling without expanding stretches the grid across the layout's width, so the star
            // column gets whatever the fixed price column leaves.
            Grid tmpGrid = new Grid
            {
                HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, false)
            };
            tmpGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            tmpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The fixed price column keeps prices aligned across tariff rows. For example, on a
            // layout 360 units wide the name column gets 260 and the price column gets 100.
            tmpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });

            tmpGrid.Children.Add(new Label
            {
                Text = tariff.Name ?? "",
                Style = ((Style)Application.Current.Resources["TariffStyle"]),
                HorizontalOptions = LayoutOptions.Start
            }, 0, 0);
            tmpGrid.Children.Add(new Label
            {
                Text = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", tariff.Price) ?? "",
                Style = ((Style)Application.Current.Resources["TariffStyle"]),
                HorizontalOptions = LayoutOptions.Start
            }, 1, 0);
            control.Children.Add(tmpGrid);
        }

        public static void AddTypeDesc(this TariffPassStackLayout control, ListTariff.Type type)
        {
            control.Children.Add(new Label
            {
                Text = type.Desc,
                Style = ((Style)Application.Current.Resources["TariffTypeDescStyle"])
            });
        }

        public static void AddTypeName(this TariffPassStackLayout control, ListTariff.Type type)
        {
            control.Children.Add(new Label()
            {
                Text = type.Name,
                Style = ((Style)Application.Current.Resources["TariffTypeStyle"])
            });
        }
    }
}
