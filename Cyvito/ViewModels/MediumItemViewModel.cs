/*
 * Holds one medium entry for display, built from an API client model plus a separately supplied
 * Base64 image string. The constructor copies the id, type id, name and display number from the
 * model through the notifying setters. Later assignments notify only when the value actually
 * changes.
 */
using System;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    public class MediumItemViewModel : ViewModelBase
    {
        private string _base64Image;
        private string _displayNumber;
        private int _id;
        private int _typeId;
        private string _name;

        public string Base64Image
        {
            get => _base64Image;
            set
            {
                // Ordinal comparison means a string that differs only in letter case counts as a
                // change and notifies.
                if (string.Equals(_base64Image, value, StringComparison.Ordinal))
                    return;
                _base64Image = value;
                OnPropertyChanged(nameof(Base64Image));
            }
        }

        public string DisplayNumber
        {
            get => _displayNumber;
            set
            {
                if (string.Equals(_displayNumber, value, StringComparison.Ordinal))
                    return;
                _displayNumber = value;
                OnPropertyChanged(nameof(DisplayNumber));
            }
        }

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public int TypeId
        {
            get => _typeId;
            set
            {
                if (_typeId == value)
                    return;
                _typeId = value;
                OnPropertyChanged(nameof(TypeId));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// The Base64 image comes from the caller, not from the model; a null model throws
        /// NullReferenceException on its first member read.
        /// </summary>
        public MediumItemViewModel(ApiModel.Client.Medium model, string base64Image)
        {
            Id = model.Id;
            TypeId = model.TypeId;
            Base64Image = base64Image;
            Name = model.Name;
            DisplayNumber = model.DisplayNumber;
        }
    }
}
