// Stands in for Xamarin.CommunityToolkit's StateLayout: the layout it is attached to shows the
// StateView matching its current state (and custom state key), or its own children for None.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// The toolkit's LayoutState also has Loading and Saving, which this stub leaves out.
    /// </summary>
    public enum LayoutState
    {
        None,
        Success,
        Error,
        Empty,
        Custom
    }

    [ContentProperty(nameof(Content))]
    public class StateView : ContentView
    {
        public LayoutState StateKey { get; set; }

        public string CustomStateKey { get; set; }
    }

    public static class StateLayout
    {
        public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews", typeof(IList<StateView>), typeof(StateLayout), null,
            defaultValueCreator: CreateStateViews);
        public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState", typeof(LayoutState), typeof(StateLayout), LayoutState.None,
            propertyChanged: (b, o, n) => Update(b));
        public static readonly BindableProperty CurrentCustomStateKeyProperty = BindableProperty.CreateAttached("CurrentCustomStateKey", typeof(string), typeof(StateLayout), null,
            propertyChanged: (b, o, n) => Update(b));
        static readonly BindableProperty OwnChildrenProperty = BindableProperty.CreateAttached("OwnChildren", typeof(List<View>), typeof(StateLayout), null);

        public static IList<StateView> GetStateViews(BindableObject b) => (IList<StateView>)b.GetValue(StateViewsProperty);
        public static void SetStateViews(BindableObject b, IList<StateView> value) => b.SetValue(StateViewsProperty, value);
        public static LayoutState GetCurrentState(BindableObject b) => (LayoutState)b.GetValue(CurrentStateProperty);
        public static void SetCurrentState(BindableObject b, LayoutState value) => b.SetValue(CurrentStateProperty, value);
        public static string GetCurrentCustomStateKey(BindableObject b) => (string)b.GetValue(CurrentCustomStateKeyProperty);
        public static void SetCurrentCustomStateKey(BindableObject b, string value) => b.SetValue(CurrentCustomStateKeyProperty, value);

        static object CreateStateViews(BindableObject b)
        {
            var views = new ObservableCollection<StateView>();
            views.CollectionChanged += (s, e) => Update(b);
            return views;
        }

        /// <summary>
        /// Children are swapped at once here; the toolkit can fade between states with
        /// AnimateStateChanges.
        /// </summary>
        static void Update(BindableObject b)
        {
            if (!(b is Layout<View> layout)) return;
            var ownChildren = (List<View>)layout.GetValue(OwnChildrenProperty);
            if (ownChildren == null)
            {
                ownChildren = layout.Children.Where(c => !(c is StateView)).ToList();
                layout.SetValue(OwnChildrenProperty, ownChildren);
            }
            var state = GetCurrentState(layout);
            var key = GetCurrentCustomStateKey(layout);
            var shown = state == LayoutState.None
                ? ownChildren
                : GetStateViews(layout).Where(v => v.StateKey == state && (state != LayoutState.Custom || v.CustomStateKey == key)).Cast<View>().ToList();
            if (layout.Children.SequenceEqual(shown)) return;
            layout.Children.Clear();
            foreach (var view in shown) layout.Children.Add(view);
        }
    }
}
