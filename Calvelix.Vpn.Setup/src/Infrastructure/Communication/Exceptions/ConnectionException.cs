using System;

namespace Calvelix.Infrastructure.Communication.Exceptions
{
    /// <summary>
    /// Represents an exception related to a connection.
    /// </summary>
    public class ConnectionException : Exception
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="ConnectionException"/>.
        /// </summary>
        /// <param name="message">Error message describing the reason for the exception.</param>
        public ConnectionException(string message) : base(message)
        {
        }
    }
}
