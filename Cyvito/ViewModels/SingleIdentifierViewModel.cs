/*
 * Holds one identifier for display and binding. It covers the image as Base64 text, numeric ids,
 * raw Sid bytes, the owner and number, a ticket list, privilege data, dependence, document
 * details, a validity date and an Apple Pay flag. Setters skip unchanged values and raise
 * notification. Two of them also refresh a derived text: Tickets refreshes TicketsMerged, and
 * Dependant refreshes DependantStr. The byte array and the collection are compared by reference,
 * so replacing them notifies while changing their contents in place does not.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cyvito.ViewModels.Abstract;
using Cyvito.Models;
using Cyvito.Resources;

namespace Cyvito.ViewModels
{
    public class SingleIdentifierViewModel : ViewModelBase
    {
        #region data

        private string _base64Image;
        public string Base64Image
        {
            get => _base64Image;
            set
            {
                if(string.Equals(_base64Image, value, StringComparison.Ordinal)) return;
                _base64Image = value;
                OnPropertyChanged(nameof(Base64Image));
            }
        }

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

        private byte[] _sid;
        public byte[] Sid
        {
            get => _sid;
            set
            {
                // object.Equals on arrays compares references. Assigning a new array with
                // identical bytes therefore still notifies, while changing bytes inside the
                // current array raises nothing. Comparing through the Sid getter reads the same
                // field.
                if(Equals(Sid, value)) return;
                _sid = value;
                OnPropertyChanged(nameof(Sid));
            }
        }

        private int _typeId;
        public int TypeId
        {
            get => _typeId;
            set
            {
                if(_typeId == value) return;
                _typeId = value;
                OnPropertyChanged(nameof(TypeId));
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if(string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal)) return;
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        private string _number;
        public string Number
        {
            get => _number;
            set
            {
                if (string.Equals(_number, value, StringComparison.Ordinal)) return;
                _number = value;
                OnPropertyChanged(nameof(Number));
            }
        }


        private ObservableCollection<string> _tickets;
        public ObservableCollection<string> Tickets
        {
            get => _tickets;
            set
            {
                // Only replacing the collection raises TicketsMerged. Adding or removing items on
                // the current ObservableCollection does not, so the merged text is recomputed only
                // when the collection is replaced or a view re-reads it for another reason.
                if (Equals(Tickets, value)) return;
                _tickets = value;
                OnPropertyChanged(nameof(TicketsMerged));
                OnPropertyChanged(nameof(Tickets));
            }
        }

        /// <summary>
        /// Joins items with the platform newline, so ["A", "B"] gives "A", a newline, then "B". A
        /// null collection gives an empty string, and null items become empty lines.
        /// </summary>
        public string TicketsMerged => string.Join(Environment.NewLine, Tickets?.ToArray() ?? new string[0]);


        private int _privilegeId;
        public int PrivilegeId
        {
            get => _privilegeId;
            set
            {
                if (_privilegeId == value) return;
                _privilegeId = value;
                OnPropertyChanged(nameof(PrivilegeId));
            }
        }

        private string _privilegeName;
        public string PrivilegeName
        {
            get => _privilegeName;
            set
            {
                if (string.Equals(_privilegeName, value, StringComparison.Ordinal)) return;
                _privilegeName = value;
                OnPropertyChanged(nameof(PrivilegeName));
            }
        }

        private int _privChange;
        public int PrivChange
        {
            get => _privChange;
            set
            {
                if (_privChange == value) return;
                _privChange = value;
                OnPropertyChanged(nameof(PrivChange));
            }
        }

        private int _dependant;
        public int Dependant
        {
            get => _dependant;
            set
            {
                if (_dependant == value) return;
                _dependant = value;
                OnPropertyChanged(nameof(DependantStr));
                OnPropertyChanged(nameof(Dependant));
            }
        }

        /// <summary>
        /// Shows the localized dependent label only when Dependant equals Dependence.Dependent.
        /// Every other value, and a missing resource string, yields an empty string, so the label
        /// can be bound without null checks.
        /// </summary>
        public string DependantStr => Dependant == (int)Dependence.Dependent ? LocalizationString.Common_Dependent ?? "" : "";


        private int? _docType;
        public int? DocType
        {
            get => _docType;
            set
            {
                // Equals on two nullable ints boxes them. Null against null counts as equal, null
                // against a value counts as different, and equal numbers match, so clearing or
                // setting the type each notify once.
                if (Equals(DocType, value)) return;
                _docType = value;
                OnPropertyChanged(nameof(DocType));
            }
        }

        private string _docNum;
        public string DocNum
        {
            get => _docNum;
            set
            {
                if (string.Equals(_docNum, value, StringComparison.Ordinal)) return;
                _docNum = value;
                OnPropertyChanged(nameof(DocNum));
            }
        }

        private string _docSer;
        public string DocSer
        {
            get => _docSer;
            set
            {
                if (string.Equals(_docSer, value, StringComparison.Ordinal)) return;
                _docSer = value;
                OnPropertyChanged(nameof(DocSer));
            }
        }

        private DateTime? _validTo;
        public DateTime? ValidTo
        {
            get => _validTo;
            set
            {
                // Uses the same nullable comparison as DocType. DateTime equality compares ticks
                // only, so two values that differ only in Kind count as unchanged and raise
                // nothing.
                if (Equals(ValidTo, value)) return;
                _validTo = value;
                OnPropertyChanged(nameof(ValidTo));
            }
        }
        private bool _isApplePay;
        public bool IsApplePay
        {
            get => _isApplePay;
            set
            {
                if (_isApplePay == value) return;
                _isApplePay = value;
                OnPropertyChanged(nameof(IsApplePay));
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Everything starts at its default. Tickets is null, so TicketsMerged is empty. DocType
        /// and ValidTo are null, and IsApplePay is false.
        /// </summary>
        public SingleIdentifierViewModel()
        {

        }

        #endregion
    }
}
