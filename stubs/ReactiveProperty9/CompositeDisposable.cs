// Stands in for ReactiveProperty 9's Reactive.Bindings.Disposables.CompositeDisposable, which the
// served ReactiveProperty 8.2.0 lacks. A collection of disposables disposed together; one added
// after disposal is disposed at once. ReactiveProperty 8's AddTo works with it (ICollection).
using System.Collections;

namespace Reactive.Bindings.Disposables;

public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
{
    private readonly List<IDisposable> _disposables = new();
    private readonly object _gate = new();
    private bool _isDisposed;

    public int Count { get { lock (_gate) return _disposables.Count; } }

    public bool IsReadOnly => false;

    public bool IsDisposed { get { lock (_gate) return _isDisposed; } }

    public void Add(IDisposable item)
    {
        ArgumentNullException.ThrowIfNull(item);
        lock (_gate)
        {
            if (!_isDisposed)
            {
                _disposables.Add(item);
                return;
            }
        }

        item.Dispose();
    }

    public bool Remove(IDisposable item)
    {
        bool removed;
        lock (_gate) removed = _disposables.Remove(item);
        if (removed) item.Dispose();
        return removed;
    }

    public void Clear()
    {
        IDisposable[] items;
        lock (_gate)
        {
            items = _disposables.ToArray();
            _disposables.Clear();
        }

        foreach (var item in items) item.Dispose();
    }

    public void Dispose()
    {
        lock (_gate)
        {
            if (_isDisposed) return;
            _isDisposed = true;
        }

        Clear();
    }

    public bool Contains(IDisposable item) { lock (_gate) return _disposables.Contains(item); }

    public void CopyTo(IDisposable[] array, int arrayIndex) { lock (_gate) _disposables.CopyTo(array, arrayIndex); }

    public IEnumerator<IDisposable> GetEnumerator() { lock (_gate) return _disposables.ToList().GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
