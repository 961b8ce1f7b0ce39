/*
 * Shows a child view turned on its side: content set through VerticalContent is rotated by
 * ContentRotation and wrapped in a RelativeLayout that becomes this view's Content. The rotation
 * is read only when content is set, so a later ContentRotation change does not turn content
 * already placed.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    [ContentProperty(nameof(VerticalContent))]
    public class VerticalContentView : ContentView
    {
        public View VerticalContent
        {
            get { return (View)GetValue(ContentProperty); }
            set
            {
                if (Equals(VerticalContent, value))
                {
                    return;
                }

                SetValue(ContentProperty, Verticalize(value));
                OnPropertyChanged(nameof(VerticalContent));
            }
        }

        private double _contentRotation = -90;

        public double ContentRotation
        {
            get { return _contentRotation; }
            set
            {
                if (_contentRotation == value)
                {
                    return;
                }

                _contentRotation = value;
                OnPropertyChanged(nameof(ContentRotation));
            }
        }

        private View Verticalize(View toBeRotated)
        {
            if (toBeRotated == null)
            {
                return null;
            }

            toBeRotated.Rotation = ContentRotation;

            RelativeLayout container = new RelativeLayout();
            // The child is given the parent's height as its width and the parent's width as its
            // height, centred on the parent, so a quarter turn about its centre makes it fill the
            // parent; e.g. a 100 by 300 parent at X = 0 gives a 300 by 100 child at x = -100, y =
            // 100, centred at (50, 150).
            container.Children.Add(toBeRotated,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.X - ((parent.Height - parent.Width) / 2);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return (parent.Height / 2) - (parent.Width / 2);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Height;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width;
                })
            );

            return container;
        }
    }
}
