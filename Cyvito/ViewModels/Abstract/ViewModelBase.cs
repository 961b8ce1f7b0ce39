using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Cyvito.ViewModels.Abstract
{
    /// <summary>
    /// Base of every view model: change notification through SetProperty, and the dispose pattern
    /// that page and popup view models override.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject, IDisposable
    {
        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs. Returns whether it
        /// changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
