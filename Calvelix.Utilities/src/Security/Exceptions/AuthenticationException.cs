/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace Calvelix.Utilities.Security.Exceptions
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message) : base(message)
        {
        }
    }
}
