/*
 * Carries one payment method for binding: an identifier, a display name, a description, picture
 * data with its extensions, a numeric type and MsNameSys. Every setter returns early when the new
 * value equals the stored one. Otherwise it raises change notification for that property alone,
 * because none of them feed a derived property. The class has no logic of its own and only holds
 * what callers assign after the empty constructor.
 */
using System;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    public class PaymentMethodViewModel : ViewModelBase
    {
        private string _paymentMethodId;
        public string PaymentMethodId
        {
            get => _paymentMethodId;
            set
            {
                // Ordinal comparison matches by exact code points, so "Card" and "card" count as a
                // change and notify. Two nulls count as equal, so setting null over null raises
                // nothing. The other string setters behave the same way.
                if (string.Equals(_paymentMethodId, value, StringComparison.Ordinal)) return;
                _paymentMethodId = value;
                OnPropertyChanged(nameof(PaymentMethodId));
            }
        }

        private string _paymentName;
        public string PaymentName
        {
            get => _paymentName;
            set
            {
                if (string.Equals(_paymentName, value, StringComparison.Ordinal)) return;
                _paymentName = value;
                OnPropertyChanged(nameof(PaymentName));
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal)) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string _picture;
        public string Picture
        {
            get => _picture;
            set
            {
                if (string.Equals(_picture, value, StringComparison.Ordinal)) return;
                _picture = value;
                OnPropertyChanged(nameof(Picture));
            }
        }

        private string _pictureExtensions;
        public string PictureExtensions
        {
            get => _pictureExtensions;
            set
            {
                if (string.Equals(_pictureExtensions, value, StringComparison.Ordinal)) return;
                _pictureExtensions = value;
                OnPropertyChanged(nameof(PictureExtensions));
            }
        }

        private int _paymentType;
        public int PaymentType
        {
            get => _paymentType;
            set
            {
                // PaymentType is a plain int with no mapping here, so any value is stored as
                // given.
                if (_paymentType == value) return;
                _paymentType = value;
                OnPropertyChanged(nameof(PaymentType));
            }
        }

        private string _msNameSys;

        public string MsNameSys
        {
            get => _msNameSys;
            set
            {
                if (string.Equals(_msNameSys, value, StringComparison.Ordinal)) return;
                _msNameSys = value;
                OnPropertyChanged(nameof(MsNameSys));
            }
        }

        /// <summary>
        /// Leaves every field at its default, with the strings null and PaymentType zero, until
        /// callers assign them.
        /// </summary>
        public PaymentMethodViewModel()
        {
        }
    }
}
