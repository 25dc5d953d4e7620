/*
 * Keyed observable collection; the constructor copies items into the underlying Items list, which
 * raises no change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IvmeOlcer.Utility
{
    public class Gruplama<K,T>:ObservableCollection<T>
    {
        public K Key { get; set; }
        public Gruplama(K key,IEnumerable<T> items)
        {
            Key = key;
            foreach (var i in items)
                this.Items.Add(i);
        }
    }
}
