/*
 * Exception type carrying a message and, optionally, an inner exception, with no behavior beyond
 * the base Exception.
 */
namespace Calvelix.Logging.LogProviders
{
    using System;

    public class LibLogException : Exception
    {
        public LibLogException(string message)
            : base(message)
        {
        }

        public LibLogException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
