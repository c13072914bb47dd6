using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Evvovik.DeviceManager.Common.Tools.Mvvm
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds items one at a time, so each raises its own CollectionChanged event.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
