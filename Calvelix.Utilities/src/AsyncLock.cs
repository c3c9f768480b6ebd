/*
 * A mutual-exclusion lock usable across await: each method takes the one-slot semaphore and
 * returns a handle whose Dispose releases it. DoIfNotLocked skips its action when the lock is
 * already held. The lock is not reentrant, so taking it again on the same flow waits forever.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities
{
    public sealed class AsyncLock
    {
        /// <summary>
        /// Initial and maximum count 1 allow one holder; an extra release beyond that throws
        /// SemaphoreFullException.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public async Task<IDisposable> LockAsync()
        {
            await _semaphore.WaitAsync();
            // The caller must dispose the handle once to release the lock; disposing it twice
            // releases twice.
            return new DisposableAdapter(_semaphore);
        }

        public IDisposable Lock()
        {
            _semaphore.Wait();
            return new DisposableAdapter(_semaphore);
        }

        public async Task<bool> DoIfNotLocked(Func<Task> action)
        {
            // A zero timeout returns false at once when the lock is held, and the action is not
            // run.
            if (!await _semaphore.WaitAsync(0))
                return false;

            // The using block releases the lock even when the action throws.
            using (new DisposableAdapter(_semaphore))
            {
                await action();
                return true;
            }
        }

        private class DisposableAdapter : IDisposable
        {
            private readonly SemaphoreSlim _semaphore;

            public DisposableAdapter(SemaphoreSlim semaphore)
            {
                _semaphore = semaphore;
            }

            public void Dispose()
            {
                _semaphore.Release();
            }
        }
    }
}
