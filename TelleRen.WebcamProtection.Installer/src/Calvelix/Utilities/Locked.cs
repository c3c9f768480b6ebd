/*
 * Wraps a value so that callers reach it only through Execute, where an AsyncLock admits one
 * action at a time.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities
{
    /// <summary>
    /// The class has asynchronous lock functionality for any <see cref="T"/>
    /// </summary>
    /// <typeparam name="T">Any type</typeparam>
    public class Locked<T>
    {
        private readonly T _value;
        private readonly AsyncLock _lock;

        public Locked(T value)
        {
            _value = value;
            _lock = new AsyncLock();
        }

        public async Task Execute(Func<T, Task> action)
        {
            // The lock stays held until the action's task completes, so async work on the value
            // cannot interleave with other callers.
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

        public async Task<TReturn> Execute<TReturn>(Func<T, Task<TReturn>> action)
        {
            using (await _lock.LockAsync())
            {
                return await action(_value);
            }
        }
    }
}
