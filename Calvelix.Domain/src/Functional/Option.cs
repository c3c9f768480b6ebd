/*
 * Struct wrapping an optional reference, where null means none and default(Option<T>) is None.
 * Value throws InvalidOperationException when the option is empty. WhenSome and WhenNone run a
 * callback only in the matching case and return the option, so calls can chain.
 */
namespace Calvelix.Domain.Functional
{
    public struct Option<T> where T : class
    {
        private readonly T _value;

        public static Option<T> None => default;
        public static Option<T> Some(T obj) => new Option<T>(obj);

        private Option(T value)
        {
            _value = value;
        }

        public bool HasValue => _value is not null;

        public T Value => HasValue ? _value! : throw new InvalidOperationException();

        public Option<T> WhenSome(Action<T> action)
        {
            if (HasValue)
                action.Invoke(Value);

            return this;
        }

        /// <summary>
        /// The async overloads return the option only after the callback finishes, so each chained
        /// step must be awaited.
        /// </summary>
        public async Task<Option<T>> WhenSome(Func<T, Task> action)
        {
            if (HasValue)
                await action.Invoke(Value);

            return this;
        }

        public Option<T> WhenNone(Action action)
        {
            if (!HasValue)
                action.Invoke();

            return this;
        }

        public async Task<Option<T>> WhenNone(Func<Task> action)
        {
            if (!HasValue)
                await action.Invoke();

            return this;
        }

        public override string ToString()
        {
            return HasValue ? Value.ToString()! : "No value";
        }

        /// <summary>
        /// Any T converts implicitly, null included, and null yields an empty option equal to None.
        /// </summary>
        public static implicit operator Option<T>(T value)
        {
            return new Option<T>(value);
        }
    }
}
