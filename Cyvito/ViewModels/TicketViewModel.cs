/*
 * Holds the bindable state of one ticket card and turns raw server values into what the card
 * shows. The state is filled either property by property or from a ListTicketTotalResponse. Where
 * a computed property (colour, margin, validity texts, pass counter, pictures) depends on a stored
 * one, that stored property's setter also announces the computed one, so the view refreshes
 * without extra calls. The counter commands change TicketsNum in place. When the last ticket would
 * go, they ask the user first and then notify the cart through MessagingCenter. Pictures are
 * looked up by id in the design data in App.Settings each time their property is read.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels
{
    /// <summary>
    /// One ticket card: an owned ticket from ListTicketTotal, or a cart line of the buy page. The
    /// card templates (UserControls/Tickets) are chosen by SrvClass.
    /// </summary>
    public class TicketViewModel : ViewModelBase
    {
        /// <summary>
        /// Both constructors run this one, since the response constructor chains with : this(), so
        /// every card gets its commands.
        /// </summary>
        public TicketViewModel()
        {
            // The counter arrows of a cart line: left takes one ticket away and, at the last one,
            // asks the cart to remove the line; right adds one.
            LeftTappedCommand = new Command(async () =>
            {
                // This command never takes TicketsNum below 1. At 1 the user is asked instead, and
                // the remove message is sent only when the dialog returns true. The count itself
                // stays 1 either way, and removing the line is left to the message's subscribers.
                if (TicketsNum > 1)
                    TicketsNum--;
                else if (await App.MessageBox.DisplayAlertAsync(null, LocalizationString.BuyTicketPage_RemoveFromBasket, LocalizationString.Common_Yes, LocalizationString.Common_No))
                    MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_REMOVE_TICKET}");
            });
            RightTappedCommand = new Command(() => TicketsNum++);
            // Turns the activated ticket's animation over and back.
            FlipCommand = new Command(() => GifRotationY = GifRotationY == 0 ? 180 : 0);
        }

        /// <summary>
        /// The int flags of the response are 1 for true.
        /// </summary>
        public TicketViewModel(ListTicketTotalResponse ticket) : this()
        {
            // Missing ids, counts and price become 0 (0M for the price), so 0 is the "none" value
            // that the visibility rules below test with PassLimit > 0 and edId > 0.
            TicketId = ticket.TktId;
            MediumId = ticket.MediumId ?? 0;
            // Only exactly 1 gives true; 0, 2 or any other value gives false.
            IsActivated = ticket.IsActivated == 1;
            IsExpired = ticket.IsExpired == 1;
            IsTrip = ticket.IsTrip == 1;
            TktName = ticket.TktName;
            RestPass = ticket.RestPass ?? 0;
            PassLimit = ticket.PassLimit ?? 0;
            FromStationId = ticket.StopFrom ?? 0;
            FromStationName = ticket.StopFromName;
            ToStationId = ticket.StopTo ?? 0;
            ToStationName = ticket.StopToName;
            LineName = ticket.LineName;
            Price = ticket.Price ?? 0M;
            ValidFrom = ticket.ValidFrom;
            ValidTo = ticket.ValidTo;
            TrfDescr = ticket.TrfDescr;
            SrvClass = ticket.SrvClass;
            ListEdId = ticket.ListEdId ?? 0;
            LogoEdId = ticket.LogoEdId ?? 0;
            AnimatedEdId = ticket.AnimatedEdId ?? 0;
            // A card built from a response starts with a count of one, while the parameterless
            // constructor leaves TicketsNum at 0.
            TicketsNum = 1;
        }

        /// <summary>
        /// The setters below that announce computed properties do so only when SetProperty returns
        /// true.
        /// </summary>
        int _ticketId;
        public int TicketId { get => _ticketId; set => SetProperty(ref _ticketId, value); }
        int _serviceId;
        public int ServiceId { get => _serviceId; set => SetProperty(ref _serviceId, value); }
        int _lineId;
        public int LineId { get => _lineId; set => SetProperty(ref _lineId, value); }
        string _lineName;
        public string LineName { get => _lineName; set => SetProperty(ref _lineName, value); }
        int _fromStationId;
        public int FromStationId { get => _fromStationId; set => SetProperty(ref _fromStationId, value); }
        string _fromStationName;
        public string FromStationName { get => _fromStationName; set => SetProperty(ref _fromStationName, value); }
        int _toStationId;
        public int ToStationId { get => _toStationId; set => SetProperty(ref _toStationId, value); }
        string _toStationName;
        public string ToStationName { get => _toStationName; set => SetProperty(ref _toStationName, value); }
        int _fareId;
        public int FareId { get => _fareId; set => SetProperty(ref _fareId, value); }
        string _fareName;
        public string FareName { get => _fareName; set => SetProperty(ref _fareName, value); }
        string _tktName;
        public string TktName { get => _tktName; set => SetProperty(ref _tktName, value); }
        string _trfDescr;
        public string TrfDescr { get => _trfDescr; set => SetProperty(ref _trfDescr, value); }
        decimal _price;
        public decimal Price { get => _price; set => SetProperty(ref _price, value); }
        int _srvClass;
        public int SrvClass { get => _srvClass; set => SetProperty(ref _srvClass, value); }
        int _ticketsNum;
        public int TicketsNum { get => _ticketsNum; set => SetProperty(ref _ticketsNum, value); }
        bool _isTicketsNumVisible;
        public bool IsTicketsNumVisible { get => _isTicketsNumVisible; set => SetProperty(ref _isTicketsNumVisible, value); }
        int _mediumId;
        public int MediumId { get => _mediumId; set => SetProperty(ref _mediumId, value); }
        string _mediumName;
        public string MediumName { get => _mediumName; set => SetProperty(ref _mediumName, value); }
        string _mediumBase64Image;
        public string MediumBase64Image { get => _mediumBase64Image; set => SetProperty(ref _mediumBase64Image, value); }
        ImageSource _gifImageSource;
        public ImageSource GifImageSource { get => _gifImageSource; set => SetProperty(ref _gifImageSource, value); }
        int _animatedEdId;
        public int AnimatedEdId { get => _animatedEdId; set => SetProperty(ref _animatedEdId, value); }
        double _gifRotationY;
        /// <summary>
        /// FlipCommand toggles this between 0 and 180; any other value set from outside, such as
        /// 90, becomes 0 on the next flip.
        /// </summary>
        public double GifRotationY { get => _gifRotationY; set => SetProperty(ref _gifRotationY, value); }

        public ICommand LeftTappedCommand { get; }
        public ICommand RightTappedCommand { get; }
        public ICommand FlipCommand { get; }

        bool _isActivated;
        public bool IsActivated { get => _isActivated; set => SetProperty(ref _isActivated, value); }
        bool _isExpired;
        /// <summary>
        /// TicketBackgroundColor is computed, so this setter must announce it, or a card that turns
        /// expired would keep its white background.
        /// </summary>
        public bool IsExpired { get => _isExpired; set { if (SetProperty(ref _isExpired, value)) OnPropertyChanged(nameof(TicketBackgroundColor)); } }

        /// <summary>
        /// Expired tickets are greyed.
        /// </summary>
        public Color TicketBackgroundColor => IsExpired ? Color.LightGray : Color.White;

        bool _isTrip;
        /// <summary>
        /// A trip is listed under its pass (see NORRAROTicketsPageViewModel), so its card is indented.
        /// </summary>
        public bool IsTrip { get => _isTrip; set { if (SetProperty(ref _isTrip, value)) OnPropertyChanged(nameof(TicketMargin)); } }
        /// <summary>
        /// A trip gets a 20-unit left margin; any other card gets none.
        /// </summary>
        public Thickness TicketMargin => IsTrip ? new Thickness(20, 0, 0, 0) : new Thickness(0);

        DateTime? _validFrom;
        public DateTime? ValidFrom { get => _validFrom; set { if (SetProperty(ref _validFrom, value)) { OnPropertyChanged(nameof(ValidFromStr)); OnPropertyChanged(nameof(IsValidFromStrVisible)); } } }
        /// <summary>
        /// Shows the date only (the current culture's "d" format), while ValidStr shows date and
        /// time ("g"). A missing date gives an empty string and hides the label.
        /// </summary>
        public string ValidFromStr => ValidFrom.HasValue ? $"{LocalizationString.Common_ValidFrom} {ValidFrom:d}" : "";
        public bool IsValidFromStrVisible => ValidFrom.HasValue;

        DateTime? _validTo;
        public DateTime? ValidTo { get => _validTo; set { if (SetProperty(ref _validTo, value)) { OnPropertyChanged(nameof(ValidStr)); OnPropertyChanged(nameof(IsValidStrVisible)); } } }
        public string ValidStr => ValidTo.HasValue ? $"{LocalizationString.Common_ValidTo} {ValidTo:g}" : "";
        public bool IsValidStrVisible => ValidTo.HasValue;

        int _passLimit;
        /// <summary>
        /// Both pass properties call OnPassesChanged, because each of the three derived properties
        /// reads both values.
        /// </summary>
        public int PassLimit { get => _passLimit; set { if (SetProperty(ref _passLimit, value)) OnPassesChanged(); } }
        int _restPass;
        public int RestPass { get => _restPass; set { if (SetProperty(ref _restPass, value)) OnPassesChanged(); } }

        /// <summary>
        /// Passes left of the limit, e.g. "3/10"; the bar turns green while any are left. Tickets
        /// without a pass limit show no bar text.
        /// </summary>
        public string ItemsText => $"{RestPass}/{PassLimit}";
        /// <summary>
        /// For example, RestPass 0 with PassLimit 10 shows the text "0/10" but makes
        /// IsItemsTotalVisible false. PassLimit 0 hides both, whatever RestPass is.
        /// </summary>
        public bool IsItemsTextVisible => PassLimit > 0;
        public bool IsItemsTotalVisible => PassLimit > 0 && RestPass > 0;

        void OnPassesChanged()
        {
            OnPropertyChanged(nameof(ItemsText));
            OnPropertyChanged(nameof(IsItemsTextVisible));
            OnPropertyChanged(nameof(IsItemsTotalVisible));
        }

        int _listEdId;
        /// <summary>
        /// Both computed properties that depend on ListEdId are raised, because the icon flag reads
        /// ListEdIdImageSource.
        /// </summary>
        public int ListEdId { get => _listEdId; set { if (SetProperty(ref _listEdId, value)) { OnPropertyChanged(nameof(ListEdIdImageSource)); OnPropertyChanged(nameof(IsDefailtIconVisible)); } } }
        int _logoEdId;
        public int LogoEdId { get => _logoEdId; set { if (SetProperty(ref _logoEdId, value)) { OnPropertyChanged(nameof(LogoEdIdImageSource)); OnPropertyChanged(nameof(IsSrvClassVisible)); } } }

        /// <summary>
        /// The ticket's pictures come from the design data stored by the start page (ApDataGet).
        /// Without a list picture the card shows its default icons, without a logo its class
        /// number.
        /// </summary>
        public ImageSource ListEdIdImageSource => GetDesignImage(ListEdId);
        public ImageSource LogoEdIdImageSource => GetDesignImage(LogoEdId);
        /// <summary>
        /// Each read calls GetDesignImage again, so these flags search the design data and build a
        /// new ImageSource every time the view evaluates them.
        /// </summary>
        public bool IsDefailtIconVisible => ListEdIdImageSource == null;
        public bool IsSrvClassVisible => LogoEdIdImageSource == null;

        /// <summary>
        /// Returns null when edId is 0 or less, when no design data is stored, when no entry has
        /// that EdId, or when that entry's EdData is null. With duplicate ids, the first entry
        /// wins. The factory wraps the same byte array in a new MemoryStream on each call, so the
        /// image can be loaded more than once.
        /// </summary>
        static ImageSource GetDesignImage(int edId)
        {
            var data = edId > 0 ? App.Settings.ApDataGetResponse?.FirstOrDefault(x => x.EdId == edId)?.EdData : null;
            return data == null ? null : ImageSource.FromStream(() => new MemoryStream(data));
        }
    }
}
