/*
 * Exception type for authentication failures, built only from a message and a causing exception.
 */
namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication.Exceptions
{
    using System;

    public class AuthenticationException : Exception
    {
        /// <summary>
        /// Both arguments pass straight to Exception, so InnerException keeps the underlying cause.
        /// </summary>
        public AuthenticationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
