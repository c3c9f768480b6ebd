/*
 * Exception type that only hands its message to the base Exception.
 */
using System;

namespace Calvelix.Utilities.Security.Exceptions
{
    public class DecryptionException : Exception
    {
        public DecryptionException(string message) : base(message)
        {
        }
    }
}
