/*
 * Holds one service entry for binding and turns its PictureCode into a glyph string for display
 * through IconText. Each setter ignores an unchanged value. The PictureCode setter also raises
 * IconText first, so a bound icon updates whenever the code changes. The remaining properties are
 * plain stored values with no derived logic.
 */
using System;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    public class ServiceViewModel : ViewModelBase
    {
        private int _id;
        public int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value,StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _pictureCode;
        public string PictureCode
        {
            get => _pictureCode;
            set
            {
                if(string.Equals(_pictureCode, value,StringComparison.Ordinal)) return;
                _pictureCode = value;
                OnPropertyChanged(nameof(IconText));
                OnPropertyChanged(nameof(PictureCode));
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. "Bus", a null PictureCode and any code not listed
        /// all fall to the default glyph. Bus and trolleybus return the same glyph. The results are
        /// private-use characters, so they render only with a font that defines them.
        /// </summary>
        public string IconText
        {
            get
            {
                switch (PictureCode)
                {
                    case "bus":
                        return "\ue530";
                    case "train":
                        return "\ue534";
                    case "disabled":
                        return "\ue914";
                    case "trolleybus":
                        return "\ue530";
                    case "tram":
                        return "\ue571";
                    case "metro":
                        return "\ue56f";
                    case "enterteinment":
                        return "\uEA52";
                    case "parking":
                        return "\ue54f";
                    case "ferry":
                        return "\ue532";
                    case "micromobility":
                        return "\ue52f";
                    case "social":
                        return "\uF233";
                    case "taxi":
                        return "\ue559";
                    default:
                        return "\ue24d";
                }
            }
        }

        /// <summary>
        /// IsZoned is kept as text and passed through unchanged, compared ordinally like the other
        /// strings.
        /// </summary>
        private string _isZoned;
        public string IsZoned
        {
            get => _isZoned;
            set
            {
                if (string.Equals(_isZoned, value, StringComparison.Ordinal)) return;
                _isZoned = value;
                OnPropertyChanged(nameof(IsZoned));
            }
        }

        /// <summary>
        /// UseFixedPlace is an int rather than a bool, and any value is stored as given.
        /// </summary>
        private int _useFixedPlace;
        public int UseFixedPlace
        {
            get => _useFixedPlace;
            set
            {
                if (_useFixedPlace == value) return;
                _useFixedPlace = value;
                OnPropertyChanged(nameof(UseFixedPlace));
            }
        }

        private int _sortOrder;
        public int SortOrder
        {
            get => _sortOrder;
            set
            {
                if (_sortOrder == value) return;
                _sortOrder = value;
                OnPropertyChanged(nameof(SortOrder));
            }
        }

        private int _srvClass;
        public int SrvClass
        {
            get => _srvClass;
            set
            {
                if (_srvClass == value) return;
                _srvClass = value;
                OnPropertyChanged(nameof(SrvClass));
            }
        }

        /// <summary>
        /// Fields start at their defaults. The strings are null, so IconText returns the default
        /// glyph until PictureCode is set, and the numbers are zero.
        /// </summary>
        public ServiceViewModel()
        {
        }
    }
}
