/*
 * Runs a step-by-step ticket purchase with a cart and payment. The user picks a service. Depending
 * on its zoning flags, the user then picks a line or a tariff/route, origin and destination stops,
 * and a fare, and each finished choice adds or increments a cart line. SetCarouselState builds the
 * step list for the active flow, SetCarouselIndex moves to a step, SetCarouselLabel writes each
 * choice under its step, and CarouselItemAppearedHandler turns backward swipes into resets. From
 * the cart, CheckoutHandler lists payment methods, one of two submit handlers sends the basket,
 * and NavigatingHandler walks the returned payment pages in a webview. The handlers share the
 * selected items, BasketExtId, the coupon fields and paymentUrls, so each step relies on what
 * earlier steps stored.
 */
using Cyvito.ApiModel.Client;
using Cyvito.Extensions;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using PanCardView.Enums;
using PanCardView.EventArgs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Models;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    /// <summary>
    /// Page view model the carousel, the step pages and the payment webview bind to. It also
    /// listens for ticket removal messages from cart lines until it is disposed.
    /// </summary>
    public class NORRAROBuyTicketPageViewModel : PageViewModel
    {
        /// <summary>
        /// Names of the step lists SetCarouselState can build, stored in CurrentCarouselState. Each
        /// names a fixed sequence of steps, except Split, which inserts one step into whatever list
        /// is active.
        /// </summary>
        private const string SERVICEONLY_CAROUSEL_STATE = "ServiceOnly";
        private const string FLAT_CAROUSEL_STATE = "Flat";
        private const string ZONEFIXED_CAROUSEL_STATE = "ZoneFixed";
        private const string ZONEMOBILE_CAROUSEL_STATE = "ZoneMobile";
        private const string ZONEMOBILETARIFF_CAROUSEL_STATE = "ZoneMobileTariff";
        private const string ZONEMOBILEROUTE_CAROUSEL_STATE = "ZoneMobileRoute";
        private const string SPLIT_CAROUSEL_STATE = "Split";
        private const string CART_CAROUSEL_STATE = "Cart";

        /// <summary>
        /// CustomState keys of the single steps. CurrentPageCustomState holds one of these, or the
        /// literal "Payment" used for the webview step. SetCarouselIndex, SetCarouselLabel and
        /// ClearNextLabels find steps by the same key, so a key must match between the constants
        /// and the lists SetCarouselState builds.
        /// </summary>
        private const string SERVICE_PAGE_STATE = "Service";
        private const string LINE_PAGE_STATE = "Line";
        private const string TARIFFROUTE_PAGE_STATE = "TariffRoute";
        private const string ORIGIN_PAGE_STATE = "Origin";
        private const string DESTINATION_PAGE_STATE = "Destination";
        private const string FARE_PAGE_STATE = "Fare";
        private const string CART_PAGE_STATE = "Cart";
        private const string PAYMENTMETHOD_PAGE_STATE = "PaymentMethod";
        private const string SPLIT_PAGE_STATE = "Split";
        private const string READY_PAGE_STATE = "Ready";

        /// <summary>
        /// Leaves for the tickets page without the unsaved-cart question that NavigatingBack asks,
        /// so it is meant for after a purchase is done.
        /// </summary>
        public ICommand FinishCommand { get; } = new Command(async () =>
        {
            await App.Nav.GoToNORRAROTicketsPage();
        });

        /// <summary>
        /// Wires every command to its handler and hooks the cart totals to the cart's changes. Init
        /// must run afterwards to load the services and build the first carousel.
        /// </summary>
        public NORRAROBuyTicketPageViewModel()
        {
            PageTitle = LocalizationString.BuyTicketPage_Title;
            IsCommonHeaderVisible = false;

            // Command takes a plain Action, so each async lambda starts its handler and returns at
            // the first await. A second tap can therefore start while the first call is still
            // running.
            CouponAddCommand = new Command(async () => { await CouponAddHandler(); });
            CouponRemoveCommand = new Command(async () => { await CouponRemoveHandler(); });

            // The list commands receive the ListView itself as parameter, not the tapped item.
            // Each handler reads SelectedItem and then resets it on the same control.
            CarouselItemAppearedCommand = new Command<ItemAppearedEventArgs>(CarouselItemAppearedHandler);
            ServiceSelectedCommand = new Command<ListView>(ServiceSelectedHandler);
            LineSelectedCommand = new Command<ListView>(LineSelectedHandler);
            TariffRouteSelectedCommand = new Command<ListView>(e => TariffRouteSelectedHandler(e));
            OriginSelectedCommand = new Command<ListView>(OriginSelectedHandler);
            DestinationSelectedCommand = new Command<ListView>(DestinationSelectedHandler);
            FareSelectedCommand = new Command<ListView>(FareSelectedHandler);
            // Checkout and split checkout take no parameter. They read the cart, the coupon state
            // and the split pickers from this view model.
            CheckoutCommand = new Command(CheckoutHandler);
            SplitCheckoutCommand = new Command(SplitCheckoutHandler);
            PaymentMethodSelectedCommand = new Command<ListView>(PaymentMethodSelectedHandler);

            // Starts another ticket from the service step and keeps the cart. The switch to the
            // service-only list is skipped when that list is already shown.
            AddTicketCommand = new Command(async () =>
            {
                if (CurrentCarouselState != SERVICEONLY_CAROUSEL_STATE)
                {
                    await SetCarouselState(SERVICEONLY_CAROUSEL_STATE);
                }

                // Every earlier choice is cleared. The cart-matching code and GetTicketViewModel
                // read LineSelectedItem, OriginSelectedItem and DestinationSelectedItem, and stale
                // values would attach the previous ticket's line or stops to the next one.
                ServiceSelectedItem = null;
                LineSelectedItem = null;
                TariffRouteSelectedItem = null;
                OriginSelectedItem = null;
                DestinationSelectedItem = null;
                FareSelectedItem = null;

                // The labels are cleared after the list switch, so the clearing applies to the
                // list that is actually shown, whether freshly built or kept.
                ClearNextLabels(SERVICE_PAGE_STATE);
                CurrentPageCustomState = SERVICE_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);
            });
            CartCommand = new Command(async () =>
            {
                // The cart step is in every multi-step carousel. SetCarouselState with the Cart
                // page state leaves the current list as it is, so this keeps the current steps and
                // only moves to the cart.
                if (CurrentCarouselState != CART_CAROUSEL_STATE)
                {
                    await SetCarouselState(CART_CAROUSEL_STATE);
                }

                // Clearing from the cart step blanks the cart label and every label after it, such
                // as a payment method shown from an earlier attempt.
                ClearNextLabels(CART_PAGE_STATE);
                CurrentPageCustomState = CART_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);
            });
            TicketSelectedCommand = new Command(() =>
            {
            });

            // NavigatingHandler sets e.Cancel before its first await in each branch, so the cancel
            // is already in place when the command returns to the event that raised it.
            NavigatingCommand = new Command<WebNavigatingEventArgs>(async e => await NavigatingHandler(e));

            // Goes through NavigatingBack, so a non-empty cart still asks for confirmation before
            // leaving.
            ShowBarcodeCommand = new Command(async () => await NavigatingBack(null));

            // FareOkCommand is the only command here with a CanExecute. It reads
            // FareOkCommandCanExecute, and the date, year and month picker commands all call
            // SetFareOkCommandCanExecute to recompute that flag and raise ChangeCanExecute.
            FareOkCommand = new Command(async () => await FareOkHandler(), () => FareOkCommandCanExecute);
            FareCancelCommand = new Command(FareCancelHandler);
            FareDateSelectedCommand = new Command(SetFareOkCommandCanExecute);
            FareYearSelectedCommand = new Command(SetFareOkCommandCanExecute);
            FareMonthSelectedCommand = new Command(SetFareOkCommandCanExecute);

            // Cart lines ask to be removed through the messaging center. Dispose unsubscribes, so
            // the view model can go away.
            MessagingCenter.Subscribe<TicketViewModel>(this, $"{MsgCenterMsg.MSG_REMOVE_TICKET}", ticket =>
            {
                // The message carries the cart line to remove. RemoveTicketHandler also handles
                // the case where this empties the cart.
                RemoveTicketHandler(ticket); 
            });

            // The cart's count and sum, and whether it holds any, follow its lines and each line's count.
            void basketChanged() { OnPropertyChanged(nameof(BasketCountStr)); OnPropertyChanged(nameof(BasketSumStr)); OnPropertyChanged(nameof(IsCartNotEmpty)); }
            // The subscription belongs to the collection created with the field. A collection
            // later assigned through the TicketItems setter would not get this handler or the
            // per-ticket handlers.
            TicketItems.CollectionChanged += (s, e) =>
            {
                // NewItems is null for removals and resets, so the empty list keeps the loop
                // running without error, and the totals still refresh for every kind of change.
                foreach (TicketViewModel t in e.NewItems ?? new List<TicketViewModel>())
                    t.PropertyChanged += (o, a) => basketChanged();
                basketChanged();
            };

        }

        /// <summary>
        /// Returns false without loading anything when the base initialisation fails. Otherwise it
        /// loads the services, builds the single-step carousel and lands on the service step.
        /// </summary>
        public override async Task<bool> Init()
        {
            // The base result decides whether the page initialises at all; nothing below runs when
            // it is false.
            if (!await base.Init())
            {
                return false;
            }
           
            // init services

            await ExecuteBackgroundActionAsync(
                async () =>
                {
                    // A null or empty response leaves ServiceItems as it was, which on first load
                    // is the empty collection from the field.
                    var services = await App.ClientService.ListServiceTickets();
                    if (services != null && services.Count > 0)
                    {
                        // Services are sorted by SortOrder before they are copied, so the list
                        // order follows the server's sort values and not the response order.
                        ServiceItems = new ObservableCollection<ServiceViewModel>(services.OrderBy(x => x.SortOrder).Select(x => new ServiceViewModel()
                        {
                            Id = x.SrvId,
                            Name = x.SrvName,
                            IsZoned = x.IsZoned,
                            SortOrder = x.SortOrder,
                            UseFixedPlace = x.UseFixedPlace,
                            PictureCode = x.PictureCode,
                            SrvClass = x.SrvClass
                        }));
                    }
                });

            // The carousel is built whatever the fetch returned, so the page always opens on the
            // service step, even with no services.
            await SetCarouselState(SERVICEONLY_CAROUSEL_STATE);

            CurrentPageCustomState = SERVICE_PAGE_STATE;

            // ServiceItems is never null here, because it starts as an empty collection. The alert
            // therefore shows whenever no services were loaded.
            if (ServiceItems?.Count == 0)
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
            }

            return true;
        }

        /// <summary>
        /// Leaving with tickets in the cart asks for confirmation first. With an empty cart the
        /// page closes without asking.
        /// </summary>
        protected override async Task NavigatingBack(object sender)
        {
            if (IsCartNotEmpty)
            {
                // The dialog returns true for the Yes button. No keeps the user on the page with
                // the cart intact.
                if (await App.MessageBox.DisplayAlertAsync(LocalizationString.Common_DataNotSaved, LocalizationString.Common_QuitDialog, LocalizationString.Common_Yes, LocalizationString.Common_No))
                {
                    await base.NavigatingBack(null);
                }
            }
            else
            {
                await base.NavigatingBack(null);
            }
        }

        //-------------------- coupon ----------------------//

        private async Task CouponAddHandler()
        {
            // An empty code returns at once and leaves any coupon already applied untouched.
            if (string.IsNullOrEmpty(Coupon)) { return; }

            // A new basket id is created for each coupon attempt. The discount is granted under
            // that id, and the basket is later submitted with it.
            BasketExtId = $"{Guid.NewGuid()}";
            // The flag is raised before the request, and the failure branch below rolls back both
            // the flag and the id together.
            IsCoupon = true;

            // res stays null if the background action fails. The success branch then treats a null
            // response as a zero discount.
            GetCouponDiscountResponse res = null;

            var retval = await ExecuteBackgroundActionAsync(async () =>
            {
                // The code is upper-cased here and in the removal and submission calls, so all
                // server calls see the same spelling. The amount sent is BasketSum at this moment,
                // which is already net of any discount still applied.
                res = await App.ClientService.GetCouponDiscount((Coupon ?? "").ToUpper(), BasketSum, BasketExtId);
            });

            // If the request fails, the id and coupon flag are cleared so the next checkout
            // creates a fresh basket id.
            if (retval)
            {
                // The discount is applied through the CouponDiscount setter, which refreshes
                // BasketSum. CheckoutHandler then rebuilds the payment methods for the new total,
                // for example the single source-0 method when the coupon covers everything.
                CouponDiscount = res?.Amount ?? 0M;
                CheckoutHandler();
            }
            else
            {
                // An empty id makes the next submission generate a fresh GUID instead of reusing
                // the id the coupon was requested under.
                BasketExtId = "";
                IsCoupon = false;
            }
        }

        /// <summary>
        /// Releases the coupon on the server under the same basket id. The local coupon state is
        /// cleared only when that succeeds.
        /// </summary>
        private async Task CouponRemoveHandler()
        {
            // The release uses the current BasketExtId. That is the id of the last coupon request,
            // or empty once a basket has been submitted, because submission clears it.
            var retval = await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.SetCouponFree((Coupon ?? "").ToUpper(), BasketExtId);
            });

            if (retval)
            {
                // Clearing the discount refreshes BasketSum through its setter, and
                // CheckoutHandler then lists the payment methods again for the full total.
                Coupon = "";
                CouponDiscount = 0M;
                BasketExtId = "";

                IsCoupon = false;
                // The payment method step is rebuilt even when the user is already on it, so a
                // method list made for a zero total is replaced.
                CheckoutHandler();
            }
        }

        //-------------------- Carousel ----------------------//

        private async void CarouselItemAppearedHandler(ItemAppearedEventArgs e)
        {
            // SetCarouselIndex sets this flag just before it changes the index, so the appearance
            // event it causes is consumed here once and is not treated as user input.
            if (carouselAutoScroll)
            {
                carouselAutoScroll = false;
                return;
            }

            // A negative index means no step is selected, so there is nothing to compare against.
            if (CarouselSelectedIndex < 0) { return; }

            // Appearances not caused by the user, and not already consumed by the auto-scroll flag
            // above, are ignored as well.
            if (e.Type != InteractionType.User) { return; }

            // A user swipe forward to a step that is not complete yet is reverted by moving the
            // index back one step. Only swipes backward reach the switch below.
            if (CarouselSelectedIndex > 0 && e.IsNextSelected)
            {
                // The flag stays false, so the appearance caused by this step back is not consumed
                // as an auto-scroll. It goes through the checks above like any other event.
                carouselAutoScroll = false;
                CarouselSelectedIndex -= 1;
                return;
            }

            // Going back to a step clears that step's selection, and for most steps also the
            // labels of that step and every later one, so the user re-chooses from there.
            string _state = ((StepViewModel)e.Item).CustomState;
            // e.Item is cast to StepViewModel, so the carousel must be bound to CarouselItems. The
            // cases that may rebuild the list (service, tariff/route and cart) also call
            // SetCarouselIndex, because the rebuilt list can place the step at another index. The
            // other cases keep the list and the index.
            switch (_state)
            {
                // Returning to the service step collapses the carousel to the single service step.
                case SERVICE_PAGE_STATE:
                    if (CurrentCarouselState != SERVICEONLY_CAROUSEL_STATE)
                    {
                        await SetCarouselState(SERVICEONLY_CAROUSEL_STATE);
                    }
                    CurrentPageCustomState = _state;
                    SetCarouselIndex(CurrentPageCustomState);
                    // Only the service choice is cleared here. The later choices stay until the
                    // user passes their steps again or AddTicketCommand clears them.
                    ServiceSelectedItem = null;
                    break;
                // The line, origin, destination and fare cases keep the current list. Each blanks
                // the labels from its step onward and clears that step's own choice, so the next
                // pick on that step starts fresh.
                case LINE_PAGE_STATE:
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    LineSelectedItem = null;
                    break;
                // Returning to the tariff/route step rebuilds the two-step zoned-mobile carousel,
                // which drops the origin, destination and fare steps added for a route.
                case TARIFFROUTE_PAGE_STATE:
                    if (CurrentCarouselState != ZONEMOBILE_CAROUSEL_STATE)
                    {
                        await SetCarouselState(ZONEMOBILE_CAROUSEL_STATE);
                    }
                    CurrentPageCustomState = _state;
                    SetCarouselIndex(CurrentPageCustomState);
                    TariffRouteSelectedItem = null;
                    break;
                case ORIGIN_PAGE_STATE:
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    OriginSelectedItem = null;
                    break;
                case DESTINATION_PAGE_STATE:
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    DestinationSelectedItem = null;
                    break;
                case FARE_PAGE_STATE:
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    FareSelectedItem = null;
                    break;
                // A rebuild happens only when another list is active. Coming back from the split
                // flow therefore rebuilds the cart list, which drops the inserted split step.
                case CART_PAGE_STATE:
                    if (CurrentCarouselState != CART_CAROUSEL_STATE)
                    {
                        await SetCarouselState(CART_CAROUSEL_STATE);
                    }
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    SetCarouselIndex(CurrentPageCustomState);
                    break;
                // Coming back to payment methods clears the chosen method, and the labels of the
                // split, payment and ready steps if present.
                case PAYMENTMETHOD_PAGE_STATE:
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    PaymentMethodSelectedItem = null;
                    break;
                // The split step stores no selection of its own, so only the labels are cleared.
                // The split pickers and sliders keep their values.
                case SPLIT_PAGE_STATE:
                    ClearNextLabels(_state);
                    CurrentPageCustomState = _state;
                    break;
                // The ready step changes only the state. No label is cleared and the index is not
                // moved.
                case READY_PAGE_STATE:
                    CurrentPageCustomState = _state;
                    break;
            }
        }

        //-------------------- Navigation ----------------------//

        private void ClearNextLabels(string from)
        {
            // The steps are walked in list order. Once the step with the given key is found, its
            // Value and the Value of every later step are blanked. A key not in the list clears
            // nothing. From Cart in the four-step cart list, all four labels are blanked.
            var clear = false;
            for (var c = 0; c < CarouselItems.Count; c++)
            {
                if (CarouselItems[c].CustomState == from)
                {
                    clear = true;
                }

                // Once set, the flag stays true for the rest of the loop, so the clearing covers
                // the step itself and everything after it.
                if (clear)
                {
                    CarouselItems[c].Value = "";
                }
            }
        }

        /// <summary>
        /// Starting point of every ticket. It stores the picked service, fetches the list the next
        /// step needs, switches to that service's step list and moves to its second step. A failed
        /// fetch leaves the carousel where it was.
        /// </summary>
        private async void ServiceSelectedHandler(ListView e)
        {
            // The ListView is passed in, and its selection is reset after it is read. That lets
            // the same row be tapped again, and the null check swallows the event raised by that
            // reset.
            if (e?.SelectedItem == null) { return; }

            // The cast assumes the list is bound to ServiceItems. The reset on the next line
            // raises the command again, and that second call stops at the null guard.
            ServiceSelectedItem = (ServiceViewModel)e.SelectedItem;
            e.SelectedItem = null;

            // IsZoned "Y" with UseFixedPlace 0 leads to a mixed tariff and route list.
            // UseFixedPlace 1 leads to the line, stop and fare flow. "N" or empty leads straight
            // to flat fares. Any other value is logged and sends the user home.
            if (ServiceSelectedItem.IsZoned == "Y")
            {
                // UseFixedPlace is compared only with 0 and 1. Any other value falls through to
                // the logging branch below.
                if (ServiceSelectedItem.UseFixedPlace == 0)
                {
                    // This is rebuilt before the fetch so a failed or empty response leaves an
                    // empty list and never stale groups from an earlier service.
                    TariffRouteItems = new ObservableCollection<Grouping<string, TariffRouteViewModel>>();

                    // Both fetches run in one background action. When it reports failure, the
                    // method returns before any carousel change and the service step stays on
                    // screen.
                    var isSuccess = await ExecuteBackgroundActionAsync(
                        async () =>
                        {
                            // get tarif list for that service
                            var tariffFlat = await App.ClientService.ListTicketFlat(ServiceSelectedItem.Id);
                            if (tariffFlat != null && tariffFlat.Count > 0)
                            {
                                // Tariffs and routes share one row type in separate groups. Type
                                // keeps the response class of each row, which
                                // TariffRouteSelectedHandler compares with ListTicketFlatResponse
                                // to choose between adding to the cart and loading stops.
                                var tariffsGroup =
                                    new Grouping<string, TariffRouteViewModel>(LocalizationString.Common_Tariffs,
                                        tariffFlat.Select(x =>
                                            new TariffRouteViewModel()
                                            {
                                                Type = x.GetType(),
                                                Id = x.TrfId,
                                                Name = x.TrfName,
                                                Price = x.Price
                                            }));

                                // The tariff group is added before the route group, so tariffs are
                                // listed first. A group is added only when its list has items, so
                                // either group may be absent.
                                TariffRouteItems.Add(tariffsGroup);
                            }

                            // get route list for that service
                            var tariffRoute = await App.ClientService.ListTicketRoutes(ServiceSelectedItem.Id);
                            if (tariffRoute != null && tariffRoute.Count > 0)
                            {
                                // Route rows carry no price. A route gets its price from the fares
                                // that ListAvailTickets returns once the stops are chosen.
                                var tariffsGroup =
                                    new Grouping<string, TariffRouteViewModel>(LocalizationString.Common_Routes,
                                        tariffRoute.Select(x =>
                                            new TariffRouteViewModel()
                                            {
                                                Type = x.GetType(),
                                                Id = x.SdId,
                                                Name = x.SdName
                                            }));

                                TariffRouteItems.Add(tariffsGroup);
                            }
                        });

                    // On failure the service choice stays stored, but no carousel or label change
                    // is made.
                    if (!isSuccess)
                    {
                        return;
                    }

                    // The carousel is switched before its label is set, because SetCarouselState
                    // replaces CarouselItems and would drop a label written earlier.
                    await SetCarouselState(ZONEMOBILE_CAROUSEL_STATE);
                    SetCarouselLabel(SERVICE_PAGE_STATE, ServiceSelectedItem.Name ?? "");
                    CurrentPageCustomState = TARIFFROUTE_PAGE_STATE;
                    SetCarouselIndex(CurrentPageCustomState);

                    // TariffRouteItems was replaced before the fetch, so it is never null here.
                    // The alert shows when neither tariffs nor routes came back.
                    if (TariffRouteItems?.Count == 0)
                    {
                        await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
                    }
                }
                else if (ServiceSelectedItem.UseFixedPlace == 1)
                {
                    // The zoned-fixed flow runs line, origin, destination and fare, and this fetch
                    // feeds the line step.
                    var isSuccess = await ExecuteBackgroundActionAsync(
                        async () =>
                        {
                            // get line list for that service

                            var lines = await App.ClientService.ListSrvLines(ServiceSelectedItem.Id);

                            // Unlike the other fetches, this one has no null or empty guard on the
                            // response.
                            LineItems = new ObservableCollection<ListSrvLinesResponse>(lines);
                        });

                    if (!isSuccess)
                    {
                        return;
                    }

                    // The zoned-fixed list has six steps: service, line, origin, destination, fare
                    // and cart.
                    await SetCarouselState(ZONEFIXED_CAROUSEL_STATE);
                    SetCarouselLabel(SERVICE_PAGE_STATE, ServiceSelectedItem.Name ?? "");
                    CurrentPageCustomState = LINE_PAGE_STATE;
                    SetCarouselIndex(CurrentPageCustomState);

                    // The alert appears after the switch, so the user sees it on the line step.
                    if (LineItems?.Count == 0)
                    {
                        await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
                    }
                }
                else
                {
                    // The unexpected value is logged as text, and the user is sent home rather
                    // than left on a step with nothing to show.
                    App.Log.LogError("UseFixedPlace error", new Dictionary<string, string> { { "UseFixedPlace", $"{ServiceSelectedItem.UseFixedPlace}" } }, "ServiceSelectedHandler");
                    await App.Nav.GoHome();
                }

            }
            else if (string.IsNullOrEmpty(ServiceSelectedItem.IsZoned) || ServiceSelectedItem.IsZoned == "N")
            {
                // A service that is not zoned skips stops entirely, and its list runs service,
                // fare, cart.
                var isSuccess = await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        // get tarifFlat list

                        var tmp = await App.ClientService.ListTicketFlat(ServiceSelectedItem.Id);

                        if (tmp != null && tmp.Count > 0)
                        {
                            // Missing values from the server become 0, or an empty CalendarType.
                            // An empty type keeps a fare on the undated path of
                            // FareSelectedHandler.
                            FareItems = new ObservableCollection<FareViewModel>(tmp.Select(x => new FareViewModel()
                            {
                                Id = x.TrfId,
                                Name = x.TrfName,
                                Price = x.Price,
                                PassLimit = x.PassLimit ?? 0,
                                ListEdId = x.ListEdId ?? 0,
                                LogoEdId = x.LogoEdId ?? 0,
                                CalendarType = x.CalendarType ?? ""
                            }));
                        }
                        else
                        {
                            // An empty or null response gives an empty list, so fares from an
                            // earlier service never remain.
                            FareItems = new ObservableCollection<FareViewModel>();
                        }
                    });

                if (!isSuccess)
                {
                    return;
                }

                // As in the zoned branches, the state is switched before the label is written, so
                // the label lands in the new list.
                await SetCarouselState(FLAT_CAROUSEL_STATE);
                SetCarouselLabel(SERVICE_PAGE_STATE, ServiceSelectedItem.Name ?? "");
                CurrentPageCustomState = FARE_PAGE_STATE;
                // The fare page is shown in list mode, with the date pickers hidden, until a fare
                // that has a calendar type is picked.
                SetFarePageState();
                SetCarouselIndex(CurrentPageCustomState);

                // The alert is shown after the step has moved, on the fare step.
                if (FareItems?.Count == 0)
                {
                    await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
                }

            }
            else
            {
                App.Log.LogError("IsZoned error", new Dictionary<string, string> { { "IsZoned", ServiceSelectedItem.IsZoned ?? "" } }, "ServiceSelectedHandler");
                await App.Nav.GoHome();
            }
        }

        /// <summary>
        /// Loads the stops of the chosen line into both the origin and the destination lists, then
        /// moves to the origin step. The steps themselves are already in the zoned-fixed list.
        /// </summary>
        private async void LineSelectedHandler(ListView e)
        {
            if (e?.SelectedItem == null) { return; }

            LineSelectedItem = (ListSrvLinesResponse)e.SelectedItem;
            e.SelectedItem = null;

            // On failure the line choice stays stored but the step does not move.
            var isSuccess = await ExecuteBackgroundActionAsync(
                async () =>
                {
                    // get place list for that line
                    var lineStop = await App.ClientService.ListLineStops(LineSelectedItem.PgId);
                    // Origin and destination come from the same stop list but as separate object
                    // sets, so the two lists never share instances.
                    OriginItems = new ObservableCollection<OriginViewModel>(lineStop.Select(x =>
                        new OriginViewModel
                        {
                            Id = x.PlId,
                            Name = x.StopName
                        }));

                    // The destination list holds the same stops as the origin list, so the same
                    // stop can be picked twice. DestinationSelectedHandler rejects that case.
                    DestinationItems = new ObservableCollection<OriginViewModel>(lineStop.Select(x =>
                        new OriginViewModel
                        {
                            Id = x.PlId,
                            Name = x.StopName
                        }));
                });

            if (!isSuccess)
            {
                return;
            }

            // Only the label is written, because the zoned-fixed list built by
            // ServiceSelectedHandler already contains the origin, destination and fare steps.
            SetCarouselLabel(LINE_PAGE_STATE, LineSelectedItem.LineName ?? "");
            CurrentPageCustomState = ORIGIN_PAGE_STATE;
            SetCarouselIndex(CurrentPageCustomState);

            // Only OriginItems is checked. Both lists come from the same stop list and have the
            // same count.
            if (OriginItems?.Count == 0)
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
            }
        }

        /// <summary>
        /// Handles a pick in the mixed tariff/route list of a zoned service with UseFixedPlace 0. A
        /// tariff goes straight into the cart, and a route loads its stops and continues with
        /// origin and destination.
        /// </summary>
        private async void TariffRouteSelectedHandler(ListView e)
        {
            if (e?.SelectedItem == null) { return; }

            // The cast assumes the list is bound to TariffRouteItems, whose groups hold
            // TariffRouteViewModel rows.
            TariffRouteSelectedItem = (TariffRouteViewModel)e.SelectedItem;
            e.SelectedItem = null;

            // A flat tariff picked from the mixed list is added to the cart at once, with no
            // origin, destination or date.
            if (TariffRouteSelectedItem.Type == typeof(ListTicketFlatResponse))
            {
                // The cart line is built from the selected fare, which the tariff is here.
                FareSelectedItem = new FareViewModel { Id = TariffRouteSelectedItem.Id, Name = TariffRouteSelectedItem.Name, Price = TariffRouteSelectedItem.Price };

                // A cart line matches on service, stops and fare name. A stop that is null here
                // matches any stop. A match increments the count and never adds a duplicate line.
                TicketViewModel ticket = (TicketItems?.Count > 0)
                    ? TicketItems.Where(x =>
                        x.ServiceId == ServiceSelectedItem.Id &&
                        (OriginSelectedItem == null || x.FromStationId == OriginSelectedItem.Id) &&
                        (DestinationSelectedItem == null || x.ToStationId == DestinationSelectedItem.Id) &&
                        x.FareName == TariffRouteSelectedItem.Name).FirstOrDefault()
                    : null;

                // An increment changes TicketsNum on the existing line, and the per-ticket handler
                // hooked in the constructor refreshes the totals.
                if (ticket != null)
                {
                    ticket.TicketsNum++;
                }
                else
                {
                    // Adding the line raises CollectionChanged, which hooks the new line's
                    // PropertyChanged and refreshes the count, the sum and the cart flag.
                    TicketItems.Add(GetTicketViewModel());
                }

                // A tariff switches to the cart list, so the service and tariff/route steps leave
                // the carousel until AddTicketCommand or an emptied cart brings back the service
                // step.
                if (CurrentCarouselState != CART_CAROUSEL_STATE)
                {
                    await SetCarouselState(CART_CAROUSEL_STATE);
                }
                ClearNextLabels(CART_PAGE_STATE);
                CurrentPageCustomState = CART_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);
            }
            else
            {
                // A route needs stops first; the same stop list feeds both the origin and the
                // destination steps.
                var isSuccess = await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        // get place list for that route

                        var lineStop = await App.ClientService.ListSdStops(TariffRouteSelectedItem.Id);
                        // An empty or null stop list still moves on to the origin step, with both
                        // lists empty and no alert from this handler.
                        if (lineStop != null && lineStop.Count > 0)
                        {
                            OriginItems = new ObservableCollection<OriginViewModel>(lineStop.Select(x =>
                                new OriginViewModel
                                {
                                    Id = x.StpId,
                                    Name = x.StName
                                }));

                            DestinationItems = new ObservableCollection<OriginViewModel>(lineStop.Select(x =>
                                new OriginViewModel
                                {
                                    Id = x.StpId,
                                    Name = x.StName
                                }));
                        }
                        else
                        {
                            // Fresh empty lists replace stops from any earlier route or line, so
                            // nothing stale can be picked.
                            OriginItems = new ObservableCollection<OriginViewModel>();
                            DestinationItems = new ObservableCollection<OriginViewModel>();
                        }
                    });

                if (!isSuccess)
                {
                    return;
                }

                // A route extends the carousel with the origin, destination and fare steps, and
                // the label is set after the switch for the same reason as above.
                await SetCarouselState(ZONEMOBILEROUTE_CAROUSEL_STATE);
                // In the route list the origin step is at index 2, while the tariff/route step was
                // at index 1. SetCarouselIndex therefore changes the index and raises
                // carouselAutoScroll for the appearance that follows.
                SetCarouselLabel(TARIFFROUTE_PAGE_STATE, TariffRouteSelectedItem.Name ?? "");
                CurrentPageCustomState = ORIGIN_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);
            }
        }

        /// <summary>
        /// Stores the origin and moves to the destination step. The destination list was filled
        /// together with the origin list, so nothing is fetched here.
        /// </summary>
        private async void OriginSelectedHandler(ListView e)
        {
            if (e?.SelectedItem == null) { return; }
            // The cast assumes the origin list holds OriginViewModel rows, as both stop loaders
            // build.
            OriginSelectedItem = (OriginViewModel)e.SelectedItem;
            e.SelectedItem = null;

            // nothing to fetch for origin
            SetCarouselLabel(ORIGIN_PAGE_STATE, OriginSelectedItem.Name ?? "");
            CurrentPageCustomState = DESTINATION_PAGE_STATE;
            SetCarouselIndex(CurrentPageCustomState);

            // The check is on the destination list, since that is the list the user picks from
            // next.
            if (DestinationItems?.Count == 0)
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
            }
        }

        /// <summary>
        /// Rejects a destination equal to the origin, then asks the server for the fares valid
        /// between the two stops on the chosen service, and moves to the fare step.
        /// </summary>
        private async void DestinationSelectedHandler(ListView e)
        {
            if (e?.SelectedItem == null) { return; }

            DestinationSelectedItem = (OriginViewModel)e.SelectedItem;
            e.SelectedItem = null;
            // The same stop cannot be both origin and destination. The pick is discarded and the
            // user stays on the destination step.
            if (DestinationSelectedItem.Id == OriginSelectedItem.Id)
            {
                // The list selection was already reset, so the user can pick another stop at once.
                // No message is shown.
                DestinationSelectedItem = null;
                return;
            }

            // The request needs the service, origin and destination all set, which the step order
            // ensures: destination is reached only after an origin pick.
            var isSuccess = await ExecuteBackgroundActionAsync(
                async () =>
                {
                    // get fare list for that route

                    var tmp = await App.ClientService.ListAvailTickets(new ApiModel.Client.ListAvailTicketsRequest
                    {
                        SrvId = ServiceSelectedItem.Id,
                        StopFrom = OriginSelectedItem.Id,
                        StopTo = DestinationSelectedItem.Id
                    });

                    // Fares are mapped field for field as in the flat path, so both flows feed the
                    // same fare page, cart matching and basket code.
                    FareItems = new ObservableCollection<FareViewModel>(tmp.Select(x => new FareViewModel()
                    {
                        Id = x.TrfId,
                        Name = x.TrfName,
                        Price = x.Price,
                        PassLimit = x.PassLimit ?? 0,
                        ListEdId = x.ListEdId ?? 0,
                        LogoEdId = x.LogoEdId ?? 0,
                        CalendarType = x.CalendarType ?? ""
                    }));
                });

            if (!isSuccess)
            {
                return;
            }

            // With no argument, SetFarePageState shows the fare list and hides any pickers left
            // from an earlier dated fare.
            SetCarouselLabel(DESTINATION_PAGE_STATE, DestinationSelectedItem.Name ?? "");
            CurrentPageCustomState = FARE_PAGE_STATE;
            SetFarePageState();
            SetCarouselIndex(CurrentPageCustomState);

            if (FareItems?.Count == 0)
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
            }
        }

        /// <summary>
        /// Puts the fare under the fare step. A fare with a calendar type opens the date pickers;
        /// any other fare adds one ticket to the cart and moves to the cart.
        /// </summary>
        private async void FareSelectedHandler(ListView e)
        {
            if (e?.SelectedItem == null) { return; }

            FareSelectedItem = (FareViewModel)e.SelectedItem;
            e.SelectedItem = null;

            if (FareSelectedItem == null)
            {
                return;
            }

            // The label is written before the date is chosen. FareCancelHandler blanks it again if
            // the user backs out of the pickers.
            SetCarouselLabel(FARE_PAGE_STATE, FareSelectedItem.Name ?? "");

            // A fare with a calendar type first needs a start date, so the pickers are shown and
            // FareOkHandler adds the ticket. Other fares go into the cart right away.
            if (!string.IsNullOrEmpty(FareSelectedItem?.CalendarType))
            {
                // The fare list is hidden and the OK and Cancel buttons are shown. The cart is
                // only touched when FareOkHandler runs.
                SetFarePageState(true);
            }
            else
            {
                // For an undated fare, GetFareValidFrom gives null, so matching on service, stops
                // and fare name is enough here. FareOkHandler also compares ValidFrom.
                TicketViewModel ticket = (TicketItems?.Count > 0)
                    ? TicketItems.Where(x =>
                        x.ServiceId == ServiceSelectedItem.Id &&
                        (OriginSelectedItem == null || x.FromStationId == OriginSelectedItem.Id) &&
                        (DestinationSelectedItem == null || x.ToStationId == DestinationSelectedItem.Id) &&
                        x.FareName == FareSelectedItem.Name).FirstOrDefault()
                    : null;

                // An existing line only gains one ticket. Its price, stops and fare id stay those
                // of the first add.
                if (ticket != null)
                {
                    ticket.TicketsNum++;
                }
                else
                {
                    TicketItems.Add(GetTicketViewModel());
                }

                if (CurrentCarouselState != CART_CAROUSEL_STATE)
                {
                    await SetCarouselState(CART_CAROUSEL_STATE);
                }
                ClearNextLabels(CART_PAGE_STATE);
                CurrentPageCustomState = CART_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);

                if (CurrentCarouselState != CART_CAROUSEL_STATE)
                {
                    await SetCarouselState(CART_CAROUSEL_STATE);
                }
                ClearNextLabels(CART_PAGE_STATE);
                CurrentPageCustomState = CART_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);
            }
        }

        /// <summary>
        /// Handles the choice of a payment method. The split entry opens the split step. Any other
        /// method submits the cart as one payment and opens the first returned payment page, or the
        /// ready step when the server returns none.
        /// </summary>
        private async void PaymentMethodSelectedHandler(ListView e)
        {
            if (e?.SelectedItem == null) { return; }

            // The cast assumes the list is bound to PaymentMethodItems, which CheckoutHandler
            // builds.
            PaymentMethodSelectedItem = (NorraroPaymentMethodViewModel)e.SelectedItem;
            e.SelectedItem = null;

            // SrcId -1 is the split entry, and it is only taken for a positive total. The two
            // sides start at half each, and setting side 1 also sets side 2 to the remainder. For
            // a total of 10.00 the sides are 5.00 and 5.00.
            if (PaymentMethodSelectedItem.SrcId == -1 && BasketSum > 0M)
            {
                SplitSliderValue1 = BasketSum / 2;
                // The split entry itself is removed from both pickers. Side 2 defaults to the
                // second method so the two sides start on different methods when there are at
                // least two.
                var tmp = new ObservableCollection<NorraroPaymentMethodViewModel>(PaymentMethodItems);
                var mulItem = tmp.Where(x => x.SrcId == -1).FirstOrDefault();
                if (mulItem != null)
                {
                    tmp.Remove(mulItem);
                }
                // Each picker gets its own collection over the same method objects, so the two
                // lists can be moved independently.
                SplitCarouselItems1 = new ObservableCollection<NorraroPaymentMethodViewModel>(tmp);
                SplitCarouselItems2 = new ObservableCollection<NorraroPaymentMethodViewModel>(tmp);

                // SplitCarouselSelectedIndex1 keeps its previous value, which is 0 on first use,
                // so side 1 starts on the first method.
                if (tmp?.Count > 1)
                {
                    SplitCarouselSelectedIndex2 = 1;
                }

                // The label is written before the switch. The split state inserts a step into the
                // current list instead of replacing it, so the label survives.
                SetCarouselLabel(PAYMENTMETHOD_PAGE_STATE, PaymentMethodSelectedItem.Name ?? "");

                // For the split state, SetCarouselState inserts the split step only when a payment
                // method step exists, and SetCarouselIndex finds it there.
                await SetCarouselState(SPLIT_CAROUSEL_STATE);
                CurrentPageCustomState = SPLIT_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);

                return;
            }

            // An empty cart makes this a no-op.
            if (TicketItems?.Count > 0)
            {
                // paymentUrls is reset before the checks, so stopping at a bonus check leaves it
                // empty rather than holding URLs from an earlier basket.
                paymentUrls = new List<string>();

                // The basket items are built from the cart before the bonus checks, but they are
                // only sent after the checks pass.
                var basketItems = GetBasketitems();

                // A bonus fund is checked against its balance and against MaxBuyPct before
                // anything is submitted. If the fund list is empty or the fetch fails, the
                // purchase stops without a message.
                if (PaymentMethodSelectedItem.SrcId == 1) // bonus kontrol
                {
                    IReadOnlyList<ListBonusFundsResponse> bonuses = null;

                    await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        bonuses = await App.ClientService.ListBonusFunds();
                    });

                    if (bonuses?.Count > 0)
                    {
                        // Only the fund whose BsId equals the selected method's Id is tested.
                        // Every other fund in the list passes both conditions.
                        foreach (var bonus in bonuses)
                        {
                            // For a total of 30 and a MoneyAmount of 20, the first alert is shown
                            // and no basket is created.
                            if (PaymentMethodSelectedItem.Id == bonus.BsId && BasketSum > bonus.MoneyAmount)
                            {
                                await App.MessageBox.DisplayAlertAsync("", string.Format(LocalizationString.BuyTicketPage_NotEnoughMoney, bonus.MoneyAmount, bonus.BsName), LocalizationString.Common_Ok);
                                return;
                            }

                            // The comparison is against the MaxBuyPct share of the same total.
                            // With a total of 30, a MoneyAmount of 40 and a MaxBuyPct of 50, 30 >
                            // 15 holds and this second alert is shown. With MaxBuyPct 100, 30 > 30
                            // is false and the purchase goes on.
                            if (PaymentMethodSelectedItem.Id == bonus.BsId && BasketSum > BasketSum * bonus.MaxBuyPct / 100)
                            {
                                await App.MessageBox.DisplayAlertAsync("", string.Format(LocalizationString.BuyTicketPage_CantSpendSoMuch, bonus.MaxBuyPct, bonus.BsName), LocalizationString.Common_Ok);
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // A basket id left by a coupon request is reused, so the discount granted under it
                // applies; otherwise a new GUID is made. PayId1 carries the fund id only for bonus
                // payments (SrcId 1), and the whole total is sent as Amount1.
                var request = new AddBasketRequest
                {
                    AppType = 2,
                    BasketId = string.IsNullOrEmpty(BasketExtId) ? $"{Guid.NewGuid()}" : BasketExtId,
                    BasketItems = basketItems.ToArray(),
                    SrcId1 = PaymentMethodSelectedItem.SrcId,
                    PayId1 = PaymentMethodSelectedItem.SrcId == 1 ? (int?)PaymentMethodSelectedItem.Id : null,
                    Amount1 = BasketSum
                };

                // IsCoupon is set only by CouponAddHandler, after it has checked that the code is
                // not empty. The code is upper-cased as in the coupon calls.
                if (IsCoupon)
                {
                    request.CpnNo = Coupon.ToUpper();
                    request.DiscAmount = CouponDiscount;
                }

                // The id is cleared before submission so it is used for one basket only, even if
                // AddBasket then fails.
                BasketExtId = "";

                // The submit runs in the background action. On failure the method returns with the
                // payment method step still shown and no label written.
                var isSuccess = await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        var addResponse = await App.ClientService.AddBasket(request);
                        paymentUrls = new List<string>(addResponse);
                    });

                if (!isSuccess)
                {
                    return;
                }

                // The method name is written to the step only after the basket was accepted.
                SetCarouselLabel(PAYMENTMETHOD_PAGE_STATE, PaymentMethodSelectedItem.Name ?? "");

                // No URLs means nothing is left to pay online, for example a zero total, so the
                // flow skips straight to the ready step.
                if (paymentUrls?.Count == 0)
                {
                    CurrentPageCustomState = READY_PAGE_STATE;
                    SetCarouselIndex(CurrentPageCustomState);
                }
                else
                {
                    // Both result flags are reset before the first page loads, so a result from an
                    // earlier attempt cannot advance this one.
                    closeMeSuccess = false;
                    closeMeFail = false;
                    PaymentUrlIndex = 0;
                    // "Payment" is the webview step of the cart list. Setting PageSource
                    // afterwards loads the first returned URL into it.
                    CurrentPageCustomState = "Payment";
                    SetCarouselIndex(CurrentPageCustomState);
                    PageSource = paymentUrls[PaymentUrlIndex];
                }
            }
        }

        //--------------- Submit -----------------//

        private async void CheckoutHandler()
        {
            // Builds the payment methods for the current total and moves to the payment method
            // step. It runs from the checkout button and again after a coupon is added or removed.
            var isSuccess = await ExecuteBackgroundActionAsync(
                async () =>
                {
                    var purchaseSources = await App.ClientService.ListPurchaseSource();
                    var pMethods = new List<NorraroPaymentMethodViewModel>();

                    // A zero total, for example one fully covered by a coupon, offers only source
                    // 0 under its server-given name.
                    if (BasketSum == 0M)
                    {
                        // The name is the server's name for source 0, or null when the server does
                        // not list source 0. The method is offered either way.
                        pMethods.Insert(0, new NorraroPaymentMethodViewModel()
                        {
                            SrcId = 0,
                            Id = -1,
                            Name = purchaseSources.Where(x => x.SrcId == 0).Select(x => x.SrcName).FirstOrDefault(),
                            IconName = "star"
                        });

                        // For a zero total the method list is replaced here and the branch below
                        // is skipped, so no funds, card or split are offered.
                        PaymentMethodItems = new ObservableCollection<NorraroPaymentMethodViewModel>(pMethods);
                    }
                    else if (purchaseSources != null && purchaseSources.Count > 0)
                    {
                        // Bonus funds are listed only when the client has bonuses enabled and the
                        // server offers source 1. Each fund becomes its own method.
                        var bonuses = App.ClientBonusAvl ? await App.ClientService.ListClientBs() : null;

                        // bonuses stays null when the client has no bonuses, and then no fund
                        // methods are added.
                        if (bonuses != null)
                        {
                            // Funds are only listed when the server offers source 1 among its
                            // purchase sources.
                            if (purchaseSources.Any(x => x.SrcId == 1))
                            {
                                pMethods.AddRange(bonuses.Select(x => new NorraroPaymentMethodViewModel()
                                {
                                    SrcId = 1,
                                    Id = x.BsId,
                                    Name = x.BsName
                                }));
                            }
                        }

                        // Each Insert(0) puts its item at the front, so the final order is source
                        // 0, then source 2, then the bonus funds, then split.
                        if (purchaseSources.Any(x => x.SrcId == 2))
                        {
                            pMethods.Insert(0, new NorraroPaymentMethodViewModel()
                            {
                                SrcId = 2,
                                Id = -1,
                                Name = purchaseSources.Where(x => x.SrcId == 2).Select(x => x.SrcName).FirstOrDefault()
                            });
                        }

                        if (purchaseSources.Any(x => x.SrcId == 0))
                        {
                            pMethods.Insert(0, new NorraroPaymentMethodViewModel()
                            {
                                SrcId = 0,
                                Id = -1,
                                Name = purchaseSources.Where(x => x.SrcId == 0).Select(x => x.SrcName).FirstOrDefault()
                            });
                        }

                        // Split is offered only when there are at least two methods to split
                        // between and the client allows split payment.
                        if (pMethods.Count > 1 && App.ClientSplitPayment)
                        {
                            // Bonus funds count toward the two methods needed. A card source plus
                            // one fund is already enough to offer split.
                            pMethods.Add(
                                new NorraroPaymentMethodViewModel()
                                {
                                    SrcId = -1,
                                    Id = -1,
                                    Name = LocalizationString.BuyTicketPage_SplitTitle
                                });
                        }

                        // Icons are set after the list is final, so the split entry added last
                        // gets one too.
                        foreach (var pm in pMethods)
                        {
                            // SrcId -1 split payment, 0 mobile payment, 1 bonus, 2 credit card
                            if (pm.SrcId == -1)
                            {
                                pm.IconName = "fork";
                            }
                            else if (pm.SrcId == 0)
                            {
                                pm.IconName = "star";
                            }
                            else if (pm.SrcId == 2)
                            {
                                pm.IconName = "credit-card";
                            }
                            else
                            {
                                // Every SrcId other than -1, 0 and 2 gets the coin icon. In the
                                // list built above, those are the bonus funds.
                                pm.IconName = "coin";
                            }
                        }

                        PaymentMethodItems = new ObservableCollection<NorraroPaymentMethodViewModel>(pMethods);
                    }
                });

            if (!isSuccess)
            {
                return;
            }

            // The step moves even when the server listed no purchase sources. PaymentMethodItems
            // then keeps its earlier list, and the alert below shows only if that list is empty.
            CurrentPageCustomState = PAYMENTMETHOD_PAGE_STATE;
            SetCarouselIndex(CurrentPageCustomState);

            if (PaymentMethodItems?.Count == 0)
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_NoElementsInList, LocalizationString.Common_Ok);
            }
        }

        /// <summary>
        /// Submits the basket paid across the two methods chosen on the split step. An early return
        /// inside the background action is signalled through isCancel, because the action itself
        /// still counts as a success.
        /// </summary>
        private async void SplitCheckoutHandler()
        {
            var isCancel = false;

            // An empty cart does nothing, not even a message.
            if (TicketItems?.Count > 0)
            {
                // Every check and the submit run inside one background action. isCancel carries a
                // validation stop out of it.
                var isSuccess = await ExecuteBackgroundActionAsync(
                    async () =>
                    {
                        // Basket submit --> fill paymentUrls List

                        var basketItems = GetBasketitems();

                        // The source ids and amounts are left unset here and filled in below, once
                        // it is known which split sides carry a non-zero amount.
                        var request = new AddBasketRequest
                        {
                            AppType = 2,
                            BasketId = string.IsNullOrEmpty(BasketExtId) ? $"{Guid.NewGuid()}" : BasketExtId,
                            BasketItems = basketItems.ToArray()
                        };

                        if (IsCoupon)
                        {
                            request.CpnNo = Coupon.ToUpper();
                            request.DiscAmount = CouponDiscount;
                        }

                        // The id is cleared before submission, as in the single-method path.
                        BasketExtId = "";

                        // check bonuses

                        var bonuses = await App.ClientService.ListBonusFunds();

                        // The indexes are read here, so both split pickers must hold the selected
                        // positions. An empty picker list throws, and the background action is
                        // left to handle that.
                        var payId1 = SplitCarouselItems1[SplitCarouselSelectedIndex1].Id;
                        var payId2 = SplitCarouselItems2[SplitCarouselSelectedIndex2].Id;
                        var srcId1 = SplitCarouselItems1[SplitCarouselSelectedIndex1].SrcId;
                        var srcId2 = SplitCarouselItems2[SplitCarouselSelectedIndex2].SrcId;
                        var splitValue1 = SplitSliderValue1;
                        var splitValue2 = SplitSliderValue2;

                        // A null or empty fund list skips all checks, and the basket is submitted
                        // as split.
                        if (bonuses != null && bonuses.Count > 0)
                        {
                            foreach (var bonus in bonuses)
                            {
                                // Each side is checked only when it is a bonus fund. The checks
                                // are the same balance and MaxBuyPct checks as the single-method
                                // path, applied to that side's amount.
                                if ((srcId1 == 1 && payId1 == bonus.BsId && splitValue1 > bonus.MoneyAmount) ||
                                    (srcId2 == 1 && payId2 == bonus.BsId && splitValue2 > bonus.MoneyAmount))
                                {
                                    await App.MessageBox.DisplayAlertAsync("", string.Format(LocalizationString.BuyTicketPage_NotEnoughMoney, bonus.MoneyAmount, bonus.BsName), LocalizationString.Common_Ok);
                                    isCancel = true;
                                    return;
                                }

                                // Here the limit is the MaxBuyPct share of the whole total. With a
                                // total of 20.00 and a MaxBuyPct of 25, a fund side above 5.00 is
                                // refused.
                                if ((srcId1 == 1 && payId1 == bonus.BsId && splitValue1 > BasketSum * bonus.MaxBuyPct / 100) ||
                                    (srcId2 == 1 && payId2 == bonus.BsId && splitValue2 > BasketSum * bonus.MaxBuyPct / 100))
                                {
                                    await App.MessageBox.DisplayAlertAsync("", string.Format(LocalizationString.BuyTicketPage_CantSpendSoMuch, bonus.MaxBuyPct, bonus.BsName), LocalizationString.Common_Ok);
                                    isCancel = true;
                                    return;
                                }
                            }
                        }

                        // A side set to zero is dropped, and the other side is sent as the only
                        // payment in slot 1.
                        if (splitValue1 == 0M)
                        {
                            // A side at zero comes from moving a slider to an end. With a total of
                            // 10.00 and side 1 at 0.00, only side 2 is sent, as 10.00 in slot 1,
                            // and slot 2 stays unset.
                            request.PayId1 = srcId2 == 1 ? (int?)payId2 : null;
                            request.Amount1 = splitValue2;
                            request.SrcId1 = srcId2;
                        }
                        else if (splitValue2 == 0M)
                        {
                            request.PayId1 = srcId1 == 1 ? (int?)payId1 : null;
                            request.Amount1 = splitValue1;
                            request.SrcId1 = srcId1;
                        }
                        else
                        {
                            // When side 2 is a credit card it is sent in slot 1, so the card
                            // payment comes first whichever side it was picked on.
                            if (srcId2 == 2) // credit card goes first
                            {
                                // With side 1 a bonus fund at 4.00 and side 2 a card at 6.00, slot
                                // 1 is the card with 6.00 and no PayId, and slot 2 is the fund
                                // with 4.00 and its id. PayId1 is null because a card has no fund
                                // id.
                                request.PayId1 = null;
                                request.Amount1 = splitValue2;
                                request.SrcId1 = srcId2;
                                request.PayId2 = srcId1 == 1 ? (int?)payId1 : null;
                                request.Amount2 = splitValue1;
                                request.SrcId2 = srcId1;
                            }
                            else
                            {
                                request.PayId1 = srcId1 == 1 ? (int?)payId1 : null;
                                request.Amount1 = splitValue1;
                                request.SrcId1 = srcId1;
                                request.PayId2 = srcId2 == 1 ? (int?)payId2 : null;
                                request.Amount2 = splitValue2;
                                request.SrcId2 = srcId2;
                            }
                        }

                        var addResponse = await App.ClientService.AddBasket(request);
                        paymentUrls = new List<string>(addResponse);
                    });

                if (!isSuccess)
                {
                    return;
                }

                // Validation failed inside the action, and the user has already been shown why.
                if (isCancel)
                {
                    return;
                }

                // From here the flow matches the single-method path: no URLs go to the ready step,
                // otherwise the first payment page opens.
                if (paymentUrls?.Count == 0)
                {
                    CurrentPageCustomState = READY_PAGE_STATE;
                    SetCarouselIndex(CurrentPageCustomState);
                }
                else
                {
                    closeMeSuccess = false;
                    closeMeFail = false;
                    PaymentUrlIndex = 0;
                    CurrentPageCustomState = "Payment";
                    SetCarouselIndex(CurrentPageCustomState);
                    PageSource = paymentUrls[PaymentUrlIndex];
                }
            }

        }

        //--------------- SetCarouselState -----------------//

        private async Task SetCarouselState(string state)
        {
            // The state name is stored before the first delay, so CurrentCarouselState already
            // shows the new flow while the list is still the old one.
            CurrentCarouselState = state;
            // The delays on both sides let the bound carousel and webview settle after the switch.
            // Removing them can make the later index and label updates apply to the old list.
            await Task.Delay(100); // webview yüklenene kadar bekle
            // Every case except Split assigns a new collection to CarouselItems. Labels written
            // before the call are lost, and CarouselSelectedIndex may now point at a different
            // step until SetCarouselIndex runs.
            switch (state)
            {
                // Service-only: the one step a ticket starts from, used by Init, AddTicketCommand
                // and an emptied cart.
                case SERVICEONLY_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE },
                    };
                    break;
                // Flat services: service, fare and cart, with no stop steps.
                case FLAT_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_FareTitle, CustomState = FARE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_CartTitle, CustomState = CART_PAGE_STATE }
                    };
                    break;
                // Services with a fixed place: line, then origin, destination and fare.
                case ZONEFIXED_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_LineTitle, CustomState = LINE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_OriginTitle, CustomState = ORIGIN_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_DestinationTitle, CustomState = DESTINATION_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_FareTitle, CustomState = FARE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_CartTitle, CustomState = CART_PAGE_STATE }
                    };
                    break;
                // Zoned services without fixed place, before a pick: service and the mixed
                // tariff/route step. The later steps are added when a route is chosen.
                case ZONEMOBILE_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_TariffRoute, CustomState = TARIFFROUTE_PAGE_STATE },
                    };
                    break;
                // The same two steps followed directly by the cart, built whenever this state is
                // requested.
                case ZONEMOBILETARIFF_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_TariffRoute, CustomState = TARIFFROUTE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_CartTitle, CustomState = CART_PAGE_STATE }
                    };
                    break;
                // After a route pick: the route's own origin, destination and fare steps follow
                // tariff/route.
                case ZONEMOBILEROUTE_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_TariffRoute, CustomState = TARIFFROUTE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_OriginTitle, CustomState = ORIGIN_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_DestinationTitle, CustomState = DESTINATION_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_FareTitle, CustomState = FARE_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_CartTitle, CustomState = CART_PAGE_STATE }
                    };
                    break;
                // The cart list starts at the cart, so the ticket-building steps are not reachable
                // by swiping from here. It ends with the webview payment step and the ready step.
                case CART_CAROUSEL_STATE:
                    CarouselItems = new ObservableCollection<StepViewModel>()
                    {
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_CartTitle, CustomState = CART_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_PaymentMethodTitle, CustomState = PAYMENTMETHOD_PAGE_STATE },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_PaymentTitle, CustomState = "Payment" },
                        new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_ReadyTitle, CustomState = READY_PAGE_STATE }
                    };
                    break;
                // Split does not rebuild the list; it works on whichever list is active, normally
                // the cart list.
                case SPLIT_CAROUSEL_STATE:
                    // The split step is inserted at most once. When it is already there, the
                    // method returns early and skips the CarouselInteractionEnabled update and the
                    // second delay.
                    if (CarouselItems.FindIndex(x => x.CustomState == SPLIT_PAGE_STATE) >= 0)
                    {
                        return;
                    }

                    var paymentMetodStepIndex = CarouselItems.FindIndex(x => x.CustomState == PAYMENTMETHOD_PAGE_STATE);
                    // Without a payment method step nothing is inserted, and the following
                    // SetCarouselIndex for Split finds no step and leaves the index unchanged.
                    if (paymentMetodStepIndex >= 0)
                    {
                        CarouselItems.Insert(paymentMetodStepIndex + 1,
                            new StepViewModel()
                            { Name = LocalizationString.BuyTicketPage_SplitTitle, CustomState = SPLIT_PAGE_STATE });
                    }

                    break;
            }

            // Swiping is disabled while the current step is the cart.
            CarouselInteractionEnabled = CarouselItems?.Count > 0 && CarouselSelectedIndex >= 0 && CarouselSelectedIndex < CarouselItems.Count && CarouselItems[CarouselSelectedIndex].CustomState != CART_PAGE_STATE;

            // The interaction flag above uses the index from before any SetCarouselIndex the
            // caller makes next. SetCarouselIndex then sets the flag again for the step it lands
            // on.
            await Task.Delay(100); // webview yüklenene kadar bekle
        }

        /// <summary>
        /// Moves the carousel to the step with the given state, if that step exists. An unchanged
        /// index raises no event, so the auto-scroll flag is set only when the index really
        /// changes.
        /// </summary>
        private void SetCarouselIndex(string state)
        {
            // An empty list returns before the search. The first step whose key matches wins.
            if (CarouselItems?.Count == 0) { return; }

            // index stays -1 when no step matches, and the method then leaves both the index and
            // the interaction flag untouched.
            var index = -1;
            for (var c = 0; c < CarouselItems.Count; c++)
            {
                if (CarouselItems[c].CustomState == state)
                {
                    index = c;
                    break;
                }
            }

            if (index == -1)
            {
                return;
            }

            // This runs even when the index is unchanged, so landing on the cart always locks
            // swiping and any other step unlocks it.
            CarouselInteractionEnabled = state != CART_PAGE_STATE; // cart sayfasında kaydırma devre dışı
            if (CarouselSelectedIndex == index)
            {
                return;
            }

            // The flag is consumed by the next CarouselItemAppearedHandler call, whichever item
            // that call reports.
            carouselAutoScroll = true;
            CarouselSelectedIndex = index;
        }

        private void SetCarouselLabel(string state, string value)
        {
            // The step is found by key. A key missing from the current list is skipped without
            // error, which is why labels must be written after the list switch that creates their
            // step.
            var item = CarouselItems.Where(x => x.CustomState == state).FirstOrDefault();
            if (item != null)
            {
                item.Value = value;
            }
        }

        //--------------- Payment Page Webview navigate -----------------//

        private async Task NavigatingHandler(WebNavigatingEventArgs e)
        {
            // Navigation events can still arrive after disposal, and they are ignored then.
            if (disposed) { return; }
            // Events without a URL are ignored, so the handler never builds a Uri from an empty
            // string.
            if (e == null || string.IsNullOrEmpty(e.Url)) { return; }

            // Only PathAndQuery is compared below, so the host serving the result page does not
            // matter.
            var uri = new Uri(e.Url);

            // The payment page reports success by navigating to a path ending in successUrl; the
            // flag is set on that navigation and acted on at the next navigation away from it, so
            // the result page gets to load before the step moves on.
            if (closeMeSuccess && !uri.PathAndQuery.EndsWith(successUrl))
            {
                // Cancelling keeps the webview on the result page while the step advances or the
                // page closes.
                e.Cancel = true;
                closeMeSuccess = false;
                closeMeFail = false;
                // Each URL returned by AddBasket is one payment page. On success it advances to
                // the next URL, and after the last one it leaves for the tickets page. With two
                // URLs, index 0 succeeds, index 1 loads, and when that succeeds the page navigates
                // away.
                if (PaymentUrlIndex < paymentUrls?.Count - 1)
                {
                    PaymentUrlIndex++;
                    PageSource = paymentUrls[PaymentUrlIndex];
                }
                else
                {
                    await App.Nav.GoToNORRAROTicketsPage();
                }
            }
            else if (closeMeFail && !uri.PathAndQuery.EndsWith(failUrl))
            {
                // Failure is handled like success: the fail page loads first, and the next
                // navigation away from it is cancelled and the user is asked whether to try again.
                e.Cancel = true;
                var result = await App.MessageBox.DisplayAlertAsync("", LocalizationString.BuyTicketPage_PaymentError, LocalizationString.Common_Yes, LocalizationString.Common_No);

                if (result)
                {
                    closeMeSuccess = false;
                    closeMeFail = false;
                    // On a retry of the first payment page the flow returns to the cart so the
                    // basket can be submitted again. For a later page, only that page's URL is
                    // reloaded.
                    if (PaymentUrlIndex == 0)
                    {
                        // Returning to the cart leaves the submitted basket behind. BasketExtId
                        // was cleared before that submit, so the next checkout sends a new basket
                        // id.
                        CurrentPageCustomState = CART_PAGE_STATE;
                        SetCarouselIndex(CurrentPageCustomState);
                    }
                    else
                    {
                        // Blanking first makes the PageSource setter see a change. Setting the
                        // same URL again would raise nothing and the page would not reload.
                        PageSource = "";
                        PageSource = paymentUrls[PaymentUrlIndex];
                    }
                }
                else
                {
                    await App.Nav.GoToNORRAROTicketsPage();
                }
            }
            else
            {
                // This is the first pass through a result page. Only the flag is set here, and the
                // navigation itself goes ahead.
                if (uri.PathAndQuery.EndsWith(successUrl))
                {
                    // A URL whose path ends in /payment/return/ only sets the flag, and the page
                    // loads. The next navigation to any other path is cancelled and handled in the
                    // first branch.
                    closeMeSuccess = true;
                }
                else if (uri.PathAndQuery.EndsWith(failUrl))
                {
                    closeMeFail = true;
                }
            }
        }

        //--------------- Cart -----------------//

        private async void RemoveTicketHandler(TicketViewModel ticket)
        {
            // The ticket comes from a message, so it may not be in this cart; Remove then changes
            // nothing and the totals stay as they were.
            if (TicketItems?.Count > 0)
            {
                TicketItems.Remove(ticket);
            }

            // An emptied cart sends the user back to the service step and rebuilds the
            // service-only list, since there is nothing left to pay.
            if (TicketItems?.Count == 0)
            {
                await App.MessageBox.DisplayAlertAsync("", LocalizationString.Common_CartIsEmpty, LocalizationString.Common_Ok);

                if (CurrentCarouselState != SERVICEONLY_CAROUSEL_STATE)
                {
                    await SetCarouselState(SERVICEONLY_CAROUSEL_STATE);
                }

                // Clearing the labels after the switch blanks the service label in the rebuilt
                // list, so the old service name does not reappear.
                ClearNextLabels(SERVICE_PAGE_STATE);
                CurrentPageCustomState = SERVICE_PAGE_STATE;
                SetCarouselIndex(CurrentPageCustomState);
            }
        }

        /// <summary>
        /// One basket item per cart line. Count is TicketsNum, stop ids are 0 when the ticket has
        /// none, and FromDate is null for fares without a calendar.
        /// </summary>
        private List<AddBasketRequest.Basketitem> GetBasketitems()
        {
            // The list is empty when the cart is empty, and the basket is then submitted with no
            // items.
            var basketItems = new List<AddBasketRequest.Basketitem>();

            if (TicketItems?.Count > 0)
            {
                // Items follow the cart order, one per cart line, with TicketsNum sent as the
                // count and not expanded into separate items.
                foreach (var ticket in TicketItems)
                {
                    basketItems.Add(new AddBasketRequest.Basketitem
                    {
                        TrfId = ticket.FareId,
                        Cnt = ticket.TicketsNum,
                        StopFrom = ticket.FromStationId,
                        StopTo = ticket.ToStationId,
                        FromDate = ticket.ValidFrom,
                    });
                }
            }

            return basketItems;
        }

        //--------------- Fare -----------------//

        private async Task FareOkHandler()
        {
            // Adds the dated fare chosen on the picker page. The match also compares ValidFrom, so
            // the same fare for two start dates stays as two cart lines. GetFareValidFrom is
            // evaluated for each line compared and gives the same value each time.
            TicketViewModel ticket = (TicketItems?.Count > 0)
                ? TicketItems.Where(x =>
                    x.ServiceId == ServiceSelectedItem.Id &&
                    (OriginSelectedItem == null || x.FromStationId == OriginSelectedItem.Id) &&
                    (DestinationSelectedItem == null || x.ToStationId == DestinationSelectedItem.Id) &&
                    x.FareName == FareSelectedItem.Name &&
                    x.ValidFrom == GetFareValidFrom()).FirstOrDefault()
                : null;

            // A match increments the line; the dated start stays the one already stored on it.
            if (ticket != null)
            {
                ticket.TicketsNum++;
            }
            else
            {
                // The new line takes its ValidFrom from the current pickers through
                // GetTicketViewModel.
                TicketItems.Add(GetTicketViewModel());
            }

            if (CurrentCarouselState != CART_CAROUSEL_STATE)
            {
                await SetCarouselState(CART_CAROUSEL_STATE);
            }
            ClearNextLabels(CART_PAGE_STATE);
            CurrentPageCustomState = CART_PAGE_STATE;
            SetCarouselIndex(CurrentPageCustomState);
        }

        private void FareCancelHandler()
        {
            // Returns the fare page to list mode without moving the carousel. The fare label and
            // any labels after it are blanked, and the chosen fare is dropped.
            FareSelectedItem = null;
            IsFareContentVisible = true;
            IsFareDatePickerVisible = false;
            IsFareMonthPickerVisible = false;
            IsFareYearPickerVisible = false;
            IsFareButtonsVisible = false;
            // Clearing from the fare step also blanks the cart label of the list, if there is one.
            ClearNextLabels(FARE_PAGE_STATE);
        }

        /// <summary>
        /// Builds a cart line from the current selections. Missing line, stop or fare ids become 0.
        /// ServiceSelectedItem and FareSelectedItem must be set, because several fields read them
        /// without a null check.
        /// </summary>
        private TicketViewModel GetTicketViewModel()
        {
            // TicketsNum starts at 1, and RestPass starts equal to PassLimit. The line name, stop
            // names and fare name stay null when their selections are missing.
            return new TicketViewModel()
            {
                LineId = LineSelectedItem != null ? LineSelectedItem.PgId : 0,
                LineName = LineSelectedItem?.LineName,
                ServiceId = ServiceSelectedItem != null ? ServiceSelectedItem.Id : 0,
                FromStationId = OriginSelectedItem != null ? OriginSelectedItem.Id : 0,
                FromStationName = OriginSelectedItem?.Name,
                ToStationId = DestinationSelectedItem != null ? DestinationSelectedItem.Id : 0,
                ToStationName = DestinationSelectedItem?.Name,
                TicketsNum = 1,
                IsTicketsNumVisible = true,
                Price = FareSelectedItem != null ? FareSelectedItem.Price : 0M,
                FareName = FareSelectedItem?.Name,
                FareId = FareSelectedItem != null ? FareSelectedItem.Id : 0,
                SrvClass = ServiceSelectedItem.SrvClass,
                PassLimit = FareSelectedItem.PassLimit,
                RestPass = FareSelectedItem.PassLimit,
                TktName = FareSelectedItem?.Name,
                ListEdId = FareSelectedItem.ListEdId,
                LogoEdId = FareSelectedItem.LogoEdId,
                ValidFrom = GetFareValidFrom(),
            };
        }

        /// <summary>
        /// D uses the chosen day. M, M1 and M2 use the first day of the chosen month. Y uses
        /// January 1. Other types have no start date.
        /// </summary>
        private DateTime? GetFareValidFrom()
        {
            // validFrom stays null for an empty, null or unknown calendar type, and the basket
            // then sends no FromDate.
            DateTime? validFrom = null;

            switch (FareSelectedItem?.CalendarType)
            {
                case "D":
                    validFrom = FareDate;
                    break;
                case "M":
                case "M1":
                case "M2":
                    // SelectedFareMonth must be 1 to 12 here or the DateTime constructor throws.
                    // SetFareOkCommandCanExecute keeps OK disabled outside that range.
                    validFrom = new DateTime(SelectedFareYear, SelectedFareMonth, 1);
                    break;
                case "Y":
                    // Only the year picker is shown for Y fares, so the month selection is
                    // ignored.
                    validFrom = new DateTime(SelectedFareYear, 1, 1);
                    break;
            }

            return validFrom;
        }

        /// <summary>
        /// Recomputes whether OK may be pressed from the chosen year, month and the fare's calendar
        /// type, then notifies the command. A fare whose calendar type matches no case leaves the
        /// flag as it was.
        /// </summary>
        private void SetFareOkCommandCanExecute()
        {
            // The year must be the current or the next one, matching FareYears, and the month must
            // be 1 to 12.
            if (SelectedFareYear < DateTime.Now.Year ||
                    SelectedFareYear > DateTime.Now.AddYears(1).Year ||
                    SelectedFareMonth < 1 || SelectedFareMonth > 12)
            {
                FareOkCommandCanExecute = false;
                FareOkCommand?.ChangeCanExecute();
                return;
            }

            switch (FareSelectedItem?.CalendarType)
            {
                // The day itself is not checked here, so any date the picker allows can be
                // confirmed.
                case "D":
                    FareOkCommandCanExecute = true;
                    break;
                // For M and M1, the mid-month cutoff is day (days in month / 2) + 1. In a 31-day
                // month that is 31 / 2 + 1 = 16, and in a 28-day month 14 + 1 = 15.
                case "M":
                case "M1":
                    {
                        // the current month can be chosen only before its middle
                        var monthMiddle = new DateTime(DateTime.Now.Year, DateTime.Now.Month, (DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) / 2) + 1);
                        // The selected month is compared by its first day, so only the year and
                        // month matter.
                        var selectedMonth = new DateTime(SelectedFareYear, SelectedFareMonth, 1);
                        // The first day of the next month marks where months become selectable
                        // without the mid-month cutoff.
                        var nextMonth = DateTime.Now.AddMonths(1);
                        // The selected month must also start before FareMaxDate, which is one year
                        // from now, and no earlier than the current month.
                        FareOkCommandCanExecute = selectedMonth < FareMaxDate &&
                            selectedMonth >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) &&
                            (selectedMonth >= new DateTime(nextMonth.Year, nextMonth.Month, 1) || DateTime.Now < monthMiddle);
                    }
                    break;
                // M2 has the same window but no mid-month cutoff.
                case "M2":
                    FareOkCommandCanExecute = new DateTime(SelectedFareYear, SelectedFareMonth, 1) < FareMaxDate &&
                      new DateTime(SelectedFareYear, SelectedFareMonth, 1) >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    break;
                // Year fares are always allowed once the year passes the range check above.
                case "Y":
                    FareOkCommandCanExecute = true;
                    break;
            }

            FareOkCommand?.ChangeCanExecute();
        }

        /// <summary>
        /// With dateSelector false only the fare list is shown. With it true the OK and cancel
        /// buttons show, the date limits are reset to today through one year ahead, and the pickers
        /// matching the fare's calendar type are shown.
        /// </summary>
        private void SetFarePageState(bool dateSelector = false)
        {
            // Every part is hidden first, so only the parts chosen below end up visible.
            IsFareContentVisible = false;
            IsFareDatePickerVisible = false;
            IsFareMonthPickerVisible = false;
            IsFareYearPickerVisible = false;
            IsFareButtonsVisible = false;
            if (!dateSelector)
            {
                IsFareContentVisible = true;
                return;
            }

            // The OK and Cancel buttons show in every dated mode, including calendar types that
            // get no picker.
            IsFareButtonsVisible = true;

            // FareMinDate is today at midnight, so today stays selectable.
            FareMinDate = DateTime.Now.Date;
            // FareMaxDate keeps the current time of day, and the month checks compare month starts
            // with it.
            FareMaxDate = DateTime.Now.AddYears(1);
            FareDate = DateTime.Now;
            // Month and year start at the current ones, which M1 accepts only before the mid-month
            // cutoff.
            SelectedFareMonth = DateTime.Now.Month;
            SelectedFareYear = DateTime.Now.Year;

            // M, M1 and M2 show the same two pickers. They differ only in the checks of
            // SetFareOkCommandCanExecute.
            switch (FareSelectedItem?.CalendarType)
            {
                case "D":
                    IsFareDatePickerVisible = true;
                    break;
                case "M":
                    IsFareMonthPickerVisible = true;
                    IsFareYearPickerVisible = true;
                    break;
                case "M1":
                    IsFareMonthPickerVisible = true;
                    IsFareYearPickerVisible = true;
                    break;
                case "M2":
                    IsFareMonthPickerVisible = true;
                    IsFareYearPickerVisible = true;
                    break;
                case "Y":
                    IsFareYearPickerVisible = true;
                    break;
            }
        }

        //--------------- StepViewModel -----------------//
        public class StepViewModel : ViewModelBase
        {
            /// <summary>
            /// One carousel step. Name is its title, CustomState the key the page logic looks it up
            /// by, and Value the label of the choice made on it, blanked again by ClearNextLabels.
            /// </summary>
            private string name;

            public string Name
            {
                get => name;
                set
                {
                    // Ordinal equality skips the notification when the text is unchanged. Every
                    // string property in this view model follows the same pattern.
                    if (string.Equals(name, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }

            private string value;

            public string Value
            {
                get => value;
                set
                {
                    if (string.Equals(this.value, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    this.value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }

            private string customState;

            public string CustomState
            {
                get => customState;
                set
                {
                    if (string.Equals(customState, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    customState = value;
                    OnPropertyChanged(nameof(CustomState));
                }
            }
        }

        #region PROPERTIES

        //--------------- Content Pages -----------------//

        private const string successUrl = "/payment/return/";
        /// <summary>
        /// Both result paths are matched with EndsWith on PathAndQuery, so a path followed by a
        /// query string does not match.
        /// </summary>
        private const string failUrl = "/payment/fail/";
        /// <summary>
        /// closeMeSuccess and closeMeFail mark that a result page has been reached.
        /// NavigatingHandler acts on them at the next navigation, and both submit handlers reset
        /// them before opening the first payment page.
        /// </summary>
        private bool closeMeSuccess = false;
        private bool closeMeFail = false;

        /// <summary>
        /// The URL shown in the payment webview. Disposal blanks it as well.
        /// </summary>
        private string pageSource;

        /// <summary>
        /// Setting the same URL again raises no change, which is why a retry blanks the value
        /// first.
        /// </summary>
        public string PageSource
        {
            get => pageSource;
            set
            {
                if (string.Equals(pageSource, value, StringComparison.Ordinal))
                {
                    return;
                }

                pageSource = value;
                OnPropertyChanged(nameof(PageSource));
            }
        }

        /// <summary>
        /// The payment pages returned by AddBasket, in order. Each submit replaces the list.
        /// </summary>
        private List<string> paymentUrls = new List<string>();
        /// <summary>
        /// PaymentUrlIndex points at the page being shown. It starts at 0 for each submit, and
        /// NavigatingHandler advances it on success.
        /// </summary>
        private int PaymentUrlIndex = 0;

        private string currentPageCustomState;

        /// <summary>
        /// The step the page is on. SetCarouselIndex uses the same key to find the carousel
        /// position, but some callers set it without moving the carousel.
        /// </summary>
        public string CurrentPageCustomState
        {
            get => currentPageCustomState;
            set
            {
                if (string.Equals(currentPageCustomState, value, StringComparison.Ordinal))
                {
                    return;
                }

                currentPageCustomState = value;
                OnPropertyChanged(nameof(CurrentPageCustomState));
            }
        }

        //--------------- Carousel -----------------//

        private string currentCarouselState;

        /// <summary>
        /// Name of the step list last requested from SetCarouselState. Callers compare it to avoid
        /// rebuilding a list that is already shown; after a split it reads Split.
        /// </summary>
        public string CurrentCarouselState
        {
            get => currentCarouselState;
            set
            {
                if (string.Equals(currentCarouselState, value, StringComparison.Ordinal))
                {
                    return;
                }

                currentCarouselState = value;
                OnPropertyChanged(nameof(CurrentCarouselState));
            }
        }

        /// <summary>
        /// Before Init runs, the carousel holds just the service step, the same as the service-only
        /// list.
        /// </summary>
        private ObservableCollection<StepViewModel> carouselItems =
            new ObservableCollection<StepViewModel>()
            {
                new StepViewModel()
                    { Name = LocalizationString.BuyTicketPage_ServiceTitle, CustomState = SERVICE_PAGE_STATE }
            };

        public ObservableCollection<StepViewModel> CarouselItems
        {
            get => carouselItems;
            set
            {
                // Equals on two collections compares references, so assigning a new collection
                // always notifies, even when it holds the same steps.
                if (Equals(CarouselItems, value))
                {
                    return;
                }

                carouselItems = value;
                OnPropertyChanged(nameof(CarouselItems));
            }
        }

        private int carouselSelectedIndex;

        /// <summary>
        /// The carousel position. When SetCarouselIndex changes it, carouselAutoScroll marks the
        /// appearance event that follows.
        /// </summary>
        public int CarouselSelectedIndex
        {
            get => carouselSelectedIndex;
            set
            {
                if (carouselSelectedIndex == value)
                {
                    return;
                }

                carouselSelectedIndex = value;
                OnPropertyChanged(nameof(CarouselSelectedIndex));
            }
        }

        private bool carouselInteractionEnabled = true;

        /// <summary>
        /// False while the cart step is current. SetCarouselIndex and SetCarouselState both update
        /// it.
        /// </summary>
        public bool CarouselInteractionEnabled
        {
            get => carouselInteractionEnabled;
            set
            {
                if (carouselInteractionEnabled == value)
                {
                    return;
                }

                carouselInteractionEnabled = value;
                OnPropertyChanged(nameof(CarouselInteractionEnabled));
            }
        }

        /// <summary>
        /// Set by SetCarouselIndex just before an index change, and cleared by the next appearance
        /// event.
        /// </summary>
        private bool carouselAutoScroll = false;

        /// <summary>
        /// Computed on each read. The constructor's CollectionChanged handler raises its change
        /// notification.
        /// </summary>
        public bool IsCartNotEmpty => TicketItems?.Count > 0;

        //--------------- Step Pages -----------------//

        //  Split
        private ObservableCollection<NorraroPaymentMethodViewModel> splitCarouselItems1 = new ObservableCollection<NorraroPaymentMethodViewModel>();

        /// <summary>
        /// Side 1 of the split. PaymentMethodSelectedHandler fills it with the method list minus
        /// the split entry.
        /// </summary>
        public ObservableCollection<NorraroPaymentMethodViewModel> SplitCarouselItems1
        {
            get => splitCarouselItems1;
            set
            {
                if (Equals(SplitCarouselItems1, value))
                {
                    return;
                }

                splitCarouselItems1 = value;
                OnPropertyChanged(nameof(SplitCarouselItems1));
            }
        }

        private ObservableCollection<NorraroPaymentMethodViewModel> splitCarouselItems2 = new ObservableCollection<NorraroPaymentMethodViewModel>();

        /// <summary>
        /// Side 2 of the split, built from the same methods as side 1 but as its own collection.
        /// </summary>
        public ObservableCollection<NorraroPaymentMethodViewModel> SplitCarouselItems2
        {
            get => splitCarouselItems2;
            set
            {
                if (Equals(SplitCarouselItems2, value))
                {
                    return;
                }

                splitCarouselItems2 = value;
                OnPropertyChanged(nameof(SplitCarouselItems2));
            }
        }

        private int splitCarouselSelectedIndex1;

        /// <summary>
        /// Position in the split picker for side 1. SplitCheckoutHandler indexes the list with it,
        /// so it must be within the list.
        /// </summary>
        public int SplitCarouselSelectedIndex1
        {
            get => splitCarouselSelectedIndex1;
            set
            {
                if (splitCarouselSelectedIndex1 == value)
                {
                    return;
                }

                splitCarouselSelectedIndex1 = value;
                OnPropertyChanged(nameof(SplitCarouselSelectedIndex1));
            }
        }

        private int splitCarouselSelectedIndex2;

        /// <summary>
        /// Position in the side 2 picker. It is set to 1 when there are at least two methods, so
        /// the sides start apart.
        /// </summary>
        public int SplitCarouselSelectedIndex2
        {
            get => splitCarouselSelectedIndex2;
            set
            {
                if (splitCarouselSelectedIndex2 == value)
                {
                    return;
                }

                splitCarouselSelectedIndex2 = value;
                OnPropertyChanged(nameof(SplitCarouselSelectedIndex2));
            }
        }

        //  Service
        private ObservableCollection<ServiceViewModel> serviceItems = new ObservableCollection<ServiceViewModel>();

        /// <summary>
        /// The service list loaded by Init. ServiceSelectedHandler reads the picked row from it.
        /// </summary>
        public ObservableCollection<ServiceViewModel> ServiceItems
        {
            get => serviceItems;
            set
            {
                if (Equals(ServiceItems, value))
                {
                    return;
                }

                serviceItems = value;
                OnPropertyChanged(nameof(ServiceItems));
            }
        }

        //  Line
        private ObservableCollection<ListSrvLinesResponse> lineItems = new ObservableCollection<ListSrvLinesResponse>();

        /// <summary>
        /// Server line objects are held directly, without a wrapping view model, and
        /// LineSelectedItem stores one of them.
        /// </summary>
        public ObservableCollection<ListSrvLinesResponse> LineItems
        {
            get => lineItems;
            set
            {
                if (Equals(LineItems, value))
                {
                    return;
                }

                lineItems = value;
                OnPropertyChanged(nameof(LineItems));
            }
        }

        //  Origin
        private ObservableCollection<OriginViewModel> originItems = new ObservableCollection<OriginViewModel>();

        /// <summary>
        /// Origin stops, rebuilt on each line or route pick.
        /// </summary>
        public ObservableCollection<OriginViewModel> OriginItems
        {
            get => originItems;
            set
            {
                if (Equals(OriginItems, value))
                {
                    return;
                }

                originItems = value;
                OnPropertyChanged(nameof(OriginItems));
            }
        }

        //  Destination
        private ObservableCollection<OriginViewModel> destinationItems = new ObservableCollection<OriginViewModel>();

        /// <summary>
        /// Destination stops, built from the same stop list as the origin stops.
        /// </summary>
        public ObservableCollection<OriginViewModel> DestinationItems
        {
            get => destinationItems;
            set
            {
                if (Equals(DestinationItems, value))
                {
                    return;
                }

                destinationItems = value;
                OnPropertyChanged(nameof(DestinationItems));
            }
        }

        //  Fare
        private ObservableCollection<FareViewModel> fareItems = new ObservableCollection<FareViewModel>();

        /// <summary>
        /// Fares for the fare step, from the flat list or from ListAvailTickets.
        /// </summary>
        public ObservableCollection<FareViewModel> FareItems
        {
            get => fareItems;
            set
            {
                if (Equals(FareItems, value))
                {
                    return;
                }

                fareItems = value;
                OnPropertyChanged(nameof(FareItems));
            }
        }

        // cart

        private ObservableCollection<TicketViewModel> ticketItems = new ObservableCollection<TicketViewModel>();

        /// <summary>
        /// The cart lines. BasketSum, BasketCount and the basket submitted to the server are all
        /// computed from them.
        /// </summary>
        public ObservableCollection<TicketViewModel> TicketItems
        {
            get => ticketItems;
            set
            {
                if (Equals(TicketItems, value))
                {
                    return;
                }

                // Replacing the collection refreshes the cart flag, the sums and the counts in one
                // go.
                ticketItems = value;

                OnPropertyChanged(nameof(IsCartNotEmpty));
                OnPropertyChanged(nameof(BasketSum));
                OnPropertyChanged(nameof(BasketSumStr));
                OnPropertyChanged(nameof(BasketCount));
                OnPropertyChanged(nameof(BasketCountStr));
                OnPropertyChanged(nameof(TicketItems));
            }
        }

        // payment method

        private ObservableCollection<NorraroPaymentMethodViewModel> paymentMethodItems = new ObservableCollection<NorraroPaymentMethodViewModel>();

        /// <summary>
        /// Methods for the payment step, rebuilt by each CheckoutHandler call.
        /// </summary>
        public ObservableCollection<NorraroPaymentMethodViewModel> PaymentMethodItems
        {
            get => paymentMethodItems;
            set
            {
                if (Equals(PaymentMethodItems, value))
                {
                    return;
                }

                paymentMethodItems = value;
                OnPropertyChanged(nameof(PaymentMethodItems));
            }
        }

        /// <summary>
        /// Starts null, unlike the other lists, until a zoned service with UseFixedPlace 0 is
        /// picked.
        /// </summary>
        private ObservableCollection<Grouping<string, TariffRouteViewModel>> tariffRouteItems;

        public ObservableCollection<Grouping<string, TariffRouteViewModel>> TariffRouteItems
        {
            get => tariffRouteItems;
            set
            {
                if (Equals(TariffRouteItems, value))
                {
                    return;
                }

                tariffRouteItems = value;
                OnPropertyChanged(nameof(TariffRouteItems));
            }
        }

        //---------- Selected Properties --------------//

        //  Service
        private ServiceViewModel serviceSelectedItem;

        /// <summary>
        /// Read without a null check by GetTicketViewModel and the cart-matching code, so it must
        /// be set before any ticket is added.
        /// </summary>
        public ServiceViewModel ServiceSelectedItem
        {
            get => serviceSelectedItem;
            set
            {
                if (Equals(serviceSelectedItem, value))
                {
                    return;
                }

                serviceSelectedItem = value;
                OnPropertyChanged(nameof(ServiceSelectedItem));
            }
        }

        //  Line
        private ListSrvLinesResponse lineSelectedItem;

        /// <summary>
        /// The chosen line. It stays null in the flat and route flows, and the cart line then gets
        /// line id 0.
        /// </summary>
        public ListSrvLinesResponse LineSelectedItem
        {
            get => lineSelectedItem;
            set
            {
                if (Equals(lineSelectedItem, value))
                {
                    return;
                }

                lineSelectedItem = value;
                OnPropertyChanged(nameof(LineSelectedItem));
            }
        }

        private TariffRouteViewModel tariffRouteSelectedItem;

        /// <summary>
        /// The chosen tariff or route. Its Type decides which path TariffRouteSelectedHandler
        /// takes.
        /// </summary>
        public TariffRouteViewModel TariffRouteSelectedItem
        {
            get => tariffRouteSelectedItem;
            set
            {
                if (Equals(tariffRouteSelectedItem, value))
                {
                    return;
                }

                tariffRouteSelectedItem = value;
                OnPropertyChanged(nameof(TariffRouteSelectedItem));
            }
        }

        //  Origin
        private OriginViewModel originSelectedItem;

        /// <summary>
        /// The chosen origin. It is null outside the stop flows, and then it matches any cart
        /// line's origin.
        /// </summary>
        public OriginViewModel OriginSelectedItem
        {
            get => originSelectedItem;
            set
            {
                if (Equals(originSelectedItem, value))
                {
                    return;
                }

                originSelectedItem = value;
                OnPropertyChanged(nameof(OriginSelectedItem));
            }
        }

        //  Destination
        private OriginViewModel destinationSelectedItem;

        public OriginViewModel DestinationSelectedItem
        {
            get => destinationSelectedItem;
            set
            {
                if (Equals(destinationSelectedItem, value))
                {
                    return;
                }

                destinationSelectedItem = value;
                OnPropertyChanged(nameof(DestinationSelectedItem));
            }
        }

        //  Fare
        private FareViewModel fareSelectedItem;

        /// <summary>
        /// The chosen fare. GetTicketViewModel reads several of its fields without a null check.
        /// </summary>
        public FareViewModel FareSelectedItem
        {
            get => fareSelectedItem;
            set
            {
                if (Equals(fareSelectedItem, value))
                {
                    return;
                }

                fareSelectedItem = value;
                OnPropertyChanged(nameof(FareSelectedItem));
            }
        }

        //  Payment method
        private NorraroPaymentMethodViewModel paymentMethodSelectedItem;

        /// <summary>
        /// The chosen method. SrcId -1 marks the split entry, and SrcId 1 a bonus fund whose Id is
        /// its fund id.
        /// </summary>
        public NorraroPaymentMethodViewModel PaymentMethodSelectedItem
        {
            get => paymentMethodSelectedItem;
            set
            {
                if (Equals(paymentMethodSelectedItem, value))
                {
                    return;
                }

                paymentMethodSelectedItem = value;
                OnPropertyChanged(nameof(PaymentMethodSelectedItem));
            }
        }

        //  Cart
        private decimal _splitSliderValue1;

        /// <summary>
        /// Amount paid by split side 1. Setting it always sets side 2 to the remainder of
        /// BasketSum.
        /// </summary>
        public decimal SplitSliderValue1
        {
            get => _splitSliderValue1;
            set
            {
                // Equal values return at once, which ends the clamping recursion below after one
                // extra call.
                if (decimal.Equals(_splitSliderValue1, value))
                {
                    return;
                }

                // A value above the total is stored first and then clamped by recursion, so the
                // bound control gets the clamped value back.
                if (value > BasketSum)
                {
                    // The over-large value is stored briefly, so the recursive call below sees a
                    // change and takes the clamping branch.
                    SetProperty(ref _splitSliderValue1, value);
                    SplitSliderValue1 = BasketSum;
                }
                else
                {
                    // The value is truncated to cents, and the other side takes the remainder, so
                    // the two sides always add up to the total. For a total of 10.00, setting
                    // 3.337 gives 3.33 and 6.67.
                    SetProperty(ref _splitSliderValue1, Math.Floor(value * 100) / 100);
                    SetProperty(ref _splitSliderValue2, BasketSum - _splitSliderValue1);
                    // Writing the other backing field directly means the other setter never runs,
                    // so the two setters never call each other; the notification for side 2 is
                    // raised by hand.
                    OnPropertyChanged(nameof(SplitSliderValue2));
                }

            }
        }

        private decimal _splitSliderValue2;

        /// <summary>
        /// Mirror of side 1. For a total of 10.00, setting side 2 to 7.505 gives 7.50, and side 1
        /// becomes 2.50.
        /// </summary>
        public decimal SplitSliderValue2
        {
            get => _splitSliderValue2;
            set
            {
                if (decimal.Equals(_splitSliderValue2, value))
                {
                    return;
                }

                if (value > BasketSum)
                {
                    SetProperty(ref _splitSliderValue2, value);
                    SplitSliderValue2 = BasketSum;
                }
                else
                {
                    SetProperty(ref _splitSliderValue2, Math.Floor(value * 100) / 100);
                    // The remainder goes to side 1's backing field directly, for the same reason
                    // as in the side 1 setter.
                    SetProperty(ref _splitSliderValue1, BasketSum - _splitSliderValue2);
                    OnPropertyChanged(nameof(SplitSliderValue1));
                }
            }
        }

        //  Coupon
        private string coupon;

        /// <summary>
        /// The coupon code as typed. It is upper-cased whenever it is sent to the server.
        /// </summary>
        public string Coupon
        {
            get => coupon;
            set
            {
                if (string.Equals(coupon, value, StringComparison.Ordinal))
                {
                    return;
                }

                coupon = value;
                OnPropertyChanged(nameof(Coupon));
            }
        }

        private decimal couponDiscount = 0M;

        /// <summary>
        /// Changing the discount also refreshes BasketSum and its text, because the sum subtracts
        /// the discount.
        /// </summary>
        public decimal CouponDiscount
        {
            get => couponDiscount;
            set
            {
                if (decimal.Equals(couponDiscount, value))
                {
                    return;
                }

                couponDiscount = value;
                OnPropertyChanged(nameof(CouponDiscountStr));
                OnPropertyChanged(nameof(BasketSum));
                OnPropertyChanged(nameof(BasketSumStr));
                OnPropertyChanged(nameof(CouponDiscount));
            }
        }

        /// <summary>
        /// The discount is formatted with the currency format from the roaming data, inserted into
        /// a composite format string, so that value must be a valid numeric format.
        /// </summary>
        public string CouponDiscountStr => $"{LocalizationString.Common_Coupon}: {String.Format($"{{0:{App.Auth.RoamingData.CurrencyFormat}}}", CouponDiscount)}";


        private bool isCoupon;

        /// <summary>
        /// True from a successful coupon request until the coupon is removed. Only then are the
        /// code and the discount sent with the basket.
        /// </summary>
        public bool IsCoupon
        {
            get => isCoupon;
            set
            {
                if (isCoupon == value)
                {
                    return;
                }

                isCoupon = value;
                OnPropertyChanged(nameof(IsCoupon));
            }
        }

        private ICommand couponAddCommand;

        public ICommand CouponAddCommand
        {
            get => couponAddCommand;
            set
            {
                if (Equals(couponAddCommand, value))
                {
                    return;
                }

                couponAddCommand = value;
                OnPropertyChanged(nameof(CouponAddCommand));
            }
        }

        private ICommand couponRemoveCommand;

        public ICommand CouponRemoveCommand
        {
            get => couponRemoveCommand;
            set
            {
                if (Equals(couponRemoveCommand, value))
                {
                    return;
                }

                couponRemoveCommand = value;
                OnPropertyChanged(nameof(CouponRemoveCommand));
            }
        }

        private string basketExtId;

        /// <summary>
        /// The basket id shared by the coupon calls and AddBasket. It is empty unless a coupon was
        /// just requested, and it is cleared before each submission.
        /// </summary>
        public string BasketExtId
        {
            get => basketExtId;
            set
            {
                if (string.Equals(basketExtId, value, StringComparison.Ordinal))
                {
                    return;
                }

                basketExtId = value;
                OnPropertyChanged(nameof(BasketExtId));
            }
        }

        /// <summary>
        /// Sums price times count for each line, minus the coupon discount, with a floor of zero.
        /// For two lines of 2.50 at counts 2 and 1 and a 1.00 coupon, that is 5.00 + 2.50 - 1.00 =
        /// 6.50.
        /// </summary>
        public decimal BasketSum
        {
            get
            {
                // An empty cart gives zero at once, without subtracting a discount.
                if (TicketItems?.Count == 0)
                {
                    return decimal.Zero;
                }

                decimal sum = 0M;
                foreach (var t in TicketItems)
                {
                    // TicketsNum must stay non-negative for this count to make sense. A zero count
                    // adds nothing.
                    for (var c = 0; c < t.TicketsNum; c++)
                    {
                        sum += t.Price;
                    }

                }

                // The discount is subtracted once from the whole cart, not per ticket.
                sum -= CouponDiscount;

                // A discount larger than the cart gives zero, never a negative total, and
                // CheckoutHandler then offers only source 0.
                if (sum < 0M) { return decimal.Zero; }

                return sum;
            }
        }

        public string BasketSumStr => String.Format($"{{0:{App.Auth.RoamingData.CurrencyFormat}}}", BasketSum);


        /// <summary>
        /// Counts tickets, not lines: two lines with counts 2 and 3 give 5.
        /// </summary>
        public int BasketCount
        {
            get
            {
                if (TicketItems?.Count == 0)
                {
                    return 0;
                }

                var cnt = 0;
                foreach (var t in TicketItems)
                {
                    for (var c = 0; c < t.TicketsNum; c++)
                    {
                        cnt += 1;
                    }
                }

                return cnt;
            }
        }

        /// <summary>
        /// The text is the ticket count, the localized word and a trailing comma.
        /// </summary>
        public string BasketCountStr => $"{BasketCount} {LocalizationString.Common_Ticket_s},";

        // fare

        private bool isFareContentVisible;

        /// <summary>
        /// Shows the fare list. SetFarePageState(true) hides it and shows the pickers and buttons
        /// in its place.
        /// </summary>
        public bool IsFareContentVisible
        {
            get => isFareContentVisible;
            set
            {
                if (isFareContentVisible == value)
                {
                    return;
                }

                isFareContentVisible = value;
                OnPropertyChanged(nameof(IsFareContentVisible));
            }
        }

        private bool isFareDatePickerVisible;

        public bool IsFareDatePickerVisible
        {
            get => isFareDatePickerVisible;
            set
            {
                if (isFareDatePickerVisible == value)
                {
                    return;
                }

                isFareDatePickerVisible = value;
                OnPropertyChanged(nameof(IsFareDatePickerVisible));
            }
        }

        private bool isFareYearPickerVisible;

        public bool IsFareYearPickerVisible
        {
            get => isFareYearPickerVisible;
            set
            {
                if (isFareYearPickerVisible == value)
                {
                    return;
                }

                isFareYearPickerVisible = value;
                OnPropertyChanged(nameof(IsFareYearPickerVisible));
            }
        }

        private bool isFareMonthPickerVisible;

        public bool IsFareMonthPickerVisible
        {
            get => isFareMonthPickerVisible;
            set
            {
                if (isFareMonthPickerVisible == value)
                {
                    return;
                }

                isFareMonthPickerVisible = value;
                OnPropertyChanged(nameof(IsFareMonthPickerVisible));
            }
        }


        private bool isFareButtonsVisible;

        public bool IsFareButtonsVisible
        {
            get => isFareButtonsVisible;
            set
            {
                if (isFareButtonsVisible == value)
                {
                    return;
                }

                isFareButtonsVisible = value;
                OnPropertyChanged(nameof(IsFareButtonsVisible));
            }
        }

        /// <summary>
        /// The day chosen for D fares. SetFarePageState sets it to the current moment, and
        /// GetFareValidFrom uses it as is.
        /// </summary>
        private DateTime fareDate;

        public DateTime FareDate
        {
            get => fareDate;
            set
            {
                if (DateTime.Equals(fareDate, value))
                {
                    return;
                }

                fareDate = value;
                OnPropertyChanged(nameof(FareDate));
            }
        }

        /// <summary>
        /// Today and tomorrow are only the defaults. SetFarePageState resets the range to today
        /// through one year ahead each time the pickers open.
        /// </summary>
        private DateTime fareMinDate = DateTime.Today;

        public DateTime FareMinDate
        {
            get => fareMinDate;
            set
            {
                if (DateTime.Equals(fareMinDate, value))
                {
                    return;
                }

                fareMinDate = value;
                OnPropertyChanged(nameof(FareMinDate));
            }
        }

        /// <summary>
        /// Also the upper bound in the month checks of SetFareOkCommandCanExecute.
        /// </summary>
        private DateTime fareMaxDate = DateTime.Today.AddDays(1);

        public DateTime FareMaxDate
        {
            get => fareMaxDate;
            set
            {
                if (DateTime.Equals(fareMaxDate, value))
                {
                    return;
                }

                fareMaxDate = value;
                OnPropertyChanged(nameof(FareMaxDate));
            }
        }

        /// <summary>
        /// The current year and the next, the same range SetFareOkCommandCanExecute accepts.
        /// </summary>
        public List<int> FareYears => Enumerable.Range(DateTime.Now.Year, 2).ToList();

        private int selectedFareYear;

        /// <summary>
        /// The chosen year. It is reset to the current year whenever the pickers open.
        /// </summary>
        public int SelectedFareYear
        {
            get => selectedFareYear;
            set
            {
                if (selectedFareYear == value)
                {
                    return;
                }

                selectedFareYear = value;
                OnPropertyChanged(nameof(SelectedFareYear));
            }
        }

        /// <summary>
        /// Months 1 to 12, the range the month check requires.
        /// </summary>
        public List<int> FareMonths => Enumerable.Range(1, 12).ToList();

        private int selectedFareMonth;

        public int SelectedFareMonth
        {
            get => selectedFareMonth;
            set
            {
                if (selectedFareMonth == value)
                {
                    return;
                }

                selectedFareMonth = value;
                OnPropertyChanged(nameof(SelectedFareMonth));
            }
        }

        //--------------- Commands -----------------//

        private ICommand carouselItemAppearedCommand = null;

        /// <summary>
        /// Receives the ItemAppearedEventArgs of the PanCardView carousel and passes them to
        /// CarouselItemAppearedHandler.
        /// </summary>
        public ICommand CarouselItemAppearedCommand
        {
            get => carouselItemAppearedCommand;
            set
            {
                if (Equals(carouselItemAppearedCommand, value))
                {
                    return;
                }

                carouselItemAppearedCommand = value;
                OnPropertyChanged(nameof(CarouselItemAppearedCommand));
            }
        }

        /// <summary>
        /// Bound like the other commands. The constructor assigns no command to it.
        /// </summary>
        private ICommand splitCarouselItemAppearedCommand1 = null;

        public ICommand SplitCarouselItemAppearedCommand1
        {
            get => splitCarouselItemAppearedCommand1;
            set
            {
                if (Equals(splitCarouselItemAppearedCommand1, value))
                {
                    return;
                }

                splitCarouselItemAppearedCommand1 = value;
                OnPropertyChanged(nameof(SplitCarouselItemAppearedCommand1));
            }
        }

        private ICommand splitCarouselItemAppearedCommand2 = null;

        public ICommand SplitCarouselItemAppearedCommand2
        {
            get => splitCarouselItemAppearedCommand2;
            set
            {
                if (Equals(splitCarouselItemAppearedCommand2, value))
                {
                    return;
                }

                splitCarouselItemAppearedCommand2 = value;
                OnPropertyChanged(nameof(SplitCarouselItemAppearedCommand2));
            }
        }

        private ICommand serviceSelectedCommand = null;

        /// <summary>
        /// Passes the service ListView to ServiceSelectedHandler.
        /// </summary>
        public ICommand ServiceSelectedCommand
        {
            get => serviceSelectedCommand;
            set
            {
                if (Equals(serviceSelectedCommand, value))
                {
                    return;
                }

                serviceSelectedCommand = value;
                OnPropertyChanged(nameof(ServiceSelectedCommand));
            }
        }

        private ICommand lineSelectedCommand = null;

        public ICommand LineSelectedCommand
        {
            get => lineSelectedCommand;
            set
            {
                if (Equals(lineSelectedCommand, value))
                {
                    return;
                }

                lineSelectedCommand = value;
                OnPropertyChanged(nameof(LineSelectedCommand));
            }
        }

        private ICommand tariffRouteSelectedCommand = null;

        public ICommand TariffRouteSelectedCommand
        {
            get => tariffRouteSelectedCommand;
            set
            {
                if (Equals(tariffRouteSelectedCommand, value))
                {
                    return;
                }

                tariffRouteSelectedCommand = value;
                OnPropertyChanged(nameof(TariffRouteSelectedCommand));
            }
        }

        private ICommand originSelectedCommand = null;

        public ICommand OriginSelectedCommand
        {
            get => originSelectedCommand;
            set
            {
                if (Equals(originSelectedCommand, value))
                {
                    return;
                }

                originSelectedCommand = value;
                OnPropertyChanged(nameof(OriginSelectedCommand));
            }
        }

        private ICommand destinationSelectedCommand = null;

        public ICommand DestinationSelectedCommand
        {
            get => destinationSelectedCommand;
            set
            {
                if (Equals(destinationSelectedCommand, value))
                {
                    return;
                }

                destinationSelectedCommand = value;
                OnPropertyChanged(nameof(DestinationSelectedCommand));
            }
        }

        private ICommand fareSelectedCommand = null;

        public ICommand FareSelectedCommand
        {
            get => fareSelectedCommand;
            set
            {
                if (Equals(fareSelectedCommand, value))
                {
                    return;
                }

                fareSelectedCommand = value;
                OnPropertyChanged(nameof(FareSelectedCommand));
            }
        }

        private ICommand paymentMethodSelectedCommand = null;

        public ICommand PaymentMethodSelectedCommand
        {
            get => paymentMethodSelectedCommand;
            set
            {
                if (Equals(paymentMethodSelectedCommand, value))
                {
                    return;
                }

                paymentMethodSelectedCommand = value;
                OnPropertyChanged(nameof(PaymentMethodSelectedCommand));
            }
        }

        private ICommand checkoutCommand = null;

        /// <summary>
        /// Runs CheckoutHandler to load the payment methods.
        /// </summary>
        public ICommand CheckoutCommand
        {
            get => checkoutCommand;
            set
            {
                if (Equals(checkoutCommand, value))
                {
                    return;
                }

                checkoutCommand = value;
                OnPropertyChanged(nameof(CheckoutCommand));
            }
        }

        private ICommand splitCheckoutCommand = null;

        public ICommand SplitCheckoutCommand
        {
            get => splitCheckoutCommand;
            set
            {
                if (Equals(splitCheckoutCommand, value))
                {
                    return;
                }

                splitCheckoutCommand = value;
                OnPropertyChanged(nameof(SplitCheckoutCommand));
            }
        }

        private ICommand addTicketCommand = null;

        /// <summary>
        /// Runs the constructor's AddTicketCommand lambda, which returns to the service step.
        /// </summary>
        public ICommand AddTicketCommand
        {
            get => addTicketCommand;
            set
            {
                if (Equals(addTicketCommand, value))
                {
                    return;
                }

                addTicketCommand = value;
                OnPropertyChanged(nameof(AddTicketCommand));
            }
        }

        private ICommand cartCommand = null;

        public ICommand CartCommand
        {
            get => cartCommand;
            set
            {
                if (Equals(cartCommand, value))
                {
                    return;
                }

                cartCommand = value;
                OnPropertyChanged(nameof(CartCommand));
            }
        }

        private ICommand ticketSelectedCommand = null;

        public ICommand TicketSelectedCommand
        {
            get => ticketSelectedCommand;
            set
            {
                if (Equals(ticketSelectedCommand, value))
                {
                    return;
                }

                ticketSelectedCommand = value;
                OnPropertyChanged(nameof(TicketSelectedCommand));
            }
        }

        private ICommand navigatingCommand = null;

        public ICommand NavigatingCommand
        {
            get => navigatingCommand;
            set
            {
                if (Equals(navigatingCommand, value))
                {
                    return;
                }

                navigatingCommand = value;
                OnPropertyChanged(nameof(NavigatingCommand));
            }
        }

        //--------------- Fare Commands -----------------//

        private Command fareOkCommand = null;
        /// <summary>
        /// Read by FareOkCommand's CanExecute. It only takes effect once SetFareOkCommandCanExecute
        /// calls ChangeCanExecute.
        /// </summary>
        private bool FareOkCommandCanExecute = false;

        /// <summary>
        /// Typed as Command rather than ICommand, so ChangeCanExecute can be called on it.
        /// </summary>
        public Command FareOkCommand
        {
            get => fareOkCommand;
            set
            {
                if (Equals(fareOkCommand, value))
                {
                    return;
                }

                fareOkCommand = value;
                OnPropertyChanged(nameof(FareOkCommand));
            }
        }

        private ICommand fareCancelCommand = null;

        public ICommand FareCancelCommand
        {
            get => fareCancelCommand;
            set
            {
                if (Equals(fareCancelCommand, value))
                {
                    return;
                }

                fareCancelCommand = value;
                OnPropertyChanged(nameof(FareCancelCommand));
            }
        }

        private ICommand fareDateSelectedCommand = null;

        public ICommand FareDateSelectedCommand
        {
            get => fareDateSelectedCommand;
            set
            {
                if (Equals(fareDateSelectedCommand, value))
                {
                    return;
                }

                fareDateSelectedCommand = value;
                OnPropertyChanged(nameof(FareDateSelectedCommand));
            }
        }

        private ICommand fareYearSelectedCommand = null;

        public ICommand FareYearSelectedCommand
        {
            get => fareYearSelectedCommand;
            set
            {
                if (Equals(fareYearSelectedCommand, value))
                {
                    return;
                }

                fareYearSelectedCommand = value;
                OnPropertyChanged(nameof(FareYearSelectedCommand));
            }
        }

        private ICommand fareMonthSelectedCommand = null;

        public ICommand FareMonthSelectedCommand
        {
            get => fareMonthSelectedCommand;
            set
            {
                if (Equals(fareMonthSelectedCommand, value))
                {
                    return;
                }

                fareMonthSelectedCommand = value;
                OnPropertyChanged(nameof(FareMonthSelectedCommand));
            }
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Runs the managed cleanup and suppresses the finaliser, which then has nothing left to
        /// do.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // The base cleanup runs first on every call, before the disposed flag is checked.
            base.Dispose(disposing);

            if (!disposed)
            {
                // Managed cleanup runs only from Dispose(), not from the finaliser.
                if (disposing)
                {
                    // Dispose managed state (managed objects)
                    MessagingCenter.Unsubscribe<TicketViewModel>(this, $"{MsgCenterMsg.MSG_REMOVE_TICKET}");
                    // Blanking the source stops the payment webview when the page is disposed.
                    PageSource = "";
                }

                // Once set, NavigatingHandler ignores any further webview events.
                disposed = true;
            }
        }

        /// <summary>
        /// The finaliser passes false, so the messaging unsubscribe and the PageSource reset are
        /// skipped; only the base cleanup and the flag run.
        /// </summary>
        ~NORRAROBuyTicketPageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
