using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Cyvito.Behaviors
{
    /// <summary>
    /// Makes a ListView as tall as its rows, so the page scrolls instead of the list: the height
    /// is the item count times the row height, recomputed when the items or the row height change.
    /// </summary>
    public class ListViewAutoSizeBehavior : Behavior<ListView>
    {
        /// <summary>
        /// Row height used when the list sets none (uneven rows or RowHeight left at -1).
        /// </summary>
        private const int DefaultRowHeight = 48;

        private ListView listView;
        private INotifyCollectionChanged items;

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            listView = bindable;
            listView.PropertyChanged += OnListViewPropertyChanged;
            SetItems();
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.PropertyChanged -= OnListViewPropertyChanged;
            if (items != null)
            {
                items.CollectionChanged -= OnItemsChanged;
            }
            items = null;
            listView = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnListViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ListView.ItemsSourceProperty.PropertyName || e.PropertyName == ListView.RowHeightProperty.PropertyName)
            {
                SetItems();
            }
        }

        /// <summary>
        /// Follows the current items source, so items added or removed later resize the list too.
        /// </summary>
        private void SetItems()
        {
            if (items != null)
            {
                items.CollectionChanged -= OnItemsChanged;
            }
            items = listView.ItemsSource as INotifyCollectionChanged;
            if (items != null)
            {
                items.CollectionChanged += OnItemsChanged;
            }
            Resize();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Resize();
        }

        private void Resize()
        {
            var count = (listView.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
            listView.HeightRequest = count * (listView.RowHeight > 0 ? listView.RowHeight : DefaultRowHeight);
        }
    }
}
