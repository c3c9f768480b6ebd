/*
 * A thread-safe store of screens waiting to be shown, keyed by ProductType. Each product has its
 * own first-in-first-out queue, which is removed in one piece when it is drained.
 */
using System.Collections.Concurrent;
using Caliburn.Micro;
using Calvelix.Common.Models;

namespace Calvelix.Common.Notifications.Dialogs.Managers.Models;

public class PendingDialogs
{
    private readonly ConcurrentDictionary<ProductType, ConcurrentQueue<Screen>> _productTypeToDialogs = new();

    public void AddDialog(ProductType productType, Screen dialog)
    {
        _productTypeToDialogs.AddOrUpdate(
            productType,
            _ =>
            {
                var queue = new ConcurrentQueue<Screen>();
                queue.Enqueue(dialog);
                return queue;
            },
            (_, list) =>
            {
                list.Enqueue(dialog);
                return list;
            });
    }

    public IList<Screen> DequeueAll(ProductType productType)
    {
        // Removing the key takes the queue out atomically, so later additions start a new queue.
        // The returned list keeps the order in which screens were enqueued.
        return _productTypeToDialogs.TryRemove(productType, out var queue)
            ? queue.ToList()
            : new List<Screen>();
    }

    public bool HasPendingDialogs(ProductType productType)
    {
        // For a product that has no entry, this adds an empty queue as a side effect and reports
        // false.
        var queue = _productTypeToDialogs.GetOrAdd(productType, new ConcurrentQueue<Screen>());

        return !queue.IsEmpty;
    }
}
