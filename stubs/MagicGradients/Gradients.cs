// Stands in for the package MagicGradients: a view painted with gradients. Painting is the
// platform's part, so here the view only holds its gradients.
using System.Collections.Generic;
using Xamarin.Forms;

namespace MagicGradients
{
    [ContentProperty(nameof(GradientSource))]
    public class GradientView : View
    {
        public static readonly BindableProperty GradientSourceProperty = BindableProperty.Create(nameof(GradientSource), typeof(GradientCollection), typeof(GradientView), null);

        public GradientCollection GradientSource { get => (GradientCollection)GetValue(GradientSourceProperty); set => SetValue(GradientSourceProperty, value); }
    }

    [ContentProperty(nameof(Gradients))]
    public class GradientCollection : BindableObject
    {
        public IList<LinearGradient> Gradients { get; } = new List<LinearGradient>();
    }

    [ContentProperty(nameof(Stops))]
    public class LinearGradient : BindableObject
    {
        public IList<GradientStop> Stops { get; } = new List<GradientStop>();
    }

    public class GradientStop : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float Offset { get => (float)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }
}

namespace MagicGradients.Xaml
{
    /// <summary>Reads an offset written as a number ("0.5").</summary>
    public class OffsetTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
