/*
 * Holds a value that is read without locking and changed only through UpdateIfDifferent, which
 * returns whether it changed.
 */
using System;

namespace Calvelix.Utilities
{
    public class AtomicValue<T>
    {
        public AtomicValue() : this(default(T)) { }

        public AtomicValue(T initialValue)
        {
            Value = initialValue;
        }

        private readonly object _lock = new object();

        public T Value { get; private set; }

        public bool UpdateIfDifferent(T value)
        {
            // Unlocked check first for the common no-change case; it repeats under the lock
            // because another thread may have set the value in between.
            if (object.Equals(Value, value))
                return false;

            lock (_lock)
            {
                if (object.Equals(Value, value))
                    return false;

                Value = value;
                return true;
            }
        }
    }
}
