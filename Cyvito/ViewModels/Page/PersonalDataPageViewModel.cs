/*
 * Loads the user's personal data in the background when the page initialises, and exposes the
 * phone number formatted by PhoneHelper for display.
 */
using System.Threading.Tasks;
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels.Page
{
    public class PersonalDataPageViewModel : PageViewModel
    {
        PersDataResponse persData = new PersDataResponse();
        public PersDataResponse PersData
        {
            get => persData;
            set
            {
                if (Equals(persData, value))
                {
                    return;
                }
                persData = value;
                OnPropertyChanged(nameof(PhoneStr));
                OnPropertyChanged(nameof(PersData));
            }
        }

        /// <summary>
        /// Recomputed whenever PersData changes, because that setter raises PhoneStr. A missing
        /// record or phone passes an empty string to the helper.
        /// </summary>
        public string PhoneStr => PhoneHelper.PhoneNumberForTicketDetails(PersData?.Phone ?? "");

        public PersonalDataPageViewModel()
        {
            PageTitle = LocalizationString.Common_PersonalData;
        }

        public override async Task<bool> Init()
        {
            if (!(await base.Init()))
            {
                return false;
            }

            // The outcome of the background action is not used; Init reports true whenever the
            // base initialisation succeeded.
            await ExecuteBackgroundActionAsync(async () =>
            {
                PersData = await App.ClientService.PersData();
            }, null, false);

            return true;
        }
    }
}
