using Calvelix.Utilities;

namespace Calvelix.Domain.Functional
{
    public partial class Result<T> : Result
    {
        private T _value;

        /// <summary>
        /// Do not use this constructor if you are failing a Result
        /// because the value is falsy (e.g. an empty string) but you don't want to consider
        /// the result a failure. Use the Fail method instead.
        /// </summary>
        protected internal Result(T value, bool success, string error) : base(success, error)
        {
            // A success must hold a non-null value. A failure may hold null or default.
            Guard.IsTrue(value != null || !success, "");

            Value = value;
        }

        /// <summary>
        /// Gets the resulting value, if the result succeeds.
        /// Attempting to get the value of a failure result is considered an error
        /// </summary>
        public T Value
        {
            get
            {
                // Value is only meant to be read on success, and the guard checks this on every
                // read.
                Guard.IsTrue(Success, "");
                return _value;
            }
            private set => _value = value;
        }

        public T GetValueOrDefault(T defaultValue)
        {
            // Gives defaultValue on failure without going through the guarded getter.
            return Success ? Value : defaultValue;
        }
    }
}
