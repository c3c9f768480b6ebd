using System;

namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication.Exceptions
{
    /// <summary>
    /// Describes an error that happened during authentication.
    /// </summary>
    public class AuthenticationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationException"/> class.
        /// </summary>
        /// <param name="message">The message which will be used to describe an error.</param>
        /// <param name="innerException">The exception which caused this.</param>
        public AuthenticationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
