/*
 * Base for bindable objects: OnPropertyChanged raises PropertyChanged, named after the calling
 * member by default, and logs through App.Log any exception a handler throws instead of passing it
 * to the setter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cyvito.ViewModels.Abstract
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            try
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception ex)
            {
                App.Log.LogError(ex, "OnPropertyChanged");
            }
        }
    }
}
