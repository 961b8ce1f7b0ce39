// Stands in for the package CardsView (assembly PanCardView): its carousel, which shows one item of
// ItemsSource at a time and tells when an item appears. Drawing and the pan gesture are the
// platform's part: here Swipe is the user's swipe, which a test plays.
using System;
using System.Collections;
using System.Linq;
using PanCardView.Enums;
using PanCardView.EventArgs;
using Xamarin.Forms;

namespace PanCardView
{
    public class CarouselView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), null);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), null);
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);
        public static readonly BindableProperty IsUserInteractionEnabledProperty = BindableProperty.Create(nameof(IsUserInteractionEnabled), typeof(bool), typeof(CarouselView), true);

        bool swiping;

        public event EventHandler<ItemAppearedEventArgs> ItemAppeared;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool IsUserInteractionEnabled { get => (bool)GetValue(IsUserInteractionEnabledProperty); set => SetValue(IsUserInteractionEnabledProperty, value); }

        /// <summary>
        /// The user's swipe to the next or the previous item; none while interaction is off or past
        /// either end.
        /// </summary>
        public void Swipe(bool next)
        {
            var index = SelectedIndex + (next ? 1 : -1);
            if (!IsUserInteractionEnabled || index < 0 || index >= (ItemsSource?.Cast<object>().Count() ?? 0)) return;
            swiping = true;
            SelectedIndex = index;
        }

        // Every new index shows its item: by the user's swipe, or set by the code (Auto).
        static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CarouselView)bindable;
            var type = view.swiping ? InteractionType.User : InteractionType.Auto;
            view.swiping = false;
            var item = view.ItemsSource?.Cast<object>().ElementAtOrDefault((int)newValue);
            if (item != null)
                view.ItemAppeared?.Invoke(view, new ItemAppearedEventArgs(type, (int)newValue > (int)oldValue, item));
        }
    }
}
