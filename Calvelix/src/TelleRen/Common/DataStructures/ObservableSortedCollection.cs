using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Calvelix.Utilities.DataStructures;

/// <summary>
/// Values kept in the order of their keys (by the given comparer), one value a key, raising
/// collection-changed notices for the views bound to it. An optional capacity limit keeps only the
/// first values in that order.
/// </summary>
public class ObservableSortedCollection<TKey, TValue> : IReadOnlyList<TValue>, INotifyCollectionChanged, INotifyPropertyChanged
{
    private readonly IComparer<TKey> _comparer;
    private readonly List<TKey> _keys = new();
    private readonly ObservableCollection<TValue> _values = new();
    private int? _capacityLimit;

    public ObservableSortedCollection(IComparer<TKey> comparer)
    {
        _comparer = comparer;
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add => _values.CollectionChanged += value;
        remove => _values.CollectionChanged -= value;
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
        add => ((INotifyPropertyChanged)_values).PropertyChanged += value;
        remove => ((INotifyPropertyChanged)_values).PropertyChanged -= value;
    }

    public int Count => _values.Count;

    public TValue this[int index] => _values[index];

    /// <summary>
    /// A value whose key is already held replaces the old one in place.
    /// </summary>
    public void AddItems(IEnumerable<KeyValuePair<TKey, TValue>> items)
    {
        foreach (var item in items)
        {
            var index = _keys.BinarySearch(item.Key, _comparer);
            if (index >= 0)
            {
                _values[index] = item.Value;
                continue;
            }

            index = ~index;
            if (index >= _capacityLimit)
            {
                continue;
            }

            _keys.Insert(index, item.Key);
            _values.Insert(index, item.Value);
            TrimToCapacity();
        }
    }

    public void ReplaceItems(IEnumerable<KeyValuePair<TKey, TValue>> items)
    {
        _keys.Clear();
        _values.Clear();
        AddItems(items);
    }

    public void RemoveItems(IEnumerable<TKey> keys)
    {
        foreach (var key in keys)
        {
            var index = _keys.BinarySearch(key, _comparer);
            if (index >= 0)
            {
                _keys.RemoveAt(index);
                _values.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Null lifts the limit; values dropped by an earlier limit do not come back.
    /// </summary>
    public void SetCapacityLimit(int? capacityLimit)
    {
        _capacityLimit = capacityLimit;
        TrimToCapacity();
    }

    public KeyValuePair<TKey, TValue> LastItemOrDefault()
    {
        return _keys.Count == 0
            ? default
            : new KeyValuePair<TKey, TValue>(_keys[^1], _values[^1]);
    }

    public IEnumerator<TValue> GetEnumerator() => _values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private void TrimToCapacity()
    {
        while (_capacityLimit.HasValue && _values.Count > _capacityLimit.Value)
        {
            _keys.RemoveAt(_keys.Count - 1);
            _values.RemoveAt(_values.Count - 1);
        }
    }
}
