/*
 * Base of the success-or-failure result type: it keeps a success flag and an error text, and its
 * Fail and Ok factories build the valued Result<T>.
 */
using Calvelix.Utilities;

namespace Calvelix.Domain.Functional
{
    public partial class Result
    {
        private readonly bool _Success;
        private readonly string _Error;

        protected Result(bool success, string error)
        {
            // A success may not carry error text.
            Guard.IsFalse(success && !string.IsNullOrEmpty(error), "");

            _Success = success;
            // A null error is stored as empty text, so Error never returns null.
            _Error = error ?? "";
        }

        public bool Success
        {
            get
            {
                return _Success;
            }
        }

        public string Error
        {
            get
            {
                return _Error;
            }
        }

        public static Result<T> Fail<T>(string message = "")
        {
            return new Result<T>(default(T), false, message);
        }

        public static Result<T> Ok<T>(T value)
        {
            return new Result<T>(value, true, "");
        }
    }
}
