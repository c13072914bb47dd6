/*
 * An ObservableCollection that adds or removes many items through its inner list without per-item
 * events, then raises a single Reset notification. The Reset fires even when the input sequence is
 * empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    public class RangeNotificationObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var i in collection) Items.Add(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            // Removes the first equal occurrence of each element; elements that are not present
            // are ignored.
            foreach (var i in collection) Items.Remove(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
