using System;

namespace Calvelix.Update.Internals.Utility
{
    /// <summary>
    /// None and Some(null) both have no value.
    /// </summary>
    public struct Option<T> where T : class
    {
        private readonly T _value;

        private Option(T value)
        {
            _value = value;
        }

        /// <summary>
        /// The default struct holds null, so None and Some(null) behave the same.
        /// </summary>
        public static Option<T> None => default;

        public static Option<T> Some(T value) => new Option<T>(value);

        public bool HasValue => _value != null;

        /// <summary>
        /// Check HasValue first, because this throws when there is no value.
        /// </summary>
        public T Value => HasValue ? _value : throw new InvalidOperationException("Option has no value.");
    }
}
