/*
 * Label with its own bindable Text that hides Label.Text. Both the CLR setter and the change
 * callback copy the value into the base Label.Text. The callback then raises TextChanged, so the
 * shown text and the event stay in step with code and bindings.
 */
using System;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class CustomLabel : Label
    {
        /// <summary>
        /// Defaults to an empty string and binds two-way. The callback runs only when the stored
        /// value actually changes.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomLabel), string.Empty, BindingMode.TwoWay, null, TextChangedHandler, null, null);

        public new string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                if (!string.Equals(this.Text, value, StringComparison.Ordinal))
                {
                    base.Text = value;
                    this.SetValue(TextProperty, value);
                    OnPropertyChanged(nameof(Text));
                }
            }
        }

        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Bindings and XAML write through SetValue and skip the CLR setter, so for them this
        /// callback is what copies the value into the displayed Label text.
        /// </summary>
        static void TextChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            CustomLabel control = bindable as CustomLabel;
            ((Label)control).Text = newValue as string;
            control.TextChanged?.Invoke(control, new EventArgs());
        }

        public CustomLabel()
        {
        }
    }
}
