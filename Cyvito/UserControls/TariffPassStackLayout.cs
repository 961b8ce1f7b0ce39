/*
 * Renders a ListTariff as a vertical hierarchy of provider, type, service and tariff entries.
 * Assigning ItemsSource triggers OnItemsSourceChanged, which clears the children and rebuilds them
 * through the Add helper calls. Nested loops keep the order of the Providers, Types and Services
 * arrays. Only groups that own at least one tariff are shown, except that an empty Tariffs array
 * lets every provider header through.
 */
using System.Linq;
using Cyvito.ApiModel.Client;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class TariffPassStackLayout : StackLayout
    {
        /// <summary>
        /// Two-way by default; the change callback rebuilds the layout on every new value,
        /// including values set through bindings rather than through the property setter.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(ListTariff), typeof(TariffPassStackLayout), null, BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);
        public ListTariff ItemsSource
        {
            get => GetValue(ItemsSourceProperty) as ListTariff;
            set
            {
                // Skipping an equal value avoids a full rebuild of the children.
                if (Equals(ItemsSource, value))
                    return;

                SetValue(ItemsSourceProperty, value);
                // Raised after SetValue, so the layout has already been rebuilt when listeners are
                // notified.
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as TariffPassStackLayout;

            // Children are cleared first so a null or replaced source never leaves stale entries
            // behind.
            if (control.Children?.Count > 0)
                control.Children.Clear();

            var listTariff = newValue as ListTariff;
            if (listTariff is null)
                return;
			
            // Null arrays are replaced on the source object itself, so other holders of this
            // instance also see empty arrays instead of null.
            if (listTariff.Providers is null)
                listTariff.Providers = new ListTariff.Provider[0];
            
            if (listTariff.Types is null)
                listTariff.Types = new ListTariff.Type[0];
            
            if (listTariff.Services is null)
                listTariff.Services = new ListTariff.Service[0];

            if (listTariff.Tariffs is null)
                listTariff.Tariffs = new ListTariff.Tariff[0];


            foreach (var provider in listTariff.Providers)
            {
                var providerTariffs = listTariff.Tariffs.Where(x => x.Provider == provider.Id).ToList();

                // With no tariffs at all every provider gets a header; e.g. Providers {A, B} with
                // empty Tariffs yields headers for A and B with nothing beneath, since the type
                // filter below matches no tariffs.
                if (listTariff.Tariffs.Length == 0 || providerTariffs.Count > 0)
                {
                    control.AddSpace();
                    control.AddLine();
                    control.AddProvider(provider);
                    control.AddLine();

                    // Only types referenced by this provider's tariffs are listed, in Types array
                    // order, so typeTariffs below is never empty.
                    foreach (var type in listTariff.Types.Where(x => providerTariffs.Any(y => y.Type == x.Id)).ToList())
                    {
                        var typeTariffs = providerTariffs.Where(x => x.Type == type.Id).ToList();
                        
                        if (listTariff.Tariffs.Length == 0 || typeTariffs.Count > 0)
                        {
                            control.AddTypeName(type);
                            control.AddTypeDesc(type);
                            
                            foreach (var service in listTariff.Services.Where(x => typeTariffs.Any(y => y.Service == x.Id)).ToList())
                            {
                                var serviceTariffs = typeTariffs.Where(x => x.Service == service.Id).ToList();
                                
                                if (listTariff.Tariffs.Length == 0 || serviceTariffs.Count > 0)
                                {
                                    control.AddLine();
                                    control.AddService(service);
                                    control.AddLine();
                                    
                                    // Tariffs with a null or empty Name are skipped, but the
                                    // service header above is still drawn.
                                    serviceTariffs.Where(tarif => !string.IsNullOrEmpty(tarif.Name)).ToList().ForEach(tarif =>
                                    {
                                        control.AddTariff(tarif);
                                    });
                                }
                            }
                        }
                    }
                }
            }

            // Trailing spacing is added only when tariffs exist.
            if (listTariff.Tariffs.Length > 0)
            {
                control.AddSpace();
                control.AddSpace();
            }
        }
    }
}
