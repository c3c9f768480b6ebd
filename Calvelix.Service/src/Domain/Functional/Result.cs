/*
 * Success-or-error outcome types: the non-generic Result carries a flag and an error message, and
 * Result<T> adds a value. Instances are created only through the Fail and Ok factories.
 * Constructor guards check that a success has no error message and a non-null value. Reading Value
 * is guarded on Success.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Functional
{
    public class Result
    {
        private readonly bool success;
        private readonly string error;

        protected Result(bool success, string error)
        {
            Guard.IsFalse(success && !string.IsNullOrEmpty(error), $"{nameof(Result)} for error message should be empty when \"{nameof(success)}\" is true");
            this.success = success;
            // A null error becomes an empty string, so Error never returns null.
            this.error = error ?? "";
        }

        public bool Success => success;

        public string Error => error;

        public static Result<T> Fail<T>(string message = "")
        {
            // A null default(T) passes the constructor's null-value guard only because success is
            // false.
            return new Result<T>(default(T), false, message);
        }

        public static Result<T> Ok<T>(T value)
        {
            return new Result<T>(value, true, "");
        }
    }

    public class Result<T> : Result
    {
        private T value;

        protected internal Result(T value, bool success, string error)
            : base(success, error)
        {
            Guard.IsTrue(value != null || !success, "value cannot be null on success");

            Value = value;
        }

        public T Value
        {
            get
            {
                Guard.IsTrue(Success, "Getting value on failure");
                return value;
            }
            private set => this.value = value;
        }

        public T GetValueOrDefault(T defaultValue)
        {
            // Returns the fallback on failure without reading Value, so the failure guard in its
            // getter is never reached.
            if (!Success)
            {
                return defaultValue;
            }

            return Value;
        }
    }
}
