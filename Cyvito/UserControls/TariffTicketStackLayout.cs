/*
 * A StackLayout that rebuilds all of its children whenever ItemsSource is set to a new ListTariff,
 * grouping tariffs by provider, then type, then service. OnItemsSourceChanged clears the layout
 * and walks Providers, Types and Services in their given order. It emits a group's headers only
 * when at least one tariff matches that group, and the extension methods below append the
 * individual rows. Tapping a tariff row runs ItemTappedCommand with that tariff as the parameter.
 * The command is read at tap time, so a command bound later still reaches rows that were already
 * built.
 */
using Cyvito.ApiModel.Client;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class TariffTicketStackLayout : StackLayout
    {
        public ICommand ItemTappedCommand
        {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set
            {
                // Returning early on an equal value avoids a redundant SetValue and a second
                // change notification.
                if (object.Equals(ItemTappedCommand, value))
                    return;

                SetValue(ItemTappedCommandProperty, value);
                OnPropertyChanged("ItemTappedCommand");
            }
        }
        /// <summary>
        /// OneWay by default: the control reads its value from the binding source rather than
        /// pushing one out to it.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create("ItemTappedCommand", typeof(ICommand), typeof(TariffTicketStackLayout), null, BindingMode.OneWay, null, null, null, null, null);

        public ListTariff ItemsSource
        {
            get { return (ListTariff)GetValue(ItemsSourceProperty); }
            set
            {
                if (object.Equals(ItemsSource, value))
                    return;

                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged("ItemsSource");
            }
        }
        /// <summary>
        /// Registering OnItemsSourceChanged as the property-changed callback makes the rebuild
        /// happen for bindings as well as direct assignment, and only when the stored value
        /// changes.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(ListTariff), typeof(TariffTicketStackLayout), null, BindingMode.OneWay, null, OnItemsSourceChanged, null, null, null);
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as TariffTicketStackLayout;
            // Clearing before the type check means that setting ItemsSource to null leaves the
            // layout empty.
            if (control.Children?.Count > 0)
                control.Children.Clear();
            if (!(newValue is ListTariff tariffDataObj))
                return;
            foreach (var provider in tariffDataObj.Providers)
            {
                // A provider with no tariffs gets no header at all. For example, with three
                // providers where only the second has tariffs, exactly one provider block is
                // drawn.
                if (tariffDataObj.Tariffs.Any(x => x.Provider == provider.Id))
                {
                    control.AddSpace();
                    control.AddLine();
                    control.AddProvider(provider);
                    control.AddLine();

                    foreach (var type in tariffDataObj.Types)
                    {
                        // A type is listed under a provider only if that provider has a tariff of
                        // that type, so the same type can appear under several providers.
                        if (tariffDataObj.Tariffs.Where(x => x.Provider == provider.Id).Any(x => x.Type == type.Id))
                        {
                            control.AddTypeName(type);
                            control.AddTypeDesc(type);

                            foreach (var service in tariffDataObj.Services)
                            {
                                // A tariff whose provider, type or service id is absent from the
                                // matching list is never rendered. The list is materialised once
                                // so it can be both counted and iterated.
                                var tmpTariffs = tariffDataObj.Tariffs.Where(x => x.Provider == provider.Id && x.Type == type.Id && x.Service == service.Id).ToList();
                                if (tmpTariffs.Count > 0)
                                {
                                    control.AddLine();
                                    control.AddService(service);
                                    control.AddLine();

                                    // Tariffs within a service keep the order they have in the
                                    // source array.
                                    tmpTariffs.ForEach(tarif =>
                                   {
                                       control.AddTariff(tarif);
                                   });
                                }

                            }
                        }
                    }
                }
            }
            // The two trailing spacers are added only when there is at least one tariff, so an
            // empty list leaves no blank space.
            if (tariffDataObj.Tariffs?.Length > 0)
            {
                control.AddSpace();
                control.AddSpace();
            }
        }
    }

    public static class TariffTicketStackLayoutExtensions
    {
        public static void AddLine(this TariffTicketStackLayout control)
        {
            control.Children.Add(new BoxView
            {
                BackgroundColor = ((Color) Application.Current.Resources["ThemeMainColor"]),
                HeightRequest = 1
            });
        }

        public static void AddProvider(this TariffTicketStackLayout control, ListTariff.Provider provider)
        {
            control.Children.Add(new Label
            {
                Text = provider.Name,
                Style = ((Style)Application.Current.Resources["TariffProviderStyle"])
            });
        }

        public static void AddService(this TariffTicketStackLayout control, ListTariff.Service service)
        {
            control.Children.Add(new Label()
            {
                Text = service.Name,
                Style = ((Style)Application.Current.Resources["TariffServiceStyle"])
            });
        }

        public static void AddSpace(this TariffTicketStackLayout control)
        {
            control.Children.Add(new Label { });
        }

        public static void AddTariff(this TariffTicketStackLayout control, ListTariff.Tariff tariff)
        {
            Grid tmpGrid = new Grid
            {
                HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, false)
            };
            tmpGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            tmpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tmpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });

            tmpGrid.Children.Add(new Label
            {
                Text = tariff.Name ?? "",
                Style = ((Style)Application.Current.Resources["TariffStyle"]),
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0,10)
            }, 0, 0);

            tmpGrid.Children.Add(new Label
            {
                Text = string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", tariff.Price) ?? "",
                Style = ((Style)Application.Current.Resources["TariffStyle"]),
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10)
            }, 1, 0);

            // This BoxView is added last and spans both columns, so it lies over the labels and
            // catches a tap anywhere on the row.
            var OpenTapArea = new BoxView();
            var OpenTapGestureRecognizer = new TapGestureRecognizer();
            // The handler captures control and tariff, so each row executes the command with its
            // own tariff.
            OpenTapGestureRecognizer.Tapped += (s, e) =>
            {
                var cmd = control.ItemTappedCommand;
                // CanExecute is checked with null while Execute receives the tariff, so a command
                // whose CanExecute depends on its parameter is asked about null, not about the
                // tapped tariff.
                if (cmd != null && cmd.CanExecute(null))
                {
                    cmd.Execute(tariff);
                }
            };

            OpenTapArea.GestureRecognizers.Add(OpenTapGestureRecognizer);
            // With no row or column set, the tap area sits at row 0, column 0, and the span of 2
            // widens it over the price column too.
            Grid.SetColumnSpan(OpenTapArea, 2);
            tmpGrid.Children.Add(OpenTapArea);

            control.Children.Add(tmpGrid);
        }

        public static void AddTypeDesc(this TariffTicketStackLayout control, ListTariff.Type type)
        {
            control.Children.Add(new Label
            {
                Text = type.Desc,
                Style = ((Style)Application.Current.Resources["TariffTypeDescStyle"])
            });
        }

        public static void AddTypeName(this TariffTicketStackLayout control, ListTariff.Type type)
        {
            control.Children.Add(new Label()
            {
                Text = type.Name,
                Style = ((Style)Application.Current.Resources["TariffTypeStyle"])
            });
        }
    }
}
