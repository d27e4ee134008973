/*
 * Copies any sequence, in order, into a new ObservableCollection so bindings see later additions
 * and removals.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace selbevia.hub.Lib.Extentions
{
    public static class CollectionExtentions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
