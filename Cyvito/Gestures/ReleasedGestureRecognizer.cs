/*
 * A gesture recognizer element with a bindable Command and CommandParameter and a Released event.
 * RaiseEvent only invokes Released and does not execute Command.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyvito.Gestures
{
    public class ReleasedGestureRecognizer : Element, IGestureRecognizer, INotifyPropertyChanged
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ReleasedGestureRecognizer), null,
                BindingMode.OneWay);

        /// <summary>
        /// Both properties bind one-way by default.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ReleasedGestureRecognizer), null,
                BindingMode.OneWay);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set
            {
                // An equal value is skipped without raising PropertyChanged; otherwise the
                // caller's property name is reported.
                if (Equals(Command, value)) return;
                SetValue(CommandProperty, value);
                OnPropertyChanged();
            }
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set
            {
                if (Equals(CommandParameter, value)) return;
                SetValue(CommandParameterProperty, value);
                OnPropertyChanged();
            }
        }

        public event EventHandler<EventArgs> Released;


        public void RaiseEvent()
        {
            // The sender is the recognizer itself, and with no subscribers the call does nothing.
            Released?.Invoke(this, new EventArgs());
        }
    }
}
