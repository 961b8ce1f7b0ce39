/*
 * Holds a single parking permit response for a details page to bind to, with an empty page title.
 * Item raises a change notification only when the new value differs by Equals, so passing null to
 * the constructor leaves it null without any notification.
 */
namespace Cyvito.ViewModels.Page
{
    using System;
    using Cyvito.ApiModel.Client.Parking;
    using Cyvito.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ParkingPermitDetailsPageViewModel : Abstract.PageViewModel
    {
        private ListParkingPermitResponse item;

        public ParkingPermitDetailsPageViewModel(ListParkingPermitResponse item)
        {
            this.PageTitle = string.Empty;
            this.Item = item;
        }

        public ListParkingPermitResponse Item
        {
            get
            {
                return this.item;
            }

            set
            {
                if (object.Equals(this.item, value))
                {
                    return;
                }

                this.item = value;
                this.OnPropertyChanged(nameof(this.Item));
            }
        }
    }
}
