/*
 * Exception type for network failures, with the standard constructors for no message, a message,
 * or a message plus an inner cause.
 */
using System;

namespace Calvelix.Network
{
    public class NetworkException : Exception
    {
        public NetworkException()
            : base()
        {
        }

        public NetworkException(string message)
            : base(message)
        {
        }

        public NetworkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
