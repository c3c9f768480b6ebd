/*
 * Optional reference for class types, where absence is simply a null inner value. This makes None,
 * default(Option<T>), Some(null) and an implicit conversion from null all produce an empty option.
 */
using System;

namespace Calvelix.Domain.Functional
{
    public struct Option<T>
        where T : class
    {
        private readonly T someValue;

        public static Option<T> None => default;

        public static Option<T> Some(T obj)
        {
            return new Option<T>(obj);
        }

        private Option(T value)
        {
            someValue = value;
        }

        public bool HasValue => someValue != null;

        public T Value
        {
            get
            {
                if (HasValue)
                {
                    return someValue;
                }

                // An empty option throws here instead of returning null, so callers check HasValue
                // before reading Value.
                throw new InvalidOperationException();
            }
        }

        public override string ToString()
        {
            return !HasValue ? "None" : Value.ToString();
        }

        public static implicit operator Option<T>(T value)
        {
            return new Option<T>(value);
        }
    }
}
