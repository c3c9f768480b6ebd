/*
 * Guards one value so each Execute call reaches it only while holding a private AsyncLock, which
 * runs callers one at a time.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities
{
    public class Locked<T>
    {
        private readonly T _value;
        private readonly AsyncLock _lock;

        public Locked(T value)
        {
            _value = value;
            _lock = new AsyncLock();
        }

        /// <summary>
        /// The lock stays held until the action's task completes, not just until the action
        /// returns.
        /// </summary>
        public async Task Execute(Func<T, Task> action)
        {
            using (await _lock.LockAsync())
            {
                await action(_value);
            }
        }

        public async Task Execute(Action<T> action)
        {
            using (await _lock.LockAsync())
            {
                action(_value);
            }
        }

        /// <summary>
        /// The lock is released as the using block exits, after the action's result is available.
        /// </summary>
        public async Task<TReturn> Execute<TReturn>(Func<T, Task<TReturn>> action)
        {
            using (await _lock.LockAsync())
            {
                return await action(_value);
            }
        }
    }
}
