/*
 * An observable collection tagged with a Key and filled from the given items at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Cyvito.Models {
    public class Grouping<K, T> : ObservableCollection<T> {
        K _key;
        public Grouping(K key, IEnumerable<T> items) {
            Key = key;
            // Adding through Items skips the collection-changed events that Add would raise.
            foreach (var item in items)
                this.Items.Add(item);
        }
        public K Key {
            get => _key;
            private set {
                // PropertyChanged fires only when the key actually changes, as compared by
                // object.Equals.
                if (object.Equals(_key, value))
                    return;
                _key = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Key)));
            }
        }
    }
}
