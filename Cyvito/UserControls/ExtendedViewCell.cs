/*
 * ViewCell that carries a bindable SelectedBackgroundColor, defaulting to Color.Default. The class
 * only stores this value and does not apply it anywhere itself.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class ExtendedViewCell : ViewCell
    {
        /// <summary>
        /// Binds two-way. The CLR setter skips SetValue when the color is unchanged, while bindings
        /// set the property directly through SetValue and bypass that check.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default, BindingMode.TwoWay);
        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set
            {
                if (this.SelectedBackgroundColor != value)
                {
                    this.SetValue(SelectedBackgroundColorProperty, value);
                    OnPropertyChanged(nameof(SelectedBackgroundColor));
                }
            }
        }

        public ExtendedViewCell()
        {
        }
    }
}
