// Stand-in for the Xamarin.CommunityToolkit package: only the members BRINOREL calls, working on the stand-in phone.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    /// <summary>An ObservableCollection that can add many items with a single change notification.</summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>Adds all items, then raises one CollectionChanged.</summary>
        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            CheckReentrancy();

            int startIndex = Count;
            List<T> added = new List<T>(collection);
            if (added.Count == 0)
            {
                return;
            }

            foreach (T item in added)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }
    }
}
