/*
 * View model for a two-tab services page: a purse tab and a products/tickets tab. IsVisibleTab1
 * records which tab is active, and the tab commands derive both tab text colors from it. Init
 * loads the pass and ticket tariff lists through App.ClientService, and Reload simply runs Init
 * again. Two private flags make sure each tab's description alert appears only once per view model
 * instance, across the tab commands and Init.
 */
using MagicGradients;
using Cyvito.ApiModel.Client;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class ServicesPageViewModel : PageViewModel
    {
        #region -- Private helpers --
        /// <summary>
        /// Each flag is set only after its alert's await returns. Init also sets PurseDescShowed,
        /// so the first load counts as having shown the purse description.
        /// </summary>
        private bool PurseDescShowed;
        private bool TicketsDescShowed;
        #endregion

        #region -- Public properties --

        public ICommand PurseTabCommand { get => purseTabCommand; set => SetProperty(ref purseTabCommand, value); }
        public ICommand ProductsTabCommand { get => productsTabCommand; set => SetProperty(ref productsTabCommand, value); }
        public List<ServiceItemViewModel> ProductsList { get => productsList; set => SetProperty(ref productsList, value); }
        public ICommand Reload { get => reload; set => SetProperty(ref reload, value); }
        public ICommand PurseNavigatedCommand { get => purseNavigatedCommand; set => SetProperty(ref purseNavigatedCommand, value); }
        /// <summary>
        /// True selects the purse tab and false the products/tickets tab. The setter does not touch
        /// the colors, so every place that changes it recomputes PurseTextColor and
        /// ProductsTextColor afterwards.
        /// </summary>
        public bool IsVisibleTab1 { get => isVisibleTab1; set => SetProperty(ref isVisibleTab1, value); }
        public Color PurseTextColor { get => purseTextColor; set => SetProperty(ref purseTextColor, value); }
        public Color ProductsTextColor { get => productsTextColor; set => SetProperty(ref productsTextColor, value); }

        /// <summary>
        /// Filled by Init from App.ClientService and stays null until a load reaches this
        /// assignment.
        /// </summary>
        public ListTariff ListTariffPassData { get => listTariffPassData; set => SetProperty(ref listTariffPassData, value); }
        public ListTariff ListTariffTicketData { get => listTariffTicketData; set => SetProperty(ref listTariffTicketData, value); }

        #endregion

        #region -- Private helpers --

        private ICommand purseTabCommand;
        private ICommand productsTabCommand;
        private ICommand reload;
        private ICommand purseNavigatedCommand;
        private List<ServiceItemViewModel> productsList = new List<ServiceItemViewModel>();
        private bool isVisibleTab1;
        private Color purseTextColor;
        private Color productsTextColor;

        private ListTariff listTariffPassData;
        private ListTariff listTariffTicketData;

        #endregion

        #region -- Constructor --

        public ServicesPageViewModel()
        {
            PageTitle = LocalizationString.ServicesPage_Title;

            // The page starts on the purse tab. The active tab text is white and the inactive one
            // is white with alpha 120 of 255, roughly 47% opacity.
            IsVisibleTab1 = true;
            PurseTextColor = IsVisibleTab1 ? Color.White : Color.FromRgba(255, 255, 255, 120);
            ProductsTextColor = !IsVisibleTab1 ? Color.White : Color.FromRgba(255, 255, 255, 120);

            // Reloading fetches both tariff lists again, but the purse alert does not come back
            // because PurseDescShowed stays true.
            Reload = new Command(async () =>
            {
                await Init();
            });

            // The tab switches before the alert is awaited, so the purse content shows behind the
            // dialog. The colors are refreshed after the dialog closes, for example white purse
            // text and faded products text.
            PurseTabCommand = new Command(async () =>
            {
                IsVisibleTab1 = true;
                if (!PurseDescShowed)
                    await App.MessageBox.DisplayAlertAsync(null, LocalizationString.ServicesPage_Purse_Desc, LocalizationString.Common_Ok);
                PurseDescShowed = true;
                PurseTextColor = IsVisibleTab1 ? Color.White : Color.FromRgba(255, 255, 255, 120);
                ProductsTextColor = !IsVisibleTab1 ? Color.White : Color.FromRgba(255, 255, 255, 120);
            });

            // Mirrors PurseTabCommand for the products tab, using TicketsDescShowed and ending
            // with faded purse text and white products text.
            ProductsTabCommand = new Command(async () =>
            {
                IsVisibleTab1 = false;
                if (!TicketsDescShowed)
                    await App.MessageBox.DisplayAlertAsync(null, LocalizationString.ServicesPage_Tickets_Desc, LocalizationString.Common_Ok);
                TicketsDescShowed = true;
                PurseTextColor = IsVisibleTab1 ? Color.White : Color.FromRgba(255, 255, 255, 120);
                ProductsTextColor = !IsVisibleTab1 ? Color.White : Color.FromRgba(255, 255, 255, 120);
            });

        }
        #endregion

        #region -- Public helpers --


        /// <summary>
        /// A plain data holder. Its auto-properties do not call SetProperty, so changes made after
        /// binding raise no change notifications.
        /// </summary>
        public class ServiceItemViewModel : ViewModelBase
        {
            public enum Type
            {
                Cap = 0,
                Product = 1,
                Single = 2
            }

            #region -- Public properties --
            public int Id { get; set; }
            public Type ItemType { get; set; }
            public string DisplayPrice { get; set; }
            public string ImageName { get; set; }
            public string Name { get; set; }
            public bool CanBuyTicket { get; set; }
            #endregion

            #region -- Private helpers --
            #endregion
        }
        #endregion

        #region -- Overrides --

        /// <summary>
        /// If base.Init returns false, nothing is loaded. Otherwise the two tariff requests run one
        /// after the other inside ExecuteBackgroundActionAsync, and its result becomes Init's
        /// return value.
        /// </summary>
        public async override Task<bool> Init()
        {
            if (!await base.Init())
                return false;

            return await ExecuteBackgroundActionAsync(async () =>
            {
                ListTariffPassData = await App.ClientService.ListTariffPass();
                ListTariffTicketData = await App.ClientService.ListTariffTicket();

                // The purse description appears only after both tariff lists have been fetched.
                if (!PurseDescShowed)
                    await App.MessageBox.DisplayAlertAsync(null, LocalizationString.ServicesPage_Purse_Desc, LocalizationString.Common_Ok);
                PurseDescShowed = true;
            }, null, false);
        }

        #endregion

        #region -- Private helpers --

        #endregion
    }
}
