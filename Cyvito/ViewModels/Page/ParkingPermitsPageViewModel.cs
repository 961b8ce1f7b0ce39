/*
 * Loads parking permits from the client service into a bindable list and sets the page layout to
 * Empty or Success from the result. Before storing each permit, it replaces a missing or empty
 * zone-name or park-code array with the localized "all" label. Init runs the load through
 * ExecuteBackgroundActionAsync, and only after the base Init succeeds. Choosing a permit opens its
 * details page, and OnPageAppearing clears the selection whenever the page shows again.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Client.Parking;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class ParkingPermitsPageViewModel : PageViewModel
    {
        public ParkingPermitsPageViewModel()
        {
            PageTitle = LocalizationString.ParkingPermitsPageTitle;
            // The list runs it on every selection change, also when OnPageAppearing clears the
            // selection.
            SelectionCommand = new Command(async () => { if (SelectedItem != null) await App.Nav.GoToParkingPermitDetailsPage(SelectedItem); });
            
            // Starts in Empty, so the page shows the empty layout until a load produces at least
            // one permit.
            CurrentPageState = LayoutState.Empty;
        }

        /// <inheritdoc />
        public override async Task<bool> Init()
        {
            if (!await base.Init())
                return false;

            // Resets to Empty on each Init, so a reload shows the empty layout until the load
            // below decides the new state.
            CurrentPageState = LayoutState.Empty;

            await
                ExecuteBackgroundActionAsync(
                    async () =>
                        {
                            var items = await App.ClientService.ListParkingPermit();

                            foreach (var li in items)
                            {
                                // A one-element placeholder lets the view show "all" instead of
                                // nothing. For example, a permit with ZoneNameArr null ends up
                                // with ZoneNameArr holding only Common_All. The permit objects
                                // from the service are changed in place.
                                if (li.ZoneNameArr == null || li.ZoneNameArr.Length == 0)
                                    li.ZoneNameArr = new [] {LocalizationString.Common_All};

                                if (li.ParkCodeArr == null || li.ParkCodeArr.Length == 0)
                                    li.ParkCodeArr = new[] { LocalizationString.Common_All };
                            }
                          
                            // Replaces the whole collection, so bound views get a single Items
                            // change rather than one notification per permit.
                            Items = new ObservableCollection<ListParkingPermitResponse>(items);
                            // Zero permits keeps Empty and three permits gives Success. Items has
                            // just been assigned, so the null-conditional only matters if the
                            // service returned null.
                            CurrentPageState = Items?.Count > 0 ? LayoutState.Success : LayoutState.Empty;
                        });

            return true;
        }

        private ObservableCollection<ListParkingPermitResponse> _items = new ObservableCollection<ListParkingPermitResponse>();
        private LayoutState _currentPageState;

        public LayoutState CurrentPageState
        {
            get => _currentPageState;
            set
            {
                if (_currentPageState == value)
                    return;

                _currentPageState = value;
                OnPropertyChanged(nameof(CurrentPageState));
            }
        }

        public ICommand SelectionCommand { get;}

        public ObservableCollection<ListParkingPermitResponse> Items
        {
            get => _items;
            set
            {
                // ObservableCollection has no value equality, so this compares references and any
                // newly built collection always raises the change.
                if (Equals(Items, value))
                    return;

                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <inheritdoc />
        public override async Task OnPageAppearing()
        {
            await base.OnPageAppearing();

            // Clearing the selection on return lets the user choose the same permit again and
            // still get a selection change.
            SelectedItem = null;
        }

        private ListParkingPermitResponse _selectedItem;

        public ListParkingPermitResponse SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;

                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
    }
}
