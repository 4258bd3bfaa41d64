/*
 * An ObservableCollection carrying a Key; the constructor adds items to the inner list directly,
 * so no change notifications fire during construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AlneDor.Model
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }
        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                Items.Add(item);
        }
    }
}
