/*
 * Draws a one-unit-high horizontal line, gray unless its own BackgroundColor is set, which is then
 * copied onto the BoxView's color.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class Spacer : BoxView
    {
        public static BindableProperty BackgroundColorProperty =
            BindableProperty.Create("BackgroundColor", typeof(Color), typeof(Spacer), Color.Gray, BindingMode.OneWay, null, ColorChangedHandler, null, null);

        public new Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set
            {
                if (BackgroundColor == value)
                    return;
                SetValue(BackgroundColorProperty, value);
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }
        public Spacer()
        {
            // The default value never invokes ColorChangedHandler, so the initial gray is applied
            // here directly.
            base.BackgroundColor = Color.Gray;
            HeightRequest = 1;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Start;
        }

        /// <summary>
        /// The BoxView cast reaches the hidden base property; through Spacer it would only set this
        /// class's own property.
        /// </summary>
        private static void ColorChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            ((BoxView)bindable).BackgroundColor = (Color)newValue;
        }
    }
}
