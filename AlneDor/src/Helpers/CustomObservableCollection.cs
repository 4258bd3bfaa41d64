/*
 * ObservableCollection that can also announce an in-place change to one of its items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace AlneDor.Helpers
{
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
        public CustomObservableCollection()
            : base()
        { }

        public CustomObservableCollection(IList<T> items)
            : base(items)
        { }

        public CustomObservableCollection(IEnumerable<T> items) : this()
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Raises a Replace event with the same item as both old and new at its current index, so
        /// bound views refresh that entry even though the list itself did not change.
        /// </summary>
        public void ReportItemChange(T item)
        {
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, IndexOf(item));
            OnCollectionChanged(args);
        }
    }
}
