/*
 * Sorts an ObservableCollection in place with Move calls, so observers get move notifications
 * instead of a rebuilt collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GALNONIX.Mobile.Shared
{
    public static class ObservableCollectionExtensions
    {
        public static void Sort<T>(this ObservableCollection<T> collection, System.Comparison<T> comparison)
        {
            var sortableList = new List<T>(collection);
            sortableList.Sort(comparison);
            for (int i = 0; i < sortableList.Count; i++)
            {
                // Positions below i already hold their sorted items, so each step only moves one
                // item down into slot i.
                collection.Move(collection.IndexOf(sortableList[i]), i);
            }
        }
    }
}
