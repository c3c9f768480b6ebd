/*
 * Runs a single long-running consumer that takes items from a blocking FIFO queue and awaits the
 * processing delegate for each one. Items are handled one at a time in the order they were
 * enqueued. Exceptions from the delegate are logged and do not stop the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Infrastructure.Analytics
{
    /// <summary>
    ///     Class, which opens new task, waits for events to be added to the queue and sends them to provided processing method.  
    /// </summary>
    public sealed class ItemsProcessor<TItem>
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly BlockingCollection<TItem> _queue = new BlockingCollection<TItem>(new ConcurrentQueue<TItem>());
        private readonly Func<TItem, Task> _processAction;

        public ItemsProcessor(Func<TItem, Task> processAction)
        {
            _processAction = processAction;
            // The consumer starts inside the constructor, so items enqueued right after
            // construction are picked up. The returned task is not kept.
            Task.Factory.StartNew(ProcessLoopAsync, TaskCreationOptions.LongRunning);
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
            // The collection has no bound, so TryAdd does not wait for space.
            _queue.TryAdd(item);
        }

        private async Task ProcessLoopAsync()
        {
            // GetConsumingEnumerable blocks while the queue is empty and yields each item as it
            // arrives.
            foreach (var item in _queue.GetConsumingEnumerable())
            {
                await ProcessItemAsync(item);
            }
        }

        private async Task ProcessItemAsync(TItem item)
        {
            try
            {
                // The item is awaited before the loop takes the next one, so a slow post delays
                // every later item.
                await _processAction(item);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to process item");
            }
        }
    }
}
