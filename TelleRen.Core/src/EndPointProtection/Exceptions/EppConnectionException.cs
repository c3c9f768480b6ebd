/*
 * Exception subclass whose two constructors only pass a message, and optionally a causing
 * exception, to the base Exception.
 */
using System;

namespace TelleRen.Core.EndPointProtection.Exceptions
{
    public class EppConnectionException : Exception
    {
        public EppConnectionException(string message) : base(message) { }
        /// <summary>
        /// The causing exception becomes InnerException, so its details and stack trace stay
        /// reachable from the caught exception.
        /// </summary>
        public EppConnectionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
