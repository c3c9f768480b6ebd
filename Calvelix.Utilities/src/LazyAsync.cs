/*
 * Runs an async factory once and shares its result; callers arriving together queue on an
 * AsyncLock instead of each running the factory.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Utilities;

namespace Calvelix.Utilities
{
    public class LazyAsync<T>
    {
        private readonly Func<Task<T>> _create;
        private bool _isCreated;
        private T? _value;
        private readonly AsyncLock _lock = new AsyncLock();

        public LazyAsync(Func<Task<T>> create)
        {
            Guard.NotNull(create, nameof(create));

            _create = create;
        }

        public async Task<T> GetOrCreate()
        {
            if (_isCreated)
            {
                return _value;
            }

            using (await _lock.LockAsync())
            {
                // Re-checked because an earlier waiter may already have created the value.
                if (!_isCreated)
                {
                    _value = await _create();
                    // If the factory throws, this stays false and the next call retries.
                    _isCreated = true;
                }

                return _value;
            }
        }
    }
}
