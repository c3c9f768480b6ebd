using System;
using Calvelix.Utilities;

namespace Calvelix.Domain.Functional
{
    /// <summary>
    /// Represents a value of a type that may or may not actually have one
    /// </summary>
    public struct Option<T> where T : class
    {
        /// <summary>
        /// The default struct leaves the value null, so None has no value.
        /// </summary>
        public static Option<T> None => default;

        /// <summary>
        /// Passing null gives an Option without a value, the same as None.
        /// </summary>
        public static Option<T> Some(T obj) =>
            new Option<T>(obj);

        private readonly T _value;

        private Option(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Signals whether the Option has an actual value
        /// </summary>
        public bool HasValue => _value != null;

        public T Value
        {
            get
            {
                if (HasValue)
                {
                    return _value;
                }

                // Reading Value on an empty Option throws InvalidOperationException, so check
                // HasValue first.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// An empty Option prints "None".
        /// </summary>
        public override string ToString() => HasValue ? Value.ToString() : "None";

        /// <summary>
        /// Makes an Option<T> out of a raw T value
        /// </summary>
        public static implicit operator Option<T>(T value) => new Option<T>(value);

    }
}
