// Stands in for Xamarin.CommunityToolkit's popups (BasePopup, Popup<T>, Popup). Showing one is the
// platform's part: the static PlatformShow/PlatformDismiss hooks are stand-in plumbing that the
// headless platform sets.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public abstract class BasePopup : VisualElement
    {
        /// <summary>Stand-in plumbing: the platform shows and hides popups through these.</summary>
        public static Action<BasePopup> PlatformShow, PlatformDismiss;

        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(BasePopup), propertyChanged: OnContentChanged);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BasePopup), Color.Default);
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(Size), typeof(BasePopup), default(Size));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        [TypeConverter(typeof(SizeConverter))]
        public Size Size { get => (Size)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
        public bool IsLightDismissEnabled { get; set; } = true;

        public event EventHandler<PopupOpenedEventArgs> Opened;
        public event EventHandler<PopupDismissedEventArgs> Dismissed;

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is View view)
            {
                view.Parent = (Element)bindable;
                SetInheritedBindingContext(view, bindable.BindingContext);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null) SetInheritedBindingContext(Content, BindingContext);
        }

        /// <summary>The platform calls this once the popup is shown.</summary>
        public void OnOpened() => Opened?.Invoke(this, new PopupOpenedEventArgs());

        /// <summary>A tap outside the popup.</summary>
        public void OnLightDismissed()
        {
            if (IsLightDismissEnabled) LightDismiss();
        }

        protected virtual void LightDismiss() => Dismiss(null);

        public void Dismiss(object result)
        {
            SetResult(result);
            Dismissed?.Invoke(this, new PopupDismissedEventArgs(result));
            PlatformDismiss?.Invoke(this);
        }

        private protected abstract void SetResult(object result);
    }

    public abstract class Popup<T> : BasePopup
    {
        TaskCompletionSource<T> result = new TaskCompletionSource<T>();

        internal Task<T> Show()
        {
            result = new TaskCompletionSource<T>();
            // With no PlatformShow hook set, nothing is displayed here and the returned task
            // completes only when Dismiss is called, whereas the toolkit itself displays the popup
            // through its platform renderer.
            PlatformShow?.Invoke(this);
            return result.Task;
        }

        private protected override void SetResult(object value) => result.TrySetResult(value is T t ? t : default);
    }

    public class Popup : Popup<object>
    {
    }

    public class PopupOpenedEventArgs : EventArgs
    {
    }

    public class PopupDismissedEventArgs : EventArgs
    {
        public PopupDismissedEventArgs(object result) => Result = result;

        public object Result { get; }
    }

    /// <summary>Reads a Size written "width,height" in XAML.</summary>
    public class SizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value.Split(',');
            return new Size(double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
