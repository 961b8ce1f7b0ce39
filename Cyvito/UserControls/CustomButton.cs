/*
 * Button that raises its own TextChanged event whenever its Text property changes, found by
 * listening to its own PropertyChanged notifications.
 */
using Xamarin.Forms;

using System;

namespace Cyvito.UserControls
{
    public class CustomButton : Button
    {
        public event EventHandler<EventArgs> TextChanged;

        public CustomButton()
        {
            this.PropertyChanged += CustomButton_PropertyChanged;
        }

        /// <summary>
        /// Checks the property name so that changes to other properties, such as colors or sizes,
        /// do not raise TextChanged.
        /// </summary>
        void CustomButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Text))
            {
                this.TextChanged?.Invoke(this, new EventArgs());
            }
        }
    }
}
