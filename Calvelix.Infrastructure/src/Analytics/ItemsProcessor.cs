/*
 * Runs a caller-supplied async action on queued items one at a time in the background. The
 * constructor starts the consumer loop right away. Enqueue only adds to a blocking queue, and the
 * loop awaits each action before taking the next item. A failed action is logged and does not stop
 * the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Infrastructure.Analytics
{
    public sealed class ItemsProcessor<TItem>
    {
        private readonly Func<TItem, Task> _processAction;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly BlockingCollection<TItem> _itemsQueue = new(new ConcurrentQueue<TItem>());

        public ItemsProcessor(Func<TItem, Task> processAction)
        {
            _processAction = processAction;
            _ = Task.Factory.StartNew(ProcessItems, TaskCreationOptions.LongRunning);
        }

        public void Enqueue(IEnumerable<TItem> items)
        {
            foreach (var item in items)
            {
                Enqueue(item);
            }
        }

        public void Enqueue(TItem item)
        {
            _itemsQueue.TryAdd(item);
        }

        private async Task ProcessItems()
        {
            // Blocks while the queue is empty and removes each item as it is yielded.
            foreach (TItem item in _itemsQueue.GetConsumingEnumerable())
                await ProcessItem(item);
        }

        private async Task ProcessItem(TItem item)
        {
            // Catching here keeps one failing item from ending the loop for all later items.
            try
            {
                await _processAction(item);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to process item.");
            }
        }
    }
}
